/*
 * Handles an OnExplosion message: a resting body is launched, spun and scored one point, while a
 * moving body only gets a push along the blast.
 */
using UnityEngine;

[System.Serializable]
public class KnockdownAction : MonoBehaviour
{

    public virtual void OnExplosion(Vector3 thePower)
    {
        if (this.GetComponent<Rigidbody>().IsSleeping())
        {
            // Adds upward push equal to the blast strength: power (2,0,0) gives impulse (30,30,0),
            // applied half a unit above the pivot.
            this.GetComponent<Rigidbody>().AddForceAtPosition((thePower + Vector3.up * thePower.magnitude) * 15, base.transform.position + Vector3.up * 0.5f, ForceMode.Impulse);
            this.GetComponent<Rigidbody>().AddTorque(Random.insideUnitSphere.normalized * (thePower.magnitude * 5), ForceMode.Impulse);
            ((GameScoreProbe) this.GetComponent(typeof(GameScoreProbe))).IncreaseScore(1);
        }
        else
        {
            this.GetComponent<Rigidbody>().AddForce(thePower * 10, ForceMode.Impulse);
        }
    }
}
