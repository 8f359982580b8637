/*
 * Starts the real GameManager in a save folder named by PERSISTENT_DATA_PATH, whose Awake loads or
 * creates the save. Calling Start again acts as a new launch, so values set on one SaveData must
 * come back on the next one. This is how each test checks that a change was written at the time it
 * was made. The tests cover the start save, rank stars, power recovery against the clock, local
 * gift codes, and the JSON export and its restore.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The save as the game keeps it: each test plays in a fresh save folder.
public class SaveDataTests : Play
{
	/// <summary>
	/// The folder is set before any test starts the game; dir comes from Play.
	/// </summary>
	public SaveDataTests() { Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir); }

	// Starts the game as Unity would (GameManager on "Main Camera": its Awake loads the save) and gives its save.
	static SaveData Start()
	{
		// After a reset, each call gets a new GameManager that reads the save from disk.
		FrameRunner.Reset();
		new GameObject("Main Camera").AddComponent<GameManager>();
		return GameManager.GetInstance().savedata;
	}

	[Fact]
	public void FirstRunGivesTheStartSaveAndLaterRunsLoadIt()
	{
		SaveData save = Start();
		GameManager gm = GameManager.GetInstance();
		// The save is written to hylm/savedata.db under the folder on the first run.
		Assert.True(File.Exists(Path.Combine(dir, "hylm", "savedata.db")));
		Assert.Equal(new[] { 1 }, save.herolist.ConvertAll(h => h.id));
		// The team has nine places, and hero 1 stands in the second.
		Assert.Equal(new[] { 0, 1, 0, 0, 0, 0, 0, 0, 0 }, save.account.teamlist);
		Assert.Equal(10, save.account.freemopupcount);
		Assert.Equal(gm.MaxPower, save.account.power);
		// This is the account id value that ShopTests waits to see change after a purchase.
		Assert.Equal("0", save.account.saveaccount);
		Assert.Equal(DateTime.MinValue, save.account.autoSaveTime);

		save.AddCoin(120);
		save.SetNickName("Ann");
		save.GetHeroByID(2);
		save.UpdateLevelSave(1, 3);
		save.SetFreeMopUpCount(4);

		// Nothing is saved by hand here, so each call above must have written its own change.
		save = Start();
		Assert.Equal(120, save.account.coin);
		Assert.Equal("Ann", save.account.nickname);
		Assert.Equal(new[] { 1, 2 }, save.herolist.ConvertAll(h => h.id));
		Assert.Equal(3, save.GetLevelSave(1).star);
		Assert.Equal(4, save.account.freemopupcount);
		Assert.Equal(GameManager.GetInstance().MaxPower, save.account.power);
	}

	[Fact]
	public void RankStarsGoUpAndDownAcrossARank()
	{
		SaveData save = Start();
		// At rank 1 with no stars, losing a star changes nothing.
		save.MinusRankStar();
		Assert.Equal((1, 0), (save.account.rank, save.account.rankstar));
		// Three stars take rank 1 to rank 2 with none, and losing one there goes back to rank 1
		// with 2.
		for (int i = 0; i < 3; i++) save.AddRankStar();
		Assert.Equal((2, 0), (save.account.rank, save.account.rankstar));
		save.MinusRankStar();
		Assert.Equal((1, 2), (save.account.rank, save.account.rankstar));
		save.AddRankStar();
		// an arena battle left unfinished costs a star at the next start
		save.IsAIBattling(true);
		save = Start();
		Assert.Equal((1, 2), (save.account.rank, save.account.rankstar));
		Assert.Equal(0, save.account.isAIBattling);
	}

	[Fact]
	public void PowerIsUsedAndRecoveredUpToTheMaximum()
	{
		SaveData save = Start();
		int max = GameManager.GetInstance().MaxPower;
		// Going one second back keeps the InRange check true even when the clock does not move
		// between the calls.
		DateTime before = DateTime.Now.AddSeconds(-1);
		save.UsePower(10);
		save.UsePower(max);
		Assert.Equal(0, save.account.power);
		// using power from full starts the recovery clock
		Assert.InRange(save.account.powerRecoverBeginTime, before, DateTime.Now);
		// half an hour later, a point each five minutes
		save.account.powerRecoverBeginTime = save.account.powerRecoverBeginTime.AddMinutes(-30);
		// One step applies the recovery: 30 minutes at one point each five minutes gives 6.
		FrameRunner.Step();
		Assert.Equal(6, save.account.power);
		DateTime later = save.account.powerRecoverTime;
		// The recovery time moves forward by the six intervals used up, 30 minutes after the begin
		// time.
		Assert.Equal(save.account.powerRecoverBeginTime.AddMinutes(30), later);
		// Thirty more minutes would be six more points, but power stops at max.
		save.RecoverPower(max, later.AddMinutes(30));
		Assert.Equal(max, save.account.power);
		save = Start();
		Assert.Equal(max, save.account.power);
		// The times are compared through ToString, so only as exactly as the string form shows
		// them.
		Assert.Equal(later.AddMinutes(30).ToString(), save.account.powerRecoverTime.ToString());
		// with the clock put back over an hour, buying power sets the recovery times back to now
		save.account.powerRecoverTime = DateTime.Now.AddHours(1).AddSeconds(30);
		save.BuyPower(1);
		Assert.True(save.account.powerRecoverTime <= DateTime.Now);
	}

	[Fact]
	public void AGiftCodeIsUsedOnce()
	{
		SaveData save = Start();
		// The resource holds 300 codes split on spaces. The first gives 1 and the last gives 4,
		// and each gives 0 once used, also after a new start.
		string[] codes = (Resources.Load("code2") as TextAsset).text.Split(' ');
		Assert.Equal(300, codes.Length);
		Assert.Equal(1, save.UseLocalCode(codes[0]));
		Assert.Equal(0, save.UseLocalCode(codes[0]));
		Assert.Equal(4, save.UseLocalCode(codes[299]));
		Assert.Equal(0, Start().UseLocalCode(codes[299]));
	}

	[Fact]
	public void RestoreSaveGivesBackTheSaveThatGetAllSaveDataGave()
	{
		SaveData save = Start();
		save.AddDiamond(30);
		save.GetHeroByID(3);
		save.SetHeroOn(3);
		// The first B arms equipment in the tables is added and then worn by hero 3 in equipment
		// place 1.
		int arms = GameManager.GetInstance().localdata.GetEquipInfoListByTypeAndQuality(EquipType.Arms, Quality.B)[0].id;
		save.AddEquipById(arms);
		save.WearEquipToHeroPos(3, 1, arms);
		save.AddEquipPiece(2, 4);
		save.UpdateLevelSave(1, 2);
		save.SetChapterBoxStat(1, 1);
		save.AddTrainSave(1);
		save.SetTrainHero(1, 3, 5, 2);
		save.UsePower(6);
		// The export is taken after every kind of save part has been changed, so the comparisons
		// below cover each of them.
		string json = save.GetAllSaveData();

		// A second folder gives a new start save, whose export must differ before the restore.
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(dir, "other"));
		save = Start();
		Assert.NotEqual(json, save.GetAllSaveData());
		save.RestoreSave(LitJson.JsonMapper.ToObject(json));
		Assert.Equal(json, save.GetAllSaveData());
		// The restore is also written to disk, as a new start reads back the same export.
		Assert.Equal(json, Start().GetAllSaveData());
	}
}
