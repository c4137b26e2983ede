/*
 * Draws the compass texture near the lower middle of the screen, turned against the object's
 * heading. It draws only while the level set through ChangeSleepLevel is below 1.
 */
using UnityEngine;

[System.Serializable]
public class PlayerCompassDisplay : MonoBehaviour
{
		public Texture2D itsCompassPicture;

	private Transform itsTransform;
	private int itsSleepLevel;
	public virtual void Awake()
	{
		itsTransform = transform;
		// Starts at 1, so nothing is drawn until a lower level is set.
		itsSleepLevel = 1;
	}
	
	public virtual void OnGUI()
	{
		if( itsSleepLevel < 1)
		{
			useGUILayout = false;
			GUI.matrix = ScreenManager.GetGuiMatrix(new Vector2(0.5f, 0.76f), 0.5f, -itsTransform.rotation.eulerAngles.y);
			GUI.DrawTexture(new Rect(-64, -64, 128, 128), itsCompassPicture);
		}
	}
	
	public virtual void ChangeSleepLevel( int theLevel) { itsSleepLevel = theLevel; }
}
