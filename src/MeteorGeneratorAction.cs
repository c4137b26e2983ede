/*
 * Runs a meteor shower around the player. After a short delay, it plays its sound and shows a
 * title label for one second. It then drops a meteor every 0.25 s into a sphere of radius 10
 * located 25 up and ahead of the player, moving that point closer each time. When the player's
 * RefSleepLevel reaches 1, it schedules its own removal 1.5 s later and drops dummies above the
 * player every 0.2 s until then.
 */
using UnityEngine;
using System.Collections;

public class MeteorGeneratorAction : MonoBehaviour {
	public GameObject itsMeteor;
	public GameObject itsDummy;
	public GUIStyle itsDisplayStyle;
	[System.NonSerialized]
	static private GameObject itsGamePlayer;
	private bool isMessage;
	private Matrix4x4 itsGuiMatrix;
	public void Awake() {
		isMessage = false;
	}
	public IEnumerator Start() {
		// The player reference is static, so every generator shares a single lookup by tag.
		if (!itsGamePlayer) itsGamePlayer = GameObject.FindWithTag("Player");
		Transform thePlayerTransform = itsGamePlayer.transform;
		GamePlayerController thePlayerController = itsGamePlayer.GetComponent(typeof(GamePlayerController)) as GamePlayerController;
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
		Vector3 theFallHeight = Vector3.up * 25;
		float theFallDistance = 18;
		Vector3 theFallCenter;
		yield return new WaitForSeconds(0.1f);
		GetComponent<AudioSource>().Play();
		isMessage = true;
		yield return new WaitForSeconds(1);
		isMessage = false;
		while (thePlayerController.RefSleepLevel() < 1) {
			var thePlayerForward = thePlayerTransform.forward;
			var thePlayerForwardY = thePlayerForward.y;
			// The player's forward is flattened to the horizontal. If the player looks straight up
			// or down, normalizing yields zero, and the meteors fall directly overhead.
			var theFallDirection = (thePlayerForward - Vector3.up * thePlayerForwardY).normalized * theFallDistance;
			theFallCenter = thePlayerTransform.position + theFallDirection + theFallHeight;
			Vector3 theFallPoint = theFallCenter + Random.insideUnitSphere * 10;
			Instantiate(itsMeteor, theFallPoint, Quaternion.identity);
			// The distance shrinks by 0.2 per meteor from 18 down to about 2. That is roughly 80
			// meteors, or 20 s.
			if (2 < theFallDistance) theFallDistance -= 0.2f;
			yield return new WaitForSeconds(0.25f);
		}
		// Destroy is scheduled here, so the endless loop below stops once the object is gone.
		Destroy(gameObject, 1.5f);
		// The dummy centre is fixed at the player's position at this moment.
		theFallCenter = thePlayerTransform.position + theFallHeight;
		while (true) {
			Instantiate(itsDummy, theFallCenter + Random.insideUnitSphere * 10, Quaternion.identity);
			yield return new WaitForSeconds(0.2f);
		}
	}
	public void OnGUI() {
		if (isMessage) {
			useGUILayout = false;
			GUI.matrix = itsGuiMatrix;
			GUI.Label(new Rect(100, 80, 600, 150), "災厄の日", itsDisplayStyle);
		}
	}
	/// <summary>
	/// Lets other code replace the GUI matrix used for the title label.
	/// </summary>
	public void ChangeGuiMatrix(Matrix4x4 theGuiMatrix) {
		itsGuiMatrix = theGuiMatrix;
	}
}
