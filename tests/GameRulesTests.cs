/*
 * Applies rewards through GameManager.ToGetReward on a manager created without booting the UI. The
 * returned steps are compared by action type, and Reload checks what reached the save file. The
 * constructor points the save folder at the test's temporary directory before creating the
 * manager, and Play.Dispose clears the setting and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// GameManager.ToGetReward applies rewards through SaveData and returns the steps that ShowAllRewardManager shows.
public class GameRulesTests : Play
{
    readonly GameManager game;
    SaveData save => game.savedata;

    public GameRulesTests()
    {
        // Must come before the GameManager is created, so its new save lands in this test's
        // folder.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
        FrameRunner.Reset();
        game = new GameObject("Main Camera").AddComponent<GameManager>();   // Awake: tables and a new save
    }

    List<RewardProcess> Get(RewardType type, int id, int count) =>
        game.ToGetReward(new List<Reward> { new Reward(type, id, count) }, true);

    static string Steps(List<RewardProcess> steps) => string.Join(" ", steps.Select(p => p.actiontype));

    [Fact]
    public void NewHeroThenDuplicateRaisesItsStepAndOpensASkill()
    {
        // The first copy is new at step 1; a second raises the step to 2 and opens the hero's
        // second listed skill, whose unlock step is 2.
        var steps = Get(RewardType.Hero, 2, 1);
        Assert.Equal("GetNew", Steps(steps));
        Assert.Equal(1, save.GetHeroSave(2).step);

        steps = Get(RewardType.Hero, 2, 1);
        Assert.Equal("Get HeroUpStep NewHeroSkill", Steps(steps));
        Assert.Equal((1, 1), (steps[1].herosave.step, steps[1].UpCount));   // shown from the old step
        int skill = steps[2].heroskillid;
        Assert.Equal(game.localdata.GetHeroInfo(2).skilllist[1], skill);
        Assert.Equal(2, game.localdata.GetSkillInfo(skill).unlockstep);
        Assert.Equal(2, Reload().GetHeroSave(2).step);
    }

    [Fact]
    public void PiecesComposeIntoEquipmentAndEquipmentStepsUp()
    {
        EquipInfo info = game.localdata.GetEquipInfo(1);
        // One piece short of needpiece is only added, with no equipment made.
        Assert.Equal("Get", Steps(Get(RewardType.EquipPiece, 1, info.needpiece - 1)));
        Assert.Null(save.GetEquipSave(1));

        // The last piece composes equipment at step 1 and spends the pieces to 0.
        Assert.Equal("Get EquipPieceCompose", Steps(Get(RewardType.EquipPiece, 1, 1)));
        Assert.Equal((1, 0), (save.GetEquipSave(1).step, save.GetEquipPieceSave(1).count));

        // A full set more, with the equipment owned, composes and turns into a step up from 1 to
        // 2; step objects carry the step before the raise.
        var steps = Get(RewardType.EquipPiece, 1, info.needpiece);
        Assert.Equal("Get EquipPieceCompose EquipUpStep", Steps(steps));
        Assert.Equal((1, 1), (steps[2].equipsave.step, steps[2].UpCount));

        // A whole equipment already owned also steps up, from 2 to 3.
        steps = Get(RewardType.Equip, 1, 1);
        Assert.Equal("Get EquipUpStep", Steps(steps));
        Assert.Equal(2, steps[1].equipsave.step);
        Assert.Equal(3, Reload().GetEquipSave(1).step);
        Assert.Equal("GetNew", Steps(Get(RewardType.Equip, 2, 1)));

        // A piece of a kind and quality becomes a piece of one such equipment.
        Reward piece = Get(RewardType.ArmorEquipPiece, (int)Quality.S, 1)[0].rewarddata;
        Assert.Equal(RewardType.EquipPiece, piece.type);
        Assert.Equal((EquipType.Armor, Quality.S), (game.localdata.GetEquipInfo(piece.id).equiptype, game.localdata.GetEquipInfo(piece.id).quality));
        Assert.Equal(1, save.GetEquipPieceSave(piece.id).count);
    }

    [Fact]
    public void CoinsDiamondsAndPowerAreAddedAndMoneySpent()
    {
        Account a = save.account;
        var (coin, diamond, power) = (a.coin, a.diamond, a.power);
        var steps = game.ToGetReward(new List<Reward> { new Reward(RewardType.Coin, 0, 100), new Reward(RewardType.Diamond, 0, 50), new Reward(RewardType.Power, 0, 30) }, true);
        Assert.Equal("Get Get Get", Steps(steps));
        Assert.Equal((coin + 100, diamond + 50, power + 30), (a.coin, a.diamond, a.power));

        // Type 1 spends coins: 60 of the 100 added leaves coin + 40 in the reloaded save; asking
        // for one diamond too many under type 2 is false and spends nothing.
        Assert.True(game.IsMoneyEnough(1, 60, false));
        Assert.False(game.IsMoneyEnough(2, a.diamond + 1, false));
        Account saved = Reload().account;
        Assert.Equal((coin + 40, diamond + 50, power + 30), (saved.coin, saved.diamond, saved.power));
    }
}
