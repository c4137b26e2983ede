using UnityEngine;
using Xunit;

public class GhostTests
{
	/// <summary>
	/// Standing still at the start and looking at the ghost raises it after 5 s; a grenade that
	/// bursts by it scores and doubles the score from then on.
	/// </summary>
	[Fact]
	public void GhostRisesWhenLookedAtAndAHitDoublesTheScore()
	{
		Play.ToMenu();
		Play.Do("axis Horizontal 1","wait 1","axis Horizontal 0");
		Transform theGhost=GameObject.Find("Ghost(Clone)").transform;
		Assert.True(Play.Until(()=>1.4f<=theGhost.position.y,15));
		Play.Throw(1.13f);
		Assert.True(Play.Until(()=>!theGhost,3));
		// Its points come before the clock runs, but the double stays for the round.
		GameScoreManager theManager=GameObject.Find("WorldDicePrefab(Clone)").GetComponent<GameScoreManager>();
		theManager.GameStart();
		theManager.IncreaseScore(3);
		Engine.Step();
		Assert.Contains("得点 6",Play.Screen);
	}
}
