/*
 * Runs a scripted camera flight from high above down to the main camera's height, then hands the
 * view back. Start disables the main camera, sets the player's sleep level, moves listening to
 * this object, plays the warp sound and sets phase 1 after three seconds. Update then steps a
 * phase machine: each phase sets a downward speed and a pitch speed, and it advances when height
 * or facing crosses a bound. A second switch sets the alphas of the goal and restart labels that
 * OnGUI draws. Phase 10 restores the main camera and listener and destroys the object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TransitionAction : MonoBehaviour
{
	public AudioClip itsWarpSoundClip;
	public float itsWarpSoundVolume;
	public AudioClip itsRestartSoundClip;
	public float itsRestartSoundVolume;
	public AudioClip itsLandingSoundClip;
	public float itsLandingSoundVolume;
	public GUIStyle itsGoalStyle;
	public GUIStyle itsRestartStyle;
	/// <summary>
	/// Player and main camera are cached across instances and looked up only when missing.
	/// </summary>
	[System.NonSerialized]
	static GameObject itsGamePlayer;
	[System.NonSerialized]
	static Camera itsMainCamera;
	Transform itsTransform;
	int itsPhase;
	float itsSpeedV;
	float itsSpeedT;
	float itsGoalAlpha;
	float itsRestartAlpha;
	bool itsRestartFlag;
	Matrix4x4 itsGuiMatrix;
	
	public virtual void Awake()
	{
		itsTransform = transform;
		itsPhase = 0;
		itsSpeedV = 0;
		itsSpeedT = 0;
		
		itsGoalAlpha = 0;
		var goalColor = itsGoalStyle.normal.textColor;
		goalColor.a = itsGoalAlpha;
		itsGoalStyle.normal.textColor = goalColor;
		itsRestartAlpha = 0;
		var restartColor = itsRestartStyle.normal.textColor;
		restartColor.a = itsRestartAlpha;
		itsRestartStyle.normal.textColor = restartColor;
		itsRestartFlag = false;
	}
	
	public virtual IEnumerator Start()
	{
		if (!itsGamePlayer) {
			itsGamePlayer = GameObject.FindWithTag("Player");
		}
		if (!itsMainCamera) {
			itsMainCamera = Camera.main;
		}
		itsMainCamera.enabled = false;
		itsGamePlayer.GetComponent<GamePlayerController>().SetSleepLevel(1);
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
		yield return new WaitForSeconds(0.2f);
		// This object's listener takes over from the main camera's until phase 10 switches them
		// back.
		itsMainCamera.GetComponent<AudioListener>().enabled = false;
		GetComponent<AudioListener>().enabled = true;
		GetComponent<AudioSource>().PlayOneShot(itsWarpSoundClip, itsWarpSoundVolume);
		yield return new WaitForSeconds(2.8f);
		itsGamePlayer.GetComponent<GamePlayerController>().SetSleepLevel(2);
		itsPhase = 1;
	}
	
	public virtual void Update()
	{
		switch (itsPhase) {
			case 0:
				break;
			case 1:
				// Speed in proportion to height makes the descent roughly exponential: at 0.7, the
				// height about halves each second, so from 45000 it reaches 21000 in about 1.1
				// seconds.
				itsSpeedV = itsTransform.position.y * 0.7f;
				if (itsTransform.position.y >= 21000) {
					break;
				}
				BarrierCullingController.SetBirdseyeMode(true);
				GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
				itsPhase = 2;
				break;
			case 2:
				itsSpeedV = itsTransform.position.y;
				if (itsTransform.position.y >= 250) {
					break;
				}
				itsPhase = 3;
				break;
			case 3:
				itsSpeedV = itsTransform.position.y;
				if (itsSpeedT < 120) {
					// Pitch speed grows by 3 each frame, up to 120 degrees per second.
					itsSpeedT += 3;
				}
				if (0.8f >= itsTransform.forward.z) {
					break;
				}
				itsPhase = 4;
				break;
			case 4:
				itsSpeedV = itsTransform.position.y * 0.7f;
				if (0.7f >= itsTransform.forward.y) {
					break;
				}
				itsPhase = 5;
				break;
			case 5:
				itsSpeedV = 1;
				itsSpeedT = 120;
				if (itsTransform.forward.y >= -0.7f) {
					break;
				}
				itsGamePlayer.GetComponent<GamePlayerController>().SetSleepLevel(1);
				itsPhase = 6;
				break;
			case 6:
				itsSpeedV = itsTransform.position.y * 0.5f;
				if (itsSpeedT > 60) {
					itsSpeedT -= 5;
				}
				if (0.8f >= itsTransform.forward.z) {
					break;
				}
				itsPhase = 7;
				break;
			case 7:
				itsSpeedV = itsTransform.position.y * 0.5f;
				itsSpeedT = itsTransform.forward.y * -50 + 1;
				if (0 >= itsTransform.forward.y) {
					break;
				}
				itsPhase = 8;
				break;
			case 8:
				// Aims at a point 0.3 below the main camera's height, and the speed shrinks as the
				// gap closes; the phase ends within 0.005 above the camera, and phase 9 repeats
				// this with 0.1 and 0.002.
				itsSpeedV = itsTransform.position.y - itsMainCamera.transform.position.y + 0.3f;
				itsSpeedT = itsTransform.forward.y * -10;
				if (itsTransform.position.y >= itsMainCamera.transform.position.y + 0.005f) {
					break;
				}
				itsPhase = 9;
				break;
			case 9:
				itsSpeedV = itsTransform.position.y - itsMainCamera.transform.position.y + 0.1f;
				itsSpeedT = itsTransform.forward.y * -1;
				if (itsTransform.position.y >= itsMainCamera.transform.position.y + 0.002f) {
					break;
				}
				itsPhase = 10;
				break;
			case 10:
				itsSpeedV = 0;
				itsSpeedT = 0;
				GetComponent<AudioListener>().enabled = false;
				itsMainCamera.GetComponent<AudioListener>().enabled = true;
				GetComponent<AudioSource>().PlayOneShot(itsLandingSoundClip, itsLandingSoundVolume);
				itsGamePlayer.GetComponent<GamePlayerController>().SetSleepLevel(0);
				itsMainCamera.enabled = true;
				GetComponent<Camera>().enabled = false;
				BarrierCullingController.SetBirdseyeMode(false);
				// Destroyed after 0.1 seconds; phase 11 matches no case, so until then the speeds
				// stay 0 and only the label switch's default runs.
				Destroy(gameObject, 0.1f);
				itsPhase = 11;
				break;
		}
		// Moves down in world space by itsSpeedV units per second and pitches about the world x
		// axis by itsSpeedT degrees per second.
		itsTransform.Translate(-itsSpeedV * Vector3.up * Time.deltaTime, Space.World);
		itsTransform.Rotate(-itsSpeedT * Vector3.right * Time.deltaTime, Space.World);
		switch (itsPhase) {
			case 0:
				if (itsGoalAlpha >= 1) {
					break;
				}
				// At 2 per second, the goal label fades in over half a second while Start's intro
				// runs.
				itsGoalAlpha = Mathf.Min(itsGoalAlpha + 2 * Time.deltaTime, 1);
				var goalColor = itsGoalStyle.normal.textColor;
				goalColor.a = itsGoalAlpha;
				itsGoalStyle.normal.textColor = goalColor;
				break;
			case 1:
				// The restart label fades in at 5 per second only while above 45000, and its sound
				// plays once as the alpha passes half.
				if (45000 >= itsTransform.position.y) {
					break;
				}
				if (itsRestartAlpha >= 1) {
					break;
				}
				itsRestartAlpha = Mathf.Min(itsRestartAlpha + 5 * Time.deltaTime, 1);
				var restartColor = itsRestartStyle.normal.textColor;
				restartColor.a = itsRestartAlpha;
				itsRestartStyle.normal.textColor = restartColor;
				if (!itsRestartFlag && 0.5f < itsRestartAlpha) {
					itsRestartFlag = true;
					GetComponent<AudioSource>().PlayOneShot(itsRestartSoundClip, itsRestartSoundVolume);
				}
				break;
			default:
				// Phases from 2 onward start below 21000, so both alphas clamp to 0 and the labels
				// are cleared.
				itsGoalAlpha = Mathf.Clamp((itsTransform.position.y - 25000) / 10000, 0, 1);
				var heightGoalColor = itsGoalStyle.normal.textColor;
				heightGoalColor.a = itsGoalAlpha;
				itsGoalStyle.normal.textColor = heightGoalColor;
				itsRestartAlpha = Mathf.Clamp((itsTransform.position.y - 35000) / 10000, 0, 1);
				var heightRestartColor = itsRestartStyle.normal.textColor;
				heightRestartColor.a = itsRestartAlpha;
				itsRestartStyle.normal.textColor = heightRestartColor;
				break;
		}
	}
	
	public virtual void OnGUI()
	{
		// Labels show only in phases 0 and 1 and only above 25000, and the restart label only in
		// phase 1.
		if (itsPhase < 2) {
			if (itsTransform.position.y > 25000) {
				useGUILayout = false;
				GUI.matrix = itsGuiMatrix;
				GUI.Label(new Rect(0, 50, 800, 100), "ゴール到達", itsGoalStyle);
				if (itsPhase == 1) {
					GUI.Label(new Rect(0, 150, 800, 100), "再開します", itsRestartStyle);
				}
			}
		}
	}
	
	public virtual void ChangeGuiMatrix(Matrix4x4 theGuiMatrix)
	{
		// Replaces the matrix that Start takes from ScreenManager.
		itsGuiMatrix = theGuiMatrix;
	}
}
