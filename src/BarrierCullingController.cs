/*
 * Hides this object's renderer when, seen from above, the object lies behind a circle of radius 15
 * about the origin as viewed from the camera. The camera and the birdseye flag are static and
 * shared by every instance, so SetBirdseyeMode switches culling off or on for all of them. Each
 * instance rechecks about every 2 s while visible and every 0.2 s while hidden.
 */
#pragma warning disable
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BarrierCullingController : MonoBehaviour
{

	[NonSerialized]
	private static Camera itsCamera;

	[NonSerialized]
	private static bool isBirdseye;

	public virtual IEnumerator Start()
	{
		Transform theTransform = null;
		Renderer theRenderer = null;
		Transform theCameraTransform = null;
		Vector2 theCurrentPoint = default(Vector2);
		Vector2 theCameraPoint = default(Vector2);
		var theCameraPointR = default(float);
		var theHideAngle = default(float);
		var theViewFlag = default(bool);
		var theHideFlag = default(bool);
		if (!itsCamera)
		{
			itsCamera = Camera.main;
		}
		theTransform = transform;
		theRenderer = (Renderer)GetComponent(typeof(Renderer));
		theCameraTransform = itsCamera.transform;
		theHideFlag = false;
		// The random 1 to 2 second start delay spreads the checks of many barriers over different
		// frames.
		yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
		while (true)
		{
			theViewFlag = true;
			if (!isBirdseye)
			{
				theCameraPoint = new Vector2(theCameraTransform.position.x, theCameraTransform.position.z);
				theCameraPointR = theCameraPoint.magnitude;
				// 5 * 5 is 25, so culling applies only when the camera is over 25 units from the
				// vertical axis. This also keeps 15 / r below 1, so Asin stays defined.
				if (5 * 5 < theCameraPointR)
				{
					theCurrentPoint = new Vector2(theTransform.position.x, theTransform.position.z);
					// For r = 30, Asin(0.5) gives 30 degrees, the half-angle at which the
					// radius-15 circle appears from the camera.
					theHideAngle = Mathf.Asin(15 / theCameraPointR) * Mathf.Rad2Deg;
					// Only objects more than 90 - hideAngle degrees around from the camera's side,
					// beyond 60 degrees for r = 30, can be hidden.
					if (90 - theHideAngle < Vector2.Angle(theCameraPoint, theCurrentPoint))
					{
						// The object is hidden when the direction from it to the camera lies
						// within hideAngle of the camera's line to the origin, that is, inside the
						// cone the circle shadows.
						theViewFlag = theHideAngle < Vector2.Angle(theCameraPoint - theCurrentPoint, theCameraPoint);
					}
				}
			}
			// theHideFlag always holds the opposite of the visibility last applied, so the
			// renderer is written only when visibility changes.
			if (theViewFlag == theHideFlag)
			{
				theHideFlag = !theViewFlag;
				theRenderer.enabled = theViewFlag;
			}
			yield return new WaitForSeconds(!theHideFlag ? UnityEngine.Random.Range(1.9f, 2.1f) : 0.2f);
		}
	}

	public static void SetBirdseyeMode(bool theValue)
	{
		isBirdseye = theValue;
	}
}
