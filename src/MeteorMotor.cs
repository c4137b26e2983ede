/*
 * Moves a falling meteor and ends it at its first hit. FixedUpdate sweeps the rigidbody along the
 * distance it will travel this physics step, so fast meteors hit the ground before passing
 * through. CollideGround runs its effect only once, whether triggered by the sweep or by a real
 * collision. Targets tagged Monolith get no explosion. A meteor that hits nothing within 10 s is
 * destroyed.
 */
using UnityEngine;
using System.Collections;

public class MeteorMotor : MonoBehaviour {
	public GameObject itsExplosion;
	private Transform itsTransform;
	private Rigidbody itsRigidbody;
	private bool isCollided;
	private Vector3 itsStartPos;
	private Vector3 itsEndPos;
	public IEnumerator Start() {
		itsTransform = transform;
		itsRigidbody = GetComponent<Rigidbody>();
		isCollided = false;
		itsStartPos = itsTransform.position;
		yield return new WaitForSeconds(10);
		if (!isCollided) Destroy(gameObject);
	}
	public void FixedUpdate() {
		Vector3 theVelocity;
		RaycastHit theSweepHit;
		theVelocity = itsRigidbody.velocity;
		// Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the sweep covers
		// exactly one physics step of travel.
		if (itsRigidbody.SweepTest(theVelocity, out theSweepHit, theVelocity.magnitude * Time.deltaTime)) CollideGround(theSweepHit.transform);
	}
	public void OnCollisionEnter(Collision theCollision) {
		CollideGround(theCollision.transform);
	}
	private void CollideGround(Transform theTarget) {
		if (!isCollided) {
			isCollided = true;
			if (theTarget.tag != "Monolith" && itsExplosion) Instantiate(itsExplosion, itsTransform.position + Vector3.up * 0.1f, Quaternion.identity);
			itsEndPos = itsTransform.position;
			Destroy(gameObject);
		}
	}
}
