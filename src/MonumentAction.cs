/*
 * On explosions with power above 4, spawns the message prefab turned like the main camera, unless
 * an earlier instance still exists.
 */
using UnityEngine;

[System.Serializable]
public class MonumentAction : MonoBehaviour
{
		public GameObject itsMessage;

	private GameObject itsMessageInstance;
	public virtual void OnExplosion(Vector3 thePower)
	{
		var aRate = 0.0f;
		aRate = thePower.magnitude - 4;
		if( aRate <= 0) return; 
		
		if(!itsMessageInstance)
			itsMessageInstance = Instantiate(itsMessage, transform.position, Camera.main.transform.rotation);
	}
}
