/*
 * Switches this enemy between searching and chasing. A coroutine polls the sibling EnemyEye and
 * calls EnemyMotor.SetChaseTarget only when sight is gained or lost. It waits a fixed 10 seconds
 * before the first check.
 */
#pragma warning disable
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GobkingBehaviour : MonoBehaviour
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
		// The delay is not randomized, so every instance begins checking at the same moment after
		// start.
		yield return new WaitForSeconds(10);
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
			while (isEnemyInSight)
			{
				// Sight is rechecked only once a second while chasing, so this enemy holds on to a
				// lost target for up to a second.
				yield return new WaitForSeconds(1);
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
