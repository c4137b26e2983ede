/*
 * Reacts to an explosion by knocking the body around, then watches it for a short window. If it
 * tips over, it spawns its explosion prefab, adds its score and destroys itself. OnExplosion
 * applies the forces and starts MoveTest, which keeps extending the window while the rigidbody
 * still moves.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DangerAction : MonoBehaviour
{
		public GameObject itsExplosion;
		public int itsScore;
		
	private Transform itsTransform;
	private Rigidbody itsRigidbody;
	
	/// <summary>
	/// Time until which MoveTest keeps checking; every new explosion pushes it forward, even while
	/// a check is already running.
	/// </summary>
	private float itsTestLimit;
	private bool isTestActive;
	public virtual void Awake()
	{
		itsTransform = transform;
		itsRigidbody = GetComponent<Rigidbody>();
		
		itsTestLimit = 0;
		isTestActive = false;
	}
	
	public virtual void OnExplosion(Vector3 thePower)
	{
		itsRigidbody.AddForceAtPosition(thePower * 15, itsTransform.position + Vector3.up * 0.2f, ForceMode.Impulse);
		itsRigidbody.AddTorque(Random.insideUnitSphere.normalized * (thePower.magnitude * 2), ForceMode.Impulse);
		StartCoroutine(MoveTest());
	}
	
	private IEnumerator MoveTest()
	{
		itsTestLimit = Time.time + 0.1f;
		// Only one checking loop runs at a time; a second call just refreshes the deadline above
		// and exits.
		if (!isTestActive)
		{
			isTestActive = true;
			while(Time.time < itsTestLimit)
			{
				// A world y below 0.707 (about cos 45 degrees) on the local up axis means the body
				// leans more than 45 degrees from upright.
				if(itsTransform.up.y < 0.707f)
				{
					Instantiate(itsExplosion, itsTransform.position, Quaternion.identity);
					((GameScoreProbe)GetComponent(typeof(GameScoreProbe))).IncreaseScore(itsScore);
					Destroy(gameObject);
				}
				else if(!itsRigidbody.IsSleeping())
				{
					// Still moving, so the 0.1 second window restarts; the check ends 0.1 seconds
					// after the body rests upright.
					itsTestLimit = Time.time + 0.1f;
				}
				yield return null;
			}
			isTestActive = false;
		}
	}
}
