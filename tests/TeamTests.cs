/*
 * Tests the team screen, where heroes are placed, moved and taken off through TeamPanel,
 * ChooseHeroPanel and DirChoosePanel, and the refusals when there is no one to place or the team
 * is empty. Team returns the save's nine-place list, so each check reads the current state, and
 * AssertPower compares the fight power shown with Game's. After the equipment guide, left and
 * right on the direction panel lead to the hero panel and to training, and what changes there must
 * show on the team when they close. The last test checks the dictionary's owned marks, its
 * progress and the story panel.
 */
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using Xunit;

public class TeamTests : Play
{
	static List<int> Team() { return Save.account.teamlist; }

	void AssertPower()
	{
		Assert.Equal(Game.GetFightPower().ToString(), Text("TeamPanel/account/fightpower"));
	}

	[Fact]
	public void AHeroIsPlacedMovedAndTakenOff()
	{
		BootToMainMenu();
		Save.GetHeroByID(2);
		Click("MainMenu/TeamBtn");
		Assert.False(Shown("MainMenu"));
		// The remote starts on place 2, where hero 1 stands.
		Assert.Equal("pos2", Chosen());
		Assert.Equal("Hero 1", Text("TeamPanel/pos2/heroName"));
		Assert.Equal("Hero 1", Text("TeamPanel/detail/name"));
		int onePower = Game.GetFightPower();

		// an empty place: every hero, those not placed first, the placed one marked with its place
		Click("TeamPanel/pos1");
		Assert.True(Shown("ChooseHeroPanel"));
		Assert.Equal("1号位", Text("ChooseHeroPanel/teamcurrent/pos"));
		Assert.Equal("Hero 2", Text("ChooseHeroPanel/herolist/#0"));
		Assert.Equal("2号位", Text("ChooseHeroPanel/herolist/#1/pos"));
		Assert.True(Shown("ChooseHeroPanel/herolist/#1/hei"));
		Assert.False(Shown("ChooseHeroPanel/herolist/#2"));
		Assert.Equal("Hero 2", Text("ChooseHeroPanel/teamdetail/name"));
		// Return takes the first entry of the list.
		Key(KeyCode.Return);
		Assert.False(Shown("ChooseHeroPanel"));
		Assert.Equal(new List<int> { 2, 1, 0, 0, 0, 0, 0, 0, 0 }, Team());
		Assert.Equal("Hero 2", Text("TeamPanel/pos1/heroName"));
		Assert.True(Game.GetFightPower() > onePower);
		AssertPower();

		// a placed hero chosen for another place leaves its old one
		Click("TeamPanel/pos3");
		Click("ChooseHeroPanel/herolist/#0");
		// Hero 1 moves from place 2 to place 3, and place 2 shows as empty.
		Assert.Equal(new List<int> { 2, 0, 1, 0, 0, 0, 0, 0, 0 }, Team());
		Assert.Equal(0, Page("TeamPanel/pos2", "c1"));

		// a taken place: up changes the hero (the one there is not offered), down takes it off
		Click("TeamPanel/pos3");
		Assert.True(Shown("DirChoosePanel"));
		// Left does nothing here: the direction panel is on page 0 while the equipment guide is
		// not done.
		Assert.Equal(0, Page("DirChoosePanel", "c1"));
		Key(KeyCode.LeftArrow);
		Assert.True(Shown("DirChoosePanel"));
		Key(KeyCode.UpArrow);
		Assert.Equal("Hero 2", Text("ChooseHeroPanel/herolist/#0"));
		Assert.False(Shown("ChooseHeroPanel/herolist/#1"));
		// Escape closes the list and leaves the team unchanged.
		Key(KeyCode.Escape);
		Click("TeamPanel/pos3");
		Key(KeyCode.DownArrow);
		Assert.False(Shown("DirChoosePanel"));
		Assert.Equal(new List<int> { 2, 0, 0, 0, 0, 0, 0, 0, 0 }, Team());
		AssertPower();

		// A new boot reads the same team back.
		BootToMainMenu();
		Assert.Equal(new List<int> { 2, 0, 0, 0, 0, 0, 0, 0, 0 }, Team());
	}

	[Fact]
	public void AfterTheEquipmentGuideLeftAndRightLeadOn()
	{
		BootToMainMenu();
		// With these guide entries the direction panel opens on page 1, and left leads out of it
		// to the hero panel.
		Save.SetGuide(8888, 1, 2, 2);
		Click("MainMenu/TeamBtn");
		Key(KeyCode.Return);
		Assert.Equal(1, Page("DirChoosePanel", "c1"));
		Key(KeyCode.LeftArrow);
		Assert.False(Shown("DirChoosePanel"));

		// what the hero panel and the training change shows on the team when they close
		Save.AddEquipById(1);
		// The equipment worn from the hero panel shows on the team as attack 52 once Escape closes
		// it.
		Click("HeroPanel/detail/equip1");
		Click("ChangeEquipPanel/itemlist/#0");
		Key(KeyCode.Escape);
		Assert.Equal("52", Text("TeamPanel/detail/Att"));
		AssertPower();
		// Return opens the direction panel again, and right leads to the training ground.
		Key(KeyCode.Return);
		Key(KeyCode.RightArrow);
		Click("TrainPanel/pos1");
		Click("TrainPanel/pos1");
		Click("ChooseHeroPanel/herolist/#0");
		Click("NoticePanel/OkBtn");
		// Two diamonds pay for the quick completion, so the team then shows hero 1 at level 2.
		Save.AddDiamond(2);
		Click("TrainDetailPanel/QuickBtn");
		FrameRunner.Run(2);
		Click("TrainHeroPanel/SureBtn");
		Key(KeyCode.Escape);
		Assert.Equal("Lv2", Text("TeamPanel/detail/lv"));
		AssertPower();
	}

	[Fact]
	public void OneHeroOffersThePubAndAnEmptyTeamCannotBattle()
	{
		BootToMainMenu();
		Click("MainMenu/TeamBtn");
		// With a single hero, an empty place offers the pub instead of the list.
		Click("TeamPanel/pos1");
		Assert.False(Shown("ChooseHeroPanel"));
		Assert.Equal("没有其他战斗娘可以上阵,是否前往召唤?", Text("NoticePanel/text"));
		Key(KeyCode.Escape);
		Click("TeamPanel/pos2");
		// Down takes hero 1 off, which leaves the team empty, so battle is refused.
		Key(KeyCode.DownArrow);
		Key(KeyCode.Escape);
		Assert.True(Shown("MainMenu"));
		Assert.True(Game.TeamIsEmpty());
		Click("MainMenu/BattleBtn");
		Assert.Equal("至少上阵1个战娘才能\n参加战斗！", Text("NoticePanel/text"));
		Assert.True(Shown("NoticePanel"));
	}

	[Fact]
	public void TheDictionaryMarksOwnedHeroesAndShowsTheirStory()
	{
		BootToMainMenu();
		Save.GetHeroByID(3);
		Click("MainMenu/DicBtn");
		// Five steps let the dictionary's list fill.
		FrameRunner.Step(5);
		const string list = "DicPanel/dicContent/HeroList/HeroList/";
		GComponent cards = UITree.Find(list.TrimEnd('/')).asCom;
		Assert.Equal(Game.localdata.herolist.Count, cards.numChildren);
		for (int i = 0; i < cards.numChildren; i++) {
			// Names from the thirteenth hero on end with a color close tag, and only heroes 1 and
			// 3, the owned ones, show page 0 of c3.
			Assert.EndsWith("Hero " + (i + 1) + (i >= 12 ? "[/color]" : ""), cards.GetChildAt(i).asCom.GetChild("Name").text);
			Assert.Equal(i == 0 || i == 2 ? 0 : 1, cards.GetChildAt(i).asCom.GetController("c3").selectedIndex);
		}
		// Progress is owned heroes over all heroes as a percent: 2 × 100 / 17 ≈ 11.765, compared
		// to three decimals.
		Assert.Equal(2 * 100f / 17, UITree.Find("DicPanel/dicContent/sliderHero").asProgress.value, 3);

		Key(KeyCode.Return);
		Assert.True(Shown("DicDetailPanel"));
		string scaler = "DicDetailPanel/scaler/";
		Assert.Equal("Hero 1", Text(scaler + "HeroName"));
		Assert.Equal("Title of Hero 1", Text(scaler + "HeroTitle"));
		Assert.Equal("Ranged", Text(scaler + "AttackType"));
		Assert.Equal("Physical", Text(scaler + "DamageType"));
		Assert.Equal("Story 3 of Hero 1", Text(scaler + "Story3"));
		Key(KeyCode.Escape);
		Assert.False(Shown("DicDetailPanel"));

		// Hero 13 is not owned: a notice shows instead of the story, and Return from it opens the
		// pub with the diamond button chosen.
		Click(list + "#12");
		Assert.False(Shown("DicDetailPanel"));
		Assert.Equal("未获得此战娘", Text("NoticePanel/text"));
		Key(KeyCode.Return);
		Assert.True(Shown("PubPanel"));
		Assert.Equal("diamondBtn", Chosen());
	}
}
