/*
 * Draws a volume slider that appears on hover, and keeps the listener volume in player prefs.
 * Start loads the stored level, writing 0.8 the first time, and applies it. OnGUI draws only after
 * GameOpen(true), using the matrix that ChangeGuiMatrix can replace.
 */
using UnityEngine;

[System.Serializable]
public class SoundVolumeManager : MonoBehaviour
{
	public Texture[]	itsSoundVolumePicture=new Texture[4];
	public GUIStyle		itsBackStyle;
	public GUIStyle		itsHzSliderBaseStyle;
	public GUIStyle		itsHzSliderThumbStyle;

	private	float		itsVolumeLevel;
	private	float		itsToolDelay;
	private	bool		isToolEnable;
	private	Matrix4x4	itsGuiMatrix;


	public virtual void Awake ()
	{
		isToolEnable=false;
		itsToolDelay=0;
	}


	public virtual void Start ()
	{
		if (!PlayerPrefs.HasKey("SoundVolumeLevel"))
		{
			PlayerPrefs.SetFloat("SoundVolumeLevel",.8f);
			PlayerPrefs.Save();
		}

		itsVolumeLevel=PlayerPrefs.GetFloat("SoundVolumeLevel");
		AudioListener.volume=itsVolumeLevel;

		itsGuiMatrix=ScreenManager.GetGuiMatrix(Vector2.zero,1,0);
	}

	public virtual void OnGUI()
	{
		float	theVolume;
		int		thePictureNo;

		if (isToolEnable)
		{
			useGUILayout=false;
			GUI.matrix=itsGuiMatrix;
			GUI.BeginGroup(new Rect(700,0,100,24),string.Empty);

			// Sound Volume Bar
			if (!(Time.time>=itsToolDelay))
			{
				GUI.Label(new Rect(0,0,100,24),new GUIContent(string.Empty,"SoundArea"),itsBackStyle);
				theVolume=GUI.HorizontalSlider(new Rect(5,6,70,12),itsVolumeLevel,0,1,itsHzSliderBaseStyle,itsHzSliderThumbStyle);

				if (theVolume!=itsVolumeLevel)
				{
					itsVolumeLevel=theVolume;
					AudioListener.volume=itsVolumeLevel;
					PlayerPrefs.SetFloat("SoundVolumeLevel",itsVolumeLevel);
					PlayerPrefs.Save();
				}
			}
			else GUI.Label(new Rect(76,0,24,24),new GUIContent(string.Empty,"SoundArea"));

			// Hovering either label sets this tooltip, which keeps the slider open until 0.5 s
			// after the pointer leaves.
			if (GUI.tooltip=="SoundArea") itsToolDelay=Time.time+.5f;

			// Picks one of four icons by level: above 0.7 gives 3, above 0.4 gives 2, above 0.1
			// gives 1, and anything else gives 0. The default 0.8 gives 3.
			thePictureNo=0.4f<itsVolumeLevel?0.7f<itsVolumeLevel?3:2:0.1f<itsVolumeLevel?1:0;
			GUI.DrawTexture(new Rect(80,4,16,16),itsSoundVolumePicture[thePictureNo]);

			GUI.EndGroup();
		}
	}

	public virtual void GameOpen(bool theValue)
	{
		isToolEnable=theValue;
		// Resetting the delay hides the slider until the area is hovered again.
		itsToolDelay=0;
	}

	public virtual void ChangeGuiMatrix(Matrix4x4 theGuiMatrix)
    {
        itsGuiMatrix=theGuiMatrix;
    }
}
