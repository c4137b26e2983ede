using UnityEngine;

/// <summary>
/// Lays the 800 x 600 GUI onto the screen, and tells every object when the screen size changes.
/// </summary>
[System.Serializable]
public class ScreenManager : MonoBehaviour
{
	private	int	itsScreenWidth;
	private	int	itsScreenHeight;


	public virtual void Awake ()
	{
		itsScreenWidth=Screen.width;
		itsScreenHeight=Screen.height;
	}

	public virtual void Update ()
	{
		Matrix4x4	theGuiMatrix;

		if (itsScreenWidth!=Screen.width || itsScreenHeight!=Screen.height)
		{
			itsScreenWidth=Screen.width;
			itsScreenHeight=Screen.height;
			theGuiMatrix=GetGuiMatrix(Vector2.zero,1,0);
			foreach (GameObject theObject in Object.FindObjectsOfType(typeof(GameObject))) theObject.SendMessage("ChangeGuiMatrix",theGuiMatrix,SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// GUI point (0, 0) goes to theCenter, a fraction of the screen counted from the top left, turned
	/// by theAngle degrees and scaled by theScale times the factor that fits 800 x 600 into the
	/// screen. Example: on 1600 x 1200 with scale 0.5, GUI (100, 0) lands 100 pixels right of the
	/// centre point.
	/// </summary>
	public static Matrix4x4 GetGuiMatrix(Vector2 theCenter,float theScale,float theAngle)
	{
		float	theFitScale;

		theFitScale=Mathf.Min(Screen.width/800f,Screen.height/600f)*theScale;
		return Matrix4x4.TRS(new Vector3(theCenter.x*Screen.width,theCenter.y*Screen.height,0),Quaternion.Euler(0,0,theAngle),new Vector3(theFitScale,theFitScale,1));
	}
}
