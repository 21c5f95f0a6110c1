using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Plays the example's scenes through its typed commands and the engine stand-in's frames, and
// reads what a player would see or hear from what they print.
public abstract class Play
{
	readonly StringWriter output = new StringWriter ();

	protected Play ()
	{
		Console.SetOut (output);
		PlayerPrefs.DeleteAll ();
		ConsoliAds.Instance = new ConsoliAds ();
		Game_Manager.Instance.currentLevel = 1;
		Time.timeScale = 1;
		Engine.Quit = false;
		Scenes.Register ();
	}

	protected string Load (int scene, params string[] commands)
	{
		output.GetStringBuilder ().Clear ();
		Engine.Load (scene);
		return Run (commands);
	}

	// What the commands print, after all that was printed since the last read.
	protected string Run (params string[] commands)
	{
		foreach (string command in commands) Program.Run (command);
		string printed = output.ToString ();
		output.GetStringBuilder ().Clear ();
		return printed;
	}

	protected static int Count (string text, string part) => text.Split (part).Length - 1;
}
