// Plays Unity's part for the game: makes the start scene's "Main Camera" with GameManager, runs frames
// and takes typed commands (click PATH, key NAME, type PATH TEXT, wait SECONDS, show, quit), printing the screen after each.
using System;
using FairyGUI;
using UnityEngine;

static class Program
{
	static void Main()
	{
		bool quit = false;
		Application.quitting += () => quit = true;
		FrameRunner.Reset();
		new GameObject("Main Camera").AddComponent<GameManager>();
		FrameRunner.Step(2);
		Show();
		string line;
		while (!quit && (line = Console.ReadLine()) != null) {
			string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) {
				continue;
			}
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			switch (parts[0]) {
			case "click":
				if (!UITree.Click(arg)) {
					Console.WriteLine("cannot click " + arg + " (not there, hidden or untouchable)");
				}
				FrameRunner.Step();
				break;
			case "key":
				if (!Enum.TryParse(arg, out KeyCode key)) {
					Console.WriteLine("unknown key " + arg);
					continue;
				}
				FrameRunner.PressKey(key);
				FrameRunner.Step();
				break;
			case "type":
				string[] field = arg.Split(' ', 2);
				GObject input = UITree.Find(field[0]);
				if (input == null || !UITree.IsShown(input)) {
					Console.WriteLine("cannot type into " + field[0] + " (not there or hidden)");
				} else {
					input.text = field.Length > 1 ? field[1] : "";
				}
				FrameRunner.Step();
				break;
			case "wait":
				if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds)) {
					Console.WriteLine("wait SECONDS");
					continue;
				}
				// game time runs on, taking up to a second of real time, so that the game server's answers come in
				int frames = FrameRunner.Frames(seconds);
				for (int i = 0; i < frames; i++) {
					FrameRunner.Step();
					System.Threading.Thread.Sleep(TimeSpan.FromSeconds(1.0 / Math.Max(frames, 30)));
				}
				break;
			case "show":
				break;
			case "quit":
				return;
			default:
				Console.WriteLine("commands: click PATH, key NAME, type PATH TEXT, wait SECONDS, show, quit");
				continue;
			}
			if (quit) {
				break;
			}
			Show();
		}
		if (quit) {
			Console.WriteLine("the game has quit");
		}
	}

	static void Show()
	{
		Console.WriteLine("---");
		Console.Write(UITree.Dump());
		ControlUITVG control = UIControlG.NowShowControlUITV;
		if (control != null && control.nowBtn != null && control.nowBtn.gobj != null) {
			Console.WriteLine("chosen: " + PathOf(control.nowBtn.gobj));
		}
	}

	static string PathOf(GObject o)
	{
		string path = o.name;
		for (GComponent p = o.parent; p != null && p != GRoot.inst; p = p.parent) {
			path = p.name + "/" + path;
		}
		return path;
	}
}
