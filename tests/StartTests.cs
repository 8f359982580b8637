using System;
using System.IO;
using System.Reflection;
using FairyGUI;
using UnityEngine;
using Xunit;

// The game runs on process-wide state (frame runner, UI root, singletons): run alone.
[CollectionDefinition("Start", DisableParallelization = true)]
public class StartCollection { }

[Collection("Start")]
public class StartTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
	bool quit;

	public StartTests()
	{
		Application.quitting += OnQuit;
	}

	public void Dispose()
	{
		Application.quitting -= OnQuit;
		FrameRunner.Reset();
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
		Directory.Delete(dir, true);
	}

	void OnQuit() { quit = true; }

	// Starts the game as the host does, as a new process would: no panels left from before.
	void Boot()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
		FrameRunner.Reset();
		foreach (Type t in typeof(GPanelBase).Assembly.GetTypes()) {
			FieldInfo f = t.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic);
			if (f != null && typeof(GPanelBase).IsAssignableFrom(t)) f.SetValue(null, null);
		}
		UIControlG.CanResponseKeyControlUITV = true;
		new GameObject("Main Camera").AddComponent<GameManager>();
		FrameRunner.Step(2);
	}

	void BootToMainMenu()
	{
		Boot();
		Assert.True(Shown("StartPanel"));
		Key(KeyCode.Return);
		Assert.True(Shown("LoadingPanel"));
		FrameRunner.Run(6);
		Assert.True(Shown("MainMenu"));
		Assert.False(Shown("LoadingPanel"));
	}

	static void Key(KeyCode k)
	{
		FrameRunner.PressKey(k);
		FrameRunner.Step();
	}

	static bool Shown(string path)
	{
		GObject o = UITree.Find(path);
		return o != null && UITree.IsShown(o);
	}

	static string Text(string path) { return UITree.Find(path).text; }

	static string Chosen() { return UIControlG.NowShowControlUITV.nowBtn.gobj.name; }

	void AssertAccount()
	{
		Account a = GameManager.GetInstance().savedata.account;
		Assert.Equal(a.coin.ToString(), Text("MainMenu/account/coin"));
		Assert.Equal(a.diamond.ToString(), Text("MainMenu/account/diamond"));
		Assert.Equal(a.power + "/" + GameManager.GetInstance().MaxPower, Text("MainMenu/account/power"));
		Assert.Equal(GameManager.GetInstance().GetFightPower().ToString(), Text("MainMenu/account/fightpower"));
	}

	[Fact]
	public void FirstRunCreatesTheSaveAndTheSecondLoadsIt()
	{
		BootToMainMenu();
		Assert.True(File.Exists(Path.Combine(dir, "hylm", "savedata.db")));
		AssertAccount();
		Assert.False(string.IsNullOrEmpty(Text("MainMenu/des")));
		GameManager.GetInstance().savedata.AddCoin(250);
		GameManager.GetInstance().savedata.AddDiamond(7);
		Assert.Equal("250", Text("MainMenu/account/coin"));

		BootToMainMenu();
		Assert.Equal("250", Text("MainMenu/account/coin"));
		Assert.Equal("7", Text("MainMenu/account/diamond"));
		AssertAccount();
	}

	[Fact]
	public void QuitNoticeNoKeepsTheGameYesEndsIt()
	{
		BootToMainMenu();
		Key(KeyCode.Escape);
		Assert.True(Shown("NoticePanel"));
		Assert.Equal("是否退出游戏？", Text("NoticePanel/text"));
		Assert.Equal("OkBtn", Chosen());
		Key(KeyCode.RightArrow);
		Assert.Equal("CancelBtn", Chosen());
		Key(KeyCode.Return);
		Assert.False(Shown("NoticePanel"));
		Assert.False(quit);
		Assert.Equal(MainMenu.GetInstance().control, UIControlG.NowShowControlUITV);

		Assert.True(UITree.Click("MainMenu/CloseBtn"));
		FrameRunner.Step();
		Assert.True(Shown("NoticePanel"));
		Assert.True(UITree.Click("NoticePanel/OkBtn"));
		Assert.True(quit);
	}

	[Fact]
	public void KeysMoveTheChoiceAndReturnClicksIt()
	{
		Boot();
		Assert.Equal("startBtn2", Chosen());
		Key(KeyCode.RightArrow);
		Assert.Equal("findBackBtn", Chosen());
		Key(KeyCode.LeftArrow);
		Assert.Equal("startBtn2", Chosen());
		Key(KeyCode.Return);
		Assert.True(Shown("LoadingPanel"));
		FrameRunner.Run(6);
		Assert.Equal("BattleBtn", Chosen());
		Key(KeyCode.UpArrow);
		Assert.Equal("ArenaBtn", Chosen());
		Key(KeyCode.DownArrow);
		Key(KeyCode.LeftArrow);
		Assert.Equal("TeamBtn", Chosen());
	}
}
