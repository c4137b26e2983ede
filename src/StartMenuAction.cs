/*
 * Runs the start menu as a coroutine that polls itsMode, which OnGUI buttons and SensorHit change.
 * Mode 1 waits for input. Mode 2 plays a help camera and then waits again. Mode 8 sends the goal
 * pointer away and destroys this object. Mode 9 removes the pointer and spawns the quit screen.
 */
using UnityEngine;
using System.Collections;  

[System.Serializable]
public class StartMenuAction : MonoBehaviour
{
	public	GameObject	itsGoalPointer;
	public	GameObject	itsHelpCamera;
	public	GameObject	itsQuitScreen;
	public	GUIStyle	itsButtonStyle;
	[System.NonSerialized]
	public	static	GameObject	itsGamePlayer;

	private	int			itsMode;
	private	Matrix4x4	itsGuiMatrix;


	public virtual IEnumerator Start ()
	{
		GameObject		theGoalPointerInstance=null;
		GameObject		theHelpCameraInstance=null;

		if (!itsGamePlayer) itsGamePlayer=GameObject.FindWithTag("Player");
		theGoalPointerInstance=Instantiate(itsGoalPointer);
		itsGuiMatrix=ScreenManager.GetGuiMatrix(Vector2.zero,1,0);

		itsMode=0;

		while (itsMode<8)
		{
			itsMode=1;
			while (itsMode==1) yield return null;

			// Every choice except the sensor hit puts the player to sleep level 1.
			if (itsMode!=8) itsGamePlayer.GetComponent<GamePlayerController>().SetSleepLevel(1);

			yield return new WaitForSeconds(0.1f);

			if (itsMode==2)
			{
				// Waits until the help camera drops below y -0.29, climbs back above -0.28 and is
				// destroyed, then shows the buttons again.
				theHelpCameraInstance=Instantiate(itsHelpCamera);
				while (-0.29f<theHelpCameraInstance.transform.position.y) yield return new WaitForSeconds(0.1f);
				while (theHelpCameraInstance.transform.position.y<-0.28f) yield return new WaitForSeconds(0.1f);
				while (theHelpCameraInstance) yield return new WaitForSeconds(0.1f);
			}
		}

		if (itsMode<9)
		{
			GetComponent<AudioSource>().Play();
			theGoalPointerInstance.GetComponent<GoalPointerAction>().GoAway();
			Destroy(gameObject,.35f);
		}
		else
		{
			Destroy(theGoalPointerInstance);
			Instantiate(itsQuitScreen);
		}
	}

	public virtual void OnGUI()
	{
		if (itsMode==1)
		{
			useGUILayout=false;
			GUI.matrix=itsGuiMatrix;
			if (GUI.Button(new Rect(700,550,70,30),"説明",itsButtonStyle)) itsMode=2;
			if (GUI.Button(new Rect(30,550,70,30),"終了",itsButtonStyle)) itsMode=9;
		}
	}

	public virtual void SensorHit()
	{
		// Only counts while the buttons are shown, so a hit during help does nothing.
		if (itsMode==1) itsMode=8;
	}

	public virtual void ChangeGuiMatrix(Matrix4x4 theGuiMatrix)
    {
        itsGuiMatrix=theGuiMatrix;
    }
}
