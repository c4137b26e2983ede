/*
 * Shows a projector shadow only while global shadows are on and the object lies between the close
 * range and the view range on the camera's horizontal plane, inside an angular limit widened by
 * the projector's half-size. While the shadow is shown, it resets the rotation to the world angles
 * captured in Awake, undoing any inherited rotation. The enabled state is written only when it
 * changes.
 */
using UnityEngine;

public class ShadowProjectorController : MonoBehaviour
{
	public float itsViewRange;
	public float itsCloseRange;
	
	static Camera itsCamera = null;
	
	static bool isShadowEnable = false;
	
	private Transform itsTransform;
	
	private Projector itsProjector;
	
	private Transform itsCameraTransform;
	
	private float itsProjectorSize;
	
	private Vector3 itsWorldAngle;
	
	private bool isProjectorActive;
	
	public virtual void Awake()
	{
		itsTransform = transform;
		
		itsProjector = GetComponent<Projector>();
		itsProjector.enabled = false;
		itsProjectorSize = itsProjector.orthographicSize;
		
		// Captured once, so later rotations of the object are overwritten whenever the shadow is
		// visible.
		itsWorldAngle = itsTransform.eulerAngles;
		
		isProjectorActive = false;
	}
	
	public virtual void Start()
	{
		// Shared by every instance, and only the first Start to run fills it from Camera.main.
		if (!itsCamera) itsCamera = Camera.main;
		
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
			
			theV2 = new Vector2(theV.x, theV.z);
			theDistance = theV2.magnitude;
			
			if (theDistance < itsViewRange && theDistance > itsCloseRange) {
				theAngle = Vector2.Angle(theV2, Vector2.up);
				
				if (theAngle < 37.589f + Mathf.Atan(itsProjectorSize / theDistance) * Mathf.Rad2Deg) {
					theFlag = true;
					
					itsTransform.eulerAngles = itsWorldAngle;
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
