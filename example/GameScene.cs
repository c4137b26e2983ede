/*
 * Builds the starting scene in code by creating GameObjects, adding components and filling their
 * public fields, with the small factory methods nesting under Build, MakePlayer and
 * MakeGameController. Every root object comes out of Make inactive, so a component's Awake cannot
 * run before its fields are wired. Build then activates only its seven scene objects at the end.
 * Everything else stays an inactive root that is handed on through fields as a prefab. MakeBody,
 * MakeExplosion and MakeCamera are the shared building blocks, and Text reads help and version
 * files from disk while the scene is built.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The scene the game starts in, as the host would load it: the scene objects, active, and the
/// prefabs their fields hand on, inactive. Art and sound are blank placeholders.
/// </summary>
public static class GameScene
{
	/// <summary>
	/// Builds the whole scene into the engine's world (after Engine.Reset).
	/// </summary>
	public static void Build()
	{
		GameObject	theGround=Make("Ground",null,new Vector3(0,-0.5f,0));
		// The box is 1 tall and centred at y -0.5, so its top face lies at y 0, the height every
		// other placement here counts from.
		theGround.AddComponent<BoxCollider>().size=new Vector3(1000,1,1000);

		// A plane under the start point that HelpAction shows while its camera is below ground.
		GameObject	theUnderGround=Make("UnderGroundPlane",null,new Vector3(0,-1.5f,-100));
		theUnderGround.AddComponent<MeshFilter>().sharedMesh=new Mesh();
		// The plane sits 1.5 below the ground's top, on the same z as the player's start point
		// (-100).
		theUnderGround.AddComponent<MeshRenderer>().enabled=false;
		theUnderGround.AddComponent<PlaneToPanel>().itsUvRect=new Rect(0,0,0.5f,0.5f);
		theUnderGround.AddComponent<MeshCracker>();

		GameObject	thePlayer=MakePlayer();

		GameObject	theBarrierMaker=Make("BarrierMaker",null,Vector3.zero);
		StaticBarrierMaker	theMaker=theBarrierMaker.AddComponent<StaticBarrierMaker>();
		// MakeKnockdownTarget gives the stone a mass of 30 through MakeBody, and 80 goes to its
		// culling distance; the post below gets 60.
		theMaker.itsMarkerStone=MakeKnockdownTarget("MarkerStone",new Vector3(0.5f,0.3f,0.5f),80);
		// Unlike MakeBody objects, the block is given no Rigidbody and no GameScoreProbe.
		theMaker.itsBarrierBlock=Make("BarrierBlock",null,Vector3.zero);
		theMaker.itsBarrierBlock.AddComponent<BoxCollider>().size=new Vector3(1.1f,1,1.1f);
		theMaker.itsBarrierBlock.AddComponent<MeshRenderer>();
		theMaker.itsBarrierBlock.AddComponent<BarrierCullingController>();
		theMaker.itsBarrierPost=MakeKnockdownTarget("BarrierPost",new Vector3(0.2f,2,0.2f),60);

		// Its height of 1.83 is the player's 1.23 plus the camera's 0.6, so it stands at eye level
		// 2 units ahead of the start point.
		GameObject	theStartupScreen=Make("StartupScreen",null,new Vector3(0,1.83f,-98));
		theStartupScreen.AddComponent<MeshRenderer>();
		StartupScreenAction	theStartup=theStartupScreen.AddComponent<StartupScreenAction>();
		theStartup.itsBarrierMaker=theMaker;
		// The game controller is never activated here: it stays out of the list in Build's last
		// line and reaches the scene only as a prefab held by the startup screen.
		theStartup.itsGameController=MakeGameController();

		// The box is 2 tall and centred at y 1, so it spans 0 to 2 and stands on the ground.
		GameObject	theMonument=Make("Monument",null,new Vector3(-6,1,-92));
		theMonument.AddComponent<BoxCollider>().size=new Vector3(1,2,1);
		theMonument.AddComponent<MeshRenderer>();
		theMonument.AddComponent<MonumentAction>().itsMessage=MakeMonumentMessage();

		GameObject	theSun=Make("Sun",null,new Vector3(0,50,0));
		theSun.transform.rotation=Quaternion.Euler(50,30,0);
		theSun.AddComponent<Light>();
		theSun.AddComponent<ShadowLightController>();

		// Activation comes last so every field above is set before any added component wakes;
		// roots left out of this list stay inactive as prefabs.
		foreach (GameObject theObject in new GameObject[] {theGround,theUnderGround,thePlayer,theBarrierMaker,theStartupScreen,theMonument,theSun}) theObject.SetActive(true);
	}

	/// <summary>
	/// The player at the start point, its camera 0.6 above on the turning axis, and the launcher,
	/// damage display and light that ride on the camera.
	/// </summary>
	private static GameObject MakePlayer()
	{
		// A controller of height 2.46 centred at 1.23 spans 0 to 2.46, so the player's feet rest
		// on the ground's top face.
		GameObject	thePlayer=Make("Player",null,new Vector3(0,1.23f,-100));
		thePlayer.tag="Player";
		CharacterController	theController=thePlayer.AddComponent<CharacterController>();
		theController.height=2.46f;
		theController.radius=0.4f;
		thePlayer.AddComponent<GamePlayerController>();
		thePlayer.AddComponent<PlayerCompassDisplay>().itsCompassPicture=Picture();

		// As a child, the camera's 0.6 is a local offset, which puts the eye at world height 1.83.
		GameObject	theCamera=Make("Main Camera",thePlayer,new Vector3(0,0.6f,0));
		theCamera.tag="MainCamera";
		theCamera.AddComponent<Camera>();
		theCamera.AddComponent<AudioListener>();
		theCamera.AddComponent<ScreenManager>();
		LoadRateDisplay	theLoadRate=theCamera.AddComponent<LoadRateDisplay>();
		theLoadRate.itsBasePicture=Picture();
		theLoadRate.itsBarPicture=Picture();
		theLoadRate.itsOverPicture=Picture();

		// Turned so that its local -(0, 7, 2.2) throws 30 degrees up along the view.
		GameObject	theLauncher=Make("Launcher",theCamera,new Vector3(0.15f,-0.15f,0.6f));
		// Rotating (0, -7, -2.2) by 222.5 degrees about x gives roughly (0, 3.68, 6.35) in the
		// camera's frame, and atan(3.68 / 6.35) is about 30 degrees.
		theLauncher.transform.localRotation=Quaternion.Euler(222.5f,0,0);
		// Off until LauncherAction sees the player awake (it starts with isEnable false).
		MeshRenderer	theLauncherRenderer=theLauncher.AddComponent<MeshRenderer>();
		theLauncherRenderer.sharedMaterials=new Material[] {new Material(),new Material()};
		theLauncherRenderer.enabled=false;
		BoxCollider	theLauncherCollider=theLauncher.AddComponent<BoxCollider>();
		theLauncherCollider.size=new Vector3(0.08f,0.08f,0.3f);
		theLauncherCollider.enabled=false;
		LauncherAction	theLauncherAction=theLauncher.AddComponent<LauncherAction>();
		// Each MakeGrenade call builds a separate grenade prefab with its own GrenadeExplosion, so
		// this one is not the grenade MakeGameController shares with the danger barrier.
		theLauncherAction.itsGrenade=MakeGrenade();
		theLauncherAction.itsMaxSpeed=20;
		theLauncherAction.itsHoldLimit=1.5f;
		theLauncherAction.itsGrenadeTime=0.5f;

		// The display is placed 0.35 in front of the eye and starts hidden.
		GameObject	theDamage=Make("DamageDisplay",theCamera,new Vector3(0,0,0.35f));
		theDamage.AddComponent<MeshRenderer>().enabled=false;
		theDamage.AddComponent<DamageDisplayController>();

		GameObject	theLight=Make("PlayerLight",theCamera,Vector3.zero);
		theLight.AddComponent<Light>().intensity=0.6f;
		theLight.AddComponent<PlayerLightController>();
		return thePlayer;
	}

	/// <summary>
	/// The game controller: the monolith at (0, 5, 0), 3 wide, 18 tall and 1 deep, with the round's
	/// slots and the settings tools.
	/// </summary>
	private static GameObject MakeGameController()
	{
		// The box is 18 tall and centred at y 5, so it spans -4 to 14, reaching 4 units below the
		// ground's top.
		GameObject	theController=Make("GameController",null,new Vector3(0,5,0));
		theController.tag="Monolith";
		theController.AddComponent<BoxCollider>().size=new Vector3(3,18,1);
		theController.AddComponent<MeshRenderer>().enabled=false;
		theController.AddComponent<Light>().enabled=false;
		theController.AddComponent<AudioSource>();
		theController.AddComponent<MonolithMotor>();
		ShadowEnableManager	theShadow=theController.AddComponent<ShadowEnableManager>();
		theShadow.itsShadowEnablePicture=new Texture[] {Picture(),Picture()};
		theShadow.itsBackStyle=new GUIStyle();
		theShadow.itsControlStyle=new GUIStyle();
		SoundVolumeManager	theSound=theController.AddComponent<SoundVolumeManager>();
		theSound.itsSoundVolumePicture=new Texture[] {Picture(),Picture(),Picture(),Picture()};
		theSound.itsBackStyle=new GUIStyle();
		theSound.itsHzSliderBaseStyle=new GUIStyle();
		theSound.itsHzSliderThumbStyle=new GUIStyle();

		// This one Explosion prefab (radius 5, power 10) is shared by the shield seals and the
		// meteors, and the grenade below is shared by the danger barrier's blast.
		GameObject	theExplosion=MakeExplosion("Explosion",5,10);
		GameObject	theGrenade=MakeGrenade();
		GameWorldController	theWorld=theController.AddComponent<GameWorldController>();
		theWorld.itsBarriers=new GameObject[] {MakeBoard(),MakeBox(),MakeDanger(theGrenade),MakeFence(),MakeBall(),MakeShield(theExplosion)};
		// Arguments after the type run: size, walk speed, run speed, hit points, score, damage,
		// front sight, rear sight, rectangular shadow. For example, a Goblin with 3 hit points hit
		// by a blast of power 6 falls to -3, and EnemyMotor.OnExplosion then scores its 10 and
		// destroys it.
		theWorld.itsEnemies=new GameObject[] {
			MakeEnemy("Goblin",typeof(GoblinBehaviour),1.6f,1,3,3,10,1,12,4,false),
			MakeEnemy("Hoblin",typeof(HoblinBehaviour),1.8f,1.2f,3.5f,5,20,2,12,4,false),
			MakeEnemy("Albilin",typeof(AlbilinBehaviour),1.8f,1.5f,4,6,30,2,14,5,false),
			MakeEnemy("Gobzombi",typeof(GobzombiBehaviour),2,0.8f,2,8,40,3,10,3,true),
			MakeEnemy("Gobking",typeof(GobkingBehaviour),3,1,2.5f,20,300,5,20,6,true)};
		theWorld.itsExtras=new GameObject[] {MakeGhost()};
		theWorld.itsTransitionCamera=MakeTransitionCamera();
		theWorld.itsRetryCamera=MakeRetryCamera();
		theWorld.itsWorldDice=MakeWorldDice(theExplosion);
		theWorld.itsStartSensor=MakeStartMenu();
		return theController;
	}

	private static GameObject MakeBoard()
	{
		GameObject	theBoard=MakeBody("Board","Barrier",new Vector3(2,3,0.1f),2);
		theBoard.AddComponent<BoardAction>().itsScore=20;
		return theBoard;
	}

	private static GameObject MakeBox()
	{
		GameObject	theBox=MakeBody("Box","Barrier",new Vector3(1.2f,1.2f,1.2f),25);
		theBox.AddComponent<BoxAction>().itsScoreRate=5;
		return theBox;
	}

	private static GameObject MakeDanger(GameObject theGrenade)
	{
		// The danger barrier gets its own blast prefab (radius 6, power 12), which holds 8 of the
		// shared grenades at 0.3 s.
		GameObject	theExplosion=MakeExplosion("DangerExplosion",6,12);
		DangerExplosionAction	theFountain=theExplosion.AddComponent<DangerExplosionAction>();
		theFountain.itsGrenade=theGrenade;
		theFountain.itsGrenadeCount=8;
		theFountain.itsGrenadeTime=0.3f;

		GameObject	theDanger=MakeBody("Danger","Barrier",new Vector3(0.8f,1.4f,0.8f),1);
		DangerAction	theAction=theDanger.AddComponent<DangerAction>();
		theAction.itsExplosion=theExplosion;
		theAction.itsScore=30;
		return theDanger;
	}

	private static GameObject MakeFence()
	{
		GameObject	theFence=MakeBody("Fence","Barrier",new Vector3(0.6f,1.94f,0.6f),35);
		// A kinematic rigidbody is not moved by forces or collisions, and with gravity off as
		// well, the fence holds its place unless a script moves it.
		theFence.GetComponent<Rigidbody>().isKinematic=true;
		theFence.GetComponent<Rigidbody>().useGravity=false;
		theFence.AddComponent<FenceAction>().itsScoreRate=3;
		return theFence;
	}

	private static GameObject MakeBall()
	{
		// The ball is built by hand instead of through MakeBody because it needs a sphere
		// collider; it keeps the default mass and has no GameScoreProbe.
		GameObject	theBall=Make("Ball",null,Vector3.zero);
		theBall.tag="Barrier";
		theBall.AddComponent<SphereCollider>().radius=0.5f;
		theBall.AddComponent<Rigidbody>();
		theBall.AddComponent<MeshRenderer>();
		BallAction	theAction=theBall.AddComponent<BallAction>();
		// Each call makes a separate explosion prefab: radius 8 and power 15 for the burst, radius
		// 3 and power 6 for the jump.
		theAction.itsBallExplosion=MakeExplosion("BallExplosion",8,15);
		theAction.itsBallJump=MakeExplosion("BallJump",3,6);
		return theBall;
	}

	/// <summary>
	/// The shield dome round the centre; its five seals are made by ShieldAction.
	/// </summary>
	private static GameObject MakeShield(GameObject theExplosion)
	{
		// The shield's root has no collider or rigidbody; only its two dome children carry
		// renderers.
		GameObject	theShield=Make("Shield",null,Vector3.zero);
		theShield.tag="Barrier";
		Make("DomeOutside",theShield,Vector3.zero).AddComponent<MeshRenderer>();
		Make("DomeInside",theShield,Vector3.zero).AddComponent<MeshRenderer>();

		// A null tag leaves the seal untagged, unlike the "Barrier" bodies.
		GameObject	theSeal=MakeBody("ShieldSeal",null,new Vector3(1,1,1),1);
		theSeal.GetComponent<Rigidbody>().isKinematic=true;
		theSeal.GetComponent<Rigidbody>().useGravity=false;
		theSeal.AddComponent<ParticleEmitter>().emit=true;
		ShieldSealAction	theAction=theSeal.AddComponent<ShieldSealAction>();
		theAction.itsExplosion=theExplosion;
		theAction.itsScoreRate=1;
		// The seal stays an inactive root and reaches the scene only through ShieldAction's field.
		theShield.AddComponent<ShieldAction>().itsSeal=theSeal;
		return theShield;
	}

	private static GameObject MakeEnemy(string theName,Type theBehaviour,float theSize,float theWalkSpeed,float theRunSpeed,float theHitPoint,int theScore,float theDamage,float theFrontSight,float theRearSight,bool isRectShadow)
	{
		GameObject	theEnemy=Make(theName,null,Vector3.zero);
		theEnemy.tag="Enemy";
		CapsuleCollider	theCollider=theEnemy.AddComponent<CapsuleCollider>();
		theCollider.height=theSize;
		// For size 1.6 the radius is about 0.53, so the height of 1.6 stays above twice the radius
		// (about 1.07).
		theCollider.radius=theSize/3;
		theEnemy.AddComponent<AudioSource>();
		theEnemy.AddComponent<GameScoreProbe>();
		BillboardCharacterHandler	theBillboard=theEnemy.AddComponent<BillboardCharacterHandler>();
		theBillboard.itsMaterial=new Material();
		theBillboard.itsStepSound=new AudioClip[] {new AudioClip(),new AudioClip()};
		theBillboard.itsSoundVolume=0.5f;
		theBillboard.itsPhaseInterval=0.4f;
		theBillboard.itsPhaseSpread=0.2f;
		theBillboard.itsBillboardSize=theSize;
		theEnemy.AddComponent<HideOutController>();
		EnemyMotor	theMotor=theEnemy.AddComponent<EnemyMotor>();
		theMotor.itsWalkSpeed=theWalkSpeed;
		theMotor.itsRunSpeed=theRunSpeed;
		// EnemyMotor.Chase stops at this distance and hurts its target once a second within it:
		// 1.4 for a Goblin (1.6 / 2 + 0.6) and 2.1 for the Gobking.
		theMotor.itsAttackSight=theSize/2+0.6f;
		theMotor.itsDamage=theDamage;
		theMotor.itsHitPoint=theHitPoint;
		theMotor.itsScore=theScore;
		EnemyEye	theEye=theEnemy.AddComponent<EnemyEye>();
		theEye.itsFrontSight=theFrontSight;
		theEye.itsRearSight=theRearSight;
		// The Type overload adds whichever behaviour class the caller passed in.
		theEnemy.AddComponent(theBehaviour);

		// The projector sits theSize above the enemy's origin. Euler(90, 0, 0) turns its forward
		// from +z to -y, pointing it straight down, and the parent's identity rotation makes this
		// world rotation equal the local one.
		GameObject	theShadow=Make("Shadow",theEnemy,new Vector3(0,theSize,0));
		theShadow.transform.rotation=Quaternion.Euler(90,0,0);
		theShadow.AddComponent<Projector>().orthographicSize=theSize/2;
		// Only the Gobzombi and Gobking pass true, so they get the rectangular shadow controller.
		if (isRectShadow) theShadow.AddComponent<RectShadowProjectorController>().itsViewRange=40;
		else theShadow.AddComponent<ShadowProjectorController>().itsViewRange=40;
		return theEnemy;
	}

	/// <summary>
	/// The ghost waits half under the ground to the right of the start point.
	/// </summary>
	private static GameObject MakeGhost()
	{
		// With a box 1.6 tall centred at 0.4, the ghost spans -0.4 to 1.2, 20 units along +x from
		// the start point.
		GameObject	theGhost=Make("Ghost",null,new Vector3(20,0.4f,-100));
		theGhost.tag="Extra";
		theGhost.AddComponent<BoxCollider>().size=new Vector3(1,1.6f,1);
		theGhost.AddComponent<MeshRenderer>();
		theGhost.AddComponent<GameScoreProbe>();
		theGhost.AddComponent<GhostAction>().itsScore=100;
		return theGhost;
	}

	/// <summary>
	/// High above the start point, looking down.
	/// </summary>
	private static GameObject MakeTransitionCamera()
	{
		// The camera is enabled, but it is inactive inside a prefab until instantiated. It looks
		// straight down from 60000 up.
		GameObject	theCamera=MakeCamera("TransitionCamera",new Vector3(0,60000,-100),true);
		theCamera.transform.rotation=Quaternion.Euler(90,0,0);
		// The raised far plane keeps the ground, 60000 below, inside the view.
		theCamera.GetComponent<Camera>().farClipPlane=100000;
		TransitionAction	theAction=theCamera.AddComponent<TransitionAction>();
		theAction.itsWarpSoundClip=new AudioClip();
		theAction.itsRestartSoundClip=new AudioClip();
		theAction.itsLandingSoundClip=new AudioClip();
		theAction.itsGoalStyle=new GUIStyle();
		theAction.itsRestartStyle=new GUIStyle();
		return theCamera;
	}

	private static GameObject MakeRetryCamera()
	{
		GameObject	theCamera=MakeCamera("RetryCamera",Vector3.zero,false);
		RetryAction	theAction=theCamera.AddComponent<RetryAction>();
		theAction.itsDownSoundClip=new AudioClip();
		theAction.itsRestartSoundClip=new AudioClip();
		theAction.itsLandingSoundClip=new AudioClip();
		theAction.itsFailStyle=new GUIStyle();
		theAction.itsRestartStyle=new GUIStyle();
		return theCamera;
	}

	/// <summary>
	/// The world dice, which carries the round's score manager and its calamity.
	/// </summary>
	private static GameObject MakeWorldDice(GameObject theExplosion)
	{
		GameObject	theDice=MakeBody("WorldDicePrefab",null,new Vector3(2.4f,2.4f,2.4f),8);
		theDice.AddComponent<DiceAction>().itsUnitScore=5;

		// The generator is a prefab held by the score manager. GameScoreManager instantiates it
		// once the time left drops to its calamity time, which with 180 here and the default 20 is
		// 160 s after GameStart.
		GameObject	theGenerator=Make("MeteorGenerator",null,Vector3.zero);
		theGenerator.AddComponent<AudioSource>();
		MeteorGeneratorAction	theAction=theGenerator.AddComponent<MeteorGeneratorAction>();
		theAction.itsMeteor=MakeMeteor("Meteor",theExplosion);
		// The dummy is the same meteor body with a null explosion.
		theAction.itsDummy=MakeMeteor("MeteorDummy",null);
		theAction.itsDisplayStyle=new GUIStyle();

		GameScoreManager	theManager=theDice.AddComponent<GameScoreManager>();
		theManager.itsTimeLimit=180;
		theManager.itsMeteorGenerator=theGenerator;
		theManager.itsDisplayStyle=new GUIStyle();
		return theDice;
	}

	private static GameObject MakeMeteor(string theName,GameObject theExplosion)
	{
		GameObject	theMeteor=Make(theName,null,Vector3.zero);
		theMeteor.AddComponent<SphereCollider>().radius=0.4f;
		theMeteor.AddComponent<Rigidbody>();
		theMeteor.AddComponent<MeshRenderer>();
		theMeteor.AddComponent<MeteorMotor>().itsExplosion=theExplosion;
		return theMeteor;
	}

	/// <summary>
	/// The start menu, placed where the player wakes; its sensor stands 4 units ahead.
	/// </summary>
	private static GameObject MakeStartMenu()
	{
		GameObject	theMenu=Make("StartMenu",null,Vector3.zero);
		theMenu.AddComponent<AudioSource>();
		StartMenuAction	theAction=theMenu.AddComponent<StartMenuAction>();
		theAction.itsButtonStyle=new GUIStyle();
		theAction.itsGoalPointer=MakeGoalPointer();
		theAction.itsHelpCamera=MakeHelpCamera();
		theAction.itsQuitScreen=MakeQuitScreen();

		// As a child, the sensor sits 4 units along the menu's local forward, a 4 by 3 by 1
		// trigger box.
		GameObject	theSensor=Make("StartSensor",theMenu,new Vector3(0,0,4));
		BoxCollider	theCollider=theSensor.AddComponent<BoxCollider>();
		theCollider.size=new Vector3(4,3,1);
		theCollider.isTrigger=true;
		theSensor.AddComponent<StartSensorAction>();
		return theMenu;
	}

	private static GameObject MakeGoalPointer()
	{
		// The pointer sits 3 up, 10 units ahead of the start point, with its message 1 higher.
		GameObject	thePointer=Make("GoalPointer",null,new Vector3(0,3,-90));
		thePointer.AddComponent<MeshRenderer>().enabled=false;
		thePointer.AddComponent<GoalPointerAction>();
		Make("GoalPointerMessage",thePointer,new Vector3(0,1,0)).AddComponent<MeshRenderer>().enabled=false;
		return thePointer;
	}

	private static GameObject MakeHelpCamera()
	{
		GameObject	theCamera=MakeCamera("HelpCamera",Vector3.zero,false);
		HelpAction	theAction=theCamera.AddComponent<HelpAction>();
		// The three help pages are read from disk while the scene is built.
		theAction.itsHelpText=new TextAsset[] {Text("Help1.txt"),Text("Help2.txt"),Text("Help3.txt")};
		theAction.itsClickSoundClip=new AudioClip();
		theAction.itsClickSoundVolume=1;
		theAction.itsLandingSoundClip=new AudioClip();
		theAction.itsLandingSoundVolume=1;
		theAction.itsHelpStyle=new GUIStyle();
		theAction.itsPageLtStyle=new GUIStyle();
		theAction.itsPageRtStyle=new GUIStyle();
		theAction.itsNavButtonStyle=new GUIStyle[] {new GUIStyle(),new GUIStyle(),new GUIStyle(),new GUIStyle(),new GUIStyle()};
		// OnGUI draws five disabled pictures, indices 0 to 4.
		theAction.itsDisableButtonPicture=new Texture2D[] {Picture(),Picture(),Picture(),Picture(),Picture()};
		return theCamera;
	}

	private static GameObject MakeQuitScreen()
	{
		GameObject	theScreen=Make("QuitScreen",null,Vector3.zero);
		theScreen.AddComponent<MeshRenderer>();
		theScreen.AddComponent<AudioSource>();
		theScreen.AddComponent<QuitScreenAction>().itsDisplayStyle=new GUIStyle();
		return theScreen;
	}

	private static GameObject MakeMonumentMessage()
	{
		GameObject	theMessage=Make("MonumentMessage",null,Vector3.zero);
		MonumentMessageAction	theAction=theMessage.AddComponent<MonumentMessageAction>();
		theAction.itsVersionText=Text("Version.txt");
		theAction.itsTextStyle=new GUIStyle();
		Make("MonumentLight",theMessage,new Vector3(0,1.5f,0)).AddComponent<Light>();
		return theMessage;
	}

	private static GameObject MakeGrenade()
	{
		GameObject	theGrenade=Make("Grenade",null,Vector3.zero);
		// Like the fence, the grenade is kinematic with gravity off, so physics leaves it where it
		// is placed.
		theGrenade.AddComponent<SphereCollider>().radius=0.04f;
		Rigidbody	theRigidbody=theGrenade.AddComponent<Rigidbody>();
		theRigidbody.isKinematic=true;
		theRigidbody.useGravity=false;
		theGrenade.AddComponent<MeshRenderer>();
		theGrenade.AddComponent<GrenadeAction>().itsExplosion=MakeExplosion("GrenadeExplosion",5,10);
		return theGrenade;
	}

	/// <summary>
	/// Each call makes a new prefab; only radius and power are set, so the lifetime keeps
	/// ExplosionAction's default of 2 s.
	/// </summary>
	private static GameObject MakeExplosion(string theName,float theRadius,float theMaxPower)
	{
		GameObject	theExplosion=Make(theName,null,Vector3.zero);
		theExplosion.AddComponent<AudioSource>();
		ExplosionAction	theAction=theExplosion.AddComponent<ExplosionAction>();
		theAction.itsRadius=theRadius;
		theAction.itsMaxPower=theMaxPower;
		return theExplosion;
	}

	/// <summary>
	/// A camera prefab of its own (flights, help), its listener off until its action swaps it in.
	/// </summary>
	private static GameObject MakeCamera(string theName,Vector3 thePosition,bool isEnabled)
	{
		GameObject	theCamera=Make(theName,null,thePosition);
		theCamera.AddComponent<Camera>().enabled=isEnabled;
		// Only the main camera's listener starts enabled, since every camera made here switches
		// its own off.
		theCamera.AddComponent<AudioListener>().enabled=false;
		theCamera.AddComponent<AudioSource>();
		return theCamera;
	}

	/// <summary>
	/// A marker stone or post: knocked over by blasts, scored, hidden from afar.
	/// </summary>
	private static GameObject MakeKnockdownTarget(string theName,Vector3 theSize,float theLimitDistance)
	{
		GameObject	theTarget=MakeBody(theName,null,theSize,30);
		theTarget.AddComponent<KnockdownAction>();
		theTarget.AddComponent<ObjectCullingController>().itsLimitDistance=theLimitDistance;
		return theTarget;
	}

	/// <summary>
	/// A prefab with a box collider, a rigidbody, a renderer and a score probe.
	/// </summary>
	private static GameObject MakeBody(string theName,string theTag,Vector3 theSize,float theMass)
	{
		GameObject	theBody=Make(theName,null,Vector3.zero);
		// A null tag leaves the default tag in place.
		if (theTag!=null) theBody.tag=theTag;
		theBody.AddComponent<BoxCollider>().size=theSize;
		theBody.AddComponent<Rigidbody>().mass=theMass;
		theBody.AddComponent<MeshRenderer>();
		theBody.AddComponent<GameScoreProbe>();
		return theBody;
	}

	/// <summary>
	/// A new object: without a parent an inactive one (a prefab, or a scene object until Build
	/// activates it) at thePosition; with one, a child at that local position.
	/// </summary>
	private static GameObject Make(string theName,GameObject theParent,Vector3 thePosition)
	{
		// A new GameObject starts active, which is why roots are switched off before any component
		// is added.
		GameObject	theObject=new GameObject(theName);

		if (theParent==null)
		{
			// The object's Awake calls wait until it is activated. Children added later stay
			// inactive in the hierarchy through this root.
			theObject.SetActive(false);
			theObject.transform.position=thePosition;
		}
		else
		{
			// A child gets its position and rotation relative to the parent, with no extra turn of
			// its own.
			theObject.transform.parent=theParent.transform;
			theObject.transform.localPosition=thePosition;
			theObject.transform.localRotation=Quaternion.identity;
		}
		return theObject;
	}

	/// <summary>
	/// Every picture is a blank 16 by 16 texture.
	/// </summary>
	private static Texture2D Picture() { return new Texture2D(16,16); }

	private static TextAsset Text(string theFile)
	{
		// The file comes from a Text folder under the application's base directory; a missing file
		// makes ReadAllText throw and Build stops there.
		return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory,"Text",theFile)));
	}
}
