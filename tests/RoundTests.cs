using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RoundTests
{
	/// <summary>
	/// The score and the time left show from the round's start, the clock counts down, and the
	/// points of the goblins a throw blasts reach the display.
	/// </summary>
	[Fact]
	public void ScoreAndTimeLeftShowFromTheRoundsStart()
	{
		Play.ToMenu();
		Assert.DoesNotContain("得点",Play.Screen);
		Play.WalkIn();
		Assert.Equal("得点 0 | 残り 180",Play.Screen);
		float theStart=Time.time;
		Play.Throw(0.9f);
		Play.Do("wait 2.5");
		Assert.Matches(@"^得点 [1-9]\d* \| 残り "+Mathf.FloorToInt(180-(Time.time-theStart))+"$",Play.Screen);
	}

	/// <summary>
	/// Points count from the set-up, before the clock runs, twice over after SetDoubleScore; after
	/// GameEnd the clock stands, the score stays shown and later points are lost.
	/// </summary>
	[Fact]
	public void PointsCountFromTheSetUpUntilTheEndAndDoubleAfterSetDoubleScore()
	{
		Play.ToMenu();
		GameScoreManager theManager=Manager;
		GameScoreProbe theProbe=GameObject.Find("Ghost(Clone)").GetComponent<GameScoreProbe>();
		theProbe.IncreaseScore(5);
		Play.WalkIn();
		Assert.StartsWith("得点 5 ",Play.Screen);
		theProbe.IncreaseScore(5);
		Engine.Step();
		Assert.StartsWith("得点 10 ",Play.Screen);
		theManager.SetDoubleScore();
		theProbe.IncreaseScore(5);
		Engine.Step();
		Assert.StartsWith("得点 20 ",Play.Screen);
		theManager.GameEnd();
		Assert.False(theManager.RefGameBusy());
		theProbe.IncreaseScore(5);
		string theShown=Play.Screen;
		Play.Do("wait 1.5");
		Assert.StartsWith(theShown,Play.Screen);
	}

	/// <summary>
	/// The clock runs its time limit and stops at 0: the round is no longer busy and later points
	/// are lost.
	/// </summary>
	[Fact]
	public void TheClockRunningOutEndsTheRound()
	{
		Play.ToMenu();
		GameScoreManager theManager=Manager;
		theManager.itsTimeLimit=3;
		Play.WalkIn();
		float theStart=Time.time;
		Assert.Equal("得点 0 | 残り 3",Play.Screen);
		Assert.True(Play.Until(()=>!theManager.RefGameBusy(),4));
		Assert.InRange(Time.time-theStart,2.98f,3.02f);
		// Meteors may have scored meanwhile.
		string theShown=Play.Screen;
		Assert.EndsWith(" | 残り 0",theShown);
		theManager.IncreaseScore(5);
		Engine.Step();
		Assert.Equal(theShown,Play.Screen);
	}

	/// <summary>
	/// With the boss blasted and the goblins cleared by throws, walking round the box and the board
	/// up to the monolith raises it, lit and sounding; its face filling the view clears the round:
	/// the score stays, the flight shows its captions high up, turns birdseye culling on and off,
	/// lands back at the player and wakes it, and the monolith sinks.
	/// </summary>
	[Fact]
	public void WalkingUpToTheRisenMonolithClearsTheRound()
	{
		Play.ToRound();
		Transform thePlayer=Play.Player.transform;
		GameObject theMonolith=GameObject.FindWithTag("Monolith");
		// Three grenade bursts under the boss take its 20 hit points.
		GameObject theBoss=GameObject.Find("Gobking(Clone)");
		GameObject theBurst=GameObject.Find("Launcher").GetComponent<LauncherAction>().itsGrenade.GetComponent<GrenadeAction>().itsExplosion;
		for (int cntr=0;cntr<3;cntr++) Object.Instantiate(theBurst,theBoss.transform.position+Vector3.down*0.5f,Quaternion.identity);
		Assert.True(Play.Until(()=>!theBoss,1));
		// Two throws clear the goblins round the box. The box, moved only a few units, and the board
		// still stand on x 0, so the walk goes round them: a quarter turn and on until theTest holds,
		// east to x 2.4 (between the marker stone and the next post), north inside the posts, back.
		Play.Throw(0.9f);
		Play.Do("wait 0.5");
		Play.Throw(0.8f);
		void Walk(int theTurn,System.Func<bool> theTest)
		{
			Play.Do("axis Vertical 0","axis Horizontal "+theTurn,"wait 1","axis Horizontal 0","axis Vertical 1");
			Assert.True(Play.Until(theTest,20));
		}
		Walk(1,()=>2.4f<thePlayer.position.x);
		Walk(-1,()=>-56<thePlayer.position.z);
		Walk(-1,()=>thePlayer.position.x<0);
		Walk(1,()=>5<theMonolith.transform.position.y);
		// 10 units from the monolith's centre.
		Assert.InRange(thePlayer.position.z,-9.27f,-9.17f);
		Assert.True(theMonolith.GetComponent<Light>().enabled);
		Assert.True(theMonolith.GetComponent<AudioSource>().isPlaying);
		Assert.True(Play.Until(()=>theMonolith.transform.position.y==9.8f,3));
		Assert.True(Play.Until(()=>Play.Screen.Contains("ゴール到達"),5));
		Play.Do("axis Vertical 0");
		// The clock stops with the score shown while the flight is high up.
		string theScore=Play.Screen.Substring(0,Play.Screen.IndexOf(" | ゴール到達"));
		Transform theFlight=GameObject.Find("TransitionCamera(Clone)").transform;
		Assert.True(Play.Until(()=>Play.Screen.Contains("再開します"),5));
		Assert.True(45000<theFlight.position.y);
		Assert.StartsWith(theScore+" | ゴール到達",Play.Screen);
		FieldInfo theBirdseye=typeof(BarrierCullingController).GetField("isBirdseye",BindingFlags.NonPublic|BindingFlags.Static);
		Assert.True(Play.Until(()=>(bool)theBirdseye.GetValue(null),5));
		Assert.True(Play.Until(()=>Play.SleepLevel==0,30));
		Assert.False((bool)theBirdseye.GetValue(null));
		Assert.True(Vector3.Distance(Camera.main.transform.position,theFlight.position)<0.01f);
		Assert.Equal(5,theMonolith.transform.position.y);
		Assert.False(theMonolith.GetComponent<Light>().enabled);
	}

	/// <summary>
	/// A clock that runs out loses the round: 残念 and 最初に戻ります fade in, the score fades, the
	/// retry camera pitches over, rises, swings round above the start and comes back down, and the
	/// player wakes at the start with the next round's menu waiting.
	/// </summary>
	[Fact]
	public void TheClockRunningOutFliesTheRetryCameraBackToTheStart()
	{
		Play.ToMenu();
		Manager.itsTimeLimit=3;
		Play.WalkIn();
		Assert.True(Play.Until(()=>Play.Screen.Contains("残念"),5));
		Assert.Equal(1,Play.SleepLevel);
		Transform theRetry=GameObject.Find("RetryCamera(Clone)").transform;
		float theLowestUp=1,theHighest=0;
		bool isOverStart=false;
		System.Func<bool,bool> theWatch=(bool theResult)=>
		{
			theLowestUp=Mathf.Min(theLowestUp,theRetry.up.y);
			theHighest=Mathf.Max(theHighest,theRetry.position.y);
			isOverStart|=theRetry.position==new Vector3(0,10,-100);
			return theResult;
		};
		Assert.True(Play.Until(()=>theWatch(Play.Screen.Contains("最初に戻ります")),10));
		Assert.Contains("得点",Play.Screen);
		Assert.True(Play.Until(()=>theWatch(!Play.Screen.Contains("得点")),2));
		Assert.True(Play.Until(()=>theWatch(Play.SleepLevel==0),20));
		Assert.True(theLowestUp<0);
		Assert.True(10<theHighest);
		Assert.True(isOverStart);
		Assert.Equal(Camera.main.transform.position,theRetry.position);
		Assert.Equal(new Vector3(0,1.23f,-100),Play.Player.transform.position);
		Assert.True(Play.Until(()=>Play.Screen.Contains("説明"),3));
	}

	/// <summary>
	/// A throw into the goblins round the box knocks them all down: the spent ones score 10 each and
	/// go, each leaving one body, bodies over others lie above them, and the rest get up.
	/// </summary>
	[Fact]
	public void ABlastKnocksEnemiesDownAndTheSpentOnesScoreAndLeaveTheirBodies()
	{
		Play.ToRound();
		List<GameObject> theGoblins=Enemies(new Vector3(0,0,-80),4);
		Play.Throw(0.9f);
		Assert.True(Play.Until(()=>0<Bodies().Count,3));
		List<Transform> theBodies=Bodies();
		List<GameObject> theStanding=theGoblins.FindAll(theGoblin=>theGoblin);
		int theGone=theGoblins.Count-theStanding.Count;
		Assert.Equal(theGoblins.Count,theBodies.Count);
		Assert.NotEmpty(theStanding);
		Assert.StartsWith("得点 "+10*theGone+" ",Play.Screen);
		// CheckGround: a body lies just above the ground or just above another under it.
		Assert.Contains(theBodies,theBody=>0.0015f<theBody.position.y);
		foreach (Transform theBody in theBodies) Assert.True(Mathf.Abs(theBody.position.y-0.001f)<1e-4f
			|| theBodies.Exists(theOther=>Mathf.Abs(theBody.position.y-theOther.position.y-0.001f)<1e-4f && Flat(theBody.position-theOther.position).magnitude<2));
		Vector3 theDownAt=theStanding[0].transform.position;
		Play.Do("wait 2.9");
		Assert.Equal(theDownAt,theStanding[0].transform.position);
		Assert.True(Play.Until(()=>Bodies().Count==theGone,0.2f));
		Play.Do("wait 0.5");
		Assert.NotEqual(theDownAt,theStanding[0].transform.position);
	}

	/// <summary>
	/// A patrolling enemy keeps to its circle and goes round it the way it was deployed facing: the
	/// goblin facing +x north of (90, 0, 0) clockwise, the one facing -x the other way.
	/// </summary>
	[Fact]
	public void AnEnemyPatrolsItsCircleTheWayItsFacingGives()
	{
		Play.ToMenu();
		Vector3 theCenter=new Vector3(90,0,0);
		Transform theClockwise=Enemies(theCenter,8.01f).Find(theEnemy=>7.99f<Flat(theEnemy.transform.position-theCenter).magnitude).transform;
		Transform theAnticlockwise=Enemies(theCenter,10.01f).Find(theEnemy=>9.99f<Flat(theEnemy.transform.position-theCenter).magnitude).transform;
		float theAngle8=Bearing(theClockwise.position-theCenter),theAngle10=Bearing(theAnticlockwise.position-theCenter);
		for (int cntr=0;cntr<120;cntr++)
		{
			Engine.Step();
			Assert.Equal(8,Flat(theClockwise.position-theCenter).magnitude,3);
			Assert.Equal(10,Flat(theAnticlockwise.position-theCenter).magnitude,3);
		}
		// Walking 1 unit a second: 2 units of arc in 2 s.
		Assert.Equal(2/8f*Mathf.Rad2Deg,Bearing(theClockwise.position-theCenter)-theAngle8,1);
		Assert.Equal(-2/10f*Mathf.Rad2Deg,Bearing(theAnticlockwise.position-theCenter)-theAngle10,1);
	}

	/// <summary>
	/// The goblin left after a throw sees the player come near and runs at it; once the player has
	/// walked out of its sight it walks back to its circle round the box.
	/// </summary>
	[Fact]
	public void AnEnemyChasesThePlayerInSightAndGoesBackWhenItLosesIt()
	{
		Transform theGoblin=Survivor().transform;
		Transform thePlayer=Play.Player.transform;
		Vector3 theCenter=new Vector3(0,0,-80);
		Assert.True(Play.Until(()=>Vector3.Distance(theGoblin.position,thePlayer.position)<1.5f,10));
		Play.Do("axis Vertical -1","wait 6","axis Vertical 0");
		Assert.True(6<Flat(theGoblin.position-theCenter).magnitude);
		// On its way back it walks at its walking speed.
		Vector3 theLast=theGoblin.position;
		float theFastest=0;
		Assert.True(Play.Until(()=>
		{
			theFastest=Mathf.Max(theFastest,Flat(theGoblin.position-theLast).magnitude/Time.deltaTime);
			theLast=theGoblin.position;
			return Mathf.Abs(Flat(theGoblin.position-theCenter).magnitude-3.2f)<1e-3f;
		},40));
		Assert.Equal(theGoblin.GetComponent<EnemyMotor>().itsWalkSpeed,theFastest,2);
	}

	/// <summary>
	/// An enemy within reach hurts the player once a second: the damage display flashes, and a
	/// grenade held in the launcher drops.
	/// </summary>
	[Fact]
	public void AnEnemyInReachHurtsThePlayerOnceASecond()
	{
		Survivor();
		Material theFlash=GameObject.Find("DamageDisplay").GetComponent<Renderer>().material;
		List<float> theHits=new List<float>();
		float theAlpha=0;
		Assert.True(Play.Until(()=>
		{
			if (theAlpha<theFlash.color.a) theHits.Add(Time.time);
			theAlpha=theFlash.color.a;
			return theHits.Count==4;
		},15));
		for (int cntr=1;cntr<4;cntr++) Assert.InRange(theHits[cntr]-theHits[cntr-1],0.999f,1.02f);
		Play.Do("mouse 528 430","down");
		Transform theGrenade=GameObject.Find("Grenade(Clone)").transform;
		Assert.NotNull(theGrenade.parent);
		Assert.True(Play.Until(()=>!theGrenade.parent,1.1f));
		Play.Do("up");
	}

	/// <summary>
	/// Each goblin round the box shows the view of the side the camera sees (front 0, right 1, back
	/// 2, left 3) in both step frames, the front of its quad towards the camera, and its step sounds
	/// take turns; a knocked-down body lies face up.
	/// </summary>
	[Fact]
	public void BillboardsShowTheViewSeenFromTheCameraAndStepInTurn()
	{
		Play.ToMenu();
		Transform theCamera=Camera.main.transform;
		List<GameObject> theGoblins=Enemies(new Vector3(0,0,-80),4);
		AudioSource theSound=theGoblins[0].GetComponent<AudioSource>();
		AudioClip[] theClips=theGoblins[0].GetComponent<BillboardCharacterHandler>().itsStepSound;
		List<AudioClip> theSteps=new List<AudioClip>();
		int theEarlier=theSound.oneShotCount;
		HashSet<Vector2> theViews=new HashSet<Vector2>();
		for (int cntr=0;cntr<720;cntr++)
		{
			Engine.Step();
			foreach (GameObject theGoblin in theGoblins)
			{
				Transform theBillboard=theGoblin.transform.Find("Billboard");
				Vector3 theLocal=theGoblin.transform.InverseTransformPoint(theCamera.position);
				float theAngle=Vector2.Angle(Vector2.up,new Vector2(theLocal.x,theLocal.z));
				// Near a border the choice holds 2 degrees either way.
				if (!theBillboard.GetComponent<Renderer>().enabled || Mathf.Abs(theAngle-45)<3 || Mathf.Abs(theAngle-135)<3) continue;
				Vector2 theUv=theBillboard.GetComponent<MeshFilter>().mesh.uv[0];
				Assert.Equal((theAngle<45?0:135<theAngle?2:0<theLocal.x?1:3)*0.25f,theUv.x);
				theViews.Add(theUv);
				// The camera sees the quad's front, u running to its right.
				Vector3[] theCorners=Corners(theBillboard);
				Assert.True(0<Vector3.Dot(Front(theBillboard),theCamera.position-theBillboard.position));
				Assert.True(0<Vector3.Dot(theCorners[1]-theCorners[0],theCamera.right));
			}
			if (theEarlier+theSteps.Count<theSound.oneShotCount) theSteps.Add(theSound.lastOneShotClip);
		}
		Assert.Equal(8,theViews.Count);
		Assert.True(10<theSteps.Count);
		for (int cntr=1;cntr<theSteps.Count;cntr++) Assert.Same(theClips[theClips[0]==theSteps[cntr-1]?1:0],theSteps[cntr]);
		// A knocked-down body lies with its front up.
		theGoblins[0].GetComponent<BillboardCharacterHandler>().KnockDown();
		Assert.True(0.999f<Front(GameObject.Find("KnockDown").transform).y);
	}

	/// <summary>
	/// Billboards are hidden out of the view, behind the circle of radius 18 round the centre, and,
	/// on a small screen, beyond the distance where they shrink under a pixel.
	/// </summary>
	[Fact]
	public void BillboardsHideOutOfViewBehindTheCentreOrBeyondTheirPixelSize()
	{
		Play.ToMenu();
		Play.Do("wait 2");
		Assert.Equal(new[] {true},Shown(new Vector3(0,0,-80),4));
		Assert.Equal(new[] {true},Shown(new Vector3(0,0,-48),8));
		Assert.Equal(new[] {false},Shown(new Vector3(70,0,-70),10));
		Assert.Equal(new[] {false},Shown(new Vector3(0,0,26),8));
		Play.Load();
		Play.Do("screen 40 30");
		Assert.True(Play.Until(()=>Play.Screen.Contains("説明"),6));
		Play.Do("wait 2");
		Assert.Equal(new[] {true},Shown(new Vector3(0,0,-80),4));
		Assert.Equal(new[] {false},Shown(new Vector3(0,0,-48),8));
	}

	/// <summary>
	/// 20 s before the end 災厄の日 shows for 1 s; then meteors fall ahead of the player, ever
	/// closer, each exploding where it lands, and once the round is over dummies fall for 1.5 s
	/// without exploding. A meteor landing on the monolith does not explode.
	/// </summary>
	[Fact]
	public void NearTheEndMeteorsFallEverCloserAheadOfThePlayer()
	{
		Play.ToMenu();
		GameObject theMeteor=Manager.itsMeteorGenerator.GetComponent<MeteorGeneratorAction>().itsMeteor;
		Transform theDropped=Object.Instantiate(theMeteor,new Vector3(0,20,0),Quaternion.identity).transform;
		float theLowest=20;
		Assert.True(Play.Until(()=>{if (theDropped) theLowest=theDropped.position.y; return !theDropped;},3));
		Assert.True(14<theLowest);
		Assert.Empty(Object.FindObjectsOfType(typeof(ExplosionAction)));
		Manager.itsTimeLimit=25;
		Play.WalkIn();
		float theStart=Time.time;
		// Off to the right, away from the monument.
		Play.Do("axis Horizontal 1","wait 1","axis Horizontal 0","axis Vertical 1","wait 2","axis Vertical 0");
		Assert.True(Play.Until(()=>Play.Screen.Contains("災厄の日"),3));
		Assert.InRange(Time.time-theStart,5,5.15f);
		theStart=Time.time;
		Assert.True(Play.Until(()=>!Play.Screen.Contains("災厄の日"),2));
		Assert.Equal(1,Time.time-theStart,2);
		Vector3 thePlayer=Play.Player.transform.position;
		List<Vector3> theFalls=new List<Vector3>();
		List<float> theDummies=new List<float>();
		Dictionary<MeteorMotor,Vector3> theFalling=new Dictionary<MeteorMotor,Vector3>(ReferenceEqualityComparer.Instance);
		HashSet<ExplosionAction> theBlasts=new HashSet<ExplosionAction>(ReferenceEqualityComparer.Instance);
		Assert.True(Play.Until(()=>
		{
			List<Vector3> theNew=new List<Vector3>();
			foreach (ExplosionAction theBlast in Object.FindObjectsOfType(typeof(ExplosionAction))) if (theBlasts.Add(theBlast)) theNew.Add(theBlast.transform.position);
			foreach (KeyValuePair<MeteorMotor,Vector3> thePair in new List<KeyValuePair<MeteorMotor,Vector3>>(theFalling))
			{
				if (thePair.Key) continue;
				Assert.Equal(thePair.Key.name=="Meteor(Clone)",theNew.Exists(theAt=>Vector3.Distance(theAt,thePair.Value)<1));
				theFalling.Remove(thePair.Key);
			}
			foreach (MeteorMotor theMotor in Object.FindObjectsOfType(typeof(MeteorMotor)))
			{
				if (theFalling.ContainsKey(theMotor)) {}
				else if (theMotor.name=="Meteor(Clone)") theFalls.Add(Flat(theMotor.transform.position-thePlayer));
				else theDummies.Add(Play.SleepLevel==0?0:Time.time);
				theFalling[theMotor]=theMotor.transform.position;
			}
			return !GameObject.Find("MeteorGenerator(Clone)") && theFalling.Count==0;
		},30));
		Assert.True(60<theFalls.Count);
		Assert.True(12<theFalls.GetRange(0,10).Average(theFall=>theFall.x));
		Assert.True(8<theFalls.GetRange(0,10).Average(theFall=>theFall.magnitude)-theFalls.GetRange(theFalls.Count-10,10).Average(theFall=>theFall.magnitude));
		Assert.DoesNotContain(0,theDummies);
		Assert.InRange(theDummies[theDummies.Count-1]-theDummies[0],1.3f,1.5f);
	}

	/// <summary>A throw into the goblins round the box, and a walk up to the one left.</summary>
	private static GameObject Survivor()
	{
		Play.ToRound();
		Play.Throw(0.9f);
		Play.Do("wait 5");
		List<GameObject> theLeft=Enemies(new Vector3(0,0,-80),4);
		Assert.Single(theLeft);
		Play.Do("axis Vertical 1","wait 2","axis Vertical 0");
		return theLeft[0];
	}

	private static GameScoreManager Manager { get { return GameObject.Find("WorldDicePrefab(Clone)").GetComponent<GameScoreManager>(); } }

	/// <summary>The quad's corners in world space.</summary>
	private static Vector3[] Corners(Transform theQuad)
	{
		return System.Array.ConvertAll(theQuad.GetComponent<MeshFilter>().mesh.vertices,theQuad.TransformPoint);
	}

	/// <summary>
	/// The way the quad's front faces in the world: its triangles are clockwise seen from there.
	/// </summary>
	private static Vector3 Front(Transform theQuad)
	{
		Vector3[] theCorners=Corners(theQuad);
		int[] theTriangles=theQuad.GetComponent<MeshFilter>().mesh.triangles;
		Vector3 theSum=Vector3.zero;
		for (int cntr=0;cntr<theTriangles.Length;cntr+=3) theSum+=Vector3.Cross(theCorners[theTriangles[cntr+1]]-theCorners[theTriangles[cntr]],theCorners[theTriangles[cntr+2]]-theCorners[theTriangles[cntr]]).normalized;
		return theSum/(theTriangles.Length/3);
	}

	private static List<GameObject> Enemies(Vector3 theCenter,float theRadius)
	{
		return new List<GameObject>(GameObject.FindGameObjectsWithTag("Enemy")).FindAll(theEnemy=>Flat(theEnemy.transform.position-theCenter).magnitude<theRadius);
	}

	private static bool[] Shown(Vector3 theCenter,float theRadius)
	{
		return Enemies(theCenter,theRadius).ConvertAll(theEnemy=>theEnemy.transform.Find("Billboard").GetComponent<Renderer>().enabled).Distinct().ToArray();
	}

	private static List<Transform> Bodies()
	{
		List<Transform> theBodies=new List<Transform>();
		foreach (Collider theCollider in Physics.OverlapSphere(new Vector3(0,0,-80),8)) if (theCollider.name=="KnockDown") theBodies.Add(theCollider.transform);
		return theBodies;
	}

	private static Vector3 Flat(Vector3 theVector) { return new Vector3(theVector.x,0,theVector.z); }

	private static float Bearing(Vector3 theOffset) { return (float)System.Math.Atan2(theOffset.x,theOffset.z)*Mathf.Rad2Deg; }
}
