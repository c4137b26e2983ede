/*
 * Runs the startup sequence. It resets two player-pref records, builds the barriers, spawns the
 * game controller and forces a collection, with a 0.1–0.2 s gap between steps. It then starts
 * Update moving this object, and 1.7 s later it wakes the player, sends GameOpen(true) to the
 * controller and destroys itself.
 */
using UnityEngine;
using System.Collections;  

[System.Serializable]
public class StartupScreenAction : MonoBehaviour
{
	public	StaticBarrierMaker	itsBarrierMaker;
	public	GameObject			itsGameController;

	private	Transform			itsTransform;
	private	float				itsSpeedY;
	private	Vector3				itsSpeed;

	private	int					itsPhase;


	public virtual void Awake ()
	{
		itsTransform=transform;
		itsSpeedY=0;
		itsSpeed=Vector3.zero;

		itsPhase=0;
	}

	public virtual IEnumerator Start ()
	{
		GameObject	theGameController=null;

		if (0<PlayerPrefs.GetInt("GameRecord8",0)) PlayerPrefs.SetInt("GameRecord8",0);
		if (PlayerPrefs.GetInt("LastGameIndex",8)<8) PlayerPrefs.SetInt("LastGameIndex",8);

		yield return new WaitForSeconds(.1f);

		itsBarrierMaker.MakeBarriers();

		yield return new WaitForSeconds(.1f);

		theGameController=Instantiate(itsGameController);

		yield return new WaitForSeconds(.1f);

		System.GC.Collect();

		yield return new WaitForSeconds(.2f);

		itsPhase=1;
		itsSpeedY=-.1f;
		itsSpeed=new Vector3(0,itsSpeedY,0);

		yield return new WaitForSeconds(1.7f);

		((GamePlayerController)GameObject.FindWithTag("Player").GetComponent(typeof(GamePlayerController))).SetSleepLevel(0);
		theGameController.SendMessage("GameOpen",true,SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);

	}

	public virtual void Update()
	{
		if (0<itsPhase)
		{
			if (itsSpeedY<1.2f)
			{
				// At 1.5 units/s² the speed climbs from -0.1 to the 1.2 cap in about 0.87 s, and
				// stays constant after that.
				itsSpeedY+=1.5f*Time.deltaTime;
				if (1.2f<itsSpeedY) itsSpeedY=1.2f;
				itsSpeed=new Vector3(0,itsSpeedY,0);
			}

			itsTransform.Translate(itsSpeed*Time.deltaTime);
		}
	}
}
