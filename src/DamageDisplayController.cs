/*
 * Flashes a damage overlay: OnDamage sets the material's alpha from the damage amount and shows
 * the renderer, then Update fades the alpha at 0.8 per second and hides the renderer at zero.
 */
#pragma warning disable
using System;
using UnityEngine;

[Serializable]
public class DamageDisplayController : MonoBehaviour
{

	private Renderer itsRenderer;

	private Material itsMaterial;

	private float itsDisplayAlpha;

	public virtual void Awake()
	{
		itsRenderer = GetComponent<Renderer>();
		// Reading .material gives this renderer its own material copy, so fading here leaves other
		// objects alone.
		itsMaterial = itsRenderer.material;
		itsDisplayAlpha = 0;
		Color theColor = itsMaterial.color;
		theColor.a = itsDisplayAlpha;
		itsMaterial.color = theColor;
	}

	public virtual void Update()
	{
		if (0 < itsDisplayAlpha)
		{
			itsDisplayAlpha -= Time.deltaTime * 0.8f;
			if (itsDisplayAlpha <= 0)
			{
				itsDisplayAlpha = 0;
				itsRenderer.enabled = false;
			}
			Color theColor = itsMaterial.color;
			theColor.a = itsDisplayAlpha;
			itsMaterial.color = theColor;
		}
	}

	public virtual void OnDamage(float theDamage)
	{
		// A damage of 2 gives 0.1 + 0.2 = 0.3. Any damage of 3 or more is capped at 0.4, which
		// fades out in 0.5 s.
		itsDisplayAlpha = Mathf.Clamp(0.1f + theDamage / 10, 0, 0.4f);
		Color theColor = itsMaterial.color;
		theColor.a = itsDisplayAlpha;
		itsMaterial.color = theColor;
		itsRenderer.enabled = true;
	}
}
