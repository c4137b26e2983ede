using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Keeps the power of the last blast that reached its object.
/// </summary>
public class PowerProbe : MonoBehaviour
{
	public	Vector3	itsPower;

	public void OnExplosion(Vector3 thePower) { itsPower=thePower; }
}

public class BlastTests
{
	/// <summary>
	/// Asleep at start-up the launcher is hidden and off. Held, its gauge falls and the throw gets
	/// faster, up to itsMaxSpeed at itsHoldLimit; SwitchHand moves it to the left hand; damage drops
	/// a held grenade; walking on into the goblins and the box hides it.
	/// </summary>
	[Fact]
	public void LauncherThrowsByTheHoldAndHidesAsleepOrBlocked()
	{
		Play.Load();
		Transform theLauncher=GameObject.Find("Launcher").transform;
		Renderer theRenderer=theLauncher.GetComponent<Renderer>();
		Play.Do("mouse 528 430","down","up");
		Assert.False(theRenderer.enabled || theLauncher.GetComponent<Collider>().enabled);
		Assert.Null(GameObject.Find("Grenade(Clone)"));
		Assert.True(Play.Until(()=>theRenderer.enabled,6));
		Play.Do("down","wait 0.75");
		Rigidbody theGrenade=theLauncher.Find("Grenade(Clone)").GetComponent<Rigidbody>();
		Assert.Equal(0.25f,theRenderer.materials[1].mainTextureOffset.y,2);
		Play.Do("up");
		Assert.Equal(10,theGrenade.velocity.magnitude,0);
		Play.Do("wait 0.5","down","wait 2");
		theGrenade=theLauncher.Find("Grenade(Clone)").GetComponent<Rigidbody>();
		Assert.Equal(0,theRenderer.materials[1].mainTextureOffset.y,2);
		Play.Do("up");
		Assert.Equal(20,theGrenade.velocity.magnitude,0);
		// Into the round and up to the goblins round the box, then turned away from them, a grenade
		// held in the left hand.
		Play.Do("key SwitchHand","axis Vertical 1","wait 2","axis Vertical 0","axis Horizontal 1","wait 2","axis Horizontal 0","mouse 272 430","down");
		Assert.Equal(-0.15f,theLauncher.localPosition.x,3);
		Renderer theDamage=GameObject.Find("DamageDisplay").GetComponent<Renderer>();
		// They hurt once a second: the next hit, once the last has faded, drops it.
		Assert.True(Play.Until(()=>!theDamage.enabled,1));
		Assert.NotNull(theLauncher.Find("Grenade(Clone)"));
		Assert.True(Play.Until(()=>theDamage.enabled,1));
		Assert.Null(theLauncher.Find("Grenade(Clone)"));
		Play.Do("up","axis Horizontal 1","wait 2","axis Horizontal 0","axis Vertical 1");
		Assert.True(Play.Until(()=>!theRenderer.enabled,5));
		Assert.Equal(0,Play.SleepLevel);
	}

	/// <summary>
	/// A thrown grenade bursts where it lands, and the blast goes after its life time; one that
	/// falls on the monolith just goes. Once armed, a sudden stop sets it off; before that it does
	/// not.
	/// </summary>
	[Fact]
	public void GrenadeBurstsOnWhatItHitsButVanishesOnTheMonolith()
	{
		Play.ToMenu();
		Play.Throw(0.75f);
		GameObject theGrenade=GameObject.Find("Grenade(Clone)");
		Assert.True(Play.Until(()=>!theGrenade,3));
		GameObject theBurst=GameObject.Find("GrenadeExplosion(Clone)");
		Assert.InRange(theBurst.transform.position.y,0,0.5f);
		Assert.True(Play.Until(()=>!theBurst,2.1f));
		Rigidbody theDropped=Drop(new Vector3(0,16,0));
		Assert.True(Play.Until(()=>!theDropped,1));
		Assert.Null(GameObject.Find("GrenadeExplosion(Clone)"));
		theDropped=Drop(new Vector3(20,30,-100));
		Play.Do("wait 0.3");
		theDropped.velocity=Vector3.zero;
		Play.Do("wait 0.1");
		Assert.True(theDropped);
		GrenadeAction theAction=theDropped.GetComponent<GrenadeAction>();
		theAction.StartCoroutine(theAction.ReleaseGrenade(0.5f));
		Play.Do("wait 0.6");
		theDropped.velocity=Vector3.zero;
		Play.Do("wait 0.1");
		Assert.False(theDropped);
		Assert.InRange(GameObject.Find("GrenadeExplosion(Clone)").transform.position.y,20,30);
	}

	/// <summary>
	/// A blast's power points from its centre to each collider's centre and falls from itsMaxPower
	/// there to 0 at itsRadius: a collider reaching into the radius with its centre beyond it gets
	/// nothing.
	/// </summary>
	[Fact]
	public void BlastPowerPointsAwayAndFallsToZeroAtTheRadius()
	{
		Play.Load();
		Vector3 theCenter=new Vector3(30,20,-100);
		PowerProbe theNear=Probe(theCenter+new Vector3(2,0,0));
		PowerProbe theFar=Probe(theCenter+new Vector3(0,0,-4));
		PowerProbe theOut=Probe(theCenter+new Vector3(0,5.2f,0));
		Blast(theCenter);
		Engine.Step();
		// Radius 5, maximum 10.
		Assert.Equal("(6.00, 0.00, 0.00)",theNear.itsPower.ToString());
		Assert.Equal("(0.00, 0.00, -2.00)",theFar.itsPower.ToString());
		Assert.Equal(Vector3.zero,theOut.itsPower);
	}

	/// <summary>
	/// In a round, a grenade thrown at the box moves it a few units, and at rest it scores the
	/// distance times its rate 5; one thrown at the board lays it flat, and about 10 s after it was
	/// set up it scores its 20.
	/// </summary>
	[Fact]
	public void ThrownGrenadesScoreTheBoxByItsMoveAndTheBoardLyingFlat()
	{
		Play.ToRound();
		Transform theBox=GameObject.Find("Box(Clone)").transform;
		Vector3 theStart=theBox.position;
		int theScore=ScoreAfterBurst(0.9f);
		Assert.True(Play.Until(()=>theScore<Score,5));
		Assert.Equal(theScore+Mathf.FloorToInt(Vector3.Distance(theBox.position,theStart)*5),Score);
		// A few units, not out of the world.
		Assert.InRange(Vector3.Distance(theBox.position,theStart),0.2f,10);
		Transform theBoard=Nearest(typeof(BoardAction),new Vector3(0,0,-61));
		theScore=ScoreAfterBurst(1.3f);
		Assert.True(Play.Until(()=>theScore<Score,12));
		Assert.Equal(theScore+20,Score);
		Assert.Equal(1,Mathf.Abs(theBoard.forward.y),2);
	}

	/// <summary>
	/// Blasts where grenades would burst: the world dice scores 5 for each new face up; a danger
	/// tipped over explodes, scores its 30 and throws a fountain of grenades.
	/// </summary>
	[Fact]
	public void BlastsTurnTheDiceAndSetOffADangerWithAFountain()
	{
		Play.ToRound();
		DiceAction theDice=GameObject.Find("WorldDicePrefab(Clone)").GetComponent<DiceAction>();
		Blast(theDice.transform.position+new Vector3(0,-0.5f,-1));
		Engine.Step();
		int theScore=Score;
		int theValue=theDice.RefValue();
		Play.Until(()=>{ if (theValue!=theDice.RefValue()) { theValue=theDice.RefValue(); theScore+=5; } return false; },3);
		Assert.NotEqual(1,theValue);
		Assert.Equal(theScore,Score);
		Transform theDanger=Nearest(typeof(DangerAction),new Vector3(95,0,0));
		Blast(new Vector3(97,0.5f,0));
		Assert.Equal(30,PointsWhenGone(theDanger,2));
		HashSet<Object> theFountain=new HashSet<Object>();
		Assert.True(Play.Until(()=>{ theFountain.UnionWith(Object.FindObjectsOfType(typeof(GrenadeAction))); return 8<=theFountain.Count; },1));
	}

	/// <summary>
	/// A blast by the fences lifts and frees each, and each scores by the blast's strength; the
	/// ball it pushes, once 5 units on, jumps and explodes.
	/// </summary>
	[Fact]
	public void ABlastFreesTheFencesAndSendsTheBallJumping()
	{
		Play.ToRound();
		Vector3 thePoint=new Vector3(-91.5f,0.5f,0);
		Object[] theFences=Object.FindObjectsOfType(typeof(FenceAction));
		int theScore=Score;
		// Power 10 (1 - d / 5), less 1, times the rate 3.
		foreach (FenceAction theFence in theFences) theScore+=Mathf.FloorToInt((9-2*Vector3.Distance(theFence.transform.position,thePoint))*3);
		Blast(thePoint);
		Engine.Step();
		Assert.Equal(theScore,Score);
		foreach (FenceAction theFence in theFences) Assert.True(!theFence.GetComponent<Rigidbody>().isKinematic && 0.97f<theFence.transform.position.y);
		GameObject theBall=GameObject.Find("Ball(Clone)");
		Assert.True(Play.Until(()=>GameObject.Find("BallJump(Clone)"),5));
		Assert.True(Play.Until(()=>!theBall,3));
		Assert.NotNull(GameObject.Find("BallExplosion(Clone)"));
	}

	/// <summary>
	/// A blast by the posts tips each resting post or stone within its radius and scores 1 for
	/// each; a second blast on the same frame, when they already move, scores nothing more.
	/// </summary>
	[Fact]
	public void KnockdownTargetsAtRestTipAndScoreOne()
	{
		Play.ToRound();
		Transform thePost=GameObject.Find("BarrierPostA015").transform;
		Vector3 thePoint=thePost.position*0.99f;
		int theCount=0;
		foreach (KnockdownAction theTarget in Object.FindObjectsOfType(typeof(KnockdownAction))) if (Vector3.Distance(theTarget.transform.position,thePoint)<5) theCount++;
		Blast(thePoint);
		Blast(thePoint);
		Play.Do("wait 0.5");
		Assert.Equal(theCount,Score);
		Assert.True(thePost.up.y<0.9f);
	}

	/// <summary>
	/// A grenade thrown at the monument shows the version text; after 1.5 s its light and text dim,
	/// and then it goes.
	/// </summary>
	[Fact]
	public void MonumentShowsTheVersionWhichDimsAndGoes()
	{
		Play.ToMenu();
		Play.Do("axis Horizontal -1","wait 0.41","axis Horizontal 0");
		Play.Throw(0.7f);
		Assert.True(Play.Until(()=>Play.Screen.Contains("Version 1.0"),2));
		MonumentMessageAction theMessage=GameObject.Find("MonumentMessage(Clone)").GetComponent<MonumentMessageAction>();
		Play.Do("wait 2");
		Assert.InRange(theMessage.transform.Find("MonumentLight").GetComponent<Light>().intensity,0.1f,0.9f);
		Assert.InRange(theMessage.itsTextStyle.normal.textColor.a,0.1f,0.9f);
		Assert.True(Play.Until(()=>!Play.Screen.Contains("Version"),2));
		Assert.Null(GameObject.Find("MonumentMessage(Clone)"));
	}

	/// <summary>
	/// The shield's five seals stand under it at radius 28 and height 7, and its tint follows the
	/// camera's distance from the centre as the player walks in. A blast of 4 or less leaves a seal;
	/// a stronger one arms it: it falls and on landing scores its distance to the player. After the
	/// last seal the dome flashes and goes.
	/// </summary>
	[Fact]
	public void ShieldTintFollowsTheCameraAndGoesAfterTheLastSeal()
	{
		Play.ToRound();
		Transform theShield=GameObject.Find("Shield(Clone)").transform;
		Material theTint=theShield.Find("DomeInside").GetComponent<Renderer>().material;
		Play.Do("axis Horizontal 1","wait 0.1","axis Horizontal 0","axis Vertical 1","wait 16","axis Vertical 0","wait 0.2");
		Assert.Equal(0.06f-0.0008f*Camera.main.transform.position.magnitude,theTint.color.a,3);
		Object[] theSeals=Object.FindObjectsOfType(typeof(ShieldSealAction));
		Assert.Equal(5,theSeals.Length);
		Blast(((Component)theSeals[0]).transform.position+Vector3.down*3.5f);
		Play.Do("wait 1");
		foreach (ShieldSealAction theSeal in theSeals)
		{
			Vector3 thePosition=theSeal.transform.position;
			Assert.Same(theShield,theSeal.transform.parent);
			Assert.Equal(28,new Vector2(thePosition.x,thePosition.z).magnitude,3);
			Assert.Equal(7,thePosition.y,3);
			int thePoints=Mathf.FloorToInt(Vector3.Distance(Play.Player.transform.position,thePosition));
			Blast(thePosition+Vector3.down);
			Assert.Equal(thePoints,PointsWhenGone(theSeal.transform,3));
		}
		Assert.True(Play.Until(()=>0.2f==theTint.color.a,1));
		Assert.True(Play.Until(()=>!theShield,1));
	}

	/// <summary>
	/// The under-ground plane is rebuilt as a thin box, 8 corners and 12 triangles itsThickness
	/// thick, its UV rect mapped straight; SetUV maps a new rect (clamped to the texture) turned
	/// each other way, and any direction past 2 takes the last.
	/// </summary>
	[Fact]
	public void PanelIsAThinBoxWithItsUvRectTurned()
	{
		Play.Load();
		GameObject thePlane=GameObject.Find("UnderGroundPlane");
		PlaneToPanel thePanel=thePlane.GetComponent<PlaneToPanel>();
		Mesh theMesh=thePlane.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(8,theMesh.vertices.Length);
		Assert.Equal(36,theMesh.triangles.Length);
		Assert.Equal(new Vector3(10,thePanel.itsThickness,10),theMesh.bounds.size);
		Assert.Equal("(0.00, 1.00) (0.50, 1.00) (0.00, 0.50) (0.50, 0.50)",Corners(theMesh));
		string[] theTurns={"(0.50, 0.25) (0.50, 0.75) (1.00, 0.25) (1.00, 0.75)","(1.00, 0.25) (0.50, 0.25) (1.00, 0.75) (0.50, 0.75)","(1.00, 0.75) (1.00, 0.25) (0.50, 0.75) (0.50, 0.25)"};
		int[] theDirections={1,2,5};
		for (int cntr=0;cntr<3;cntr++)
		{
			thePanel.SetUV(new Rect(0.5f,0.25f,0.7f,0.5f),theDirections[cntr]);
			Assert.Equal(theTurns[cntr],Corners(theMesh));
		}
	}

	/// <summary>
	/// From the start point the barrier blocks near the line from the camera through the centre are
	/// hidden while those behind and beside show, unless birdseye; posts and stones beyond their
	/// limit distance are hidden, near ones show.
	/// </summary>
	[Fact]
	public void CullingHidesBlocksBeyondTheCentreAndFarObjects()
	{
		Play.ToMenu();
		Play.Do("wait 5");
		Assert.False(Shown("BarrierBlockA000") || Shown("BarrierBlockB010"));
		Assert.True(Shown("BarrierBlockA180") && Shown("BarrierBlockA090"));
		Assert.False(Shown("BarrierPostA001") || Shown("MarkerStoneNw"));
		Assert.True(Shown("BarrierPostC001") && Shown("MarkerStoneSw"));
		BarrierCullingController.SetBirdseyeMode(true);
		Play.Do("wait 0.3");
		bool isShown=Shown("BarrierBlockA000");
		BarrierCullingController.SetBirdseyeMode(false);
		Assert.True(isShown);
	}

	/// <summary>
	/// With shadows on, the projectors of enemies in view within 40 units are on, farther ones off,
	/// and the sun casts shadows; turning away puts them off. The switch turns them and the sun's
	/// shadows off and is saved; back in view they stay off.
	/// </summary>
	[Fact]
	public void ShadowsFollowTheViewAndTheSwitch()
	{
		Play.ToMenu();
		Projector theGoblin=Nearest(typeof(GoblinBehaviour),new Vector3(0,0,-80)).Find("Shadow").GetComponent<Projector>();
		Projector theGobzombi=Nearest(typeof(GobzombiBehaviour),new Vector3(0,0,-65)).Find("Shadow").GetComponent<Projector>();
		Projector theFar=Nearest(typeof(HoblinBehaviour),new Vector3(0,0,26)).Find("Shadow").GetComponent<Projector>();
		Light theSun=GameObject.Find("Sun").GetComponent<Light>();
		Assert.True(theGoblin.enabled && theGobzombi.enabled && LightShadows.Soft==theSun.shadows);
		Assert.False(theFar.enabled);
		Play.Do("axis Horizontal 1","wait 1","axis Horizontal 0","wait 0.1");
		Assert.False(theGoblin.enabled || theGobzombi.enabled);
		Play.Do("mouse 788 36","wait 0.2");
		Play.Click(764,36);
		Play.Do("axis Horizontal -1","wait 1","axis Horizontal 0","wait 0.1");
		Assert.False(theGoblin.enabled || theGobzombi.enabled);
		Assert.Equal(LightShadows.None,theSun.shadows);
		Assert.Equal(0,PlayerPrefs.GetInt("ObjectShadowEnable"));
	}

	private static int Score { get { return int.Parse(Regex.Match(Play.Screen,"得点 (\\d+)").Groups[1].Value); } }

	/// <summary>
	/// The scene's grenade blast, set off at thePoint as a grenade bursting there would.
	/// </summary>
	private static GameObject Blast(Vector3 thePoint)
	{
		GameObject theGrenade=GameObject.Find("Launcher").GetComponent<LauncherAction>().itsGrenade;
		return Object.Instantiate(theGrenade.GetComponent<GrenadeAction>().itsExplosion,thePoint,Quaternion.identity);
	}

	/// <summary>
	/// A grenade let go at thePoint, as the launcher lets it go.
	/// </summary>
	private static Rigidbody Drop(Vector3 thePoint)
	{
		Rigidbody theGrenade=Object.Instantiate(GameObject.Find("Launcher").GetComponent<LauncherAction>().itsGrenade,thePoint,Quaternion.identity).GetComponent<Rigidbody>();
		theGrenade.isKinematic=false;
		theGrenade.useGravity=true;
		return theGrenade;
	}

	private static PowerProbe Probe(Vector3 thePoint)
	{
		GameObject theProbe=new GameObject("Probe");
		theProbe.transform.position=thePoint;
		theProbe.AddComponent<BoxCollider>();
		return theProbe.AddComponent<PowerProbe>();
	}

	/// <summary>
	/// Throws for theSeconds and runs until the grenade's blast has gone off; the score then.
	/// </summary>
	private static int ScoreAfterBurst(float theSeconds)
	{
		Play.Throw(theSeconds);
		GameObject theGrenade=GameObject.Find("Grenade(Clone)");
		Assert.True(Play.Until(()=>!theGrenade,3));
		Engine.Step();
		return Score;
	}

	/// <summary>
	/// Runs until theObject is gone; the points scored in that last frame.
	/// </summary>
	private static int PointsWhenGone(Object theObject,float theLimit)
	{
		int theBefore=Score;
		Assert.True(Play.Until(()=>{ if (!theObject) return true; theBefore=Score; return false; },theLimit));
		return Score-theBefore;
	}

	/// <summary>
	/// The object with a theType component nearest thePoint.
	/// </summary>
	private static Transform Nearest(System.Type theType,Vector3 thePoint)
	{
		Transform theNearest=null;
		foreach (Component theComponent in Object.FindObjectsOfType(theType)) if (!theNearest || Vector3.Distance(theComponent.transform.position,thePoint)<Vector3.Distance(theNearest.position,thePoint)) theNearest=theComponent.transform;
		return theNearest;
	}

	private static string Corners(Mesh theMesh)
	{
		Vector2[] theUVs=theMesh.uv;
		Assert.Equal(theUVs[..4],theUVs[4..]);
		return string.Join(" ",theUVs[..4]);
	}

	private static bool Shown(string theName) { return GameObject.Find(theName).GetComponent<Renderer>().enabled; }
}
