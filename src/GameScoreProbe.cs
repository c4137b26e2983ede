using UnityEngine;

/// <summary>
/// Hands the points of whatever it sits on to the round's score manager on the world dice.
/// </summary>
[System.Serializable]
public class GameScoreProbe : MonoBehaviour
{
	public virtual void IncreaseScore(int theScore)
	{
		GameObject	theScoreObject=null;

		// Between rounds there is no dice, and the points are lost.
		theScoreObject=GameObject.Find("WorldDicePrefab(Clone)");
		if (theScoreObject) ((GameScoreManager)theScoreObject.GetComponent(typeof(GameScoreManager))).IncreaseScore(theScore);
	}
}
