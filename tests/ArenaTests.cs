using FairyGUI;
using UnityEngine;
using Xunit;

// The arena: ranks and their notes, finding an opponent, the AI battle's result, the rank box.
public class ArenaTests : Play
{
	static SaveData Reload()
	{
		SaveData again = new SaveData();
		again.Init(false);
		return again;
	}

	// Main menu → arena → battle: ChooseEnemyPanel finds an AI team in 3 to 6 seconds, AIReadyPanel starts the AI battle.
	void FindOpponent()
	{
		BattleManager.GetInstance().battletype = BattleType.LEVEL;
		Assert.True(Click("MainMenu/ArenaBtn"));
		Assert.True(Click("ArenaPanel/BattleBtn"));
		Assert.True(Shown("ChooseEnemyPanel"));
		FrameRunner.Run(7);
		Assert.False(Shown("ChooseEnemyPanel"));
		Assert.False(Shown("AIReadyPanel"));
		Assert.Equal(BattleType.AI, BattleManager.GetInstance().battletype);
		Assert.Equal(Save.account.rank, AIReadyPanel.GetInstance().enemyinfo.rank);
	}

	[Fact]
	public void TheArenaShowsTheRankAndTheRankNotes()
	{
		BootToMainMenu();
		Save.AddRankStar();
		Assert.True(Click("MainMenu/ArenaBtn"));
		Assert.Equal("Rank 1", Text("ArenaPanel/rank/title"));
		Assert.Equal(1, UITree.Find("ArenaPanel/rank").asCom.GetController("star").selectedIndex);
		Assert.Equal("最高段位：Rank 1", Text("ArenaPanel/highest"));
		Assert.Equal("BattleBtn", Chosen());

		Assert.True(Click("ArenaPanel/NoteBtn"));
		Assert.Contains("Rank 2： 金币x2000 钻石x40\n", Text("RankNotePanel/note"));
		Key(KeyCode.Escape);
		Assert.False(Shown("RankNotePanel"));
		Assert.Equal("BattleBtn", Chosen());
	}

	[Fact]
	public void AWinAddsAStarAndANewRankGivesItsBoxOnce()
	{
		BootToMainMenu();
		Save.AddRankStar();
		Save.AddRankStar();
		FindOpponent();
		Assert.Equal(1, Save.account.isAIBattling);

		BattleManager.GetInstance().EndAIBattle(true);
		Assert.Equal((2, 0, 0), (Save.account.rank, Save.account.rankstar, Save.account.isAIBattling));
		Assert.Equal(BackMainType.AIWIN, MainMenu.GetInstance().backtype);

		MainMenu.GetInstance().Show(true);   // as the battle scene's unloading ends
		Assert.True(Shown("ArenaPanel"));
		Assert.True(Shown("RankBoxPanel"));
		Assert.Equal((2000, 40, 2), (Save.account.coin, Save.account.diamond, Save.account.highestRank));

		RankBoxPanel.GetInstance().Show(false);
		ArenaPanel.GetInstance().Show(false);
		Assert.True(Click("MainMenu/ArenaBtn"));
		Assert.False(Shown("RankBoxPanel"));
		SaveData again = Reload();
		Assert.Equal((2, 0, 2, 2000, 40), (again.account.rank, again.account.rankstar, again.account.highestRank, again.account.coin, again.account.diamond));
	}

	[Fact]
	public void LeavingALostAIBattleTakesAStar()
	{
		BootToMainMenu();
		Save.AddRankStar();
		FindOpponent();

		UIPackage.AddPackage("ui/battle");   // the battle's package, as its panels add it
		PausePanel.GetInstance().Show(true);
		Assert.True(Click("PausePanel/BackBtn"));
		Assert.True(Shown("AILosePanel"));
		Assert.Equal(1, Save.account.rankstar);

		Key(KeyCode.Return);
		Assert.False(Shown("AILosePanel"));
		Assert.Equal(BackMainType.AILOSE, MainMenu.GetInstance().backtype);
		SaveData again = Reload();
		Assert.Equal((1, 0, 0), (again.account.rank, again.account.rankstar, again.account.isAIBattling));
	}

	[Fact]
	public void AGameLeftDuringTheAIBattleCountsAsALossAtTheNextStart()
	{
		BootToMainMenu();
		Save.AddRankStar();
		Save.AddRankStar();
		Save.AddRankStar();
		Save.SetHighestRank();
		FindOpponent();
		Assert.Equal(1, Save.account.isAIBattling);

		Boot();
		Assert.Equal((1, 2, 0), (Save.account.rank, Save.account.rankstar, Save.account.isAIBattling));
	}
}
