/*
 * Reports any trigger entry to the StartMenuAction on the root object.
 */
using UnityEngine;

[System.Serializable]
public class StartSensorAction : MonoBehaviour
{
	public virtual void OnTriggerEnter() { 
		transform.root.GetComponent<StartMenuAction>().SensorHit();
	}
}
