/*
 * Raises and lowers a glowing monolith. GoUp turns on its light, renderer and sound, then moves it
 * at 3.5 units/s until it reaches a height of 9.8. GoDown moves it back to 5 and turns everything
 * off. While active, Update pulses the light.
 */
using UnityEngine;
using System.Collections;

public class MonolithMotor : MonoBehaviour {
	private Transform itsTransform;
	private Light itsLight;
	private bool isActive;
	private Vector3 itsUpSpeed;
	private Vector3 itsDownSpeed;
	public void Awake() {
		itsTransform = transform;
		itsLight = GetComponent<Light>();
		isActive = false;
		itsUpSpeed = Vector3.up * 3.5f;
		itsDownSpeed = -Vector3.up * 3.5f;
	}
	public void Update() {
		// The intensity swings 0.1 ± 0.07, between 0.03 and 0.17.
		if (isActive) itsLight.intensity = Mathf.Sin(Time.time * 3.2f) * 0.07f + 0.1f;
	}
	public IEnumerator GoUp() {
		isActive = true;
		itsLight.enabled = true;
		GetComponent<Renderer>().enabled = true;
		GetComponent<AudioSource>().Play();
		while (itsTransform.position.y < 9.78f) {
			// Translate moves in local space by default, while the loop stops on world y.
			itsTransform.Translate(itsUpSpeed * Time.deltaTime);
			yield return null;
		}
		var thePosition = itsTransform.position;
		// The last frame step can overshoot, so the height is snapped to its exact resting value.
		// GoDown does the same at 5.
		thePosition.y = 9.8f;
		itsTransform.position = thePosition;
	}
	public IEnumerator GoDown() {
		while (5.02f < itsTransform.position.y) {
			itsTransform.Translate(itsDownSpeed * Time.deltaTime);
			yield return null;
		}
		var thePosition = itsTransform.position;
		thePosition.y = 5;
		itsTransform.position = thePosition;
		isActive = false;
		itsLight.enabled = false;
		GetComponent<Renderer>().enabled = false;
		GetComponent<AudioSource>().Stop();
	}
}
