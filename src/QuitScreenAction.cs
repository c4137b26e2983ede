/*
 * Plays a quit animation. Start sets the player's sleep level to 1, waits a frame, parents this
 * object to the main camera and sends GameOpen(false) to the Monolith-tagged object. It then
 * slides the object down at 1.2 units per second. When its world height drops below 2.23, it snaps
 * to that height, plays its audio and quits 0.2 seconds later. In the editor, where
 * Application.Quit has no effect, it draws a label instead.
 */
using UnityEngine;
using System.Collections;

public class QuitScreenAction : MonoBehaviour
{
	public GUIStyle itsDisplayStyle = null;
	
	private Transform itsTransform;
	
	private float itsSpeedY;
	private Vector3 itsSpeed;
	
	private int itsPhase;

	private Matrix4x4 itsGuiMatrix;
	
	public virtual void Awake()
	{
		itsTransform = transform;
		
		itsSpeedY = 0.0f;
		itsSpeed = Vector3.zero;
		
		itsPhase = 0;
	}
	
	public virtual IEnumerator Start()
	{
		((GamePlayerController)GameObject.FindWithTag("Player").GetComponent(typeof(GamePlayerController))).SetSleepLevel(1);
		
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
		
		yield return null;
		
		itsTransform.parent = Camera.main.transform;
		
		itsTransform.localPosition = new Vector3(0, 1.8f, 1);
		itsTransform.localRotation = Quaternion.identity;

		GameObject.FindWithTag("Monolith").SendMessage("GameOpen", false, SendMessageOptions.DontRequireReceiver);
		
		itsPhase = 1;
		
		itsSpeedY = -1.2f;
		itsSpeed = new Vector3(0, itsSpeedY, 0);
	}
	
	public virtual void Update()
	{
		if (itsPhase == 1) {
			itsTransform.Translate(itsSpeed * Time.deltaTime);
			
			if (itsTransform.position.y < 2.23f) {
				GetComponent<AudioSource>().Play();
				
				Vector3 thePosition;
				thePosition = itsTransform.position;
				thePosition.y = 2.23f;
				itsTransform.position = thePosition;
				
				// Phase 2 stops further movement and lets OnGUI draw the label.
				itsPhase = 2;
				
				StartCoroutine(QuitSequence());
			}
		}
	}
	
	private IEnumerator QuitSequence()
	{
		yield return new WaitForSeconds(0.2f);
		
		Application.Quit();
	}
	
	public virtual void OnGUI()
	{
		if (itsPhase == 2) {
			if (Application.isEditor) {
				useGUILayout = false;
				
				GUI.matrix = itsGuiMatrix;
				
				GUI.Label(new Rect(50, 550, 700, 30), "ウインドウを閉じて下さい。", itsDisplayStyle);
			}
		}
	}
	
	public virtual void ChangeGuiMatrix(Matrix4x4 theGuiMatrix) { itsGuiMatrix = theGuiMatrix; }
}
