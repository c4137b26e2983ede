/*
 * Reads the shadow setting from PlayerPrefs, storing 1 (on) if the key is absent, and pushes it
 * into the static flags of three shadow controllers. After GameOpen(true), it draws a small toggle
 * in GUI space. Hovering sets the "ShadowArea" tooltip, which keeps itsToolDelay half a second
 * ahead, so the panel stays only while hovered. Changing the toggle updates all three controllers
 * and saves the value.
 */
using UnityEngine;

public class ShadowEnableManager : MonoBehaviour
{
	/// <summary>
	/// Index 0 is drawn when shadows are off and 1 when they are on.
	/// </summary>
	public Texture[] itsShadowEnablePicture = new Texture[2];
	
	public GUIStyle itsBackStyle = null;
	public GUIStyle itsControlStyle = null;
	
	bool itsShadowEnable;
	
	float itsToolDelay;
	bool isToolEnable;
	
	Matrix4x4 itsGuiMatrix;
	
	public virtual void Awake()
	{
		itsToolDelay = 0.0f;
		isToolEnable = false;
	}
	
	public virtual void Start()
	{
		if (!PlayerPrefs.HasKey("ObjectShadowEnable")) {
			PlayerPrefs.SetInt("ObjectShadowEnable", 1);
			PlayerPrefs.Save();
		}
		
		itsShadowEnable = 0 < PlayerPrefs.GetInt("ObjectShadowEnable");
		
		ShadowProjectorController.SetShadowEnable(itsShadowEnable);
		RectShadowProjectorController.SetShadowEnable(itsShadowEnable);
		ShadowLightController.SetShadowEnable(itsShadowEnable);
		
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero,1,0);
	}
	
	public virtual void OnGUI()
	{
		bool theFlag;
		
		if (isToolEnable) {
			useGUILayout = false;
			
			GUI.matrix = itsGuiMatrix;
			
			GUI.BeginGroup(new Rect(752, 24, 48, 24), string.Empty);
			
			// After the delay lapses, only an invisible 24x24 label over the icon remains, so
			// hovering the icon reopens the panel.
			if (Time.time < itsToolDelay) {
				GUI.Label(new Rect(0, 0, 48, 24), new GUIContent(string.Empty, "ShadowArea"), itsBackStyle);
				
				theFlag = GUI.Toggle(new Rect(5, 5, 15, 14), itsShadowEnable, string.Empty, itsControlStyle);
				
				if (theFlag!=itsShadowEnable) {
					itsShadowEnable = theFlag;
					
					ShadowProjectorController.SetShadowEnable(itsShadowEnable);
					RectShadowProjectorController.SetShadowEnable(itsShadowEnable);
					ShadowLightController.SetShadowEnable(itsShadowEnable);
					
					PlayerPrefs.SetInt("ObjectShadowEnable", itsShadowEnable ? 1 : 0);
					PlayerPrefs.Save();
				}
			}
			else
				GUI.Label(new Rect(24, 0, 24, 24), new GUIContent(string.Empty, "ShadowArea"));
			
			if (GUI.tooltip == "ShadowArea") itsToolDelay = Time.time + 0.5f;
			
			GUI.DrawTexture(new Rect(27, 4, 16, 16), itsShadowEnablePicture[itsShadowEnable ? 1 : 0]);
			
			GUI.EndGroup();
		}
	}
	
	public virtual void GameOpen(bool theValue)
	{
		isToolEnable = theValue;
		
		// Resetting the delay keeps the toggle hidden until the next hover.
		itsToolDelay = 0.0f;
	}
	
	public virtual void ChangeGuiMatrix(Matrix4x4 theGuiMatrix) { itsGuiMatrix = theGuiMatrix; }
}
