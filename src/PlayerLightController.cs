/*
 * Blacks out this Light when the sleep level becomes 2. Once the level leaves 2, the light fades
 * back up to the intensity it had in Awake at 0.4 per second, so a full recovery takes 2.5
 * seconds.
 */
using UnityEngine;

public class PlayerLightController : MonoBehaviour
{		
	private Light itsLight = null;
	
	private int itsSleepLevel;
	
	private float itsBaseIntensity;
	private float itsIntensityRate;
	
	private int itsPhase;
	
	public virtual void Awake()
	{
		itsLight = GetComponent<Light>();
		
		itsBaseIntensity = itsLight.intensity;
		
		itsIntensityRate = 1.0f;
		
		itsPhase = 0;
	}
	
	public virtual void Update()
	{
		// Phase 1 holds the light dark, and only phase 2 animates it.
		if (itsPhase == 2) {
			itsIntensityRate += 0.4f * Time.deltaTime;
			if (itsIntensityRate > 1.0f) {
				itsIntensityRate = 1.0f;
				itsPhase = 0;
			}
			
			itsLight.intensity = itsBaseIntensity * itsIntensityRate;
		}
	}
	
	public virtual void ChangeSleepLevel(int theLevel)
	{
		if (theLevel != itsSleepLevel) {
			if (theLevel == 2) {
				itsPhase = 1;
				
				itsIntensityRate = 0.0f;
				itsLight.intensity = 0.0f;
			}
			else if (itsSleepLevel == 2) itsPhase = 2;
			
			itsSleepLevel = theLevel;
		}
	}
}
