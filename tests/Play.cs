using System;
using System.IO;
using System.Reflection;
using FairyGUI;
using UnityEngine;

// The game runs on process-wide state (frame runner, UI root, singletons, save folder): no test runs beside another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Drives the game as the host does: starts it in a fresh save folder, presses keys, clicks, reads the screen.
public abstract class Play : IDisposable
{
	/// <summary>
	/// A new folder per test instance; Dispose deletes it.
	/// </summary>
	protected readonly string dir = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));

	protected static GameManager Game => GameManager.GetInstance();
	protected static SaveData Save => GameManager.GetInstance().savedata;

	public virtual void Dispose()
	{
		FrameRunner.Reset();
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	// Starts the game as the host does, as a new process would: no panels left from before.
	protected void Boot()
	{
		// Set before GameManager is created, so the save is read from and written to this folder.
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
		FrameRunner.Reset();
		// Clears every panel singleton, so GetInstance builds new panels instead of returning ones
		// from an earlier boot.
		foreach (Type t in typeof(GPanelBase).Assembly.GetTypes()) {
			FieldInfo f = t.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic);
			if (f != null && typeof(GPanelBase).IsAssignableFrom(t)) f.SetValue(null, null);
		}
		// An earlier test may have left key control switched off.
		UIControlG.CanResponseKeyControlUITV = true;
		new GameObject("Main Camera").AddComponent<GameManager>();
		FrameRunner.Step(2);
	}

	protected void BootToMainMenu(bool equipmentOpen = false)
	{
		Boot();
		PassGuides(equipmentOpen);
		Key(KeyCode.Return);
		FrameRunner.Run(6);
		if (!Shown("MainMenu")) throw new InvalidOperationException("the main menu is not shown");
	}

	// The save as after the guides that a new save plays: none due at the main menu; the equipment not yet open
	// (guide[0] 5, guide[2] 0), or open after its guide too (guide[0] 9, guide[2] 2).
	protected static void PassGuides(bool equipmentOpen = false)
	{
		// The two argument sets match the two save states described above.
		if (equipmentOpen) Save.SetGuide(9, 1, 2, 2);
		else Save.SetGuide(5, 1, 0, 2);
	}

	protected static void Key(KeyCode k)
	{
		// Each press gets one frame, so the game handles it before the next check.
		FrameRunner.PressKey(k);
		FrameRunner.Step();
	}

	// Clicks as the host's "click PATH" does; false when the object is not there, hidden or untouchable.
	protected static bool Click(string path)
	{
		bool done = UITree.Click(path);
		FrameRunner.Step();
		return done;
	}

	protected static bool Shown(string path)
	{
		GObject o = UITree.Find(path);
		return o != null && UITree.IsShown(o);
	}

	protected static string Text(string path) { return UITree.Find(path).text; }

	protected static string Chosen() { return UIControlG.NowShowControlUITV.nowBtn.gobj.name; }

	protected static int Page(string path, string controller) { return UITree.Find(path).asCom.GetController(controller).selectedIndex; }

	// Runs frames until done, for at most that many seconds of game time.
	protected static void RunUntil(Func<bool> done, float seconds = 90)
	{
		bool ok = done();
		// done is checked before the first frame too, so a condition already met costs no frames.
		for (int i = 0; i < FrameRunner.Frames(seconds) && !ok; i++) {
			FrameRunner.Step();
			ok = done();
		}
		Xunit.Assert.True(ok);
	}

	// The save as read again from its file.
	protected static SaveData Reload()
	{
		SaveData again = new SaveData();
		again.Init(false);
		return again;
	}
}
