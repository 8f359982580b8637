/*
 * Drives the pub through the clicks, keys and frame steps that Play provides, after each test
 * seeds coins, diamonds, heroes or guide flags directly in the save. A recruit is checked as a
 * chain of panels: CallHeroPanel, then NewHeroPanel, or StageHeroPanel with PowerChangePanel and
 * UnlockSkillPanel for a hero already owned. Each panel is passed by running frames and pressing
 * Return. Payment and the reward are checked in the save right at the click, before any of these
 * panels have played. Equipment boxes need the equipment guide entry set, and the ten-draw's
 * rewards are cross-checked against the pieces and steps kept in the save.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The pub as the player reaches it (MainMenu → PubBtn → PubPanel), and the reward screens that it opens.
public class PubTests : Play
{
	/// <summary>
	/// The currencies are added before the pub opens, so its buttons and red points are built from
	/// the new amounts.
	/// </summary>
	void OpenPub(int coin, int diamond)
	{
		BootToMainMenu();
		Save.AddCoin(coin);
		Save.AddDiamond(diamond);
		Assert.True(Click("MainMenu/PubBtn"));
	}

	// Presses the remote's OK on the panel shown on top, after its animations.
	static void Ok(string panel)
	{
		// The three frames let the panel's animations end before it is checked and the key goes to
		// it.
		FrameRunner.Run(3);
		Assert.True(Shown(panel), panel + " is not shown");
		Key(KeyCode.Return);
	}

	[Fact]
	public void CoinRecruitGivesHeroesTwoThreeFourFirstAndShowsEachOnce()
	{
		// 25000 coins pay for two recruits at 10000 each, which leaves the 5000 checked at the
		// end.
		OpenPub(25000, 0);
		// The start save already holds hero 1, and coin recruits are expected to hand out hero 2,
		// then hero 3.
		foreach (int id in new[] { 2, 3 }) {
			Assert.True(Click("PubPanel/coinBtn"));
			// The hero is in the save as soon as the click returns, while CallHeroPanel still
			// shows; NewHeroPanel takes its place after four frames.
			Assert.NotNull(Save.GetHeroSave(id));
			Assert.True(Shown("CallHeroPanel"));
			Assert.False(Shown("NewHeroPanel"));
			FrameRunner.Run(4);
			Assert.False(Shown("CallHeroPanel"));
			Assert.Equal(Game.localdata.GetHeroInfo(id).name, Text("NewHeroPanel/name"));
			Assert.Equal(1, Page("NewHeroPanel/step", "c1"));
			Assert.Equal(new[] { 0, 1, 1 }, new[] { Page("NewHeroPanel/skill1", "c1"), Page("NewHeroPanel/skill2", "c1"), Page("NewHeroPanel/skill3", "c1") });
			Assert.False(Shown("PowerChangePanel"));   // not on the team: the team's power is the same
			Key(KeyCode.Return);
			Assert.False(Shown("NewHeroPanel"));
			// Closing NewHeroPanel also ends the reward manager, so the pub is on top again with
			// the coin button still chosen.
			Assert.False(Shown("ShowAllRewardManager"));
			Assert.True(Shown("PubPanel"));
		}
		Assert.Equal(5000, Save.account.coin);
		Assert.Equal("coinBtn", Chosen());
	}

	[Fact]
	public void OwnedHeroStepsUpOpensItsSkillAndTheTeamGainsPower()
	{
		BootToMainMenu();
		// Every B hero but hero 1 is got five times, so hero 1 is the only B hero a coin recruit
		// can still give.
		foreach (HeroInfo info in Game.localdata.GetHeroInfoByQuality(Quality.B)) {
			if (info.id != 1) {
				Save.GetHeroByID(info.id, 5);
			}
		}
		// Power is read before the recruit so that the "+" on PowerChangePanel can be checked
		// against the difference.
		int oldpower = Game.GetFightPower();
		Save.AddCoin(20000);
		Assert.True(Click("MainMenu/PubBtn"));
		Assert.True(Click("PubPanel/coinBtn"));   // hero 1, on the team, is the only B hero under five stars
		// An owned hero comes back as a step up, from 1 to 2, instead of as a new hero.
		Assert.Equal(2, Save.GetHeroSave(1).step);

		Ok("NewHeroPanel");
		Assert.Equal("Hero 1", Text("StageHeroPanel/title"));
		Assert.Equal((1, 2), (Page("StageHeroPanel/stepBefore", "c1"), Page("StageHeroPanel/stepAfter", "c1")));
		// The third argument of GetHeroAttribute follows the step before and after, and the Life
		// label carries a prefix before its number.
		Assert.Equal("生命：" + Game.GetHeroAttribute(1, 1, 1).maxhp, Text("StageHeroPanel/Life"));
		Assert.Equal(Game.GetHeroAttribute(1, 1, 2).maxhp.ToString(), Text("StageHeroPanel/LifeNow"));
		Assert.Equal("+" + (Game.GetFightPower() - oldpower), Text("PowerChangePanel/title"));
		Assert.Equal(0, Page("PowerChangePanel", "c1"));

		Ok("StageHeroPanel");
		Assert.False(Shown("PowerChangePanel"));   // it went by itself
		// After the step panel, UnlockSkillPanel names skill info 2.
		Assert.Equal(Game.localdata.GetSkillInfo(2).note, Text("UnlockSkillPanel/skill"));
		Ok("UnlockSkillPanel");
		Assert.False(Shown("ShowAllRewardManager"));
		Assert.False(Shown("UnlockSkillPanel"));

		// Three more gets take hero 1 from step 2 to five stars, so the next coin click only shows
		// a notice and costs nothing: 20000 - 10000 stays at 10000.
		Save.GetHeroByID(1, 3);   // every B hero at five stars
		Assert.True(Click("PubPanel/coinBtn"));
		Assert.Equal("已集齐所有B级战娘", Text("NoticePanel/text"));
		Assert.Equal(10000, Save.account.coin);
		Assert.False(Shown("CallHeroPanel"));
	}

	[Fact]
	public void DiamondRecruitGivesAnAOrSHero()
	{
		// One diamond recruit costs 150, so 200 diamonds leave 50.
		OpenPub(0, 200);
		Assert.True(Click("PubPanel/diamondBtn"));
		Assert.Equal(50, Save.account.diamond);
		// Any hero other than hero 1 must be the recruit, as the start save holds only hero 1.
		HeroSave got = Save.herolist.Find(h => h.id != 1);
		Assert.NotEqual(Quality.B, got.GetInfo().quality);
		FrameRunner.Run(4);
		Assert.Equal(got.GetInfo().name, Text("NewHeroPanel/name"));
		// NewHeroPanel's c1 page equals the quality's enum value.
		Assert.Equal((int)got.GetInfo().quality, Page("NewHeroPanel", "c1"));
	}

	[Fact]
	public void CoinEquipmentOnlyAfterTheEquipmentGuideThenShownWhenTheBoxOpens()
	{
		OpenPub(60000, 0);
		// Guide entry 2 is still unset here, the pub's c1 page is 1, and the equip coin button
		// refuses the click without touching coins or equipment.
		Assert.Equal(1, Page("PubPanel", "c1"));
		Assert.False(Click("PubPanel/equipCoinBtn"));
		Assert.Equal(60000, Save.account.coin);
		Assert.Empty(Save.equiplist);

		// Escape leaves the pub so that opening it again reads the guide entry just set, now
		// giving page 2.
		Key(KeyCode.Escape);
		Save.account.guide[2] = 1;
		Assert.True(Click("MainMenu/PubBtn"));
		Assert.Equal(2, Page("PubPanel", "c1"));
		Assert.True(Click("PubPanel/equipCoinBtn"));
		// A coin equipment box costs 50000: 60000 - 50000 = 10000.
		Assert.Equal(10000, Save.account.coin);
		EquipSave got = Assert.Single(Save.equiplist);
		Assert.NotEqual(Quality.B, got.GetInfo().quality);
		// Right after the click only the shut box shows; OneItemPanel comes after the frames that
		// Ok runs.
		Assert.True(Shown("ShowAllRewardManager/icon"));   // the box, still shut
		Assert.False(Shown("OneItemPanel"));
		Ok("OneItemPanel");
		Assert.False(Shown("OneItemPanel"));
		Assert.False(Shown("ShowAllRewardManager"));
	}

	[Fact]
	public void TenDrawPutsItsTenRewardsInTheSaveAndComposesFullPieces()
	{
		BootToMainMenu();
		Save.account.guide[2] = 1;
		foreach (EquipInfo info in Game.localdata.equiplist) {
			// Every equipment starts one piece short, so any piece drawn composes it.
			Save.AddEquipPiece(info.id, info.needpiece - 1);   // one more piece composes
		}
		Save.AddDiamond(100);
		Assert.True(Click("MainMenu/PubBtn"));
		Assert.True(Click("PubPanel/equipDiamondBtn"));
		// The ten-draw takes all 100 diamonds.
		Assert.Equal(0, Save.account.diamond);

		// The ten rewards on screen; each equipment's worth in pieces, got and kept, must agree.
		Dictionary<int, int> worth = new Dictionary<int, int>();
		// For each equipment id, worth starts at the needpiece - 1 pieces already held. A whole
		// item adds needpiece, and a piece reward adds the number after the count label's first
		// character; with needpiece 10 and a count of 3 the worth is 9 + 3 = 12.
		int whole = 0;
		for (int i = 1; i <= 10; i++) {
			string name = Text("TenEquipPanel/item" + i);
			// A reward name is either the equipment's own name, for a whole item, or that name
			// with the piece suffix.
			EquipInfo info = Game.localdata.equiplist.Find(e => name == e.name || name == e.name + "碎片");
			string count = Text("TenEquipPanel/item" + i + "/count");
			whole += name == info.name ? 1 : 0;
			worth[info.id] = (worth.ContainsKey(info.id) ? worth[info.id] : info.needpiece - 1)
				+ (name == info.name ? info.needpiece : int.Parse(count.Substring(1)));
		}
		// Exactly two of the ten rewards are whole equipment.
		Assert.Equal(2, whole);
		foreach (KeyValuePair<int, int> w in worth) {
			EquipInfo info = Game.localdata.GetEquipInfo(w.Key);
			EquipSave equip = Save.GetEquipSave(w.Key);
			// The save must hold the same worth as steps times needpiece plus loose pieces: 12
			// with needpiece 10 is one step and 2 pieces. An equipment with no save counts zero
			// steps.
			Assert.Equal(w.Value, (equip == null ? 0 : equip.step) * info.needpiece + Save.GetEquipPieceSave(w.Key).count);
		}

		// The steps, one by one: the whole equipment, then each composed one (PieceFullAniPanel, then PieceFullPanel).
		List<string> seen = new List<string>();
		// Each pass runs a frame, records which reward panel is on top, and presses Return; it
		// stops once the close button shows, or after 40 passes.
		for (int i = 0; i < 40 && !Shown("TenEquipPanel/CloseBtn"); i++) {
			FrameRunner.Run(1);
			seen.Add(Shown("OneItemPanel") ? "OneItemPanel" : Shown("PieceFullPanel") ? "PieceFullPanel" : "");
			Key(KeyCode.Return);
		}
		// Each whole item gets its own OneItemPanel, and at least one composition reaches
		// PieceFullPanel.
		Assert.Equal(2, seen.FindAll(p => p == "OneItemPanel").Count);
		Assert.Contains("PieceFullPanel", seen);
		Assert.NotNull(FairyGUI.UIPackage.GetByName("rewardget"));   // still in use by the ten rewards' panel
		Assert.True(Click("TenEquipPanel/CloseBtn"));
		Assert.False(Shown("TenEquipPanel"));
		Assert.False(Shown("ShowAllRewardManager"));
	}

	[Fact]
	public void ShortOfMoneyTheNoticeOffersTheShopAndNoKeepsTheSave()
	{
		// Both amounts are below the prices, 10000 coins and 150 diamonds.
		OpenPub(5000, 100);
		foreach (string btn in new[] { "coinBtn", "diamondBtn" }) {
			Assert.True(Click("PubPanel/" + btn));
			Assert.StartsWith(btn == "coinBtn" ? "金币不足" : "钻石不足", Text("NoticePanel/text"));
			// Cancel closes the notice without leaving for the shop, and the save stays as it was.
			Assert.True(Click("NoticePanel/CancelBtn"));
			Assert.False(Shown("NoticePanel"));
		}
		Assert.Equal((5000, 100), (Save.account.coin, Save.account.diamond));
		// Only the start hero is still there.
		Assert.Single(Save.herolist);
		Assert.False(Shown("CallHeroPanel"));
	}

	[Fact]
	public void RedPointsShowWhileTheCoinsPayForEquipment()
	{
		BootToMainMenu();
		Save.account.guide[2] = 1;
		// 55000 coins cover a 50000 equipment box, so the red points show. One 10000 recruit
		// leaves 45000, and every red point goes, the main menu's too.
		Save.AddCoin(55000);
		Assert.True(Click("MainMenu/PubBtn"));
		Assert.Equal(1, Page("MainMenu/PubBtn", "redpoint"));
		Assert.Equal(1, Page("PubPanel/coinBtn", "redpoint"));
		Assert.True(Click("PubPanel/coinBtn"));
		// Four frames let the recruit's panels pass before the red points are read again.
		FrameRunner.Run(4);
		Assert.Equal(0, Page("MainMenu/PubBtn", "redpoint"));
		Assert.Equal((0, 0), (Page("PubPanel/coinBtn", "redpoint"), Page("PubPanel/equipCoinBtn", "redpoint")));
	}
}
