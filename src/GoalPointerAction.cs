/*
 * Fades a pointer and its child message in, holds them, and fades both out after GoAway, then
 * destroys the object. Awake makes the body material transparent, and Start finds the message
 * renderer and does the same. Update moves the alpha in phases 0 and 2 and destroys in phase 3;
 * phase 1 holds full opacity until GoAway sets phase 2.
 */
using UnityEngine;

[System.Serializable]
public class GoalPointerAction : MonoBehaviour
{
	private Material itsBodyMaterial;
	private Material itsTextMaterial;
	
	private int itsPhase;
	private float itsDisplayAlpha;
	public virtual void Awake()
	{
		itsPhase = 0;
		itsDisplayAlpha = 0;
		// Reading material gives this renderer its own material instance, so alpha changes affect
		// only this pointer.
		itsBodyMaterial = GetComponent<Renderer>().material;
		
		{
			var aColor = this.itsBodyMaterial.color;
			aColor.a = itsDisplayAlpha;
			this.itsBodyMaterial.color = aColor;
		}
	}
	
	public virtual void Start()
	{
		Renderer theMessage = null;
		
		theMessage = transform.Find("GoalPointerMessage").GetComponent<Renderer>();
		itsTextMaterial = theMessage.material;
		
		{
			var aColor = this.itsTextMaterial.color;
			aColor.a = itsDisplayAlpha;
			this.itsTextMaterial.color = aColor;
		}
		
		GetComponent<Renderer>().enabled = true;
		theMessage.enabled = true;
	}
	
	public virtual void Update()
	{
		switch( itsPhase)
		{
		case 0:
			// Fades in at 2 per second, reaching full opacity in 0.5 seconds.
			itsDisplayAlpha = itsDisplayAlpha + (2 * Time.deltaTime);
			if( itsDisplayAlpha > 1)
			{
				itsDisplayAlpha = 1;
				itsPhase = 1;
			}
		
			{
				var aColor = this.itsBodyMaterial.color;
				aColor.a = itsDisplayAlpha;
				this.itsBodyMaterial.color = aColor;
			}
			{
				var aColor = this.itsTextMaterial.color;
				aColor.a = itsDisplayAlpha;
				this.itsTextMaterial.color = aColor;
			}
			break;
		
		case 2:
			// Fades out at 0.5 per second, taking 2 seconds from full opacity.
			itsDisplayAlpha = itsDisplayAlpha - (0.5f * Time.deltaTime);
			if( itsDisplayAlpha < 0)
			{
				itsDisplayAlpha = 0;
				itsPhase = 3;
			}
		
			{
				var aColor = this.itsBodyMaterial.color;
				aColor.a = itsDisplayAlpha;
				this.itsBodyMaterial.color = aColor;
			}
			{
				var aColor = this.itsTextMaterial.color;
				aColor.a = itsDisplayAlpha;
				this.itsTextMaterial.color = aColor;
			}
			break;
		
		case 3:
			Destroy(gameObject);
			break;
		}
	}
	
	/// <summary>
	/// Called during the fade-in, it cuts the fade short and fades out from the current alpha.
	/// </summary>
	public virtual void GoAway() { itsPhase = 2; }
}
