/*
 * Turns an explosion into movement and score for a fence piece. A kinematic piece is first lifted
 * and released once nothing lies just below it. A non-kinematic piece is then pushed and spun by
 * the power beyond 1, and a score scaled by itsScoreRate is added.
 */
using UnityEngine;

[System.Serializable]
public class FenceAction : MonoBehaviour
{
	public float itsScoreRate;
	
	private Transform itsTransform;
	private Rigidbody itsRigidbody;
	public virtual void Awake()
	{
		itsTransform = transform;
		itsRigidbody = GetComponent<Rigidbody>();
	}
	
	public virtual void OnExplosion(Vector3 thePower)
	{
		var aLength = 0.0f;
		var theHit = new RaycastHit();
		
		// Power up to magnitude 1 has no effect. For example, magnitude 6 with itsScoreRate 2
		// gives aLength 5 and a score of 10.
		aLength = thePower.magnitude - 1;
		
		if( aLength > 0)
		{
			if( itsRigidbody.isKinematic)
			{
				itsTransform.Translate(Vector3.up * (thePower.magnitude * 0.03f), Space.World);
				// Sweeps 0.01 downward; if nothing is hit, the piece is handed to physics and
				// falls.
				if (!itsRigidbody.SweepTest(Vector3.up *-1, out theHit, 0.01f))
				{
					itsRigidbody.useGravity = true;
					itsRigidbody.isKinematic = false;
				}
			}
			if (!itsRigidbody.isKinematic)
			{
				// Below 10 the push follows the power direction. From 10 up it uses the horizontal
				// direction plus an equal upward part, and 7.071 times that length-1.414 vector
				// gives about 10 times aLength.
				if (aLength < 10)
				{
					itsRigidbody.AddForceAtPosition(thePower.normalized * aLength * 30, itsTransform.position + Vector3.up * 0.05f, ForceMode.Impulse);
					itsRigidbody.AddTorque(Random.insideUnitSphere.normalized * (aLength * 0.2f), ForceMode.Impulse);
				}
				else
				{
						itsRigidbody.AddForce(((thePower - (Vector3.up * thePower.y)).normalized + Vector3.up) * aLength * 7.071f, ForceMode.Impulse);
						itsRigidbody.AddTorque(Random.insideUnitSphere.normalized * (aLength * 2.5f), ForceMode.Impulse);
				}
				((GameScoreProbe)GetComponent(typeof(GameScoreProbe))).IncreaseScore(Mathf.FloorToInt(aLength * itsScoreRate));
			}
		}
	}
}
