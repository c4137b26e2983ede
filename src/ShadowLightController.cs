/*
 * Switches this light between soft shadows and none to follow a static flag set through
 * SetShadowEnable, writing to the light only when the flag changes.
 */
using UnityEngine;

public class ShadowLightController : MonoBehaviour
{
	static bool isShadowEnable = false;
	
	Light itsLight = null;
	
	bool isShadowActive = false;
	
	public virtual void Awake()
	{
		itsLight = GetComponent<Light>();
		
		isShadowActive = false;
	}
	
	public virtual void LateUpdate()
	{
		if (isShadowActive!=isShadowEnable) {
			isShadowActive = isShadowEnable;
			
			itsLight.shadows = isShadowActive ? LightShadows.Soft : LightShadows.None;
		}
	}
	
	public static void SetShadowEnable(bool theValue) { isShadowEnable = theValue; }
}
