/*
 * Toggles a frame-time bar with the LoadDisplay button and draws it centred at the bottom of the
 * screen.
 */
using UnityEngine;

public class LoadRateDisplay : MonoBehaviour {
	public Texture2D itsBasePicture;
	public Texture2D itsBarPicture;
	public Texture2D itsOverPicture;
	private bool isEnable;
	public void Awake() {
		isEnable = false;
	}
	public void Update() {
		if (Input.GetButtonDown("LoadDisplay") && !Input.GetButtonDown("Void")) isEnable = !isEnable;
	}
	public void OnGUI() {
		if (isEnable) {
			useGUILayout = false;
			int x = Mathf.RoundToInt(Screen.width / 2f) - 51;
			int y = Screen.height - 10;
			// The width is the frame time times 1200, plus 1. At 60 fps (about 0.0167 s) that
			// gives 21 px. Frames of about 0.084 s or longer reach 102, which shows the over
			// picture instead.
			int theBarWidth = Mathf.FloorToInt(Time.deltaTime * 1200) + 1;
			if (theBarWidth < 102) {
				GUI.DrawTexture(new Rect(x, y, 102, 8), itsBasePicture);
				// The group is clipped to the bar width, so only that part of the full 102 px
				// picture is drawn.
				GUI.BeginGroup(new Rect(x, y, theBarWidth, 8), string.Empty);
				GUI.DrawTexture(new Rect(0, 0, 102, 8), itsBarPicture);
				GUI.EndGroup();
			} else GUI.DrawTexture(new Rect(x, y, 102, 8), itsOverPicture);
		}
	}
}
