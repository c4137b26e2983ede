/*
 * Scores a board once it has been knocked over, and reacts to blasts. Start waits about ten
 * seconds, then checks once a second until the board's forward axis is within 30° of vertical
 * (|forward.y| ≥ 0.866). It then awards itsScore once and switches OnExplosion from its standing
 * response to its fallen one.
 */
using UnityEngine;
using System.Collections;

public class BoardAction : MonoBehaviour {
	public int itsScore;
	private Transform itsTransform;
	private Rigidbody itsRigidbody;
	private bool isStanding;
	public void Awake() {
		itsTransform = transform;
		itsRigidbody = GetComponent<Rigidbody>();
		isStanding = true;
	}
	public IEnumerator Start() {
		yield return new WaitForSeconds(Random.Range(9.5f, 10.5f));
		while (Mathf.Abs(itsTransform.forward.y) < .866f) yield return new WaitForSeconds(1);
		(GetComponent(typeof(GameScoreProbe)) as GameScoreProbe).IncreaseScore(itsScore);
		isStanding = false;
	}
	public void OnExplosion(Vector3 thePower) {
		// Only the part of the blast strength above 3 does anything. For example, a power of
		// magnitude 5 gives an excess of 2.
		float theExcessPower = thePower.magnitude - 3;
		if (0 >= theExcessPower) return;
		Vector3 theLinearForce;
		Vector3 theAngularForce;
		if (isStanding) {
			var theLocalPower = itsTransform.InverseTransformDirection(thePower);
			// The sign of the blast along the board's local z decides which way it tips. With an
			// excess of 2, this gives 12 along forward plus 6 up, and a torque of 14 about right.
			var theFlatCoefficient = Mathf.Sign(theLocalPower.z) * theExcessPower;
			theLinearForce = itsTransform.forward * (theFlatCoefficient * 6) + Vector3.up * theExcessPower * 3;
			theAngularForce = itsTransform.right * (theFlatCoefficient * 7);
		} else {
			// Once fallen, the board is pushed along the blast plus lift. It also gets a random
			// spin of size excess × 5, which is 10 for an excess of 2.
			theLinearForce = thePower * 3 + Vector3.up * theExcessPower * 4;
			theAngularForce = Random.insideUnitSphere.normalized * (theExcessPower * 5);
		}
		itsRigidbody.AddForce(theLinearForce, ForceMode.Impulse);
		itsRigidbody.AddTorque(theAngularForce, ForceMode.Impulse);
	}
}
