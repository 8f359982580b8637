using FairyGUI;
using UnityEngine;
using Xunit;

public class GuideTests : Play
{
	/// <summary>
	/// The first four guide values, in BootWithGuide's order: normal, arena, equip, star.
	/// </summary>
	static string GuideValues => string.Join(",", Save.account.guide.GetRange(0, 4));

	// Starts a save whose guide values are set, as the start button does.
	void BootWithGuide(int normal, int arena, int equip, int star)
	{
		Boot();
		// Set before the start key, so the start follows these values rather than a new save's.
		Save.SetGuide(normal, arena, equip, star);
		Key(KeyCode.Return);
		FrameRunner.Run(6);
	}

	static void HoldEscape()
	{
		// Escape pressed over 31 frames in a row counts as the held back key that skips the story.
		for (int i = 0; i < 31; i++) Key(KeyCode.Escape);
	}

	[Fact]
	public void StoryBattlePlaysAndIsSkippedThenGuide01LeadsToNaming()
	{
		Boot();
		Key(KeyCode.Return);
		FrameRunner.Run(6);
		Assert.True(Shown("GuideBattlePanel"));
		Assert.False(Shown("MainMenu"));
		Assert.StartsWith("在遥远的西方大陆上", Text("GuideBattlePanel/words"));
		FrameRunner.Run(4);
		Assert.True(Shown("GuideBattlePanel/okBtn"));
		Key(KeyCode.Return);
		FrameRunner.Run(5);
		Assert.StartsWith("直到有一天", Text("GuideBattlePanel/words"));
		Key(KeyCode.Return);
		FrameRunner.Run(6);
		Assert.False(Shown("GuideBattlePanel/words"));
		Assert.True(Shown("hero5talk"));
		Assert.Equal("终于到这了，魔王就在洞窟深处。", Text("hero5talk"));

		// a short press does not skip; holding the back key for a second does
		Key(KeyCode.Escape);
		// One frame after a short press, nothing is recorded yet.
		FrameRunner.Step();
		Assert.Equal("0,0,0,0", GuideValues);
		HoldEscape();
		// Skipping records guide[0] 1 and removes the story's speech at once.
		Assert.Equal("1,0,0,0", GuideValues);
		Assert.Null(UITree.Find("hero5talk"));
		FrameRunner.Run(6);
		Assert.True(Shown("MainMenu"));
		Assert.True(Shown("Guide01"));

		// a page goes on only once its words are typed
		FrameRunner.Run(1);
		Assert.Equal("说话1", Guide01.GetInstance().GetControllerNowName("c1"));
		Key(KeyCode.Return);
		Assert.Equal("说话2", Guide01.GetInstance().GetControllerNowName("c1"));
		Assert.False(Shown("Guide01/2/ContinueBtn"));
		Key(KeyCode.Return);
		// Return before the words are typed leaves the page where it is.
		Assert.Equal("说话2", Guide01.GetInstance().GetControllerNowName("c1"));
		FrameRunner.Run(2);
		Assert.Equal("你终于醒了！是公会把你从洞窟里救回来的。", Text("Guide01/2/title"));
		Assert.True(Click("Guide01/2/ContinueBtn"));
		FrameRunner.Run(2);
		Assert.True(Click("Guide01/3/ContinueBtn"));
		Assert.False(Shown("Guide01/3/ContinueBtn"));
		// Guide01's pages done, the value stays 1 until a name is given.
		Assert.Equal("1,0,0,0", GuideValues);

		// the name given, Guide01 ends and the level guide begins
		UITree.Find("NamePanel/name").text = "Alice";
		Assert.True(Click("NamePanel/OkBtn"));
		Assert.Equal("Alice", Save.account.nickname);
		Assert.Equal("2,0,0,0", GuideValues);
		Assert.Null(UITree.Find("Guide01"));
		Assert.True(Shown("Guide02"));
	}

	// Plays a guide as the player does: Return on its pages and on the reward screens, until it ends.
	static void PlayGuide(GPanelBase guide)
	{
		// Capped at 3600 frames; Return only every 20th frame, and only while the guide or the
		// reward screens show.
		for (int i = 0; i < 3600 && guide.gcom != null; i++) {
			if (i % 20 == 0 && (guide.gcom.visible || Shown("ShowAllRewardManager"))) Key(KeyCode.Return);
			else FrameRunner.Step();
		}
		// The guide's component is cleared once it ends; still set means it stuck.
		Assert.Null(guide.gcom);
	}

	// A level of the chapter shown, to its result screen.
	static void Fight(int level)
	{
		Assert.True(Click("LevelDetailPanel/level" + level));
		Assert.True(Click("LevelDetailPanel/details/BattleBtn"));
		// The fight must be won within 120 seconds of game time.
		RunUntil(() => Shown("BattleWinPanel"), 120);
	}

	[Fact]
	public void TheLevelRecruitAndTrainingGuidesRunThroughTheirScreens()
	{
		// the first level is won by a new save's hero, her rage explained on the way
		BootWithGuide(2, 0, 0, 0);
		PlayGuide(Guide02.GetInstance());
		Assert.Equal(3, Save.GetLevelSave(1).star);
		Assert.Equal("3,0,0,0", GuideValues);
		RunUntil(() => Shown("Guide03"), 120);
		Assert.True(Shown("MainMenu/PubBtn") && Shown("MainMenu/TeamBtn"));   // opened for the recruit guide

		// a free recruit, put on place 5 beside the leader on place 2, then the second level
		PlayGuide(Guide03.GetInstance());
		Assert.Equal("4,0,0,0", GuideValues);
		// teamlist is 0-based: index 1 is place 2 (hero 1), index 4 is place 5 (hero 2).
		Assert.Equal((1, 2), (Save.account.teamlist[1], Save.account.teamlist[4]));
		Assert.Equal(2, BattleManager.GetInstance().currentlevel.id);
		RunUntil(() => Shown("BattleWinPanel"), 120);
		Assert.True(Click("BattleWinPanel/BackBtn"));
		// won, back on the map: the training guide comes on the main menu
		RunUntil(() => Shown("LevelDetailPanel"), 120);
		Assert.True(Click("LevelDetailPanel/CloseBtn"));
		Assert.True(Click("ChooseLevelPanel/CloseBtn"));
		RunUntil(() => Shown("Guide04"), 120);

		// the first training, quickly completed
		PlayGuide(Guide04.GetInstance());
		Assert.Equal("5,0,0,0", GuideValues);
		Assert.Equal(2, Save.GetHeroSave(1).lv);
	}

	[Fact]
	public void TheStarArenaAndEquipmentGuidesRunThroughTheirScreens()
	{
		BootWithGuide(5, 0, 0, 0);
		PlayGuide(GuideStage.GetInstance());
		Assert.Equal("5,0,0,2", GuideValues);
		Assert.Equal(2, Save.GetHeroSave(1).step);
		// back on the main menu (as after a won level's map too), the next guide due comes at once
		Assert.True(Click("PubPanel/CloseBtn"));
		Assert.True(Shown("GuideArena"));
		PlayGuide(GuideArena.GetInstance());
		Assert.Equal("5,1,0,2", GuideValues);
		Assert.Null(UITree.Find("RankNotePanel"));
		Assert.Equal("BattleBtn", Chosen());
		Assert.True(Click("ArenaPanel/CloseBtn"));

		// each first win of a new level opens the next part of the main menu, up to the equipment
		Save.UpToLvHeroSave(1, 30);
		Assert.True(Click("MainMenu/BattleBtn"));
		FrameRunner.Run(1);
		Assert.True(Click("ChooseLevelPanel/MapList/#0/scaler/chapterBtn1"));
		Fight(1);
		Assert.Equal("6,1,0,2", GuideValues);
		// The first win of level 1 moves guide[0] from 5 to 6 and the main menu to its page 3.
		Assert.Equal(3, MainMenu.GetInstance().GetController("c1").selectedIndex);
		Assert.True(Click("BattleWinPanel/BackBtn"));
		RunUntil(() => Shown("LevelDetailPanel"), 120);
		// A second win of the same level unlocks nothing more.
		Fight(1);
		Assert.Equal("6,1,0,2", GuideValues);
		// Set to 8 so the first win of level 2 takes guide[0] to 9, where the equipment opens.
		Save.SetGuide(8, 1, 0, 2);
		Assert.True(Click("BattleWinPanel/BackBtn"));
		RunUntil(() => Shown("LevelDetailPanel"), 120);
		Fight(2);
		Assert.Equal("9,1,0,2", GuideValues);

		// the equipment guide comes when the main menu shows next: a free weapon worn by the leader
		Boot();
		Key(KeyCode.Return);
		FrameRunner.Run(6);
		PlayGuide(GuideEquip.GetInstance());
		Assert.Equal("9,1,2,2", GuideValues);
		Assert.Equal(1, Save.GetEquipSaveListByType(EquipType.Arms)[0].host);
	}

	[Fact]
	public void EscapeDuringAGuideAsksToQuit()
	{
		BootWithGuide(3, 0, 0, 0);
		Assert.True(Shown("Guide03"));
		Key(KeyCode.Escape);
		Assert.True(Shown("NoticePanel"));
		Assert.Equal("是否退出游戏？", Text("NoticePanel/text"));
		// Escape during a guide only asks; the guide values are left as they were.
		Assert.Equal("3,0,0,0", GuideValues);
	}

	[Fact]
	public void NewSaveGuidesComeInOrderAndEachIsRecordedOnce()
	{
		BootWithGuide(1, 0, 0, 0);
		var order = new (GPanelBase guide, string running, string passed)[] {
			(Guide01.GetInstance(), "1,0,0,0", "2,0,0,0"),
			(Guide02.GetInstance(), "2,0,0,0", "3,0,0,0"),
			(Guide03.GetInstance(), "3,0,0,0", "4,0,0,0"),
			(Guide04.GetInstance(), "4,0,0,0", "5,0,0,0"),
			(GuideStage.GetInstance(), "5,0,0,1", "5,0,0,2"),
			(GuideArena.GetInstance(), "5,0,0,2", "5,1,0,2"),
			(GuideEquip.GetInstance(), "9,1,1,2", "9,1,2,2"),
		};
		foreach (var (guide, running, passed) in order) {
			if (guide == GuideEquip.GetInstance()) {
				// the equipment opens with the main menu's last unlock, guide[0] 9; its guide comes then
				Assert.False(Game.CheckGuide());
				Save.SetGuide(9, 1, 0, 2);
				MainMenu.GetInstance().Show(true);
				Assert.Equal(7, MainMenu.GetInstance().GetController("c1").selectedIndex);
			}
			string name = guide.GetType().Name;
			Assert.True(Shown(name), name);
			Assert.Equal(running, GuideValues);

			// a guide under way is not started again when the main menu shows
			FrameRunner.Run(2);
			int page = guide.GetController("c1").selectedIndex;
			GObject title = guide.gcom.GetChildAt(page).asCom.GetChild("title");
			string words = title.text;
			MainMenu.GetInstance().Show(true);
			Assert.Equal(words, title.text);
			FrameRunner.Run(1);
			Assert.Equal(page, guide.GetController("c1").selectedIndex);

			// Closing the guide is what records it passed.
			guide.Show(false);
			Assert.Equal(passed, GuideValues);
			Assert.Null(UITree.Find(name));
			// Showing the main menu starts the next guide due.
			MainMenu.GetInstance().Show(true);
		}
		Assert.False(Game.CheckGuide());

		// started again, the save with every guide passed opens at the main menu
		Boot();
		Key(KeyCode.Return);
		FrameRunner.Run(6);
		Assert.True(Shown("MainMenu"));
		Assert.Equal("9,1,2,2", GuideValues);
		Assert.Null(UITree.Find("GuideBattlePanel"));
		foreach (var (guide, _, _) in order) {
			Assert.Null(UITree.Find(guide.GetType().Name));
		}
	}
}
