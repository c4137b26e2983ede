/*
 * Makes this enemy chase the player while its EnemyEye can see them. It starts after a random 5 to
 * 6 second delay, then searches every 0.2 s. While chasing it checks every 0.5 s and clears the
 * chase target once the player is out of sight.
 */
#pragma warning disable
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GobzombiBehaviour : MonoBehaviour
{

	private EnemyMotor itsEnemyMotor;

	private EnemyEye itsEnemyEye;

	private bool isEnemyInSight;

	public virtual void Awake()
	{
		itsEnemyMotor = (EnemyMotor)GetComponent(typeof(EnemyMotor));
		itsEnemyEye = (EnemyEye)GetComponent(typeof(EnemyEye));
		isEnemyInSight = false;
	}

	public virtual IEnumerator Start()
	{
		GameObject theTarget = null;
		// The random part of the delay spreads the first checks of enemies that spawn together.
		yield return new WaitForSeconds(5 + UnityEngine.Random.Range(0f, 1f));
		while (true)
		{
			while (!isEnemyInSight)
			{
				yield return new WaitForSeconds(0.2f);
				theTarget = itsEnemyEye.GetTarget();
				if (theTarget)
				{
					isEnemyInSight = true;
					itsEnemyMotor.SetChaseTarget(theTarget);
				}
			}
			// Entered only after a target was set, so each pass ends either by chasing on or by
			// clearing the target exactly once.
			while (isEnemyInSight)
			{
				yield return new WaitForSeconds(0.5f);
				theTarget = itsEnemyEye.GetTarget();
				if (!theTarget)
				{
					isEnemyInSight = false;
					itsEnemyMotor.SetChaseTarget(null);
				}
			}
		}
	}
}
