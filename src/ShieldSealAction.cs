/*
 * Waits for an explosion above power 4, then falls under gravity with a score fixed by its
 * distance from the player at that moment. On its next collision it adds that score, spawns its
 * explosion and destroys itself.
 */
using UnityEngine;

[System.Serializable]
public class ShieldSealAction : MonoBehaviour
{
		public GameObject itsExplosion;
		public float itsScoreRate;
	
	/// <summary>
	/// Shared player, found by the first seal that starts.
	/// </summary>
	[System.NonSerialized]
	private static GameObject itsGamePlayer;
	
	private int itsPhase;
	private int itsScore;
	public virtual void Awake()
	{
		itsPhase = 0;
		itsScore = 0;
	}
	
	public virtual void Start()
	{
		if(!itsGamePlayer) itsGamePlayer = GameObject.FindWithTag("Player");
	}
	
	public virtual void OnCollisionEnter()
	{
		// Collisions in phase 0, before the explosion, are ignored, as are any after scoring.
		if(itsPhase == 1)
		{
			itsPhase = 2;
			((GameScoreProbe)GetComponent(typeof(GameScoreProbe))).IncreaseScore(itsScore);
			Instantiate(itsExplosion, transform.position, Quaternion.identity);
			Destroy(gameObject);
		}
	}
	
	public virtual void OnExplosion(Vector3 thePower)
	{
		if( itsPhase < 1 && thePower.magnitude > 4)
		{
			itsPhase = 1;
			// For example, distance 30 with itsScoreRate 0.5 gives a score of 15.
			itsScore = Mathf.FloorToInt(Vector3.Distance(itsGamePlayer.transform.position, transform.position) * itsScoreRate);
			GetComponent<Rigidbody>().isKinematic = false;
			GetComponent<Rigidbody>().useGravity = true;
			GetComponent<ParticleEmitter>().emit = false;
		}
	}
}
