/*
 * Pushes a box with each blast and scores how far it moves. Each OnExplosion applies the impulse
 * and torque, then starts ScoreTest. isMoving lets only one measurement run at a time, so blasts
 * during a slide count toward one score.
 */
using UnityEngine;
using System.Collections;

public class BoxAction : MonoBehaviour {
	public float itsScoreRate;
	private Transform itsTransform;
	private Rigidbody itsRigidbody;
	private bool isMoving;
	public void Awake() {
		itsTransform = transform;
		itsRigidbody = GetComponent<Rigidbody>();
		isMoving = false;
	}
	public void OnExplosion(Vector3 thePower) {
		// The force is applied slightly above the centre, so the push also tips the box.
		itsRigidbody.AddForceAtPosition(thePower * 23, itsTransform.position + Vector3.up * 0.08f, ForceMode.Impulse);
		itsRigidbody.AddTorque(Random.insideUnitSphere.normalized * (thePower.magnitude * 0.5f), ForceMode.Impulse);
		StartCoroutine(ScoreTest());
	}
	private IEnumerator ScoreTest() {
		if (!isMoving) {
			isMoving = true;
			Vector3 theStartPoint = itsTransform.position;
			yield return new WaitForSeconds(0.5f);
			while (!GetComponent<Rigidbody>().IsSleeping()) yield return new WaitForSeconds(0.2f);
			(GetComponent(typeof(GameScoreProbe)) as GameScoreProbe).IncreaseScore(Mathf.FloorToInt(Vector3.Distance(itsTransform.position, theStartPoint) * itsScoreRate));
			isMoving = false;
		}
	}
}
