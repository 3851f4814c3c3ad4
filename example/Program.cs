/*
 * Runs the game from the console. It reads the prefs file and score server from environment
 * variables, and --prefs and --scores arguments override them. Then it builds the scenes, loads
 * Titles, draws one frame, and runs typed commands until input ends or quit.
 */
using System;
using UnityEngine;

/// <summary>
/// The host: builds the scenes, loads "Titles" and plays it from commands typed one a line.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string prefs = Environment.GetEnvironmentVariable("GAME_PREFS");
		string scores = Environment.GetEnvironmentVariable("GAME_SCORE_SERVER");
		// The bound stops at the second-to-last argument, so a flag in the last place has no value
		// and is ignored.
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--prefs") prefs = args[i + 1];
			if (args[i] == "--scores") scores = args[i + 1];
		}
		Scenes.Setup(prefs ?? "game.prefs", scores);
		Engine.Load("Titles");
		Engine.Frame();
		string line;
		while ((line = Console.ReadLine()) != null && Run(line.Trim())) { }
	}

	static bool Run(string line)
	{
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string arg = space < 0 ? "" : line.Substring(space + 1);
		switch (command)
		{
			case "frames": Engine.Frames(int.Parse(arg)); break;
			// Press and click draw a frame at once, so the input counts in that frame; hold and
			// release only change input for later frames.
			case "press": Engine.Press(arg); Engine.Frame(); break;
			case "hold": Engine.Hold(arg); break;
			case "release": Engine.Release(arg); break;
			case "click": Engine.Click(arg); Engine.Frame(); break;
			case "screen": Console.WriteLine("[" + string.Join("] [", Engine.drawn) + "]"); break;
			case "quit": return false;
			case "": break;
			default: Console.WriteLine("commands: frames N, press KEY, hold KEY, release KEY, click TEXT, screen, quit"); break;
		}
		return true;
	}
}
