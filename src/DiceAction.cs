/*
 * Finds which face of a die points up while its rigidbody is awake, and adds the unit score
 * whenever that face changes. RefValue returns the last face found.
 */
using UnityEngine;

[System.Serializable]
public class DiceAction : MonoBehaviour
{
		public int itsUnitScore;
	
	private Rigidbody itsRigidbody;
	private int itsValue;
	public virtual void Awake()
	{
		itsRigidbody = GetComponent<Rigidbody>();
		itsValue = 1;
	}
	
	public virtual void Update()
	{
		var vector = Vector3.zero;
		var len= 0.0f;
		var dir = 0;
		var oldVal = 0;
		if(!itsRigidbody.IsSleeping())
		{
			// World up in the die's local axes; the axis with the largest absolute component is
			// the one facing up.
			vector = transform.InverseTransformDirection( Vector3.up);
			len = vector.y;
			dir = 1;
			if( Mathf.Abs( len) < Mathf.Abs( vector.x))
			{
				len = vector.x;
				dir = 2;
			}
			if( Mathf.Abs( len) < Mathf.Abs( vector.z))
			{
				len = vector.z;
				dir = 3;
			}
			oldVal = itsValue;
			// Axes y, x and z give faces 1, 2 and 3 on the positive side and 6, 5 and 4 on the
			// negative side. For example, local up (0, -0.9, 0.1) keeps y with len -0.9, giving 7
			// - 1 = 6.
			if( len > 0) itsValue = dir; else itsValue = 7 - dir;
			if( itsValue != oldVal) ((GameScoreManager)GetComponent( typeof( GameScoreManager))).IncreaseScore( itsUnitScore);
		}
	}
	
	public virtual void OnExplosion(Vector3 thePower)
	{
		itsRigidbody.AddForceAtPosition(thePower * 20, transform.position + Vector3.up * 0.1f, ForceMode.Impulse);
		itsRigidbody.AddTorque(Random.insideUnitSphere.normalized * thePower.magnitude, ForceMode.Impulse);
	}
		
	public virtual int RefValue() { return itsValue; }
}
