/*
 * Holds tunable thickness and inflate values, each defaulting to 0.01.
 */
using UnityEngine;

[System.Serializable]
public class MeshCracker : MonoBehaviour
{
	public float itsThickness;
	public float itsInflate;
	
	public MeshCracker()
	{
		itsThickness = 0.01f;
		itsInflate = 0.01f;
	}
}
