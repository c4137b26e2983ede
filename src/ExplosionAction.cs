using UnityEngine;

/// <summary>
/// A blast: on Start every object with a collider within itsRadius gets OnExplosion, its power
/// pointing from the blast to the object and falling from itsMaxPower at the centre to 0 at the
/// radius. The explosion's own object goes after itsLifeTime.
/// </summary>
[System.Serializable]
public class ExplosionAction : MonoBehaviour
{
	public	float	itsRadius;
	public	float	itsMaxPower;
	public	float	itsLifeTime;


	public ExplosionAction()
	{
		itsRadius=5;
		itsMaxPower=10;
		itsLifeTime=2;
	}

	public virtual void Start ()
	{
		Vector3	theCenter;
		Vector3	theOffset;
		float	theRate;

		theCenter=transform.position;
		// Example: radius 5 and maximum 10 give a power of 6 at 2 units.
		foreach (Collider theCollider in Physics.OverlapSphere(theCenter,itsRadius))
		{
			theOffset=theCollider.transform.position-theCenter;
			theRate=1-theOffset.magnitude/itsRadius;
			if (0<theRate) theCollider.gameObject.SendMessage("OnExplosion",theOffset.normalized*(itsMaxPower*theRate),SendMessageOptions.DontRequireReceiver);
		}

		Destroy(gameObject,itsLifeTime);
	}
}
