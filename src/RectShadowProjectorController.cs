/*
 * Shows a projector shadow only while global shadows are on and the object lies between the close
 * range and the view range on the camera's horizontal plane, within the angular limit ahead of the
 * camera. While the shadow is shown, it yaws the projector to follow its parent's heading and sets
 * the aspect from the parent's forward tilt. The enabled state is written only when it changes.
 */
using UnityEngine;

public class RectShadowProjectorController : MonoBehaviour
{
	public float itsViewRange;
	public float itsCloseRange;
	
	/// <summary>
	/// Shared by every instance, and only the first Start to run fills it from Camera.main.
	/// </summary>
	static Camera itsCamera = null;
	
	static bool isShadowEnable = false;
	
	private Transform itsTransform;
	
	private Projector itsProjector;
	
	private Transform itsParentTransform;
	private Transform itsCameraTransform;
	
	private float itsProjectorSize;
	
	private bool isProjectorActive;
	
	public virtual void Awake()
	{
		itsTransform = transform;
		
		itsProjector = (Projector)GetComponent(typeof(Projector));
		itsProjector.enabled = false;
		itsProjectorSize = itsProjector.orthographicSize;
		
		isProjectorActive = false;
	}
	
	public virtual void Start()
	{
		if (!itsCamera) itsCamera = Camera.main;
		
		itsParentTransform = itsTransform.parent;
		itsCameraTransform = itsCamera.transform;
	}
	
	public virtual void LateUpdate()
	{
		Vector3 theV;
		Vector2 theV2;
		float theDistance;
		float theAngle;
		
		bool theFlag;
		
		theFlag = false;
		
		if (isShadowEnable) {
			theV = itsCameraTransform.InverseTransformPoint(itsTransform.position);
			
			// Dropping the camera-space height keeps the range and angle tests horizontal.
			theV2 = new Vector2(theV.x, theV.z);
			theDistance = theV2.magnitude;
			
			if (theDistance < itsViewRange && theDistance > itsCloseRange) {
				theAngle = Vector2.Angle(theV2, Vector2.up);
				
				// Adds the projector's angular half-size to a 37.589° limit. Size 1 at distance 10
				// widens it by about 5.7°.
				if (theAngle < 37.589f + Mathf.Atan(itsProjectorSize / theDistance) * Mathf.Rad2Deg) {
					theFlag = true;
					
					// Example: a parent yaw of 30 gives 450 - 30 = 420, which wraps to 60.
					itsTransform.eulerAngles
						= new Vector3(90.0f, 0.0f, Mathf.Repeat(450.0f - itsParentTransform.eulerAngles.y, 360.0f));
					
					// The aspect runs from 0.07 for a level parent to 0.67 when the parent points
					// straight up or down.
					itsProjector.aspectRatio = Mathf.Abs(itsParentTransform.forward.y) * 0.6f + 0.07f;
				}
			}
		}
		
		if (theFlag!=isProjectorActive) {
			isProjectorActive = theFlag;
			itsProjector.enabled = theFlag;
		}
	}
	
	public static void SetShadowEnable(bool theValue) { isShadowEnable = theValue; }
}
