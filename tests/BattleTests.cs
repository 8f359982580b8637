/*
 * Plays the level map and battles through the UI, starting from the main menu. Each test boots a
 * fresh save and sets up its data directly through Save. It then clicks, presses keys and checks
 * screens, stars, power, coins and challenge counts. OpenChapter1 needs the main menu shown, and
 * Fight needs a level's details already open. The numbers rest on a new save holding 100 power and
 * no coins, with a battle taking 6 power.
 */
using FairyGUI;
using UnityEngine;
using Xunit;

public class BattleTests : Play
{
	/// <summary>
	/// Path of the first chapter button on the first map; adding /starText reads its star label.
	/// </summary>
	const string Chapter1 = "ChooseLevelPanel/MapList/#0/scaler/chapterBtn1";

	// The map (at the newest level), then chapter 1 of map 1 with its levels.
	static void OpenChapter1()
	{
		Assert.True(Click("MainMenu/BattleBtn"));
		// The map panel gets a frame before its chapter button is clicked.
		FrameRunner.Run(1);
		Assert.True(Click(Chapter1));
		Assert.True(Shown("LevelDetailPanel"));
	}

	/// <summary>
	/// Starts the level open in the details panel and runs frames, up to RunUntil's 90-second
	/// default, until the result panel shows, whether the level was won or lost.
	/// </summary>
	static void Fight()
	{
		Assert.True(Click("LevelDetailPanel/details/BattleBtn"));
		Assert.True(Shown("LoadingPanel"));
		RunUntil(() => Shown("BattleWinPanel"));
	}

	/// <summary>
	/// The tests calling this expect to win level 1-1-1; the lost-level test, without it, loses
	/// level 1-1-2.
	/// </summary>
	static void StrongTeam()
	{
		Save.UpToLvHeroSave(1, 30);
	}

	[Fact]
	public void MapsChangeWithTheArrowsAndLockedOnesAreRefused()
	{
		BootToMainMenu();
		ChooseLevelPanel.GetInstance().RefreshWithLevelID(999, false);   // a level that no map holds: the first map
		Assert.True(Shown("ChooseLevelPanel/MapList/#0"));
		// Escape leaves the map, and the main menu must show again before the save is changed and
		// the map reopened.
		FrameRunner.Run(1);
		Key(KeyCode.Escape);
		RunUntil(() => Shown("MainMenu/BattleBtn"));
		// Three stars on levels 1 to 15 put the newest level on the second map, so the map reopens
		// at index 1.
		for (int id = 1; id <= 15; id++) {
			Save.UpdateLevelSave(id, 3);
		}
		Assert.True(Click("MainMenu/BattleBtn"));
		FrameRunner.Run(1);
		Assert.Equal(1, ChooseLevelPanel.GetInstance().GetController("c1").selectedIndex);
		Assert.True(Shown("ChooseLevelPanel/MapList/#1"));
		Assert.False(Shown("ChooseLevelPanel/MapList/#0"));
		Assert.Equal("Chapter 2-1", Text("ChooseLevelPanel/MapList/#1/scaler/chapterBtn1"));
		// No level of chapter 2-1 has stars yet, and the locked chapter 2 shows a placeholder
		// name.
		Assert.Equal("0/9", Text("ChooseLevelPanel/MapList/#1/scaler/chapterBtn1/starText"));
		Assert.Equal("???", Text("ChooseLevelPanel/MapList/#1/scaler/chapterBtn2"));

		// Down on the second map keeps index 1, Up goes to the first map, and Up there stays at 0,
		// so the arrows stop at both ends.
		Key(KeyCode.DownArrow);
		FrameRunner.Run(1);
		Assert.Equal(1, ChooseLevelPanel.GetInstance().GetController("c1").selectedIndex);
		Key(KeyCode.UpArrow);
		FrameRunner.Run(1);
		Assert.Equal(0, ChooseLevelPanel.GetInstance().GetController("c1").selectedIndex);
		Assert.True(Shown(Chapter1));
		Assert.False(Shown("ChooseLevelPanel/MapList/#1"));
		// Every level of chapter 1 has three stars, so its star label shows the collected text
		// instead of a count.
		Assert.Equal("已集齐", Text(Chapter1 + "/starText"));
		Key(KeyCode.UpArrow);
		FrameRunner.Run(1);
		Assert.Equal(0, ChooseLevelPanel.GetInstance().GetController("c1").selectedIndex);

		Key(KeyCode.DownArrow);
		FrameRunner.Run(1);
		// Clicking a locked chapter only shows a notice with its name; no details panel opens.
		Assert.True(Click("ChooseLevelPanel/MapList/#1/scaler/chapterBtn2"));
		Assert.Equal("Chapter 2-2未解锁", Text("NoticePanel/text"));
		Assert.False(Shown("LevelDetailPanel"));
	}

	[Fact]
	public void AWonLevelSavesItsStarsGivesItsRewardsAndOpensTheNextLevel()
	{
		BootToMainMenu();
		StrongTeam();
		OpenChapter1();
		Assert.Equal("Level 1-1-1", Text("LevelDetailPanel/details"));
		Fight();
		// A three-star win shows and saves 120 coins and one kind of equipment piece, takes power
		// from 100 to 94, and moves the newest level to 2.
		Assert.Equal("win", BattleWinPanel.GetInstance().GetControllerNowName("c1"));
		Assert.Equal(3, BattleWinPanel.GetInstance().GetController("star").selectedIndex);
		Assert.Equal("x120", Text("BattleWinPanel/item1/count"));
		Assert.Equal(3, Save.GetLevelSave(1).star);
		Assert.Equal(94, Save.account.power);
		Assert.Equal(120, Save.account.coin);
		Assert.Single(Save.equippiecesaves);
		Assert.Equal(2, Save.NewLevelID);

		// Next opens the following level's details straight from the result screen, without
		// starting its battle.
		Assert.True(Click("BattleWinPanel/NextBtn"));
		RunUntil(() => Shown("LevelDetailPanel"));
		Assert.Equal("Level 1-1-2", Text("LevelDetailPanel/details"));
		Assert.False(Shown("BattlePanel"));

		// a level already won counts its challenges
		Assert.True(Click("LevelDetailPanel/level1"));
		Fight();
		// The replay adds another 120 coins: 120 + 120 = 240.
		Assert.Equal(1, Save.GetLevelSave(1).challengeTimes);
		Assert.Equal(240, Save.account.coin);
	}

	[Fact]
	public void ALostLevelGivesNothingAndOffersTheHeroGifts()
	{
		BootToMainMenu();
		// Level 1 at three stars makes level 2 the newest, so the chapter opens on it, and the new
		// save's team loses.
		Save.UpdateLevelSave(1, 3);
		OpenChapter1();
		Fight();
		Assert.Equal("lose", BattleWinPanel.GetInstance().GetControllerNowName("c1"));
		// A loss leaves level 2 without stars and the newest level at 2 and gives no coins, but
		// still takes the 6 power: 94.
		Assert.Equal(0, Save.GetLevelSave(2).star);
		Assert.Equal(0, Save.account.coin);
		Assert.Equal(94, Save.account.power);
		Assert.Equal(2, Save.NewLevelID);
		Assert.True(Shown("SendHeroPanel"));

		// Closing the gift offer and going back lands on the main menu with the send panel shown
		// and LEVELLOSE kept as the reason for returning.
		Assert.True(Click("SendHeroPanel/CloseBtn"));
		Assert.True(Click("BattleWinPanel/BackBtn"));
		RunUntil(() => Shown("MainMenu"));
		Assert.True(Shown("SendPanel"));
		Assert.Equal(("1", "0"), (Save.GetAction("clicksendbtn"), Save.GetAction("buysend")));   // shown, not bought
		Assert.Equal(BackMainType.LEVELLOSE, MainMenu.GetInstance().backtype);
	}

	[Fact]
	public void NoPowerOrNoChallengesLeftIsRefused()
	{
		BootToMainMenu();
		// Using 95 of the 100 power leaves 5, too few to start, so a notice shows instead of the
		// loading panel.
		Save.UsePower(95);
		OpenChapter1();
		Assert.True(Click("LevelDetailPanel/details/BattleBtn"));
		Assert.StartsWith("体力不足", Text("NoticePanel/text"));
		Assert.Contains("150体力", Text("NoticePanel/text"));
		Assert.False(Shown("LoadingPanel"));
		Assert.True(Click("NoticePanel/CancelBtn"));

		// 20 more makes 25; with level 1 at its daily challenge cap the refusal now comes from
		// challenges, and power stays 25 since nothing started.
		Save.AddPower(20);
		Save.UpdateLevelSave(1, 1);
		Save.SetLevelChallengeTimes(1, Game.MaxLevelChallengeTimes);
		Assert.True(Click("LevelDetailPanel/level1"));
		Assert.True(Click("LevelDetailPanel/details/BattleBtn"));
		Assert.Equal("今日挑战次数已用完", Text("NoticePanel/text"));
		Assert.False(Shown("LoadingPanel"));
		Assert.Equal(25, Save.account.power);
	}

	[Fact]
	public void AChapterBoxOpensWithEnoughStarsAndOnlyOnce()
	{
		BootToMainMenu();
		// Two stars fall short of the three the box needs, so the box only shows a notice.
		Save.UpdateLevelSave(1, 2);
		OpenChapter1();
		Assert.True(Click("LevelDetailPanel/box1"));
		Assert.Equal("集齐3星可领取", Text("NoticePanel/text"));
		Assert.True(Click("NoticePanel/OkBtn"));

		// With three stars the details panel is reopened and box1's controller reads 1; taking the
		// reward adds 500 coins, records the box and sets the controller to 2.
		Save.UpdateLevelSave(1, 3);
		Assert.True(Click("LevelDetailPanel/CloseBtn"));
		Assert.True(Click(Chapter1));
		Assert.Equal(1, LevelDetailPanel.GetInstance().gcom.GetChild("box1").asCom.GetController("c1").selectedIndex);
		Assert.True(Click("LevelDetailPanel/box1"));
		Assert.True(Shown("GetLevelRewardPanel"));
		Key(KeyCode.Return);
		RunUntil(() => !Shown("GetLevelRewardPanel"), 3);
		Assert.Equal(500, Save.account.coin);
		Assert.Equal(1, Save.GetChapterSave(1).crewardstat.BoxRewardStat);
		Assert.Equal(2, LevelDetailPanel.GetInstance().gcom.GetChild("box1").asCom.GetController("c1").selectedIndex);

		// A taken box only shows a notice, and coins stay 500.
		Assert.True(Click("LevelDetailPanel/box1"));
		Assert.Equal("宝箱已领取", Text("NoticePanel/text"));
		Assert.False(Shown("GetLevelRewardPanel"));
		Assert.Equal(500, Save.account.coin);
	}

	[Fact]
	public void AMopUpUsesAFreeCountFirstThenPower()
	{
		BootToMainMenu();
		Save.UpdateLevelSave(1, 3);
		OpenChapter1();
		// Hidden on level 2, the newest and unwon, and shown once level 1, at three stars, is
		// picked.
		Assert.False(Shown("LevelDetailPanel/details/MopUpBtn"));
		Assert.True(Click("LevelDetailPanel/level1"));
		// One mop-up runs the level's 5 challenges at once: 5 × 120 = 600 coins, taken with one
		// free count (9 left) and no power.
		Assert.True(Click("LevelDetailPanel/details/MopUpBtn"));
		Assert.True(Shown("MopUpPanel"));
		Assert.Equal("x120", Text("MopUpPanel/item9/count"));
		Assert.Equal(600, Save.account.coin);
		Assert.Equal(9, Save.account.freemopupcount);
		Assert.Equal(100, Save.account.power);
		Assert.Equal(5, Save.GetLevelSave(1).challengeTimes);
		// Return is pressed every frame through the reward screens until the free-count notice
		// appears, within 60 seconds.
		RunUntil(() => {
			Key(KeyCode.Return);
			return Shown("NoticePanel");
		}, 60);
		Assert.Equal("您使用了一次免费扫荡次数\n剩余免费扫荡次数：9", Text("NoticePanel/text"));
		Assert.False(Shown("MopUpPanel"));
		Assert.True(Click("NoticePanel/OkBtn"));

		// With every challenge used, a second mop-up is refused.
		Assert.True(Click("LevelDetailPanel/details/MopUpBtn"));
		Assert.Equal("今日挑战次数已用完", Text("NoticePanel/text"));
		Assert.True(Click("NoticePanel/OkBtn"));

		// With no free counts and 3 of 5 challenges used, it runs the 2 left and pays power: 100 −
		// 2 × 6 = 88, coins 600 + 2 × 120 = 840.
		Save.SetFreeMopUpCount(0);
		Save.SetLevelChallengeTimes(1, 3);
		Assert.True(Click("LevelDetailPanel/details/MopUpBtn"));
		Assert.Equal(88, Save.account.power);
		Assert.Equal(840, Save.account.coin);
		Assert.Equal(5, Save.GetLevelSave(1).challengeTimes);

		// the main menu's daily check gives the challenges back on a new day, a year on the same date too
		Save.account.logindate = System.DateTime.Now.AddYears(-1).ToString();
		RunUntil(() => Save.GetLevelSave(1).challengeTimes == 0, 70);
	}

	[Fact]
	public void PauseContinuesRestartsOrLeavesTheLevel()
	{
		BootToMainMenu();
		StrongTeam();
		OpenChapter1();
		Assert.True(Click("LevelDetailPanel/details/BattleBtn"));
		RunUntil(() => Shown("BattlePanel"));
		// While paused, three frames pass without the first monster losing hp; after Continue it
		// loses hp within 5 seconds.
		Key(KeyCode.Escape);
		Assert.True(Shown("PausePanel"));
		Role monster = BattleManager.GetInstance().monsterlist[0];
		int hp = monster.attribute.hp;
		FrameRunner.Run(3);
		Assert.Equal(hp, monster.attribute.hp);
		Assert.True(Click("PausePanel/ContinueBtn"));
		RunUntil(() => monster.attribute.hp < hp, 5);

		Key(KeyCode.Escape);
		// Again destroys the old monsters, so Unity's bool test on the destroyed object is false,
		// and the rebuilt list starts at full hp.
		Assert.True(Click("PausePanel/AgainBtn"));
		Assert.False(monster);
		RunUntil(() => Shown("BattlePanel"));
		Role back = BattleManager.GetInstance().monsterlist[2];
		Assert.Equal(back.attribute.maxhp, back.attribute.hp);

		Key(KeyCode.Escape);
		// Leaving from pause returns to the main menu with power still 100 and no stars on level
		// 1.
		Assert.True(Click("PausePanel/BackBtn"));
		RunUntil(() => Shown("MainMenu"));
		Assert.False(Shown("BattlePanel"));
		Assert.Equal(100, Save.account.power);
		Assert.Equal(0, Save.GetLevelSave(1).star);
	}

	[Fact]
	public void AnOpenSkillWithACustomSkillHitsEveryColumn()
	{
		BootToMainMenu();
		// At level 10, hero 1's skill is expected to carry the custom skill PigCrash.
		Save.UpToLvHeroSave(1, 10);
		OpenChapter1();
		Assert.True(Click("LevelDetailPanel/details/BattleBtn"));
		RunUntil(() => Shown("BattlePanel"));
		BattleManager bm = BattleManager.GetInstance();
		Assert.Equal("PigCrash", bm.herolist[0].skill.customskill);
		// The skill panel must show within 10 seconds; then every monster must drop below max hp
		// within 5, with the hero's rage at 0 afterwards.
		RunUntil(() => Shown("BattlePanel/skill"), 10);
		Assert.Equal("Skill 1-3", Text("BattlePanel/skill/name1"));
		RunUntil(() => bm.monsterlist.TrueForAll(m => m.attribute.hp < m.attribute.maxhp), 5);
		Assert.Equal(0, bm.herolist[0].rage);
	}
}
