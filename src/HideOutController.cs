/*
 * Repeatedly tests, in the XZ plane, whether this object is hidden from the main camera behind a
 * circle of radius 18 around the origin. It tells the BillboardCharacterHandler only when the
 * state changes. It checks every 1–1.5 s while visible and every 0.2 s while hidden.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HideOutController : MonoBehaviour
{

    /// <summary>
    /// Static, so all instances share one lookup of the main camera.
    /// </summary>
    [System.NonSerialized]
    private static Camera itsCamera;

    public virtual IEnumerator Start()
    {
        Transform theTransform = null;
        BillboardCharacterHandler theBillboard = null;
        Transform theCameraTransform = null;
        Vector2 theCurrentPoint = new Vector2();
        Vector2 theCameraPoint = new Vector2();
        float theCameraPointR = new float();
        float theHideAngle = new float();
        bool theViewFlag = new bool();
        bool theHideFlag = new bool();
        if (!itsCamera)
        {
            itsCamera = Camera.main;
        }
        theTransform = transform;
        theBillboard = (BillboardCharacterHandler) GetComponent(typeof(BillboardCharacterHandler));
        theCameraTransform = itsCamera.transform;
        theHideFlag = false;
        // Spreads the first checks of different instances over half a second.
        yield return new WaitForSeconds(Random.Range(0.5f, 1f));

        while (true)
        {
            theCameraPoint = new Vector2(theCameraTransform.position.x, theCameraTransform.position.z);
            theCameraPointR = theCameraPoint.magnitude;
            theViewFlag = true;
            // With the camera within 25 of the origin the object always counts as visible.
            if (!(25 >= theCameraPointR))
            {
                theCurrentPoint = new Vector2(theTransform.position.x, theTransform.position.z);
                // Half-angle of the circle seen from the camera; at camera distance 36,
                // asin(18/36) gives 30°.
                theHideAngle = Mathf.Asin(18 / theCameraPointR) * Mathf.Rad2Deg;
                // Hidden only if the object lies more than 90 − hideAngle around the origin from
                // the camera and the line to the camera is within hideAngle of the camera's line
                // to the origin; at distance 36, that means past 60° and inside a 30° cone.
                if (!(90 - theHideAngle >= Vector2.Angle(theCameraPoint, theCurrentPoint)))
                {
                    theViewFlag = theHideAngle < Vector2.Angle(theCameraPoint - theCurrentPoint, theCameraPoint);
                }
            }
            // Equal flags mean the state changed.
            if (theViewFlag == theHideFlag)
            {
                theHideFlag = !theViewFlag;
                theBillboard.HideOut(theHideFlag);
            }
            yield return new WaitForSeconds(!theHideFlag ? Random.Range(1f, 1.5f) : 0.2f);
        }
    }
}
