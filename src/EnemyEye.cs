/*
 * Reports whether the Player-tagged object is within a sight range that depends on direction. The
 * range is itsRearSight straight behind and rises smoothly to itsFrontSight straight ahead. The
 * player is found once and cached in a static field shared by all instances.
 */
#pragma warning disable
using System;
using UnityEngine;

[Serializable]
public class EnemyEye : MonoBehaviour
{

	public float itsFrontSight;

	public float itsRearSight;

	[NonSerialized]
	private static GameObject itsTarget;

	private Transform itsTransform;

	private Transform itsTargetTransform;

	private float itsSightDifference;

	public virtual void Awake()
	{
		itsTransform = transform;
		// This is computed once in Awake, so changes to the sight fields made later have no
		// effect.
		itsSightDifference = itsFrontSight - itsRearSight;
	}

	public virtual void Start()
	{
		if (!itsTarget)
		{
			itsTarget = GameObject.FindWithTag("Player");
		}
		itsTargetTransform = itsTarget.transform;
	}

	public virtual GameObject GetTarget()
	{
		Vector3 theOffset = default(Vector3);
		var theDistance = default(float);
		var theSightRange = default(float);
		GameObject theResult = null;
		theOffset = itsTargetTransform.position - itsTransform.position;
		theDistance = theOffset.magnitude - itsRearSight;
		theResult = null;
		if (theDistance < itsSightDifference)
		{
			// Within itsRearSight the target is seen from any direction.
			if (theDistance < 0)
			{
				theResult = itsTarget;
			}
			else
			{
				// With front 10 and rear 2 the difference is 8. At 90 degrees the cosine is 0 and
				// the range is 4, so the player is seen within 2 + 4 = 6 units.
				theSightRange = (Mathf.Cos(Vector3.Angle(theOffset, itsTransform.forward) * Mathf.Deg2Rad) + 1) / 2 * itsSightDifference;
				if (theDistance < theSightRange)
				{
					theResult = itsTarget;
				}
			}
		}
		return theResult;
	}
}
