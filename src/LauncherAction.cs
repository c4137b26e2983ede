/*
 * Runs a held grenade launcher. Each frame it hides itself and disables its collider while its
 * sleep level is above zero, or while it overlaps solid geometry that is not under the player.
 * Pressing the mouse on its collider spawns a grenade parented at the press point. Dragging fills
 * a charge gauge, and releasing throws the grenade with a speed scaled by how long it was held.
 * Damage, or being hidden during a drag, drops the grenade with no launch speed.
 */
using UnityEngine;

public class LauncherAction : MonoBehaviour {
	public GameObject itsGrenade;
	public float itsMaxSpeed;
	public float itsHoldLimit;
	public float itsGrenadeTime;
	private Transform itsTransform;
	private Renderer itsRenderer;
	private Collider itsCollider;
	private CharacterController itsCharacterController;
	private bool isMouseDown;
	private GameObject itsHoldGrenade;
	private Vector3 itsHoldPosition;
	private float itsHoldTime;
	private float itsDisplayOffset;
	private int itsSleepLevel;
	private bool isEnable;
	public void Awake() {
		itsTransform = transform;
		itsRenderer = GetComponent<Renderer>();
		itsCollider = GetComponent<Collider>();
		isMouseDown = false;
		itsDisplayOffset = 0.5f;
		// Starts asleep, so the launcher stays hidden until ChangeSleepLevel sets the level to 0.
		itsSleepLevel = 1;
		isEnable = false;
	}
	public void Start() {
		itsCharacterController = itsTransform.root.GetComponent(typeof(CharacterController)) as CharacterController;
	}
	public void Update() {
		bool sleep = 0 < itsSleepLevel;
		var hitColliders = Physics.OverlapSphere(itsTransform.position, 0.25f);
		// Any non-trigger collider within 0.25 units whose root is not tagged Player forces sleep,
		// for example when the launcher pokes into a wall.
		if (hitColliders != null) foreach (Collider hitCollider in hitColliders) if (!hitCollider.isTrigger && hitCollider.transform.root.tag != "Player") sleep = true;
		if (sleep) {
			if (isEnable) {
				itsCollider.enabled = false;
				itsRenderer.enabled = false;
				isEnable = false;
			}
		} else if (!isEnable) {
			itsCollider.enabled = true;
			itsRenderer.enabled = true;
			isEnable = true;
		}
		// SwitchHand mirrors the local x offset to swap sides. It is ignored during a press, or
		// when Void is pressed in the same frame.
		if (isEnable && !isMouseDown && Input.GetButtonDown("SwitchHand") && !Input.GetButtonDown("Void")) {
			var thePosition = itsTransform.localPosition;
			thePosition.x *= -1;
			itsTransform.localPosition = thePosition;
		}
	}
	public void OnMouseDown() {
		RaycastHit theCursorRaycastHit;
		// The raycast is limited to 2 units. isMouseDown is set even when it misses, which still
		// blocks hand switching until release.
		if (itsCollider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out theCursorRaycastHit, 2) && theCursorRaycastHit.collider == itsCollider) {
			// The hold point is stored in local space, 0.06 below the hit point, so the grenade
			// stays at that spot as the launcher moves.
			itsHoldPosition = itsTransform.InverseTransformPoint(theCursorRaycastHit.point) + Vector3.up * -0.06f;
			itsHoldGrenade = Instantiate(itsGrenade, itsTransform.TransformPoint(itsHoldPosition), itsTransform.rotation);
			itsHoldGrenade.transform.parent = itsTransform;
			itsHoldTime = Time.time;
		}
		isMouseDown = true;
	}
	public void OnMouseDrag() {
		if (itsHoldGrenade) if (isEnable) {
			// After a full charge the offset reaches 0, and the gauge stops updating.
			if (0 >= itsDisplayOffset) return;
			// The gauge offset falls from 0.5 to 0 over itsHoldLimit. For example, with a limit of
			// 2, holding for 1 s gives (1 − 0.5) × 0.5 = 0.25.
			itsDisplayOffset = Mathf.Max(1 - (Time.time - itsHoldTime) / itsHoldLimit, 0) * 0.5f;
			var theTextureOffset = itsRenderer.materials[1].mainTextureOffset;
			theTextureOffset.y = itsDisplayOffset;
			itsRenderer.materials[1].mainTextureOffset = theTextureOffset;
		} else ReleaseGrenade(0);
	}
	public void OnMouseUp() {
		// The launch speed is the charge fraction times itsMaxSpeed, capped at full. Holding for 1
		// s with a limit of 2 gives half the speed.
		if (itsHoldGrenade) ReleaseGrenade(itsMaxSpeed * Mathf.Min((Time.time - itsHoldTime) / itsHoldLimit, 1));
		isMouseDown = false;
	}
	public void OnDamage(float theDamage) {
		if (itsHoldGrenade) ReleaseGrenade(0);
	}
	private void ReleaseGrenade(float theLaunchSpeed) {
		itsHoldGrenade.transform.parent = null;
		var theGrenadeRigidBody = itsHoldGrenade.GetComponent<Rigidbody>();
		theGrenadeRigidBody.isKinematic = false;
		theGrenadeRigidBody.useGravity = true;
		// The grenade first takes on the player's movement velocity.
		theGrenadeRigidBody.AddForce(itsCharacterController.velocity, ForceMode.VelocityChange);
		// The throw direction is the hold point minus (0, 7, 2.2) in local space, turned to world
		// space and normalized. A speed of 0 adds no throw, so the grenade just drops.
		if (0 < theLaunchSpeed) theGrenadeRigidBody.AddForce(itsTransform.TransformDirection(itsHoldPosition - new Vector3(0, 7, 2.2f)).normalized * theLaunchSpeed, ForceMode.Impulse);
		StartCoroutine(((itsHoldGrenade.GetComponent(typeof(GrenadeAction)) as GrenadeAction).ReleaseGrenade(itsGrenadeTime)));
		itsHoldGrenade = null;
		// Resets the gauge on the second material to empty, ready for the next grenade.
		itsDisplayOffset = 0.5f;
		var theTextureOffset = itsRenderer.materials[1].mainTextureOffset;
		theTextureOffset.y = itsDisplayOffset;
		itsRenderer.materials[1].mainTextureOffset = theTextureOffset;
	}
	public void ChangeSleepLevel(int theLevel) {
		itsSleepLevel = theLevel;
	}
}
