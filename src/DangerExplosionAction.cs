/*
 * Throws itsGrenadeCount copies of the itsGrenade prefab outward and upward from this object, one
 * per frame. Each copy must have a Rigidbody and a GrenadeAction. Its fuse is started with
 * itsGrenadeTime.
 */
#pragma warning disable
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DangerExplosionAction : MonoBehaviour
{

	public GameObject itsGrenade;

	public int itsGrenadeCount;

	public float itsGrenadeTime;

	public virtual IEnumerator Start()
	{
		int theIndex = default(int);
		Vector2 theBaseDirection = default(Vector2);
		Vector3 theForceDirection = default(Vector3);
		Rigidbody theRigidbody = null;
		yield return null;
		theIndex = 0;
		while (theIndex < itsGrenadeCount)
		{
			yield return null;
			theBaseDirection = UnityEngine.Random.insideUnitCircle;
			// The y part completes a unit vector. A circle point (0.6, 0) gives y = sqrt(1 - 0.36)
			// = 0.8, so every direction points into the upper hemisphere.
			theForceDirection = new Vector3(theBaseDirection.x, Mathf.Sqrt(1 - theBaseDirection.magnitude * theBaseDirection.magnitude), theBaseDirection.y);
			theRigidbody = UnityEngine.Object.Instantiate(itsGrenade, transform.position, Quaternion.identity).GetComponent<Rigidbody>();
			// Moving along the unit direction places each grenade on a radius-1 sphere around the
			// spawn point rather than all at one spot.
			theRigidbody.transform.Translate(theForceDirection);
			theRigidbody.isKinematic = false;
			theRigidbody.useGravity = true;
			// The impulse strength is random between 0.5 and 5, so throw distances vary along with
			// direction.
			theRigidbody.AddForce(theForceDirection * UnityEngine.Random.Range(0.5f, 5), ForceMode.Impulse);
			// The coroutine runs on this behaviour, not on the grenade, so it ends if this object
			// is destroyed or deactivated.
			StartCoroutine(((GrenadeAction)theRigidbody.GetComponent(typeof(GrenadeAction))).ReleaseGrenade(itsGrenadeTime));
			theIndex++;
		}
	}
}
