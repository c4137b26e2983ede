using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine holds one world per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization=true)]

/// <summary>
/// Loads the scene the program runs and drives it as the device does.
/// </summary>
static class Play
{
	public	static	Device	itsDevice;

	/// <summary>
	/// A fresh world with the example's scene and no saved settings.
	/// </summary>
	public static void Load()
	{
		PlayerPrefs.DeleteAll();
		Engine.Reset();
		GameScene.Build();
		itsDevice=new Device(TextWriter.Null);
	}

	public static void Do(params string[] theCommands)
	{
		foreach (string theCommand in theCommands) itsDevice.Command(theCommand);
	}

	public static string Screen { get { return string.Join(" | ",Engine.guiTexts); } }

	/// <summary>
	/// Runs frames until theTest holds, at most theLimit seconds; false if it never did.
	/// </summary>
	public static bool Until(Func<bool> theTest,float theLimit)
	{
		for (float theEnd=Time.time+theLimit;Time.time<theEnd;)
		{
			Engine.Step();
			if (theTest()) return true;
		}
		return false;
	}

	public static void Click(float theX,float theY)
	{
		Do("mouse "+theX+" "+theY,"down","up");
	}

	public static GameObject Player { get { return GameObject.FindWithTag("Player"); } }

	public static int SleepLevel { get { return Player.GetComponent<GamePlayerController>().RefSleepLevel(); } }

	/// <summary>
	/// Loads the scene and runs start-up until the start menu waits for the player.
	/// </summary>
	public static void ToMenu()
	{
		Load();
		Assert.True(Until(()=>Screen.Contains("説明"),6));
	}

	/// <summary>
	/// From the menu, walks into the start sensor and stands still once the clock shows.
	/// </summary>
	public static void ToRound()
	{
		ToMenu();
		WalkIn();
	}

	/// <summary>
	/// Walks ahead until the clock shows, then stands still.
	/// </summary>
	public static void WalkIn()
	{
		Do("axis Vertical 1");
		Assert.True(Until(()=>Screen.Contains("得点"),8));
		Do("axis Vertical 0");
	}

	/// <summary>
	/// The round's controller, once start-up has made it; its slots hold the prefabs.
	/// </summary>
	public static GameWorldController World
	{
		get { return GameObject.Find("GameController(Clone)").GetComponent<GameWorldController>(); }
	}

	/// <summary>
	/// Presses the launcher (at the right hand), holds it theSeconds and lets go.
	/// </summary>
	public static void Throw(float theSeconds)
	{
		Do("mouse 528 430","down","wait "+theSeconds,"up");
	}
}
