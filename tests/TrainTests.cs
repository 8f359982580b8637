/*
 * Tests training: places are unlocked, a hero trains over real time, and training can be completed
 * quickly or through StrongPanel for diamonds. The local Page gives the selected page's name, from
 * the red point controller for main menu paths and from c1 otherwise. StartTraining leaves hero 1
 * training in the first place with its detail panel open. The tests move time by rewriting the
 * training's start string, and use Reload to see what was written to disk.
 */
using System;
using FairyGUI;
using UnityEngine;
using Xunit;

// Training from the main menu: places, a training over real time, quick completion, strengthening, refusals.
public class TrainTests : Play
{
	/// <summary>
	/// This gives a page name, where Play's Page gives an index.
	/// </summary>
	static string Page(string path) => UITree.Find(path).asCom.GetController(path.StartsWith("MainMenu") ? "redpoint" : "c1").selectedPage;

	// Opens the training ground, unlocks the free first place and starts training hero 1 there.
	void StartTraining()
	{
		BootToMainMenu();
		Click("MainMenu/TrainBtn");
		// The first place unlocks on a click without cost, and a second click opens the hero list.
		Assert.Equal("lock", Page("TrainPanel/pos1"));
		Click("TrainPanel/pos1");
		Assert.Equal("free", Page("TrainPanel/pos1"));
		Click("TrainPanel/pos1");
		Click("ChooseHeroPanel/herolist/#0");
		Assert.Equal("是否开始训练Hero 1？", Text("NoticePanel/text"));
		Click("NoticePanel/OkBtn");
		Assert.True(Shown("TrainDetailPanel"));
		Assert.Equal("train", Page("TrainPanel/pos1"));
	}

	[Fact]
	public void ATrainingEndsByTimeAndIsTaken()
	{
		BootToMainMenu();
		// At level 9 the training targets level 10, which opens the third skill later on.
		Save.UpToLvHeroSave(1, 9);
		StartTraining();
		TrainSave train = Save.GetTrainSave(1);
		Assert.Equal((1, 10), (train.heroid, train.targetlv));
		Assert.Equal("Lv9→Lv10", Text("TrainDetailPanel/lv"));
		// A few seconds have gone by, so the time left already reads below nine minutes.
		Assert.StartsWith("00:08:5", Text("TrainDetailPanel/time"));   // 9 minutes from the tables
		Click("TrainDetailPanel/CloseBtn");
		FrameRunner.Run(3.1f);
		Assert.Equal("train", Page("TrainPanel/pos1"));
		Assert.Equal("0", Page("MainMenu/TrainBtn"));

		// nine minutes later the place shows the end, and so does the main menu's train button
		train.traintime = DateTime.Now.AddMinutes(-9).ToString();
		// The start time was moved nine minutes back as a string, so these frames find the
		// training due.
		FrameRunner.Run(3.1f);
		Assert.Equal("over", Page("TrainPanel/pos1"));
		Assert.Equal("1", Page("MainMenu/TrainBtn"));

		// Taking the hero raises its level, frees the place and clears the red point, and the
		// reload shows all of this was saved at once.
		Click("TrainPanel/pos1");
		Assert.Equal(("9级", "10级"), (Text("TrainHeroPanel/oldNum"), Text("TrainHeroPanel/newNum")));
		Assert.Equal("free", Page("TrainPanel/pos1"));
		Assert.Equal("0", Page("MainMenu/TrainBtn"));
		SaveData saved = Reload();
		Assert.Equal(10, saved.GetHeroSave(1).lv);
		Assert.Equal(0, saved.GetTrainSave(1).heroid);

		// level 10 opens the hero's third skill, shown when the panel closes
		FrameRunner.Run(2);
		Click("TrainHeroPanel/SureBtn");
		Assert.True(Shown("UnlockSkillPanel"));
		Click("UnlockSkillPanel/SureBtn");
		Click("TrainPanel/CloseBtn");
		Assert.Equal("Lv10", MainMenu.GetInstance().herolist.Find(h => h.heroid == 1).gcom.GetChild("lv").text);
	}

	[Fact]
	public void QuickCompletionCostsTheTrainingsDiamondsOrNothingForTheGuide()
	{
		StartTraining();
		// This training costs 2 diamonds to complete quickly, so 5 diamonds leave 3.
		Assert.Equal("2钻石快速完成", Text("TrainDetailPanel/QuickBtn"));
		Click("TrainDetailPanel/QuickBtn");
		Assert.True(Shown("NoticePanel"));   // no diamonds: the shop is offered
		Assert.Equal(1, Save.GetHeroSave(1).lv);
		Assert.True(Save.IsOnTrain(1));
		Click("NoticePanel/CancelBtn");

		Save.AddDiamond(5);
		Click("TrainDetailPanel/QuickBtn");
		Assert.Equal(3, Save.account.diamond);
		Assert.Equal(2, Reload().GetHeroSave(1).lv);
		Assert.False(Save.IsOnTrain(1));
		Assert.True(Shown("TrainHeroPanel"));

		FrameRunner.Run(2);
		Click("TrainHeroPanel/SureBtn");
		Click("TrainPanel/pos1");
		Click("ChooseHeroPanel/herolist/#0");
		Click("NoticePanel/OkBtn");
		// Passing true completes the training without cost: the diamonds stay at 3 while the level
		// goes to 3.
		TrainDetailPanel.GetInstance().QuickBtnAction(true);
		Assert.Equal(3, Save.account.diamond);
		Assert.Equal(3, Save.GetHeroSave(1).lv);
	}

	[Fact]
	public void StrongPanelRaisesTheHeroToTheTargetForMoreDiamonds()
	{
		BootToMainMenu();
		Save.UpToLvHeroSave(1, 10);
		StartTraining();
		Click("TrainDetailPanel/StrongBtn");
		Assert.False(Shown("TrainDetailPanel"));
		Assert.Equal(("10级", "11级"), (Text("StrongPanel/oldNum"), Text("StrongPanel/newNum")));
		Assert.Equal("24", Text("StrongPanel/price"));   // 20 for the training, and a fifth more

		Click("StrongPanel/button");
		Assert.True(Shown("NoticePanel"));
		Assert.Equal(10, Save.GetHeroSave(1).lv);
		Click("NoticePanel/CancelBtn");

		Save.AddDiamond(30);
		Click("StrongPanel/button");
		// 30 - 24 = 6 diamonds left after the level goes from 10 to 11.
		Assert.Equal(6, Save.account.diamond);
		Assert.Equal(11, Reload().GetHeroSave(1).lv);
		Assert.False(Shown("StrongPanel"));
		Assert.Equal("11级", Text("TrainHeroPanel/newNum"));
		Assert.False(Save.IsOnTrain(1));   // the place is free again
		Assert.Equal("free", Page("TrainPanel/pos1"));

		// closed without paying: the training goes on
		FrameRunner.Run(2);
		Click("TrainHeroPanel/SureBtn");
		Click("TrainPanel/pos1");
		Click("ChooseHeroPanel/herolist/#0");
		Click("NoticePanel/OkBtn");
		Click("TrainDetailPanel/StrongBtn");
		Click("StrongPanel/CloseBtn");
		Assert.True(Save.IsOnTrain(1));
		Assert.Equal(11, Save.GetHeroSave(1).lv);
	}

	[Fact]
	public void HeroesAtTheTopLevelOrInTrainingAreRefusedAndPlacesCostDiamonds()
	{
		StartTraining();
		Click("TrainDetailPanel/CloseBtn");
		Click("TrainPanel/pos2");
		// The second place costs 100 diamonds; OK without them leaves it locked, and a further
		// notice is cancelled.
		Assert.Equal("是否花费100钻石解锁2号训练场？", Text("NoticePanel/text"));
		Click("NoticePanel/OkBtn");
		Assert.Equal("lock", Page("TrainPanel/pos2"));
		Click("NoticePanel/CancelBtn");

		// only hero 1, and it is training
		Click("TrainPanel/pos2");
		// Diamonds added while the notice is open are enough once OK is pressed, which leaves 0.
		Save.AddDiamond(100);
		Click("NoticePanel/OkBtn");
		Assert.Equal(0, Save.account.diamond);
		// Hero 1 is training, so no hero is left to offer, and the pub is suggested.
		Click("TrainPanel/pos2");
		Assert.Equal("没有其他战娘可以训练,是否前往召唤?", Text("NoticePanel/text"));
		Click("NoticePanel/CancelBtn");

		Save.GetHeroByID(2);
		// Hero 2 at the top level is listed but refused when chosen, and the place stays free.
		Save.UpToLvHeroSave(2, Game.HeroMaxLevel);
		Click("TrainPanel/pos2");
		Assert.Equal("Hero 2", Text("ChooseHeroPanel/herolist/#0"));
		Assert.False(Shown("ChooseHeroPanel/herolist/#1"));
		Click("ChooseHeroPanel/herolist/#0");
		Assert.Equal("战娘已经满级", Text("NoticePanel/text"));
		Assert.False(Save.IsOnTrain(2));
		Assert.Equal("free", Page("TrainPanel/pos2"));
	}
}
