using System.Linq;
using FairyGUI;
using UnityEngine;
using Xunit;

// The arena: ranks and their notes, finding an opponent, the AI battle and its result, the rank box.
public class ArenaTests : Play
{
	// Main menu → arena → battle: ChooseEnemyPanel finds an AI team of the player's rank (now and then one rank
	// below, from rank 2) in 3 to 6 seconds,
	// AIReadyPanel shows both teams and the battle begins against that team.
	void FindOpponent()
	{
		Assert.True(Click("MainMenu/ArenaBtn"));
		Assert.True(Click("ArenaPanel/BattleBtn"));
		Assert.True(Shown("ChooseEnemyPanel"));
		RunUntil(() => Shown("BattlePanel"), 100);
		Assert.False(Shown("MainMenu") || Shown("ArenaPanel"));
		AiInfo enemy = AIReadyPanel.GetInstance().enemyinfo;
		// Example: at rank 3 the opponent is rank 2 or 3; at rank 1 it is always rank 1.
		Assert.InRange(enemy.rank, Save.account.rank > 1 ? Save.account.rank - 1 : 1, Save.account.rank);
		Assert.Equal(1, Save.account.isAIBattling);
		Assert.Equal(BattleType.AI, BattleManager.GetInstance().battletype);
		// One monster for each filled enemy slot.
		Assert.Equal(enemy.teamlist.Count(h => h.id > 0), BattleManager.GetInstance().monsterlist.Count);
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

	// The arena's guide opens the rank notes, goes on over them once they are open, and ends on the battle button.
	[Fact]
	public void TheArenaGuideGoesOnOverTheRankNotes()
	{
		BootToMainMenu();
		// Main guide past 4, star guide done, arena guide not yet done: CheckGuide picks the arena
		// guide.
		Save.SetGuide(5, 0, 0, 2);
		MainMenu.GetInstance().Show(true);
		FrameRunner.Run(3);
		Key(KeyCode.Return);
		FrameRunner.Run(3);
		Key(KeyCode.Return);
		Assert.True(Shown("RankNotePanel"));
		FrameRunner.Run(3);
		Assert.True(Shown("GuideArena/2/ContinueBtn"));

		Key(KeyCode.Return);
		Assert.False(Shown("RankNotePanel") || Shown("GuideArena"));
		Assert.Equal("BattleBtn", Chosen());
		Assert.Equal(1, Save.account.guide[1]);
	}

	[Fact]
	public void AWinAddsAStarAndANewRankGivesItsBoxOnce()
	{
		BootToMainMenu();
		// Hero 1 at level 30, so the arena battle is won.
		Save.UpToLvHeroSave(1, 30);
		Save.AddRankStar();
		// Two stars, then the win's third star, moves up to rank 2 with none.
		Save.AddRankStar();
		FindOpponent();
		RunUntil(() => Shown("BattleWinPanel"), 100);
		// the win is in the save before its result screen is left
		Account saved = Reload().account;
		Assert.Equal((2, 0, 0), (saved.rank, saved.rankstar, saved.isAIBattling));
		Key(KeyCode.Return);
		RunUntil(() => Shown("RankBoxPanel"), 100);
		Assert.Equal(BackMainType.AIWIN, MainMenu.GetInstance().backtype);
		Assert.False(Shown("BattlePanel"));
		Assert.Equal("最高段位：Rank 2", Text("ArenaPanel/highest"));
		Assert.Equal((2, 0, 0, 2), (Save.account.rank, Save.account.rankstar, Save.account.isAIBattling, Save.account.highestRank));
		Assert.Equal((2000, 40), (Save.account.coin, Save.account.diamond));

		Key(KeyCode.Return);
		RunUntil(() => Shown("MopUpPanel"), 100);
		Assert.Equal(("金币", "钻石"), (Text("MopUpPanel/item1"), Text("MopUpPanel/item2")));

		// highestRank is now 2, so entering again does not open the box again.
		BootToMainMenu();
		Assert.True(Click("MainMenu/ArenaBtn"));
		Assert.False(Shown("RankBoxPanel"));
		Assert.Equal((2, 0, 2000, 40), (Save.account.rank, Save.account.rankstar, Save.account.coin, Save.account.diamond));
	}

	[Fact]
	public void ALossTakesAStarAndMayOfferTheSendPanel()
	{
		BootToMainMenu();
		Save.AddRankStar();
		FindOpponent();   // the new save's team: one hero at level 1
		RunUntil(() => Shown("AILosePanel"), 100);
		// A loss at rank 1 takes the only star; the rank stays at 1.
		Assert.Equal((0, 0), (Save.account.rankstar, Save.account.isAIBattling));

		Key(KeyCode.Return);
		RunUntil(() => Shown("SendPanel"), 100);
		Assert.False(Shown("BattlePanel"));
		Assert.True(Shown("ArenaPanel"));
		Assert.Equal(BackMainType.AILOSE, MainMenu.GetInstance().backtype);
		Assert.Equal((1, 0, 0), (Save.account.rank, Save.account.rankstar, Save.account.isAIBattling));
	}

	[Fact]
	public void AGameLeftDuringTheAIBattleCountsAsALossAtTheNextStart()
	{
		BootToMainMenu();
		Save.AddRankStar();
		Save.AddRankStar();
		Save.AddRankStar();
		// Rank 2 with no stars; highestRank is raised so entering the arena opens no box.
		Save.SetHighestRank();
		FindOpponent();
		Key(KeyCode.Escape);
		Assert.True(Shown("PausePanel"));
		Assert.False(Shown("PausePanel/AgainBtn"));   // offered in level battles only

		// Rebooting with isAIBattling still 1 counts the loss: back to rank 1 with 2 stars.
		Boot();
		Assert.Equal((1, 2, 0), (Save.account.rank, Save.account.rankstar, Save.account.isAIBattling));
	}
}
