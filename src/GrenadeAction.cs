/*
 * Detonates or removes a thrown grenade body. Each physics step checks three triggers: a sweep
 * along the current velocity, a collision, and (once the ReleaseGrenade timer has run out) a sharp
 * change in velocity. A hit on a "Monolith"-tagged object removes the grenade without an
 * explosion. Any other trigger spawns the explosion prefab before the grenade is destroyed.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GrenadeAction : MonoBehaviour
{

    public GameObject itsExplosion;

    private Rigidbody itsRigidbody;

    /// <summary>
    /// Fire status values: 0 still flying, 1 explode, 2 vanish silently after touching a
    /// "Monolith", 3 already handled.
    /// </summary>
    private int itsFireStatus;

    private Vector3 itsLastVelocity;

    private bool isTimerActive;

    public virtual void Awake()
    {
        itsRigidbody = this.GetComponent<Rigidbody>();
        itsFireStatus = 0;
        itsLastVelocity = Vector3.zero;
        isTimerActive = false;
    }

    public virtual void FixedUpdate()
    {
        Vector3 theVelocity;
        RaycastHit hit;

        theVelocity = itsRigidbody.velocity;

        if (itsFireStatus < 1)
        {
            // Sweeps only as far as the body moves this step, so a contact the next step would
            // reach is caught before the physics engine resolves it.
            if (itsRigidbody.SweepTest(theVelocity, out hit, theVelocity.magnitude * Time.deltaTime))
            {
                itsFireStatus = ((hit.transform.tag != "Monolith") ? 1 : 2);
            }
        }

        if (itsFireStatus < 1)
        {
            if (isTimerActive)
            {
                // A velocity change per step above 49 units/s² triggers detonation; at a 0.02 s
                // step the limit is 0.98 units/s.
                if (49 * Time.deltaTime < (theVelocity - itsLastVelocity).magnitude)
                {
                    itsFireStatus = 1;
                }
            }
        }

        itsLastVelocity = theVelocity;

        // Setting status 3 before Destroy keeps a later callback in the same frame from spawning a
        // second explosion, and StopAllCoroutines ends a pending ReleaseGrenade timer.
        if (0 < itsFireStatus && itsFireStatus < 3)
        {
            if (itsFireStatus == 1)
            {
                Object.Instantiate(this.itsExplosion, base.transform.position + Vector3.up * 0.1f, Quaternion.identity);
            }
            base.StopAllCoroutines();
            itsFireStatus = 3;
            Object.Destroy(base.gameObject);
        }
    }

    public virtual void OnCollisionEnter(Collision theCollision)
    {
        if (itsFireStatus < 1)
        {
            itsFireStatus = ((theCollision.transform.tag != "Monolith") ? 1 : 2);
        }
    }

    /// <summary>
    /// Must be started with StartCoroutine; until theTimeLimit seconds pass, only contacts can set
    /// off the grenade.
    /// </summary>
    public virtual IEnumerator ReleaseGrenade(float theTimeLimit)
    {
        yield return new WaitForSeconds(theTimeLimit);

        isTimerActive = true;
    }
}
