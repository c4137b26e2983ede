/*
 * Hides the renderer when the main camera is at least itsLimitDistance away and shows it when
 * closer. It checks every second while hidden and every five seconds while shown.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ObjectCullingController : MonoBehaviour
{
	public float itsLimitDistance;
	[System.NonSerialized]
	private static Camera itsCamera;
	public virtual IEnumerator Start()
	{
		Transform theTransform = null;
		Renderer theRenderer = null;
		Transform theCameraTransform = null;
		var theViewFlag = false;
		var theHideFlag = false;
		
		if(!itsCamera) itsCamera = Camera.main;
		theTransform = transform;
		theRenderer = GetComponent<Renderer>();
		theCameraTransform = itsCamera.transform;
		theHideFlag = false;
		// The integer Range excludes 6, so this waits a random 1 to 5 seconds, spreading many
		// objects' checks across frames.
		yield return new WaitForSeconds(Random.Range(1, 6));
		
		while(true)
		{
			theViewFlag = ((theCameraTransform.position - theTransform.position).magnitude < itsLimitDistance);
			// The flags match only when visibility must change, so the renderer is set only on a
			// change.
			if( theViewFlag == theHideFlag)
			{
				theHideFlag = !theViewFlag;
				theRenderer.enabled = theViewFlag;
			}
			yield return new WaitForSeconds(theHideFlag ? 1 : 5);
		}
	}
}
