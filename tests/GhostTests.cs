using UnityEngine;
using Xunit;

public class GhostTests
{
	/// <summary>
	/// Standing still at the start and looking at the ghost raises it after 5 s; a grenade that
	/// bursts by it scores, before the round starts, and doubles the score from then on.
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
		// Its points count before the clock runs, and the double stays for the round.
		Play.Do("axis Horizontal -1","wait 1","axis Horizontal 0");
		Play.WalkIn();
		Assert.Equal("得点 100 | 残り 180",Play.Screen);
		GameObject.Find("WorldDicePrefab(Clone)").GetComponent<GameScoreManager>().IncreaseScore(3);
		Engine.Step();
		Assert.StartsWith("得点 106 ",Play.Screen);
	}
}
