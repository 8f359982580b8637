using System;
using System.Collections.Generic;
using System.IO;
using FairyGUI;
using UnityEngine;
using Xunit;

public class StartTests : Play
{
	bool quit;

	public StartTests()
	{
		// A quit shows only through this event, so the handler records it.
		Application.quitting += OnQuit;
	}

	public override void Dispose()
	{
		// Unhooked because the event is static and would otherwise hold this test instance after
		// it ends.
		Application.quitting -= OnQuit;
		base.Dispose();
	}

	void OnQuit() { quit = true; }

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
		Boot();
		PassGuides();
		Assert.True(Shown("StartPanel"));
		Key(KeyCode.Return);
		Assert.True(Shown("LoadingPanel"));
		FrameRunner.Run(6);
		Assert.True(Shown("MainMenu"));
		Assert.False(Shown("LoadingPanel"));
		Assert.True(File.Exists(Path.Combine(dir, "hylm", "savedata.db")));
		AssertAccount();
		Assert.False(string.IsNullOrEmpty(Text("MainMenu/des")));
		GameManager.GetInstance().savedata.AddCoin(250);
		GameManager.GetInstance().savedata.AddDiamond(7);
		// Adding coins updates the main menu label at once, without a reload.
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
		// After the cancel button, the remote's control goes back to the main menu.
		Assert.Equal(MainMenu.GetInstance().control, UIControlG.NowShowControlUITV);

		Assert.True(UITree.Click("MainMenu/CloseBtn"));
		// The notice from the close button appears only after a frame.
		FrameRunner.Step();
		Assert.True(Shown("NoticePanel"));
		Assert.True(UITree.Click("NoticePanel/OkBtn"));
		Assert.True(quit);
	}

	[Fact]
	public void KeysMoveTheChoiceAndReturnClicksIt()
	{
		Boot();
		PassGuides();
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

	// The main menu's buttons that the remote reaches from the battle button: up, and along the bottom row.
	static List<string> Reached()
	{
		var seen = new List<string>();
		Key(KeyCode.UpArrow);
		seen.Add(Chosen());
		Key(KeyCode.DownArrow);
		// Eight left presses walk the whole bottom row. Locked buttons cannot be reached, so they
		// are absent from the list.
		for (int i = 0; i < 8; i++) {
			Key(KeyCode.LeftArrow);
			seen.Add(Chosen());
		}
		return seen;
	}

	[Fact]
	public void TheMainMenuOpensItsButtonsWithTheGuideSteps()
	{
		BootToMainMenu();
		// Guide steps that open the pub but neither equipment nor the arena.
		Save.SetGuide(3, 1, 0, 2);
		MainMenu.GetInstance().SetUnlockProcess();
		List<string> seen = Reached();
		Assert.Contains("PubBtn", seen);
		Assert.DoesNotContain("EquipBtn", seen);
		Assert.DoesNotContain("ArenaBtn", seen);
		Assert.False(Click("MainMenu/EquipBtn"));

		BootToMainMenu(true);
		Assert.Contains("EquipBtn", Reached());
	}
}
