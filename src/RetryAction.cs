/*
 * Runs a fail-and-restart camera sequence. Start moves this object's camera to the main camera's
 * pose and switches view and audio over to it. It also sets sleep level 1, plays the down sound
 * and starts pitching. Each Update phase only sets speeds, and the shared lines after the switch
 * apply them every frame. Phase 9 gives the camera and listener back, sets sleep level 0 and
 * destroys this object. Alongside the motion, a fail label fades in, then a restart label fades in
 * and triggers GuiFadeout on the score manager, then both fade out.
 */
using UnityEngine;
using System.Collections;

public class RetryAction : MonoBehaviour
{
	public AudioClip itsDownSoundClip = null;
	public float itsDownSoundVolume;
	
	public AudioClip itsRestartSoundClip = null;
	public float itsRestartSoundVolume;
	
	public AudioClip itsLandingSoundClip = null;
	public float itsLandingSoundVolume;
	
	public GUIStyle itsFailStyle = null;
	public GUIStyle itsRestartStyle = null;
	
	static GameObject itsGamePlayer = null;
	static Camera itsMainCamera = null;
	
	private Transform itsTransform;
	
	private int itsPhase;
	
	private Vector3 itsSpeedW;
	private float itsSpeedT;
	private float itsSpeedR;
	
	private float itsFailAlpha = 0.0f;
	private float itsRestartAlpha = 0.0f;
	
	private bool itsRestartFlag;
	
	private float itsWaitTime;

	private Matrix4x4 itsGuiMatrix;

	public virtual void Awake()
	{
		itsTransform = transform;
		
		itsPhase = 0;
		
		itsSpeedW = Vector3.zero;
		
		itsSpeedT = 0.0f;
		
		itsSpeedR = 0.0f;
		
		itsFailAlpha = 0.0f;
		
		Color theColor;
		// Both label alphas start at zero, so neither label shows until Update fades it in.
		theColor = itsFailStyle.normal.textColor;
		theColor.a = itsFailAlpha;
		itsFailStyle.normal.textColor = theColor;
		
		itsRestartAlpha = 0.0f;
		
		theColor = itsRestartStyle.normal.textColor;
		theColor.a = itsRestartAlpha;
		itsRestartStyle.normal.textColor = theColor;
		
		itsRestartFlag = false;
		
		// Phase 5 cannot end before this time, five seconds after Awake.
		itsWaitTime = Time.time + 5.0f;
	}
	
	public virtual IEnumerator Start()
	{
		if (!itsGamePlayer) itsGamePlayer = GameObject.FindWithTag("Player");
		if (!itsMainCamera) itsMainCamera = Camera.main;
		
		((GamePlayerController)itsGamePlayer.GetComponent(typeof(GamePlayerController))).SetSleepLevel(1);

		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
		
		itsTransform.position = itsMainCamera.transform.position;
		itsTransform.rotation = itsMainCamera.transform.rotation;
		
		GetComponent<Camera>().enabled = true;
		itsMainCamera.enabled = false;
		
		yield return null;
		
		((AudioListener)itsMainCamera.GetComponent(typeof(AudioListener))).enabled = false;
		((AudioListener)GetComponent(typeof(AudioListener))).enabled = true;
		
		GetComponent<AudioSource>().PlayOneShot(itsDownSoundClip, itsDownSoundVolume);
		
		yield return null;
		
		// Rotate uses -itsSpeedT about local right, so this pitches the camera backward at 180
		// degrees per second until phase 1 sees its up vector point below horizontal.
		itsSpeedT = 180.0f;
		
		itsPhase = 1;
		
		yield return new WaitForSeconds(2.0f);
	}
	
	public virtual void Update()
	{
		switch (itsPhase) {
		case (0):
			break;
		case (1):
			if (itsTransform.up.y < 0.0f) {
				itsSpeedT = 0.0f;
				
				itsPhase = 2;
			}
			break;
		case (2):
			// While the camera is still upside down, the speed turns negative and scales with the
			// angle between forward and world up, so the pitch reverses and slows near vertical.
			// For example, 9 degrees gives -90.1 per second, and the 0.1 keeps it moving at 0.
			if (itsTransform.up.y < 0.0f) itsSpeedT = -Vector3.Angle(itsTransform.forward, Vector3.up) * 10.0f - 0.1f;
			else {
				// This is set once, so the climb is constant and takes about one second to reach
				// height 10; from y = 2 the speed is 8.
				itsSpeedW = Vector3.up * (10.0f - itsTransform.position.y);
				
				itsSpeedT = 0.0f;
				
				itsPhase = 3;
			}
			break;
		case (3):
			if (itsTransform.position.y > 10.0f) {
				itsSpeedW = Vector3.zero;
				
				itsPhase = 4;
			}
			break;
		case (4):
			if (0.1f < (new Vector3(0.0f, 10.0f, -100.0f) - itsTransform.position).magnitude
					|| 10.0f < Vector3.Angle(itsTransform.up, -Vector3.forward)
			) {
				// The velocity equals the remaining offset, so each frame covers a fraction of the
				// distance, while the yaw speed is the signed angle left. The phase ends within
				// 0.1 units and 10 degrees, and then the position is snapped.
				itsSpeedW = new Vector3(0.0f, 10.0f, -100.0f) - itsTransform.position;
				
				itsSpeedR = Mathf.Sign(itsTransform.up.x) * Vector3.Angle(itsTransform.up, -Vector3.forward);
			}
			else {
				itsSpeedW = Vector3.zero;
				
				itsTransform.position = new Vector3(0.0f, 10.0f, -100.0f);
				
				itsPhase = 5;
			}
			break;
		case (5):
			if (0.02f < Mathf.Abs(itsTransform.up.x) || Time.time < itsWaitTime)
				itsSpeedR = Mathf.Sign(itsTransform.up.x) * (Mathf.Abs(itsTransform.up.x) / Time.deltaTime + 0.01f);
			else {
				// Descends at 5 units per second until within 0.1 of the main camera's height.
				itsSpeedW = Vector3.up * -5.0f;
				
				itsSpeedR = 0.0f;
				
				itsPhase = 6;
			}
			break;
		case (6):
			if (itsTransform.position.y < itsMainCamera.transform.position.y + 0.1f) {
				itsSpeedW = Vector3.zero;
				
				itsSpeedT = -90.0f;
				
				itsTransform.position = itsMainCamera.transform.position;
				// Euler x 270 points forward straight up, and a speed of -90 tips it down at 90
				// degrees per second.
				itsTransform.eulerAngles = new Vector3(270.0f, 0.0f, 0.0f);
				
				itsPhase = 7;
			}
			break;
		case (7):
			if (itsTransform.forward.y < 0.5f) itsPhase = 8;
			break;
		case (8):
			// At forward.y = 0.5 this gives -90, matching phase 7, and the speed then eases to -1
			// near level, when the rotation snaps to zero.
			if (itsTransform.forward.y > 0.0f) itsSpeedT = itsTransform.forward.y * -178.0f - 1.0f;
			else {
				itsSpeedT = 0.0f;
				
				itsTransform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
				
				itsPhase = 9;
			}
			break;
		case (9):
			((AudioListener)GetComponent(typeof(AudioListener))).enabled = false;
			((AudioListener)itsMainCamera.GetComponent(typeof(AudioListener))).enabled = true;
			
			GetComponent<AudioSource>().PlayOneShot(itsLandingSoundClip, itsLandingSoundVolume);
			
			((GamePlayerController)itsGamePlayer.GetComponent(typeof(GamePlayerController))).SetSleepLevel(0);
			
			itsMainCamera.enabled = true;
			GetComponent<Camera>().enabled = false;
			
			// Phase 10 matches no case, and all speeds are already zero, so only the label fades
			// continue until the delayed destroy.
			Destroy(gameObject, 0.1f);
			
			itsPhase = 10;
			break;
		}
		
		itsTransform.Translate(itsSpeedW * Time.deltaTime, Space.World);
		itsTransform.Rotate(Vector3.right * -itsSpeedT * Time.deltaTime);
		itsTransform.Rotate(Vector3.up * itsSpeedR * Time.deltaTime, Space.World);
		
		Color theColor;
		
		// The fail label fades in at 2 per second through phase 3. In phases 4 and 5 the restart
		// label fades in at 5 per second, and from phase 6 both fade out at 1.5 per second.
		if (itsPhase < 4) {
			if (itsFailAlpha < 1.0f) {
				itsFailAlpha = Mathf.Min(itsFailAlpha + 2.0f * Time.deltaTime, 1.0f);
				
				theColor = itsFailStyle.normal.textColor;
				theColor.a = itsFailAlpha;
				itsFailStyle.normal.textColor = theColor;
			}
		}
		else if (itsPhase<6) {
			if (itsRestartAlpha < 1.0f) {
				itsRestartAlpha = Mathf.Min(itsRestartAlpha + 5.0f * Time.deltaTime, 1.0f);
				
				theColor = itsRestartStyle.normal.textColor;
				theColor.a = itsRestartAlpha;
				itsRestartStyle.normal.textColor = theColor;
				
				// The restart sound and GuiFadeout fire once, on the first frame the alpha passes
				// 0.5; the flag is never reset.
				if (!itsRestartFlag && itsRestartAlpha > 0.5f) {
					itsRestartFlag = true;
					
					GetComponent<AudioSource>().PlayOneShot(itsRestartSoundClip, itsRestartSoundVolume);
					
					((GameScoreManager)GameObject.Find("WorldDicePrefab(Clone)").GetComponent(typeof(GameScoreManager))).GuiFadeout();
				}
			}
		}
		else {
			if (itsFailAlpha > 0.0f) {
				itsFailAlpha = Mathf.Max(itsFailAlpha - 1.5f * Time.deltaTime, 0.0f);
				
				theColor = itsFailStyle.normal.textColor;
				theColor.a = itsFailAlpha;
				itsFailStyle.normal.textColor = theColor;
			}
			
			if (itsRestartAlpha > 0.0f) {
				itsRestartAlpha = Mathf.Max(itsRestartAlpha - 1.5f * Time.deltaTime, 0.0f);
				
				theColor = itsRestartStyle.normal.textColor;
				theColor.a = itsRestartAlpha;
				itsRestartStyle.normal.textColor = theColor;
			}
		}
	}
	
	public virtual void OnGUI()
	{
		useGUILayout = false;
		
		GUI.matrix = itsGuiMatrix;

		// Both labels are drawn every frame, and a zero alpha keeps them invisible.
		GUI.Label(new Rect(0, 50, 800, 100), "残念", itsFailStyle);
		GUI.Label(new Rect(0, 150, 800, 100), "最初に戻ります", itsRestartStyle);
	}
	
	public virtual void ChangeGuiMatrix(Matrix4x4 theGuiMatrix) { itsGuiMatrix = theGuiMatrix; }
}
