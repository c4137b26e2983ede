/*
 * Builds a faint dome with five seals and ties the dome shading to the camera distance while seals
 * remain. The seals are spawned as children in 72 degree steps around the world origin. The loop
 * stops once only two children, the dome parts, remain; the dome then fades out and is destroyed.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ShieldAction : MonoBehaviour
{
	public GameObject itsSeal;
	[System.NonSerialized]
	private static Camera itsMainCamera;
	public virtual IEnumerator Start()
	{
		Transform theTransform = null;
		Renderer theRendererOut = null;
		Renderer theRendererIn = null;
		Transform theCameraTransform = null;
		var theCameraDistance = 0.0f;
		var theIndex = 0;
		GameObject theSeal = null;
		var theAlpha = 0.0f;
		var theColor = new Color();
		
		if(!itsMainCamera) itsMainCamera = Camera.main;
		theTransform = transform;
		theRendererOut = theTransform.Find("DomeOutside").GetComponent<Renderer>();
		theRendererIn = theTransform.Find("DomeInside").GetComponent<Renderer>();
		theCameraTransform = itsMainCamera.transform;
		
		for(theIndex = 0; theIndex < 5; theIndex++)
		{
			// Each seal starts 28 ahead of and 7 above the origin, then is turned to its own fifth
			// of the circle.
			theSeal = Instantiate(itsSeal, new Vector3(0, 7, 28) , Quaternion.identity);
			theSeal.transform.parent = theTransform;
			theSeal.transform.RotateAround(Vector3.zero, Vector3.up, theIndex * 72);
		}
		
		theAlpha = 0.02f;
		theColor = new Color(0, 0, 0, theAlpha);
		theRendererOut.material.color = theColor;
		theRendererIn.material.color = theColor;
		
		yield return new WaitForSeconds(10);
		
		while(2 < theTransform.childCount)
		{
			theCameraDistance = theCameraTransform.position.magnitude;
			// Beyond 51 the alpha stays unchanged. Nearer, it falls from 0.06 at the center to the
			// 0.02 floor, reached at distance 50.
			if(theCameraDistance < 51)
			{
				theAlpha = Mathf.Max(0.06f - (theCameraDistance * 0.0008f), 0.02f);
				theColor = new Color(0, 0, 0, theAlpha);
				theRendererOut.material.color = theColor;
				theRendererIn.material.color = theColor;		
			}
			yield return new WaitForSeconds(0.1f);
		}

		yield return null;
		// Fades the black dome from 0.2 to 0 at 1 per second, taking 0.2 seconds.
		theAlpha = 0.2f;
		while(theAlpha > 0)
		{
			theColor.a = theAlpha;
			theRendererOut.material.color = theColor;
			theRendererIn.material.color = theColor;
			theAlpha = Mathf.Max(theAlpha - Time.deltaTime, 0);
			
			yield return null;
		}
		
		Destroy(gameObject);
	}
}
