using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The device: reads commands, one a line, runs the game between them, and prints the game time
/// and the GUI's texts each time they change.
/// </summary>
public class Device
{
	private	TextWriter	itsOutput;
	private	string		itsLastScreen;


	public Device(TextWriter theOutput)
	{
		itsOutput=theOutput;
		itsLastScreen="";
	}

	public static void Main()
	{
		Engine.Reset();
		GameScene.Build();
		new Device(Console.Out).Run(Console.In);
		// The end of the input ends the program as a quit does.
		if (!Engine.isQuit) Application.Quit();
	}

	public void Run(TextReader theInput)
	{
		string	theLine;

		while (!Engine.isQuit && (theLine=theInput.ReadLine())!=null) Command(theLine);
	}

	/// <summary>
	/// wait S, axis NAME V, key NAME, mouse X Y, down, up, screen W H. A key, down or up is seen
	/// by the one frame that follows it.
	/// </summary>
	public void Command(string theLine)
	{
		string[]	theWords;

		theWords=theLine.Split(new char[] {' ','\t'},StringSplitOptions.RemoveEmptyEntries);
		if (theWords.Length==0) return;
		switch (theWords[0])
		{
			case "wait":	Frames(Mathf.RoundToInt(Number(theWords[1])*60)); break;
			case "axis":	Engine.SetAxis(theWords[1],Number(theWords[2])); break;
			case "key":		Engine.PressButton(theWords[1]); Frames(1); break;
			case "mouse":	Engine.MoveMouse(Number(theWords[1]),Number(theWords[2])); break;
			case "down":	Engine.MouseDown(); Frames(1); break;
			case "up":		Engine.MouseUp(); Frames(1); break;
			case "screen":	Screen.SetResolution((int)Number(theWords[1]),(int)Number(theWords[2]),false); break;
			default:		itsOutput.WriteLine("unknown command: "+theLine); break;
		}
	}

	private void Frames(int theCount)
	{
		string	theScreen;

		for (int cntr=0;cntr<theCount && !Engine.isQuit;cntr++)
		{
			Engine.Step();
			theScreen=string.Join(" | ",Engine.guiTexts).Replace("\r","").Replace("\n"," ");
			if (theScreen!=itsLastScreen)
			{
				itsLastScreen=theScreen;
				itsOutput.WriteLine(Time.time.ToString("0.00",CultureInfo.InvariantCulture)+" "+theScreen);
			}
		}
	}

	private static float Number(string theWord)
	{
		return float.Parse(theWord,CultureInfo.InvariantCulture);
	}
}
