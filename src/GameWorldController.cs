/*
 * Runs the game as an endless loop of rounds on a Unity object that also carries a MonolithMotor.
 * Start builds a level with GameSetup, waits for the player's sleep level to reach zero, spawns a
 * start sensor, and starts scoring once that sensor is gone. A round goes on to its goal stage
 * when the player is within 10 units of this object and the spawned boss is destroyed; it then
 * needs GoalTest to pass, and it fails if the score manager stops reporting busy first. Either
 * outcome sleeps the player, spawns a camera prefab and starts the monolith's GoDown. GameReset
 * then removes tagged objects before the next GameSetup replaces itsScoreManager and
 * itsBossInstance.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable()]
public class GameWorldController : MonoBehaviour
{
	/// <summary>
	/// GameSetup reads indices 0 to 5, so at least six prefabs are needed. Index 0 is placed four
	/// times by the rotation loop, index 2 five times around (90,0,0) and index 3 four times around
	/// (-90,0,0).
	/// </summary>
	public GameObject[] itsBarriers;

	/// <summary>
	/// GameSetup uses indices 0 to 4 and calls GetComponent&lt;EnemyMotor&gt;().Deploy on each
	/// instance, so each of those prefabs needs an EnemyMotor. Index 4 becomes the boss the round
	/// loop waits on.
	/// </summary>
	public GameObject[] itsEnemies;

	/// <summary>
	/// Only entry 0 is used, once per GameSetup.
	/// </summary>
	public GameObject[] itsExtras;

	/// <summary>
	/// Spawned after a cleared round, while the retry camera is spawned after a failed one. Neither
	/// instance is kept or destroyed here.
	/// </summary>
	public GameObject itsTransitionCamera;

	public GameObject itsRetryCamera;

	/// <summary>
	/// Must carry a GameScoreManager. GameSetup spawns it at (0,1.2,90) each round, and GameReset
	/// destroys that instance through itsScoreManager.
	/// </summary>
	public GameObject itsWorldDice;

	/// <summary>
	/// GameReady spawns this at the player's position, and scoring does not start until that
	/// instance is gone.
	/// </summary>
	public GameObject itsStartSensor;

	/// <summary>
	/// Found once in Start by the Player tag. If no active object has that tag, the next line
	/// throws.
	/// </summary>
	private GameObject itsGamePlayer;

	private Transform itsGamePlayerTransform;

	private GamePlayerController itsGamePlayerController;

	private Transform itsTransform;

	/// <summary>
	/// Taken from this same object. GoUp and GoDown run as coroutines owned by this component.
	/// </summary>
	private MonolithMotor itsMonolithMotor;

	/// <summary>
	/// Replaced in every GameSetup. RefGameBusy returning false during the distance wait or the
	/// goal wait is what fails a round.
	/// </summary>
	private GameScoreManager itsScoreManager;

	/// <summary>
	/// Unity's bool conversion turns false once this instance is destroyed, which is how Start sees
	/// that the sensor is gone.
	/// </summary>
	private GameObject itsStartSensorInstance;

	/// <summary>
	/// Read the same way as the sensor: the distance wait continues while this boss instance still
	/// exists.
	/// </summary>
	private GameObject itsBossInstance;

	public void Awake()
	{
		itsTransform = transform;
		itsMonolithMotor = (MonolithMotor)GetComponent(typeof(MonolithMotor));
	}

	/// <summary>
	/// As a coroutine this never returns, and each pass of the outer loop is one round. The polling
	/// waits depend on state changed only by other code: the player's sleep level, the start sensor
	/// and the boss.
	/// </summary>
	public IEnumerator Start()
	{
		bool isGameFailed = default(bool);
		itsGamePlayer = GameObject.FindWithTag("Player");
		itsGamePlayerTransform = itsGamePlayer.transform;
		itsGamePlayerController = (GamePlayerController)itsGamePlayer.GetComponent(typeof(GamePlayerController));
		while (true)
		{
			// Reset each round, because a failure in either wait below only sets this flag and
			// breaks out.
			isGameFailed = false;
			GameSetup();
			// Polls every 0.1 s. GameClear and GameFail set the level to 1, so from the second
			// round on this waits until something lowers it to 0 or below.
			while (0 < itsGamePlayerController.RefSleepLevel())
			{
				yield return new WaitForSeconds(0.1f);
			}
			GameReady();
			yield return new WaitForSeconds(0.1f);
			while (itsStartSensorInstance)
			{
				yield return new WaitForSeconds(0.1f);
			}
			GameStart();
			// The 1.5 s pause passes before RefGameBusy is first checked.
			yield return new WaitForSeconds(1.5f);
			// Both conditions must clear before the loop exits. A player 8 units away with the
			// boss alive keeps it looping, and so does a destroyed boss with the player 12 units
			// away. The busy check runs once per frame, after the yield.
			while (10f < Vector3.Distance(itsGamePlayerTransform.position, itsTransform.position) || itsBossInstance)
			{
				yield return null;
				if (!itsScoreManager.RefGameBusy())
				{
					isGameFailed = true;
					break;
				}
			}
			if (!isGameFailed)
			{
				GameGoal();
				yield return new WaitForSeconds(0.1f);
				// GoalTest is polled every 0.1 s, with the same busy check as the wait above.
				while (!GoalTest())
				{
					yield return new WaitForSeconds(0.1f);
					if (!itsScoreManager.RefGameBusy())
					{
						isGameFailed = true;
						break;
					}
				}
			}
			if (!isGameFailed)
			{
				// Yielding on StartCoroutine waits for GameClear's own 0.3 s body, but not for the
				// GoDown it starts. The 7.05 s or 5 s pause is all the time given before
				// GameReset.
				yield return StartCoroutine(GameClear());
				yield return new WaitForSeconds(7.05f);
			}
			else
			{
				yield return StartCoroutine(GameFail());
				yield return new WaitForSeconds(5f);
			}
			// GameReset runs to its end before the 1 s pause and the next GameSetup, so the old
			// score manager and tagged objects are destroyed before new ones spawn.
			yield return StartCoroutine(GameReset());
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Returns true only when all five rays from the main camera hit a collider tagged Monolith
	/// within 2 units. The rays pass through the four viewport corners and the centre. Any miss or
	/// other tag clears the result, and all five rays are cast even after one fails. Camera.main
	/// must exist or this throws.
	/// </summary>
	private bool GoalTest()
	{
		RaycastHit theHit = default(RaycastHit);
		bool theResult = default(bool);
		theResult = true;
		// Viewport (0,0) is the bottom-left corner and (1,1) the top-right; the z component does
		// not change the ray.
		if (Physics.Raycast(Camera.main.ViewportPointToRay(new Vector3(0f, 0f, 0f)), out theHit, 2f))
		{
			if (theHit.transform.tag != "Monolith")
			{
				theResult = false;
			}
		}
		else
		{
			theResult = false;
		}
		if (Physics.Raycast(Camera.main.ViewportPointToRay(new Vector3(0f, 1f, 0f)), out theHit, 2f))
		{
			if (theHit.transform.tag != "Monolith")
			{
				theResult = false;
			}
		}
		else
		{
			theResult = false;
		}
		if (Physics.Raycast(Camera.main.ViewportPointToRay(new Vector3(1f, 0f, 0f)), out theHit, 2f))
		{
			if (theHit.transform.tag != "Monolith")
			{
				theResult = false;
			}
		}
		else
		{
			theResult = false;
		}
		if (Physics.Raycast(Camera.main.ViewportPointToRay(new Vector3(1f, 1f, 0f)), out theHit, 2f))
		{
			if (theHit.transform.tag != "Monolith")
			{
				theResult = false;
			}
		}
		else
		{
			theResult = false;
		}
		if (Physics.Raycast(Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f)), out theHit, 2f))
		{
			if (theHit.transform.tag != "Monolith")
			{
				theResult = false;
			}
		}
		else
		{
			theResult = false;
		}
		return theResult;
	}

	/// <summary>
	/// Spawns one round's level at fixed positions. Nothing is reused, so every call adds a full
	/// new set and relies on GameReset having removed the previous one.
	/// </summary>
	private void GameSetup()
	{
		int i = default(int);
		// The round's score manager comes from the world dice instance, which GameReset later
		// destroys through this field.
		itsScoreManager = (GameScoreManager)UnityEngine.Object.Instantiate(itsWorldDice, new Vector3(0f, 1.2f, 90f), Quaternion.identity).GetComponent(typeof(GameScoreManager));
		// These eight lie about 2 units from (0,0,90) horizontally, matching the last argument:
		// (0,92) is exactly 2 away and (1.4,91.4) is about 1.98. The second argument steps by 45
		// degrees around the ring.
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(0f, 1.2f, 92f), 270f, new Vector3(0f, 0f, 90f), 2f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(2f, 1.2f, 90f), 0f, new Vector3(0f, 0f, 90f), 2f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(0f, 1.2f, 88f), 90f, new Vector3(0f, 0f, 90f), 2f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(-2f, 1.2f, 90f), 180f, new Vector3(0f, 0f, 90f), 2f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(1.4f, 1.2f, 91.4f), 315f, new Vector3(0f, 0f, 90f), 2f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(1.4f, 1.2f, 88.6f), 45f, new Vector3(0f, 0f, 90f), 2f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(-1.4f, 1.2f, 88.6f), 135f, new Vector3(0f, 0f, 90f), 2f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(-1.4f, 1.2f, 91.4f), 225f, new Vector3(0f, 0f, 90f), 2f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(-0.15f, 2.5f, 90f), 0f, new Vector3(0f, 0f, 90f), 0.1f);
		UnityEngine.Object.Instantiate(itsEnemies[3]).GetComponent<EnemyMotor>().Deploy(new Vector3(0f, 2.5f, 120f), 90f, new Vector3(-0.1f, 0f, -0.1f), 120.1f);
		// Each barrier starts at (0,1.5,-61) and is swung about the world origin by 180, 270, 360
		// and 450 degrees. This places them at (0,61), (61,0), (0,-61) and (-61,0), each 61 units
		// out.
		for (i = 0; i < 4; i++)
		{
			GameObject theBarrier = UnityEngine.Object.Instantiate(itsBarriers[0], new Vector3(0f, 1.5f, -61f), Quaternion.Euler(10f, 0f, 0f));
			Transform theBarrierTransform = theBarrier.transform;
			theBarrierTransform.RotateAround(Vector3.zero, Vector3.up, i * 90 + 180);
		}
		// Barrier 1 sits at (0,-80), with seven enemies around that point. Three are 2 away, e.g.
		// (1.732,-81) is sqrt(3+1)=2 from it, and four are 3.2 away.
		UnityEngine.Object.Instantiate(itsBarriers[1], new Vector3(0f, 1.2f, -80f), Quaternion.identity);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(0f, 1.2f, -78f), 90f, new Vector3(0f, 0f, -80f), 2f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(1.732f, 1.2f, -81f), 210f, new Vector3(0f, 0f, -80f), 2f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(-1.732f, 1.2f, -81f), 330f, new Vector3(0f, 0f, -80f), 2f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(0f, 1.2f, -76.8f), 270f, new Vector3(0f, 0f, -80f), 3.2f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(3.2f, 1.2f, -80f), 0f, new Vector3(0f, 0f, -80f), 3.2f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(0f, 1.2f, -83.2f), 90f, new Vector3(0f, 0f, -80f), 3.2f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(-3.2f, 1.2f, -80f), 180f, new Vector3(0f, 0f, -80f), 3.2f);
		// Five copies of barrier 2 form a plus shape around (90,0,0), 5 units apart. The next five
		// enemies are each 2 from one of those points, and two more use (90,0,0) at 8 and 10.
		UnityEngine.Object.Instantiate(itsBarriers[2], new Vector3(90f, 0.7f, 0f), Quaternion.identity);
		UnityEngine.Object.Instantiate(itsBarriers[2], new Vector3(90f, 0.7f, 5f), Quaternion.identity);
		UnityEngine.Object.Instantiate(itsBarriers[2], new Vector3(95f, 0.7f, 0f), Quaternion.identity);
		UnityEngine.Object.Instantiate(itsBarriers[2], new Vector3(90f, 0.7f, -5f), Quaternion.identity);
		UnityEngine.Object.Instantiate(itsBarriers[2], new Vector3(85f, 0.7f, 0f), Quaternion.identity);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(90f, 1.2f, 2f), 270f, new Vector3(90f, 0f, 0f), 2f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(90f, 1.2f, 7f), 90f, new Vector3(90f, 0f, 5f), 2f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(95f, 1.2f, 2f), 90f, new Vector3(95f, 0f, 0f), 2f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(90f, 1.2f, -3f), 90f, new Vector3(90f, 0f, -5f), 2f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(85f, 1.2f, 2f), 90f, new Vector3(85f, 0f, 0f), 2f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(90f, 1.2f, 8f), 90f, new Vector3(90f, 0f, 0f), 8f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(90f, 1.2f, 10f), 270f, new Vector3(90f, 0f, 0f), 10f);
		// Four copies of barrier 3 sit 0.4 off each axis around (-90,0,0), yawed 45, 135, 225 and
		// 315 degrees, with barrier 4 at the centre. Ten enemies follow along z at 1.5-unit steps
		// from 6.5 to 12.5 on each side.
		UnityEngine.Object.Instantiate(itsBarriers[3], new Vector3(-89.6f, 0.97f, 0.4f), Quaternion.Euler(90f, 45f, 0f));
		UnityEngine.Object.Instantiate(itsBarriers[3], new Vector3(-89.6f, 0.97f, -0.4f), Quaternion.Euler(90f, 135f, 0f));
		UnityEngine.Object.Instantiate(itsBarriers[3], new Vector3(-90.4f, 0.97f, -0.4f), Quaternion.Euler(90f, 225f, 0f));
		UnityEngine.Object.Instantiate(itsBarriers[3], new Vector3(-90.4f, 0.97f, 0.4f), Quaternion.Euler(90f, 315f, 0f));
		UnityEngine.Object.Instantiate(itsBarriers[4], new Vector3(-90f, 1.1f, 0f), Quaternion.identity);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(-90f, 1.2f, 6.5f), 270f, new Vector3(-90f, 0f, 0f), 6.5f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(-90f, 1.2f, 8f), 90f, new Vector3(-90f, 0f, 0f), 8f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(-90f, 1.2f, 9.5f), 270f, new Vector3(-90f, 0f, 0f), 9.5f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(-90f, 1.2f, 11f), 90f, new Vector3(-90f, 0f, 0f), 11f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(-90f, 1.2f, 12.5f), 270f, new Vector3(-90f, 0f, 0f), 12.5f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(-90f, 1.2f, -6.5f), 90f, new Vector3(-90f, 0f, 0f), 6.5f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(-90f, 1.2f, -8f), 270f, new Vector3(-90f, 0f, 0f), 8f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(-90f, 1.2f, -9.5f), 90f, new Vector3(-90f, 0f, 0f), 9.5f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(-90f, 1.2f, -11f), 270f, new Vector3(-90f, 0f, 0f), 11f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(-90f, 1.2f, -12.5f), 90f, new Vector3(-90f, 0f, 0f), 12.5f);
		// Four mirrored groups of three, one per quadrant, each enemy 5 from its own point. For
		// example, (67.4,73.5) to (71.732,71) is sqrt(4.332² + 2.5²) ≈ 5.
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(70f, 1.2f, 62f), 90f, new Vector3(70f, 0f, 67f), 5f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(67.4f, 1.2f, 73.5f), 210f, new Vector3(71.732f, 0f, 71f), 5f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(72.6f, 1.2f, 73.5f), 330f, new Vector3(68.268f, 0f, 71f), 5f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(-70f, 1.2f, 62f), 270f, new Vector3(-70f, 0f, 67f), 5f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(-67.4f, 1.2f, 73.5f), 150f, new Vector3(-71.732f, 0f, 71f), 5f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(-72.6f, 1.2f, 73.5f), 30f, new Vector3(-68.268f, 0f, 71f), 5f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(70f, 1.2f, -62f), 90f, new Vector3(70f, 0f, -67f), 5f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(67.4f, 1.2f, -73.5f), 330f, new Vector3(71.732f, 0f, -71f), 5f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(72.6f, 1.2f, -73.5f), 210f, new Vector3(68.268f, 0f, -71f), 5f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(-70f, 1.2f, -62f), 270f, new Vector3(-70f, 0f, -67f), 5f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(-67.4f, 1.2f, -73.5f), 30f, new Vector3(-71.732f, 0f, -71f), 5f);
		UnityEngine.Object.Instantiate(itsEnemies[0]).GetComponent<EnemyMotor>().Deploy(new Vector3(-72.6f, 1.2f, -73.5f), 150f, new Vector3(-68.268f, 0f, -71f), 5f);
		// Two rings of eight type-3 enemies around the origin at 45-degree steps: radius 65, where
		// the diagonal (46,46) is about 65.05 out, and radius 67.
		UnityEngine.Object.Instantiate(itsEnemies[3]).GetComponent<EnemyMotor>().Deploy(new Vector3(0f, 1.2f, 65f), 90f, new Vector3(0f, 0f, 0f), 65f);
		UnityEngine.Object.Instantiate(itsEnemies[3]).GetComponent<EnemyMotor>().Deploy(new Vector3(46f, 1.2f, 46f), 135f, new Vector3(0f, 0f, 0f), 65f);
		UnityEngine.Object.Instantiate(itsEnemies[3]).GetComponent<EnemyMotor>().Deploy(new Vector3(65f, 1.2f, 0f), 180f, new Vector3(0f, 0f, 0f), 65f);
		UnityEngine.Object.Instantiate(itsEnemies[3]).GetComponent<EnemyMotor>().Deploy(new Vector3(46f, 1.2f, -46f), 225f, new Vector3(0f, 0f, 0f), 65f);
		UnityEngine.Object.Instantiate(itsEnemies[3]).GetComponent<EnemyMotor>().Deploy(new Vector3(0f, 1.2f, -65f), 270f, new Vector3(0f, 0f, 0f), 65f);
		UnityEngine.Object.Instantiate(itsEnemies[3]).GetComponent<EnemyMotor>().Deploy(new Vector3(-46f, 1.2f, -46f), 315f, new Vector3(0f, 0f, 0f), 65f);
		UnityEngine.Object.Instantiate(itsEnemies[3]).GetComponent<EnemyMotor>().Deploy(new Vector3(-65f, 1.2f, 0f), 0f, new Vector3(0f, 0f, 0f), 65f);
		UnityEngine.Object.Instantiate(itsEnemies[3]).GetComponent<EnemyMotor>().Deploy(new Vector3(-46f, 1.2f, 46f), 45f, new Vector3(0f, 0f, 0f), 65f);
		UnityEngine.Object.Instantiate(itsEnemies[3]).GetComponent<EnemyMotor>().Deploy(new Vector3(0f, 1.2f, 67f), 270f, new Vector3(0f, 0f, 0f), 67f);
		UnityEngine.Object.Instantiate(itsEnemies[3]).GetComponent<EnemyMotor>().Deploy(new Vector3(47f, 1.2f, 47f), 315f, new Vector3(0f, 0f, 0f), 67f);
		UnityEngine.Object.Instantiate(itsEnemies[3]).GetComponent<EnemyMotor>().Deploy(new Vector3(67f, 1.2f, 0f), 0f, new Vector3(0f, 0f, 0f), 67f);
		UnityEngine.Object.Instantiate(itsEnemies[3]).GetComponent<EnemyMotor>().Deploy(new Vector3(47f, 1.2f, -47f), 45f, new Vector3(0f, 0f, 0f), 67f);
		UnityEngine.Object.Instantiate(itsEnemies[3]).GetComponent<EnemyMotor>().Deploy(new Vector3(0f, 1.2f, -67f), 90f, new Vector3(0f, 0f, 0f), 67f);
		UnityEngine.Object.Instantiate(itsEnemies[3]).GetComponent<EnemyMotor>().Deploy(new Vector3(-47f, 1.2f, -47f), 135f, new Vector3(0f, 0f, 0f), 67f);
		UnityEngine.Object.Instantiate(itsEnemies[3]).GetComponent<EnemyMotor>().Deploy(new Vector3(-67f, 1.2f, 0f), 180f, new Vector3(0f, 0f, 0f), 67f);
		UnityEngine.Object.Instantiate(itsEnemies[3]).GetComponent<EnemyMotor>().Deploy(new Vector3(-47f, 1.2f, 47f), 225f, new Vector3(0f, 0f, 0f), 67f);
		// Types 1 and 2 alternate around the origin in rings of eight at 26, 27, 48 and 50 units.
		UnityEngine.Object.Instantiate(itsEnemies[1]).GetComponent<EnemyMotor>().Deploy(new Vector3(0f, 1.2f, 26f), 90f, new Vector3(0f, 0f, 0f), 26f);
		UnityEngine.Object.Instantiate(itsEnemies[2]).GetComponent<EnemyMotor>().Deploy(new Vector3(18.4f, 1.2f, 18.4f), 135f, new Vector3(0f, 0f, 0f), 26f);
		UnityEngine.Object.Instantiate(itsEnemies[1]).GetComponent<EnemyMotor>().Deploy(new Vector3(26f, 1.2f, 0f), 180f, new Vector3(0f, 0f, 0f), 26f);
		UnityEngine.Object.Instantiate(itsEnemies[2]).GetComponent<EnemyMotor>().Deploy(new Vector3(18.4f, 1.2f, -18.4f), 225f, new Vector3(0f, 0f, 0f), 26f);
		UnityEngine.Object.Instantiate(itsEnemies[1]).GetComponent<EnemyMotor>().Deploy(new Vector3(0f, 1.2f, -26f), 270f, new Vector3(0f, 0f, 0f), 26f);
		UnityEngine.Object.Instantiate(itsEnemies[2]).GetComponent<EnemyMotor>().Deploy(new Vector3(-18.4f, 1.2f, -18.4f), 315f, new Vector3(0f, 0f, 0f), 26f);
		UnityEngine.Object.Instantiate(itsEnemies[1]).GetComponent<EnemyMotor>().Deploy(new Vector3(-26f, 1.2f, 0f), 0f, new Vector3(0f, 0f, 0f), 26f);
		UnityEngine.Object.Instantiate(itsEnemies[2]).GetComponent<EnemyMotor>().Deploy(new Vector3(-18.4f, 1.2f, 18.4f), 45f, new Vector3(0f, 0f, 0f), 26f);
		UnityEngine.Object.Instantiate(itsEnemies[2]).GetComponent<EnemyMotor>().Deploy(new Vector3(0f, 1.2f, 27f), 270f, new Vector3(0f, 0f, 0f), 27f);
		UnityEngine.Object.Instantiate(itsEnemies[1]).GetComponent<EnemyMotor>().Deploy(new Vector3(19f, 1.2f, 19f), 315f, new Vector3(0f, 0f, 0f), 27f);
		UnityEngine.Object.Instantiate(itsEnemies[2]).GetComponent<EnemyMotor>().Deploy(new Vector3(27f, 1.2f, 0f), 0f, new Vector3(0f, 0f, 0f), 27f);
		UnityEngine.Object.Instantiate(itsEnemies[1]).GetComponent<EnemyMotor>().Deploy(new Vector3(19f, 1.2f, -19f), 45f, new Vector3(0f, 0f, 0f), 27f);
		UnityEngine.Object.Instantiate(itsEnemies[2]).GetComponent<EnemyMotor>().Deploy(new Vector3(0f, 1.2f, -27f), 90f, new Vector3(0f, 0f, 0f), 27f);
		UnityEngine.Object.Instantiate(itsEnemies[1]).GetComponent<EnemyMotor>().Deploy(new Vector3(-19f, 1.2f, -19f), 135f, new Vector3(0f, 0f, 0f), 27f);
		UnityEngine.Object.Instantiate(itsEnemies[2]).GetComponent<EnemyMotor>().Deploy(new Vector3(-27f, 1.2f, 0f), 180f, new Vector3(0f, 0f, 0f), 27f);
		UnityEngine.Object.Instantiate(itsEnemies[1]).GetComponent<EnemyMotor>().Deploy(new Vector3(-19f, 1.2f, 19f), 225f, new Vector3(0f, 0f, 0f), 27f);
		UnityEngine.Object.Instantiate(itsEnemies[1]).GetComponent<EnemyMotor>().Deploy(new Vector3(0f, 1.2f, 48f), 90f, new Vector3(0f, 0f, 0f), 48f);
		UnityEngine.Object.Instantiate(itsEnemies[2]).GetComponent<EnemyMotor>().Deploy(new Vector3(34f, 1.2f, 34f), 135f, new Vector3(0f, 0f, 0f), 48f);
		UnityEngine.Object.Instantiate(itsEnemies[1]).GetComponent<EnemyMotor>().Deploy(new Vector3(48f, 1.2f, 0f), 180f, new Vector3(0f, 0f, 0f), 48f);
		UnityEngine.Object.Instantiate(itsEnemies[2]).GetComponent<EnemyMotor>().Deploy(new Vector3(34f, 1.2f, -34f), 225f, new Vector3(0f, 0f, 0f), 48f);
		UnityEngine.Object.Instantiate(itsEnemies[1]).GetComponent<EnemyMotor>().Deploy(new Vector3(0f, 1.2f, -48f), 270f, new Vector3(0f, 0f, 0f), 48f);
		UnityEngine.Object.Instantiate(itsEnemies[2]).GetComponent<EnemyMotor>().Deploy(new Vector3(-34f, 1.2f, -34f), 315f, new Vector3(0f, 0f, 0f), 48f);
		UnityEngine.Object.Instantiate(itsEnemies[1]).GetComponent<EnemyMotor>().Deploy(new Vector3(-48f, 1.2f, 0f), 0f, new Vector3(0f, 0f, 0f), 48f);
		UnityEngine.Object.Instantiate(itsEnemies[2]).GetComponent<EnemyMotor>().Deploy(new Vector3(-34f, 1.2f, 34f), 45f, new Vector3(0f, 0f, 0f), 48f);
		UnityEngine.Object.Instantiate(itsEnemies[2]).GetComponent<EnemyMotor>().Deploy(new Vector3(0f, 1.2f, 50f), 270f, new Vector3(0f, 0f, 0f), 50f);
		UnityEngine.Object.Instantiate(itsEnemies[1]).GetComponent<EnemyMotor>().Deploy(new Vector3(35.4f, 1.2f, 35.4f), 315f, new Vector3(0f, 0f, 0f), 50f);
		UnityEngine.Object.Instantiate(itsEnemies[2]).GetComponent<EnemyMotor>().Deploy(new Vector3(50f, 1.2f, 0f), 0f, new Vector3(0f, 0f, 0f), 50f);
		UnityEngine.Object.Instantiate(itsEnemies[1]).GetComponent<EnemyMotor>().Deploy(new Vector3(35.4f, 1.2f, -35.4f), 45f, new Vector3(0f, 0f, 0f), 50f);
		UnityEngine.Object.Instantiate(itsEnemies[2]).GetComponent<EnemyMotor>().Deploy(new Vector3(0f, 1.2f, -50f), 90f, new Vector3(0f, 0f, 0f), 50f);
		UnityEngine.Object.Instantiate(itsEnemies[1]).GetComponent<EnemyMotor>().Deploy(new Vector3(-35.4f, 1.2f, -35.4f), 135f, new Vector3(0f, 0f, 0f), 50f);
		UnityEngine.Object.Instantiate(itsEnemies[2]).GetComponent<EnemyMotor>().Deploy(new Vector3(-50f, 1.2f, 0f), 180f, new Vector3(0f, 0f, 0f), 50f);
		UnityEngine.Object.Instantiate(itsEnemies[1]).GetComponent<EnemyMotor>().Deploy(new Vector3(-35.4f, 1.2f, 35.4f), 225f, new Vector3(0f, 0f, 0f), 50f);
		// Barrier 5 and extra 0 are spawned without a position, so they take the prefab's own
		// transform.
		UnityEngine.Object.Instantiate(itsBarriers[5]);
		// The reference is kept so Start can wait until this boss is destroyed.
		itsBossInstance = UnityEngine.Object.Instantiate(itsEnemies[4]);
		itsBossInstance.GetComponent<EnemyMotor>().Deploy(new Vector3(0f, 8.2f, 1.6f), 270f, new Vector3(0f, 0f, 0f), 1.59155f);
		UnityEngine.Object.Instantiate(itsExtras[0]);
	}

	private void GameReady()
	{
		// Nothing in this class destroys this instance; Start only waits until it is gone.
		itsStartSensorInstance = UnityEngine.Object.Instantiate(itsStartSensor, itsGamePlayer.transform.position, Quaternion.identity);
	}

	private void GameStart()
	{
		// Starts scoring on the current round's score manager, after which Start polls
		// RefGameBusy.
		itsScoreManager.GameStart();
	}

	private void GameGoal()
	{
		// GoUp runs as a coroutine on this component and is not awaited; Start begins polling
		// GoalTest 0.1 s later.
		StartCoroutine(itsMonolithMotor.GoUp());
	}

	private IEnumerator GameClear()
	{
		// Only the clear path calls GameEnd, because the fail path is entered after RefGameBusy
		// has already returned false. The sleep level is set before the 0.3 s pause, and the
		// camera spawns after it.
		itsScoreManager.GameEnd();
		itsGamePlayerController.SetSleepLevel(1);
		yield return new WaitForSeconds(0.3f);
		UnityEngine.Object.Instantiate(itsTransitionCamera);
		StartCoroutine(itsMonolithMotor.GoDown());
	}

	private IEnumerator GameFail()
	{
		// Same order as GameClear, but without GameEnd and with the retry camera.
		itsGamePlayerController.SetSleepLevel(1);
		yield return new WaitForSeconds(0.3f);
		UnityEngine.Object.Instantiate(itsRetryCamera);
		StartCoroutine(itsMonolithMotor.GoDown());
	}

	private IEnumerator GameReset()
	{
		GameObject[] theCleanObjects = null;
		GameObject theCleanObject = null;
		// Puts the player back at (0,1.23,-100) facing world forward before any cleanup.
		itsGamePlayer.transform.position = new Vector3(0f, 1.23f, -100f);
		itsGamePlayer.transform.rotation = Quaternion.identity;
		yield return new WaitForSeconds(0.1f);
		// Destruction runs by tag in three passes, 0.1 s apart. FindGameObjectsWithTag returns
		// only active objects, so inactive tagged objects are not removed.
		theCleanObjects = GameObject.FindGameObjectsWithTag("Barrier");
		if (theCleanObjects != null)
		{
			IEnumerator theEnumerator = theCleanObjects.GetEnumerator();
			while (theEnumerator.MoveNext())
			{
				theCleanObject = (GameObject)theEnumerator.Current;
				// Skips entries that Unity already reports as destroyed.
				if (theCleanObject)
				{
					UnityEngine.Object.Destroy(theCleanObject);
				}
			}
		}
		yield return new WaitForSeconds(0.1f);
		theCleanObjects = GameObject.FindGameObjectsWithTag("Enemy");
		if (theCleanObjects != null)
		{
			IEnumerator theEnumerator = theCleanObjects.GetEnumerator();
			while (theEnumerator.MoveNext())
			{
				theCleanObject = (GameObject)theEnumerator.Current;
				if (theCleanObject)
				{
					UnityEngine.Object.Destroy(theCleanObject);
				}
			}
		}
		yield return new WaitForSeconds(0.1f);
		theCleanObjects = GameObject.FindGameObjectsWithTag("Extra");
		if (theCleanObjects != null)
		{
			IEnumerator theEnumerator = theCleanObjects.GetEnumerator();
			while (theEnumerator.MoveNext())
			{
				theCleanObject = (GameObject)theEnumerator.Current;
				if (theCleanObject)
				{
					UnityEngine.Object.Destroy(theCleanObject);
				}
			}
		}
		yield return new WaitForSeconds(0.1f);
		while (true)
		{
			// Destroy takes effect at the end of the frame, so without the rename Find would keep
			// returning the same object and this loop would never end. Renaming lets each pass
			// reach the next KnockDown object.
			theCleanObject = GameObject.Find("KnockDown");
			if (theCleanObject)
			{
				theCleanObject.name = "KnockDownDestroyed";
				UnityEngine.Object.Destroy(theCleanObject);
				continue;
			}
			break;
		}
		yield return new WaitForSeconds(0.1f);
		// Removes the world dice instance from GameSetup. itsScoreManager still points to it until
		// the next GameSetup assigns a new one.
		UnityEngine.Object.Destroy(itsScoreManager.gameObject);
	}
}
