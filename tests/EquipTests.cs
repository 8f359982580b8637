/*
 * Drives the equipment and hero panels through the UI, then reads Save, Game and a reloaded save,
 * so both the screen and the written data are checked. Save.WearEquipToHeroPos takes hero, place
 * and equipment: (2, 1, 2) puts equipment 2 on hero 2's first place. Each test boots its own fresh
 * save.
 */
using FairyGUI;
using UnityEngine;
using Xunit;

// The equipment screen, composing pieces, and wearing equipment from the hero panel, played from the main menu.
public class EquipTests : Play
{
	[Fact]
	public void EquipmentScreenPagesByTypeAndDetails()
	{
		BootToMainMenu(true);
		Save.GetAllEquip();
		Save.WearEquipToHeroPos(1, 1, 1);
		Assert.True(Click("MainMenu/EquipBtn"));
		// After GetAllEquip, the first page lists each equipment of the tables as one child.
		Assert.Equal(Game.localdata.equiplist.Count, UITree.Find("EquipPanel/itemlist").asCom.numChildren);

		Assert.True(Click("EquipPanel/page3"));
		// Page 3 lists only ornaments, with equipment 13 first.
		Assert.Equal(3, Page("EquipPanel", "c1"));
		GComponent list = UITree.Find("EquipPanel/itemlist").asCom;
		Assert.Equal(Save.GetEquipSaveListByType(EquipType.Ornaments).Count, list.numChildren);
		Assert.Equal(Game.localdata.GetEquipInfo(13).name, list.GetChildAt(0).asCom.GetChild("title").text);

		Assert.True(Click("EquipPanel/page1"));
		// Equipment 1, worn by hero 1 above, names its wearer; the next entry is unworn.
		Assert.True(Click("EquipPanel/itemlist/#0"));
		Assert.Equal("Arms B-1", Text("EquipDetailPanel"));
		Assert.Equal("攻击+10", Text("EquipDetailPanel/des"));
		Assert.Equal("Hero 1正在装备", Text("EquipDetailPanel/whoEquip"));
		// Escape closes the details panel, removing it from the tree.
		Key(KeyCode.Escape);
		Assert.Null(UITree.Find("EquipDetailPanel"));
		Assert.True(Click("EquipPanel/itemlist/#1"));
		Assert.Equal("未装备", Text("EquipDetailPanel/whoEquip"));
	}

	[Fact]
	public void FullPiecesComposeThroughTheRewardScreensShortOnesAreRefused()
	{
		BootToMainMenu(true);
		Save.AddEquipPiece(1, 7);     // needs 5
		Save.AddEquipPiece(3, 4);     // needs 10
		Click("MainMenu/EquipBtn");
		for (int i = 0; i < 4; i++) Key(KeyCode.RightArrow);
		Key(KeyCode.Return);
		Key(KeyCode.DownArrow);                                              // to the nearest piece below the pieces' page
		Assert.Equal("EquipItem", Chosen());
		Assert.Equal("Arms A-1碎片", Text("EquipPanel/itemlist/#0/title"));   // the newest pieces first
		Assert.Equal("4/10", Text("EquipPanel/itemlist/#0/count"));

		// With 4 of 10 pieces the compose is refused; the count stays and no equipment appears.
		Assert.True(Click("EquipPanel/itemlist/#0"));
		Assert.Equal("碎片不足，无法合成", Text("NoticePanel/text"));
		Assert.Equal(4, Save.GetEquipPieceSave(3).count);
		Assert.Null(Save.GetEquipSave(3));
		Click("NoticePanel/OkBtn");

		// 7 pieces against 5 needed compose: equipment 1 at step 1, 7 − 5 = 2 left, shown as 2/5.
		Assert.True(Click("EquipPanel/itemlist/#1"));
		Assert.Equal((1, 2), (Save.GetEquipSave(1).step, Save.GetEquipPieceSave(1).count));
		Assert.Equal("2/5", Text("EquipPanel/itemlist/#1/count"));
		Assert.True(Shown("PieceFullAniPanel"));
		// The animation panel gives way to the result panel after two frames; closing it hands key
		// control back to the equipment screen, with no reward screen left.
		FrameRunner.Run(2);
		Assert.Equal("Arms B-1", Text("PieceFullPanel/title"));
		Click("PieceFullPanel/CloseBtn");
		Assert.False(Shown("ShowAllRewardManager"));
		Assert.Same(EquipPanel.GetInstance().gameObject, UIControlG.NowShowControlUITV.gameObject);
		// Reload reads the save file back, showing the composed step was written.
		Assert.Equal(1, Reload().GetEquipSave(1).step);
	}

	[Fact]
	public void WearingFromTheHeroPanelChangesAttributesAndFightPowerTakingOffRestoresThem()
	{
		BootToMainMenu();
		Click("MainMenu/HeroBtn");
		// With no equipment owned, an empty place offers to go summoning.
		Click("HeroPanel/detail/equip1");
		Assert.Equal("没有可以穿戴的装备,是否前往召唤?", Text("NoticePanel/text"));
		Click("NoticePanel/CancelBtn");

		Save.GetAllEquip();
		Save.GetHeroByID(2);
		Save.WearEquipToHeroPos(2, 1, 2);
		// Escape and reopen so the panel shows the changed save.
		Key(KeyCode.Escape);
		Click("MainMenu/HeroBtn");
		Assert.Equal("", UITree.Find("HeroPanel/detail/equip1").icon);        // hero 1, the first, wears nothing
		Assert.Equal("Hero 1", Text("HeroPanel/detail/name"));
		Key(KeyCode.RightArrow);
		Assert.Equal("Hero 2", Text("HeroPanel/detail/name"));
		Assert.Equal("ui://Lib/equip02", UITree.Find("HeroPanel/detail/equip1").icon);
		Key(KeyCode.Escape);
		HeroPanel.GetInstance().open(2);                                      // as the team opens it for its hero
		Assert.Equal("ui://Lib/equip02", UITree.Find("HeroPanel/detail/equip1").icon);
		Key(KeyCode.LeftArrow);
		Assert.Equal("", UITree.Find("HeroPanel/detail/equip1").icon);

		HeroSave hero = Save.GetHeroSave(1);
		Attribute before = Game.GetHeroAttribute(hero);
		int power = Game.GetFightPower();
		// Choosing equipment 2, worn by hero 2, moves it to hero 1's first place, empties hero
		// 2's, and adds 10 attack and 10 fight power.
		Click("HeroPanel/detail/equip1");
		Assert.Equal(Save.GetEquipSaveListByType(EquipType.Arms).Count, UITree.Find("ChangeEquipPanel/itemlist").asCom.numChildren);
		Assert.Equal("Hero 2", Text("ChangeEquipPanel/itemlist/#1/owner"));
		Click("ChangeEquipPanel/itemlist/#1");                                // taken from hero 2
		EquipSave equip = Save.GetEquipSave(2);
		Assert.Equal((1, 1), (equip.host, equip.hostpos));
		Assert.Null(Save.GetEquipSaveByHeroPos(2, 1));
		Assert.Equal(before.att + 10, Game.GetHeroAttribute(hero).att);
		Assert.Equal(power + 10, Game.GetFightPower());
		Assert.Null(UITree.Find("ChangeEquipPanel"));
		Assert.Equal("ui://Lib/equip02", UITree.Find("HeroPanel/detail/equip1").icon);
		Assert.Equal((power + 10).ToString(), Text("HeroPanel/account/fightpower"));
		Assert.Equal(Game.GetHeroAttribute(hero).fightpower.ToString(), Text("HeroPanel/detail/fightpower"));
		Assert.Equal(1, Reload().GetEquipSave(2).host);

		// Picking what the place already wears takes it off: host and place return to 0, and
		// attack and fight power return to their earlier values.
		Click("HeroPanel/detail/equip1");
		Click("ChangeEquipPanel/itemlist/#1");                                // the one worn there: taken off
		Assert.Equal((0, 0), (equip.host, equip.hostpos));
		Assert.Equal(before.att, Game.GetHeroAttribute(hero).att);
		Assert.Equal(power, Game.GetFightPower());
		Assert.Equal("", UITree.Find("HeroPanel/detail/equip1").icon);
		Assert.Equal(0, Reload().GetEquipSave(2).host);

	}

	[Fact]
	public void HeroButtonRedPointWhileATeamHeroHasAnEmptyPlaceAndAFreeEquipmentFits()
	{
		BootToMainMenu();
		// Redpoint 1 shows the dot: a free equipment fits hero 1's empty place.
		Assert.Equal(0, Page("MainMenu/HeroBtn", "redpoint"));
		Save.AddEquipById(1);
		MainMenu.GetInstance().RefreshRedPoint();
		Assert.Equal(1, Page("MainMenu/HeroBtn", "redpoint"));

		// With hero 1's place filled, the second equipment fits only a hero outside the team, so
		// the dot goes.
		Save.WearEquipToHeroPos(1, 1, 1);
		Save.AddEquipById(2);
		Save.GetHeroByID(2);                                                  // not in the team: no red point for it
		MainMenu.GetInstance().RefreshRedPoint();
		Assert.Equal(0, Page("MainMenu/HeroBtn", "redpoint"));
	}
}
