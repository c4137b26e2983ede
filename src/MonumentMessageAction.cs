/*
 * Shows a text asset's text as a label anchored just above a child light. After 1.5 seconds it
 * fades the light intensity and text alpha to zero over about 1.5 seconds, then destroys itself.
 * Start sets up and runs the fade; OnGUI redraws the label each frame at the light's screen
 * position.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MonumentMessageAction : MonoBehaviour
{
	public TextAsset itsVersionText;
	public GUIStyle itsTextStyle;
	
	private Camera itsMainCamera;
	private Transform itsLightTransform;
	private Light itsLight;
	private string itsVersionString;
	private Vector3 itsCenterPoint;
	private float itsBaseIntensity;
	private float itsDimLevel;
	public virtual IEnumerator Start()
	{
		itsMainCamera = Camera.main;
		itsLightTransform = transform.Find("MonumentLight");
		itsLight = itsLightTransform.GetComponent<Light>();
		itsVersionString = itsVersionText.text;
		itsCenterPoint = itsLightTransform.position + (Vector3.up * 0.1f);
		itsBaseIntensity = itsLight.intensity;
		itsDimLevel = 1;
		
		yield return new WaitForSeconds(1.5f);
		while(itsDimLevel > 0)
		{
			// At 0.667 per second, the level of 1 empties in about 1.5 seconds.
			itsDimLevel = itsDimLevel -( 0.667f * Time.deltaTime);
			if( itsDimLevel > 0)
			{
				itsLight.intensity = itsBaseIntensity * itsDimLevel;
				var aColor = itsTextStyle.normal.textColor;
				aColor.a = itsDimLevel;
				itsTextStyle.normal.textColor = aColor;
			}
			else itsDimLevel = 0;
			yield return null;
		}
		Destroy(gameObject);
	}
	
	public virtual void OnGUI()
	{
		var originOnScreen = Vector3.zero;
		var originScreenCenter = Vector2.zero;
		var messageScale = 0.0f;
		
		useGUILayout = false;
		// Viewport y counts up from the bottom and GUI y counts down, hence the flip. Z is the
		// distance from the camera, so the label is at scale 1 at distance 8.358 and shrinks
		// farther away.
		originOnScreen = itsMainCamera.WorldToViewportPoint(itsCenterPoint);
		originScreenCenter = new Vector2(originOnScreen.x, 1 - originOnScreen.y);
		messageScale = 8.358f / originOnScreen.z;
		GUI.matrix = ScreenManager.GetGuiMatrix(originScreenCenter, messageScale, 0);

		GUI.Label(new Rect(-250, -150, 500, 300), itsVersionString, itsTextStyle);
	}
}
