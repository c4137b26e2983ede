using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class StartTests
{
	/// <summary>
	/// Start-up resets the record keys, builds the barrier ring, makes the game controller, raises
	/// the screen, wakes the player and opens the settings tools, which stay shut before that.
	/// </summary>
	[Fact]
	public void StartUpBuildsTheRingRaisesTheScreenAndWakesThePlayer()
	{
		Play.Load();
		PlayerPrefs.SetInt("GameRecord8",5);
		PlayerPrefs.SetInt("LastGameIndex",3);
		Transform theScreen=GameObject.Find("StartupScreen").transform;
		Assert.True(Play.Until(()=>GameObject.Find("GameController(Clone)"),1));
		Assert.Equal(0,PlayerPrefs.GetInt("GameRecord8"));
		Assert.Equal(8,PlayerPrefs.GetInt("LastGameIndex"));
		Transform theMaker=GameObject.Find("BarrierMaker").transform;
		Assert.Equal(8+720+236,theMaker.childCount);
		foreach (string theName in new string[] {"MarkerStoneNw","MarkerStoneWn","BarrierBlockA000","BarrierBlockB359","BarrierPostA001","BarrierPostD059"}) Assert.True(theMaker.Find(theName),theName);
		Near(new Vector3(1.5705f,1,59.9794f),theMaker.Find("BarrierPostA001").position);
		Slide(705);
		Assert.Equal(0.8f,AudioListener.volume);
		Assert.Equal(1,Play.SleepLevel);
		Assert.True(Play.Until(()=>Play.SleepLevel==0,3));
		Assert.True(3<theScreen.position.y);
		Slide(705);
		Assert.Equal(0,AudioListener.volume);
		Assert.False(theScreen);
	}

	/// <summary>
	/// A lost round puts the player back, clears the tagged objects, the bodies and the dice, and
	/// sets up the next round, which waits for the player to wake before the menu comes.
	/// </summary>
	[Fact]
	public void ALostRoundIsClearedAndTheNextWaitsForThePlayer()
	{
		Play.ToMenu();
		GameObject theDice=GameObject.Find("WorldDicePrefab(Clone)");
		theDice.GetComponent<GameScoreManager>().itsTimeLimit=4;
		Play.Do("axis Vertical 1");
		Assert.True(Play.Until(()=>Play.Screen.Contains("得点"),3));
		Play.Do("axis Vertical 0");
		Play.Throw(0.8f);
		Assert.True(Play.Until(()=>GameObject.Find("KnockDown"),3));
		Assert.True(Play.Until(()=>!theDice,15));
		Near(new Vector3(0,1.23f,-100),Play.Player.transform.position);
		Assert.Null(GameObject.Find("KnockDown"));
		foreach (string theTag in new string[] {"Barrier","Enemy","Extra"}) Assert.Empty(GameObject.FindGameObjectsWithTag(theTag));
		Assert.True(Play.Until(()=>GameObject.Find("WorldDicePrefab(Clone)"),2));
		Assert.True(GameObject.Find("WorldDicePrefab(Clone)").GetComponent<GameScoreManager>());
		Assert.Equal(95,GameObject.FindGameObjectsWithTag("Enemy").Length);
		Assert.Equal(16,GameObject.FindGameObjectsWithTag("Barrier").Length);
		foreach (string theName in new string[] {"Shield(Clone)","Ghost(Clone)"}) Assert.True(GameObject.Find(theName),theName);
		Transform theBoss=GameObject.Find("Gobking(Clone)").transform;
		Assert.Equal(8.2f,theBoss.position.y,3);
		Assert.Equal(1.59f,new Vector2(theBoss.position.x,theBoss.position.z).magnitude,1);
		Assert.Equal(1,Play.SleepLevel);
		Assert.True(Play.Until(()=>GameObject.Find("StartMenu(Clone)"),8));
		Assert.Equal(0,Play.SleepLevel);
	}

	/// <summary>
	/// The menu stands where the player woke and its pointer fades in; walking into the sensor
	/// fades the pointer out, removes the menu and starts the clock.
	/// </summary>
	[Fact]
	public void WalkingIntoTheSensorStartsTheRound()
	{
		Play.ToMenu();
		Assert.Equal("説明 | 終了",Play.Screen);
		GameObject theMenu=GameObject.Find("StartMenu(Clone)");
		Near(Play.Player.transform.position,theMenu.transform.position);
		GameObject thePointer=GameObject.Find("GoalPointer(Clone)");
		Material theMaterial=thePointer.GetComponent<Renderer>().material;
		Assert.True(Play.Until(()=>theMaterial.color.a==1,1));
		Play.Do("axis Vertical 1");
		Assert.True(Play.Until(()=>Play.Screen.Contains("得点"),2));
		Assert.Equal("得点 0 | 残り 180",Play.Screen);
		Assert.False(theMenu);
		Assert.Equal(0,Play.SleepLevel);
		Assert.InRange(theMaterial.color.a,0.5f,0.99f);
		Assert.True(GameObject.Find("WorldDicePrefab(Clone)").GetComponent<GameScoreManager>().RefGameBusy());
		Assert.True(Play.Until(()=>!thePointer,2.5f));
	}

	/// <summary>
	/// The program's device runs start-up to the menu and prints it, names a command it does not
	/// know, and stops reading when the game quits.
	/// </summary>
	[Fact]
	public void TheDevicePrintsTheMenuOfStartUp()
	{
		Play.Load();
		StringWriter theOutput=new StringWriter();
		new Device(theOutput).Run(new StringReader("wait 3\nfly\nmouse 65 565\ndown\nup\nwait 60\nwait 60\n"));
		Assert.Equal("2.25 説明 | 終了\nunknown command: fly\n3.05 \n",theOutput.ToString().Replace("\r",""));
		Assert.InRange(Time.time,4,6);
	}

	/// <summary>
	/// 説明 turns and sinks the help camera and slides the page in; the arrows page through and
	/// do nothing at the ends; the middle button brings the camera, the menu and the tools back.
	/// </summary>
	[Fact]
	public void HelpPagesThroughAndClosesBackToTheMenu()
	{
		Play.ToMenu();
		Play.Do("axis Horizontal 1","wait 0.5","axis Horizontal 0");
		Play.Click(735,565);
		Assert.True(Play.Until(()=>Play.Screen.Contains("page:"),4));
		Assert.Equal(1,Play.SleepLevel);
		Play.Do("wait 0.8");
		Transform theCamera=GameObject.Find("HelpCamera(Clone)").transform;
		Assert.True(theCamera.position.y<-0.28f);
		Near(Vector3.forward,theCamera.forward);
		Page(320,"1 / 3");
		Page(360,"1 / 3");
		Page(440,"2 / 3");
		Page(480,"3 / 3");
		Page(440,"3 / 3");
		Page(360,"2 / 3");
		Page(320,"1 / 3");
		Play.Click(400,566);
		Assert.True(Play.Until(()=>Play.Screen=="説明 | 終了",5));
		Assert.False(theCamera);
		Assert.Equal(0,Play.SleepLevel);
		Near(Camera.main.transform.position,new Vector3(0,1.83f,-100));
		Assert.False(GameObject.Find("UnderGroundPlane").GetComponent<Renderer>().enabled);
		Slide(740);
		Assert.Equal(0.5f,AudioListener.volume,3);
	}

	/// <summary>
	/// 終了 puts the player to sleep, hides the settings and slides the quit panel down in front of
	/// the camera, which sounds and quits.
	/// </summary>
	[Fact]
	public void QuitSlidesThePanelDownAndQuits()
	{
		Play.ToMenu();
		Play.Click(65,565);
		Engine.Step();
		Assert.Equal(1,Play.SleepLevel);
		Play.Do("wait 0.3");
		Slide(705);
		Assert.Equal(0.8f,AudioListener.volume);
		Transform thePanel=GameObject.Find("QuitScreen(Clone)").transform;
		Assert.True(Play.Until(()=>Engine.isQuit,3));
		Assert.Equal(Camera.main.transform,thePanel.parent);
		Near(new Vector3(0,0.4f,1),thePanel.localPosition);
		Assert.Equal(1,thePanel.GetComponent<AudioSource>().playCount);
	}

	/// <summary>
	/// The player turns and walks on the axes only while awake; its sleep level reaches the
	/// launcher and the compass.
	/// </summary>
	[Fact]
	public void ThePlayerMovesOnlyWhileAwake()
	{
		Play.Load();
		Renderer theLauncher=GameObject.Find("Launcher").GetComponent<Renderer>();
		Play.Do("axis Horizontal 1","axis Vertical 1","wait 1");
		Assert.False(theLauncher.enabled);
		Assert.True(Play.Until(()=>Play.SleepLevel==0,3));
		Transform thePlayer=Play.Player.transform;
		Near(new Vector3(0,1.23f,-100),thePlayer.position);
		Assert.Equal(0,thePlayer.eulerAngles.y);
		Play.Do("axis Vertical 0","wait 1","axis Horizontal 0","axis Vertical 1","wait 0.5");
		Assert.Equal(90,thePlayer.eulerAngles.y,1);
		Near(new Vector3(2.5f,1.23f,-100),thePlayer.position);
		Assert.True(theLauncher.enabled);
		Near(new Vector3(368,456,0),Compass());
		Play.Click(735,565);
		Engine.Step();
		float theX=thePlayer.position.x;
		Play.Do("wait 0.5");
		Assert.Equal(theX,thePlayer.position.x);
		Assert.False(theLauncher.enabled);
		Near(new Vector3(0,-64,0),Compass());
	}

	/// <summary>
	/// Shadows and volume open on hover, are set, saved and hidden during help, and come back on
	/// the next run.
	/// </summary>
	[Fact]
	public void SettingsAreSavedAndComeBack()
	{
		Play.ToMenu();
		Light theSun=GameObject.Find("Sun").GetComponent<Light>();
		Assert.Equal(LightShadows.Soft,theSun.shadows);
		Play.Do("mouse 788 36","wait 0.1","mouse 764 36","down","up","wait 0.1");
		Assert.Equal(LightShadows.None,theSun.shadows);
		Assert.Equal(0,PlayerPrefs.GetInt("ObjectShadowEnable"));
		Slide(740);
		Assert.Equal(0.5f,AudioListener.volume,3);
		Assert.Equal(0.5f,PlayerPrefs.GetFloat("SoundVolumeLevel"),3);
		Play.Click(735,565);
		Assert.True(Play.Until(()=>Play.Screen.Contains("page:"),4));
		Slide(712);
		Assert.Equal(0.5f,AudioListener.volume,3);
		Engine.Reset();
		GameScene.Build();
		Assert.Equal(1,AudioListener.volume);
		Play.itsDevice=new Device(TextWriter.Null);
		Play.Do("wait 1");
		Assert.Equal(0.5f,AudioListener.volume,3);
		Assert.Equal(LightShadows.None,GameObject.Find("Sun").GetComponent<Light>().shadows);
	}

	/// <summary>
	/// The compass turns with the player, LoadDisplay toggles the bar, damage flashes and fades,
	/// and the deep sleep puts the light out until it is left.
	/// </summary>
	[Fact]
	public void TheHudFollowsThePlayer()
	{
		Play.ToMenu();
		Near(new Vector3(400,424,0),Compass());
		Play.Do("axis Horizontal -1","wait 1","axis Horizontal 0");
		Near(new Vector3(432,456,0),Compass());
		LoadRateDisplay theLoad=Camera.main.GetComponent<LoadRateDisplay>();
		FieldInfo theField=typeof(LoadRateDisplay).GetField("isEnable",BindingFlags.NonPublic|BindingFlags.Instance);
		Play.Do("key LoadDisplay");
		Assert.True((bool)theField.GetValue(theLoad));
		Play.Do("key LoadDisplay");
		Assert.False((bool)theField.GetValue(theLoad));
		Renderer theDamage=GameObject.Find("DamageDisplay").GetComponent<Renderer>();
		Play.Player.BroadcastMessage("OnDamage",3f);
		Assert.True(theDamage.enabled);
		Assert.Equal(0.4f,theDamage.material.color.a,3);
		Play.Do("wait 0.6");
		Assert.False(theDamage.enabled);
		Light theLight=GameObject.Find("PlayerLight").GetComponent<Light>();
		GamePlayerController thePlayer=Play.Player.GetComponent<GamePlayerController>();
		thePlayer.SetSleepLevel(2);
		Assert.Equal(0,theLight.intensity);
		thePlayer.SetSleepLevel(1);
		Play.Do("wait 1.25");
		Assert.Equal(0.3f,theLight.intensity,1);
		Play.Do("wait 1.3");
		Assert.Equal(0.6f,theLight.intensity,3);
	}

	/// <summary>
	/// On a 1600 x 1200 screen the menu button and the volume slider are met at twice their places.
	/// </summary>
	[Fact]
	public void GuiFollowsTheScreenSize()
	{
		Play.ToMenu();
		Play.Do("screen 1600 1200","wait 0.1");
		Slide(1480,2);
		Assert.Equal(0.5f,AudioListener.volume,3);
		Play.Click(1470,1130);
		Assert.True(Play.Until(()=>Play.Screen.Contains("page:"),4));
	}

	/// <summary>
	/// The GUI matrix puts GUI (0, 0) at the centre given, turns by the angle and scales by the
	/// factor that fits 800 x 600 into the screen.
	/// </summary>
	[Fact]
	public void GuiMatrixPlacesTurnsAndFits()
	{
		Engine.Reset();
		Screen.SetResolution(1600,1200,false);
		Near(new Vector3(800,700,0),ScreenManager.GetGuiMatrix(new Vector2(0.5f,0.5f),0.5f,90).MultiplyPoint3x4(new Vector3(100,0,0)));
		Screen.SetResolution(1600,600,false);
		Near(new Vector3(800,600,0),ScreenManager.GetGuiMatrix(Vector2.zero,1,0).MultiplyPoint3x4(new Vector3(800,600,0)));
		Screen.SetResolution(800,1200,false);
		Near(new Vector3(800,600,0),ScreenManager.GetGuiMatrix(Vector2.zero,1,0).MultiplyPoint3x4(new Vector3(800,600,0)));
	}

	/// <summary>
	/// Rests the pointer on the volume icon, then clicks the slider at theX (y 12, times theScale).
	/// </summary>
	private static void Slide(float theX,float theScale=1)
	{
		Play.Do("mouse "+788*theScale+" "+12*theScale,"wait 0.1","mouse "+theX+" "+12*theScale,"down","up");
	}

	private static void Page(float theX,string thePage)
	{
		Play.Click(theX,566);
		Engine.Step();
		Assert.Contains(thePage,Play.Screen);
	}

	/// <summary>
	/// Where the compass, drawn now, puts its north tip (GUI (0, -64)).
	/// </summary>
	private static Vector3 Compass()
	{
		GUI.matrix=Matrix4x4.identity;
		Play.Player.GetComponent<PlayerCompassDisplay>().OnGUI();
		return GUI.matrix.MultiplyPoint3x4(new Vector3(0,-64,0));
	}

	private static void Near(Vector3 theExpected,Vector3 theActual)
	{
		Assert.True(Vector3.Distance(theExpected,theActual)<0.01f,theActual.ToString());
	}
}
