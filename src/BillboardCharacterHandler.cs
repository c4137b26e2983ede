/*
 * Draws a character as a flat quad that shows one of four views and one of two step frames from an
 * eight-cell texture. Awake builds the quad and a child object to hold it. Start fills camera
 * constants that all instances share and starts StepSequence, which flips the step frame and plays
 * step sounds. Update uses those constants to decide visibility, picks the view from where the
 * camera stands, and re-rotates the quad or swaps its UVs only when the view or the frame has
 * changed. KnockDown swaps the figure for a flat body, CheckGround must follow it to set that
 * body's height, and StandUp removes the body.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BillboardCharacterHandler : MonoBehaviour
{
	public Material itsMaterial;
	public AudioClip[] itsStepSound;
	public float itsSoundVolume;
	public float itsPhaseInterval;
	public float itsPhaseSpread;
	public float itsBillboardSize;
	public float itsBillboardScale;
	public float itsOffsetY;
	/// <summary>
	/// Fraction of 90 degrees on each side of the character's front, and of its back, that shows
	/// the front or back view; the rest shows a side view.
	/// </summary>
	public float itsFrontWeight;
	/// <summary>
	/// These statics are filled by the first Start that finds no camera and are reused by later
	/// instances.
	/// </summary>
	[System.NonSerialized]
	static Camera itsCamera;
	[System.NonSerialized]
	static Transform itsCameraTransform;
	[System.NonSerialized]
	static float itsViewTestAs;
	[System.NonSerialized]
	static float itsViewTestBs;
	[System.NonSerialized]
	static float itsViewTestCs;
	Transform itsTransform;
	AudioSource itsAudioSource;
	GameObject itsBillboard;
	Transform itsBillboardTransform;
	Renderer itsBillboardRenderer;
	GameObject itsKnockDown;
	Mesh itsSquareMesh;
	/// <summary>
	/// View index: 0 when the camera is in front, 2 when it is behind, 1 on the character's +x side
	/// and 3 on its -x side; it is also the texture column.
	/// </summary>
	int itsDirection;
	int itsPhase;
	float itsActualInterval;
	/// <summary>
	/// Direction and phase last written to the mesh; -1 means nothing is shown, so the next visible
	/// Update must write both again.
	/// </summary>
	int itsUvIndexX;
	int itsUvIndexY;
	bool isHideOut;
	bool isInSight;
	bool isKnockDown;
	bool isAudioMute;
	float itsViewTestA;
	float itsViewTestB;
	float itsViewTestC;
	Vector2[][] itsUVsSet = new Vector2[8][];
	
	public BillboardCharacterHandler()
	{
		itsStepSound = new AudioClip[2];
		itsSoundVolume = 1;
		itsPhaseInterval = 0.5f;
		itsBillboardSize = 1;
		itsBillboardScale = 1;
		itsFrontWeight = 0.5f;
	}
	
	public virtual void Awake()
	{
		// Example: size 1 and scale 2 give halfSize 1, a quad 2 units on a side.
		var halfSize = itsBillboardSize * itsBillboardScale / 2;
		itsTransform = transform;
		itsAudioSource = GetComponent<AudioSource>();
		// Each character steps at its own pace, spread by itsPhaseSpread either way.
		itsActualInterval = itsPhaseInterval * Random.Range(1 - itsPhaseSpread, 1 + itsPhaseSpread);
		// The texture holds the 4 views across and the 2 step frames up; a set is phase*4+direction.
		for (var index = 0; index < 8; index++) {
			// Example: index 6 gives u 0.5 and v 0.5, the third column of the upper row, which is
			// used for phase 1 and direction 2.
			var u = index % 4 / 4f;
			var v = index / 4 / 2f;
			itsUVsSet[index] = new Vector2[] {new Vector2(u, v), new Vector2(u + 0.25f, v), new Vector2(u, v + 0.5f), new Vector2(u + 0.25f, v + 0.5f)};
		}
		itsSquareMesh = new Mesh();
		// Clockwise seen from +z, the side Update turns to the camera, with u running to its right.
		itsSquareMesh.vertices = new Vector3[] {new Vector3(halfSize, -halfSize, 0), new Vector3(-halfSize, -halfSize, 0), new Vector3(halfSize, halfSize, 0), new Vector3(-halfSize, halfSize, 0)};
		itsSquareMesh.triangles = new int[] {0, 2, 1, 2, 3, 1};
		itsSquareMesh.uv = itsUVsSet[0];
		itsBillboard = new GameObject("Billboard");
		itsBillboardTransform = itsBillboard.transform;
		itsBillboardTransform.position = itsTransform.position + Vector3.up * itsOffsetY;
		itsBillboardTransform.rotation = itsTransform.rotation;
		// Position and rotation are set in world space before parenting, and the parent setter
		// keeps the world pose, so the quad stays itsOffsetY above the character.
		itsBillboardTransform.parent = itsTransform;
		itsBillboard.AddComponent<MeshFilter>().mesh = itsSquareMesh;
		itsBillboardRenderer = itsBillboard.AddComponent<MeshRenderer>();
		itsBillboardRenderer.material = itsMaterial;
		// Hidden until Update finds the character in sight.
		itsBillboardRenderer.enabled = false;
		itsUvIndexX = -1;
		itsUvIndexY = -1;
	}
	
	public virtual void Start()
	{
		var halfHorizontalFov = 0f;
		if (!itsCamera) {
			itsCamera = Camera.main;
			itsCameraTransform = itsCamera.transform;
			// Horizontal half field of view, from the vertical one and the aspect; 60 degrees at
			// 16:9 gives about 45.7 degrees.
			halfHorizontalFov = Mathf.Atan(Mathf.Tan(itsCamera.fieldOfView * Mathf.Deg2Rad / 2) * itsCamera.aspect);
			// With the next line, this makes the test in Update pass while the character's centre
			// lies less than half a billboard width outside either side plane of the view, so
			// quads at the screen edge still show.
			itsViewTestAs = -0.5f / Mathf.Sin(halfHorizontalFov);
			itsViewTestBs = Mathf.Tan(Mathf.PI / 2 - halfHorizontalFov);
			// Distance at which one world unit spans one pixel of screen height; times
			// itsBillboardSize, it is where the quad shrinks to a pixel, and beyond it, or beyond
			// the far plane, the character is not drawn.
			itsViewTestCs = Screen.height / 2 / Mathf.Tan(itsCamera.fieldOfView * Mathf.Deg2Rad / 2);
		}
		itsViewTestA = itsViewTestAs * itsBillboardSize;
		itsViewTestB = itsViewTestBs;
		itsViewTestC = Mathf.Min(itsViewTestCs * itsBillboardSize, itsCamera.farClipPlane);
		StartCoroutine(StepSequence());
	}
	
	private IEnumerator StepSequence()
	{
		// A random first wait of half to one and a half intervals keeps characters that have equal
		// intervals out of step.
		yield return new WaitForSeconds(itsActualInterval * Random.Range(0.5f, 1.5f));
		while (!isKnockDown) {
			itsPhase = itsPhase != 0 ? 0 : 1;
			// An empty slot in itsStepSound just skips the sound for that frame.
			if (!isAudioMute && itsStepSound[itsPhase]) {
				itsAudioSource.PlayOneShot(itsStepSound[itsPhase], itsSoundVolume);
			}
			yield return new WaitForSeconds(itsActualInterval);
		}
	}
	
	public virtual void Update()
	{
		var positionInCamera = default(Vector3);
		var cameraInLocal = default(Vector3);
		var viewAngle = default(float);
		var frontLimit = default(float);
		var isVisible = default(bool);
		if (!isKnockDown) {
			isVisible = false;
			if (!isHideOut) {
				positionInCamera = itsCameraTransform.InverseTransformPoint(itsTransform.position);
				// Passes only when camera-space z exceeds the side-plane bound for x and stays
				// under itsViewTestC; while HideOut is set, the character counts as not visible.
				if (itsViewTestA + Mathf.Abs(positionInCamera.x) * itsViewTestB < positionInCamera.z) {
					isVisible = positionInCamera.z < itsViewTestC;
				}
			}
			if (isVisible) {
				cameraInLocal = itsTransform.InverseTransformPoint(itsCameraTransform.position);
				// Angle from the character's forward to the camera, flattened onto its horizontal
				// plane: 0 when straight ahead, 180 when straight behind.
				viewAngle = Vector2.Angle(Vector2.up, new Vector2(cameraInLocal.x, cameraInLocal.z));
				// The limit grows by 2 degrees while the front or back view shows and shrinks by 2
				// otherwise, so the view does not flicker at the boundary; with itsFrontWeight
				// 0.5, the front view holds up to 47 degrees but comes back only below 43.
				frontLimit = 90 * itsFrontWeight + (itsDirection == 0 || itsDirection == 2 ? 2 : -2);
				if (viewAngle < frontLimit) {
					itsDirection = 0;
				}
				else if (180 - frontLimit < viewAngle) {
					itsDirection = 2;
				}
				else if (0 < cameraInLocal.x) {
					itsDirection = 1;
				}
				else {
					itsDirection = 3;
				}
				if (!isInSight) {
					isInSight = true;
					itsBillboardRenderer.enabled = true;
				}
				if (itsUvIndexX != itsDirection) {
					// As a child, the quad already turns with the character, so it is re-rotated
					// only when the view changes, by 90 degrees per direction step.
					itsBillboardTransform.eulerAngles = itsTransform.eulerAngles + Vector3.up * 90 * itsDirection;
				}
				if (itsUvIndexX != itsDirection || itsUvIndexY != itsPhase) {
					itsSquareMesh.uv = itsUVsSet[itsPhase * 4 + itsDirection];
				}
				itsUvIndexX = itsDirection;
				itsUvIndexY = itsPhase;
			}
			else if (isInSight) {
				isInSight = false;
				itsBillboardRenderer.enabled = false;
				itsUvIndexX = -1;
				itsUvIndexY = -1;
			}
		}
	}
	
	public virtual void CheckGround(float theBaseHeight)
	{
		Collider[] colliders;
		float groundHeight;
		Vector3 position;
		groundHeight = theBaseHeight;
		// Searches a sphere of half a billboard width, centred at height 0 under the character,
		// for bodies.
		colliders = Physics.OverlapSphere(new Vector3(itsTransform.position.x, 0, itsTransform.position.z), 0.5f * itsBillboardSize);
		if (colliders != null) {
			foreach (Collider c in colliders) {
				// Only other bodies raise the ground, so bodies knocked down on top of one another
				// stack.
				if (c.gameObject != itsKnockDown && c.gameObject.name == "KnockDown") {
					groundHeight = Mathf.Max(groundHeight, c.transform.position.y);
				}
			}
		}
		position = itsKnockDown.transform.position;
		// Sits 0.001 above the highest one found; for example, base 0 and one body at 0.001 put
		// this body at 0.002. This needs KnockDown to have run, since only it sets itsKnockDown.
		position.y = groundHeight + 0.001f;
		itsKnockDown.transform.position = position;
	}
	
	/// <summary>
	/// Hides the billboard and leaves a body named "KnockDown" lying flat where the character stood,
	/// a separate object that CheckGround of the others finds and GameReset clears.
	/// </summary>
	public virtual void KnockDown()
	{
		BoxCollider theCollider = null;
		isKnockDown = true;
		isInSight = false;
		itsBillboardRenderer.enabled = false;
		itsUvIndexX = -1;
		itsUvIndexY = -1;
		itsKnockDown = new GameObject("KnockDown");
		itsKnockDown.transform.position = itsTransform.position;
		// Pitching -90 degrees about x turns the quad's +z face upward while keeping the
		// character's yaw.
		itsKnockDown.transform.eulerAngles = new Vector3(-90, itsTransform.eulerAngles.y, 0);
		// The body shares the billboard's mesh, so it shows whatever UV set was last applied.
		itsKnockDown.AddComponent<MeshFilter>().mesh = itsSquareMesh;
		itsKnockDown.AddComponent<MeshRenderer>().material = itsMaterial;
		// A thin trigger, so the body is found but stops nobody.
		theCollider = itsKnockDown.AddComponent<BoxCollider>();
		theCollider.size = new Vector3(itsBillboardSize * itsBillboardScale, 0.001f, itsBillboardSize * itsBillboardScale);
		theCollider.isTrigger = true;
	}
	
	public virtual void StandUp()
	{
		if (itsKnockDown) {
			Destroy(itsKnockDown);
		}
		isKnockDown = false;
		// KnockDown cleared isInSight and the cached indices, so Update shows the figure again on
		// its next visible frame.
		StartCoroutine(StepSequence());
	}
	
	public virtual void HideOut(bool theValue)
	{
		isHideOut = theValue;
	}
	
	public virtual void SetAudioMute(bool theValue)
	{
		isAudioMute = theValue;
	}
	
	public virtual void OnDisable()
	{
		StopAllCoroutines();
	}
}
