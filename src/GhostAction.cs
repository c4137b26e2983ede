/*
 * Runs a ghost as a phase machine. After a delay it records the camera position and waits for the
 * player to look at it steadily while the sleep level is below 1. It then rises, hovers and sinks
 * away. Start handles the waiting and gaze checks once a second, Update drives the timed phases 2
 * to 5, and OnExplosion scores only while the ghost hovers. Moving the camera more than 0.5 from
 * the recorded spot destroys or dismisses it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GhostAction : MonoBehaviour
{
		public int itsScore;
	
	/// <summary>
	/// Shared by all ghosts and looked up by the first one that starts.
	/// </summary>
	[System.NonSerialized]
	private static Transform itsCameraTransform;
	[System.NonSerialized]
	private static GamePlayerController itsGamePlayerController;
	
	private Transform itsTransform;
	/// <summary>
	/// 0 waiting, 1 watching for the gaze, 2 being looked at, 3 rising, 4 hovering, 5 sinking; 6
	/// and 7 mean finished.
	/// </summary>
	private int itsPhase;
	private Vector3 itsCameraPosition;
	private float itsAppearTime;
	private float itsLeaveTime;
	public virtual void Awake()
	{
		itsTransform = transform;
		itsPhase = 0;
		// Infinity keeps the time comparisons in Update false until a real deadline is set.
		itsAppearTime = float.PositiveInfinity;
		itsLeaveTime = float.PositiveInfinity;
	}
	
	public virtual IEnumerator Start()
	{
		if(!itsCameraTransform) itsCameraTransform = Camera.main.transform;
		if(!itsGamePlayerController) itsGamePlayerController = (GamePlayerController)GameObject.FindWithTag("Player").GetComponent(typeof(GamePlayerController));
		
		yield return new WaitForSeconds(1);
		// The camera position after 1 second is the reference for every later distance check.
		itsCameraPosition = itsCameraTransform.position;
		
		yield return new WaitForSeconds(3.3f);
		itsPhase = 1;
		
		// Returns to phase 1 when Update drops phase 2 back; ends once the phase reaches 3 or
		// more.
		while(itsPhase < 3)
		{
			while(itsPhase == 1)
			{
				// Both checks run only while the sleep level is below 1. The else pairs with the
				// distance test, so a moved camera takes priority over the gaze.
				if(itsGamePlayerController.RefSleepLevel() < 1)
					if( Vector3.Distance(itsCameraTransform.position, itsCameraPosition) > 0.5f)
					{
						itsPhase = 6;
						Destroy(gameObject);
					}
					else if ( Vector3.Angle(itsCameraTransform.InverseTransformPoint(itsTransform.position), Vector3.forward) < 10)
					{
						// Looking within 10 degrees of the ghost starts a 5 second stare; if the
						// gaze holds that long, Update starts the rise.
						itsAppearTime = Time.time + 5;
						itsPhase = 2;
					}
				yield return new WaitForSeconds(1);
			}
			while(itsPhase == 2) yield return new WaitForSeconds(0.1f);
			
			yield return null;
		}
	}
	
	public virtual void Update()
	{
		var aPosition = Vector3.zero;
		
		switch( itsPhase)
		{
		case 2:
			// Phase 2 ends in one of three ways: the rise after 5 seconds, destruction if the
			// camera moved, or a return to phase 1 if the ghost leaves the 10 degree cone.
			if( itsAppearTime < Time.time) itsPhase = 3;
			else if( Vector3.Distance(itsCameraTransform.position, itsCameraPosition) > 0.5f)
			{
				itsPhase = 6;
				Destroy(gameObject);				
			}
			else if ( Vector3.Angle(itsCameraTransform.InverseTransformPoint(itsTransform.position), Vector3.forward) > 10)
			{
				itsAppearTime = float.PositiveInfinity;
				itsPhase = 1;
			}
			break;
			
		case 3:
			aPosition = itsTransform.position;
			// Rises 1 unit per second until clamped at height 1.4, then hovers for up to 10
			// seconds.
			aPosition.y = aPosition.y + Time.deltaTime;
			itsTransform.position = aPosition;
			if(itsTransform.position.y > 1.4f)
			{
				itsLeaveTime = Time.time + 10;
				aPosition = itsTransform.position;
				aPosition.y = 1.4f;
				itsTransform.position = aPosition;
				itsPhase = 4;
			}
			break;
		
		case 4:
			// Hovering ends when the 10 seconds run out or the camera moves away; either way the
			// ghost sinks.
			if( itsLeaveTime < Time.time) itsPhase = 5;
			else if( Vector3.Distance(itsCameraTransform.position, itsCameraPosition) > 0.5f)
				itsPhase = 5;
			break;
		
		case 5:
			aPosition = itsTransform.position;
			// Sinks 1 unit per second and is destroyed at height 0.5.
			aPosition.y = aPosition.y - Time.deltaTime;
			itsTransform.position = aPosition;
			if(itsTransform.position.y < 0.5f)
			{
				aPosition = itsTransform.position;
				aPosition.y = 0.5f;
				itsTransform.position = aPosition;
				itsPhase = 6;
				Destroy(gameObject);
			}
			break;
		}
	}
	
	public virtual void OnExplosion(Vector3 thePower)
	{
		var aRate = 0.0f;
		
		if( itsPhase == 4)
		{
			// Only power above 4.5 during hovering counts. It adds the score, turns on double
			// score on the object found by that name, and removes the ghost.
			aRate = thePower.magnitude - 4.5f;
			
			if( aRate > 0)
			{
				((GameScoreProbe)GetComponent(typeof(GameScoreProbe))).IncreaseScore(itsScore);
				((GameScoreManager)GameObject.Find("WorldDicePrefab(Clone)").GetComponent(typeof(GameScoreManager))).SetDoubleScore();
				itsPhase = 7;
				Destroy(gameObject);
			}
		}
	}
}
