/*
 * Makes a ball hop once and then explode. Start waits until the ball has rolled 5 units from where
 * it sat after one second, stops it, and kicks it upward. When it reaches the top of the hop, it
 * spawns the explosion and removes itself. OnExplosion lets outside blasts push it in the
 * meantime.
 */
using UnityEngine;
using System.Collections;

public class BallAction : MonoBehaviour {
	public GameObject itsBallExplosion;
	public GameObject itsBallJump;
	private Transform itsTransform;
	private Rigidbody itsRigidbody;
	private Vector3 itsStartPoint;
	public void Awake() {
		itsTransform = transform;
		itsRigidbody = GetComponent<Rigidbody>();
	}
	public IEnumerator Start() {
		yield return new WaitForSeconds(1);
		// The start point is taken after a one-second settle. The first loop waits, checking once
		// a second, for any real movement (0.5 units). The second loop then checks ten times a
		// second for 5 units of travel.
		itsStartPoint = itsTransform.position;
		while (Vector3.Distance(itsTransform.position, itsStartPoint) < 0.5f) yield return new WaitForSeconds(1);
		while (Vector3.Distance(itsTransform.position, itsStartPoint) < 5) yield return new WaitForSeconds(0.1f);
		Instantiate(itsBallJump, itsTransform.position - Vector3.up * 0.5f, Quaternion.identity);
		// A VelocityChange equal to minus the current velocity cancels all motion, so the hop goes
		// straight up.
		itsRigidbody.AddForce(itsRigidbody.velocity * -1, ForceMode.VelocityChange);
		// Waits one frame so the stop is applied before the upward impulse is added.
		yield return null;
		itsRigidbody.AddForce(Vector3.up * 5.5f, ForceMode.Impulse);
		yield return new WaitForSeconds(0.1f);
		while (0 < itsRigidbody.velocity.y) yield return new WaitForSeconds(0.1f);
		Instantiate(itsBallExplosion, itsTransform.position, Quaternion.identity);
		Destroy(gameObject);
	}
	public void OnExplosion(Vector3 thePower) {
		itsRigidbody.AddForceAtPosition(thePower * 0.5f, itsTransform.position, ForceMode.Impulse);
	}
}
