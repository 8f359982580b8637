/*
 * Tests the parts of the game that talk to a game server: the shop, order rechecks, gift codes,
 * the name, announcements, the cloud save and the test panel. WebRequest.DefaultWebProxy is
 * pointed at a GameServer on a loopback port, and GSDK answers are steered by AnswerNextPaid and
 * the GSDK_CHECK_ORDER variable. Until steps frames and sleeps so that answers from the server get
 * handled, and it fails the test after 500 tries. Each test boots past the announcements shown at
 * start, then acts through clicks, keys and typed text. Dispose clears the variable and stops the
 * server before Play's own cleanup.
 */
using System;
using System.Net;
using System.Threading;
using GSDKUnityLib;
using UnityEngine;
using Xunit;

// The shop, gift codes, the name, announcements, the cloud save and the test panel, with the game server
// stand-in on a free loopback port; the game reaches it through the proxy setting.
public class ShopTests : Play
{
	/// <summary>
	/// Port 0 lets the system choose a free port, which is read back through Port.
	/// </summary>
	readonly GameServer server = new GameServer(0);

	public ShopTests()
	{
		// The game's web requests go through this proxy, and so reach the server.
		WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + server.Port);
	}

	public override void Dispose()
	{
		// The variable belongs to the whole process, so it is cleared to keep later tests from
		// rechecking orders.
		Environment.SetEnvironmentVariable("GSDK_CHECK_ORDER", null);
		server.Stop();
		base.Dispose();
	}

	// Runs frames until the game has handled the server's answer.
	static void Until(Func<bool> done)
	{
		// At most 500 tries of one frame and about 10 ms each, roughly five seconds; the last
		// assert fails the test if done never held.
		for (int i = 0; i < 500 && !done(); i++) {
			FrameRunner.Step();
			Thread.Sleep(10);
		}
		Assert.True(done());
	}

	// Starts the game and closes the announcements that the server sends at start.
	void BootPastAnnouncements()
	{
		Boot();
		PassGuides();
		// The announcements come from the server, so their panel only shows after some frames.
		Until(() => Shown("AnnoucePanel"));
		Key(KeyCode.Escape);
	}

	void ToMainMenu()
	{
		BootPastAnnouncements();
		// Return leaves the start screen, and six frames bring up the main menu.
		Key(KeyCode.Return);
		FrameRunner.Run(6);
	}

	static void CloseRewards()
	{
		// Five frames let the reward panel finish before Return closes it, and three more let it
		// go.
		Assert.True(Shown("ShowAllRewardManager"));
		FrameRunner.Run(5);
		Key(KeyCode.Return);
		FrameRunner.Run(3);
	}

	/// <summary>
	/// The pay total is kept as a save action string and parsed as a number.
	/// </summary>
	static int Pay => int.Parse(Save.GetAction("pay"));

	void Buy(string button)
	{
		Assert.True(Click("ShopPanel/" + button));
		Assert.Contains("购买", Text("NoticePanel/text"));
		Assert.True(Click("NoticePanel/OkBtn"));
		// The purchase has been answered once the account has an id other than "0".
		Until(() => Save.account.AccountID != "0");
	}

	[Fact]
	public void UnpaidPurchaseGivesNothingAndATestMadePaymentGivesTheProduct()
	{
		ToMainMenu();
		Assert.True(Click("MainMenu/ShopBtn"));
		// No recheck button shows while no order waits.
		Assert.Equal("50", Text("ShopPanel/button1/item"));
		Assert.Equal("20万", Text("ShopPanel/button6/item"));
		Assert.False(Shown("ShopPanel/budan"));
		Buy("button1");
		// Without AnswerNextPaid the purchase gives nothing, adds no pay and records no order.
		Assert.Equal(0, Save.account.diamond);
		Assert.Equal(0, Pay);
		Assert.Empty(Save.paystrList);

		// Only the next answer counts as paid: button 1 then gives 50 diamonds and 500 pay.
		GSDK.AnswerNextPaid();
		Buy("button1");
		Assert.Equal(50, Save.account.diamond);
		Assert.Equal(500, Pay);
		// A paid purchase sets the main menu's save red point, and closing the shop then brings up
		// the cloud save notice.
		Assert.True(MainMenu.GetInstance().saveRedPoint);
		CloseRewards();
		Assert.True(Click("ShopPanel/CloseBtn"));
		Assert.Equal("云存档功能已开启！", Text("NoticePanel/text"));
	}

	[Fact]
	public void OrderRecheckIsRefusedAndOnlyAPaidOrderGivesItsProduct()
	{
		// With the variable set, the order from button 4 is kept in the save for a recheck.
		Environment.SetEnvironmentVariable("GSDK_CHECK_ORDER", "1");
		ToMainMenu();
		Click("MainMenu/ShopBtn");
		Buy("button4");
		paystrInfo order = Assert.Single(Save.paystrList);
		Assert.Equal("004", order.propid);

		// the recorded order is read back from the save at the next start, and re-checked there
		ToMainMenu();
		Click("MainMenu/ShopBtn");
		Assert.Equal(order.orderid, Assert.Single(Save.paystrList).orderid);
		// An unpaid recheck raises the order's count to 1 and gives nothing.
		Assert.True(Click("ShopPanel/budan"));
		Assert.Equal(1, Save.paystrList[0].count);
		Assert.Equal(0, Save.account.coin);

		// A paid recheck removes the order and gives product 004's 50000 coins.
		GSDK.AnswerNextPaid();
		Click("ShopPanel/budan");
		Assert.Empty(Save.paystrList);
		Assert.Equal(50000, Save.account.coin);
	}

	[Fact]
	public void GiftCodeGivesItsRewardOnceAndEmptyOrUsedCodesAreRefused()
	{
		ToMainMenu();
		Assert.True(Click("MainMenu/GiftcodeBtn"));
		// An empty code is refused with a notice before anything is sent.
		Click("GiftPanel/OkBtn");
		Assert.Equal("请输入礼包码", Text("NoticePanel/text"));
		Click("NoticePanel/OkBtn");

		TypeIn("GiftPanel/code", "REDEEM_CODE_PLACEHOLDER");
		Click("GiftPanel/OkBtn");
		// The code gives 100 diamonds; sent again, it is refused and the diamonds stay at 100.
		Assert.Equal(100, Save.account.diamond);
		CloseRewards();

		TypeIn("GiftPanel/code", "REDEEM_CODE_PLACEHOLDER");
		Click("GiftPanel/OkBtn");
		Assert.Equal("礼包码无效或已使用！", Text("NoticePanel/text"));
		Assert.Equal(100, Save.account.diamond);
	}

	[Fact]
	public void NameIsSetAndAnEmptyOneRefused()
	{
		ToMainMenu();
		// Show(true) opens the name panel straight away.
		NamePanel.GetInstance().Show(true);
		// A name of only spaces counts as empty.
		TypeIn("NamePanel/name", "  ");
		Click("NamePanel/OkBtn");
		Assert.Equal("名字不能为空！", Text("NoticePanel/text"));
		Click("NoticePanel/OkBtn");

		TypeIn("NamePanel/name", "Ayla");
		Click("NamePanel/OkBtn");
		Assert.False(Shown("NamePanel"));
		Assert.Equal("Ayla", Text("MainMenu/account/nickname"));
		// The name survives a new boot, so it was saved.
		ToMainMenu();
		Assert.Equal("Ayla", Save.account.nickname);
	}

	[Fact]
	public void StarredAnnouncementsShowAtStartAndAllOnTheTicker()
	{
		Boot();
		PassGuides();
		Until(() => Shown("AnnoucePanel"));
		// Only some of the announcements show in the panel at start: "Welcome" is there, "Events"
		// is not.
		Assert.Contains("Welcome", Text("AnnoucePanel/content"));
		Assert.DoesNotContain("Events", Text("AnnoucePanel/content"));
		Key(KeyCode.Return);
		Assert.False(Shown("AnnoucePanel"));
		Key(KeyCode.Return);
		FrameRunner.Run(12);
		// The ticker holds both announcements, and the title it shows is one of them.
		Assert.Equal(2, Game.AnnounceList.Count);
		Assert.Contains(Text("MainMenu/announce/n4/title"), Game.AnnounceList);
	}

	[Fact]
	public void AnnouncementsComingAfterTheStartScreenLeaveTheRemoteToTheMainMenu()
	{
		BootPastAnnouncements();
		Key(KeyCode.Return);
		StartPanel.GetInstance().GetAnnouceList();   // the server's answer comes in while the game loads
		// Once more than two announcements have arrived, the panel must stay shut and the remote
		// must stay on the battle button.
		Until(() => Game.AnnounceList.Count > 2);
		FrameRunner.Run(6);
		Assert.False(Shown("AnnoucePanel"));
		Assert.Equal("BattleBtn", Chosen());
	}

	[Fact]
	public void CloudSaveIsSentToTheServerAndFoundBackFromTheStartScreen()
	{
		ToMainMenu();
		Click("MainMenu/SettingBtn");
		// The cloud save needs a payment first, which the purchase of button 2 makes.
		Assert.Equal("充值任意金额开启云存档功能!", Text("NoticePanel/text"));
		Save.AddCoin(777);
		Click("NoticePanel/OkBtn");
		GSDK.AnswerNextPaid();
		Buy("button2");
		CloseRewards();
		Click("ShopPanel/CloseBtn");
		Click("NoticePanel/OkBtn");

		Assert.True(Click("MainMenu/SettingBtn"));
		// No cloud save has been made yet.
		Assert.Equal("未存档", Text("SettingPanel/time"));
		Click("SettingPanel/saveBtn");
		// The save id is nonzero once the server has stored the cloud save.
		Until(() => Save.account.saveid != 0);
		Assert.Equal("云存档成功！", Text("NoticePanel/text"));
		string account = Save.account.AccountID;
		Assert.Equal(account, Text("SettingPanel/account"));
		Click("NoticePanel/OkBtn");
		Click("SettingPanel/CloseBtn");
		Save.AddCoin(1);
		// Putting the last auto save 20 minutes back makes the game save again by itself, which
		// sends the extra coin: 777 + 1 = 778 comes back later.
		DateTime saved = Save.account.autoSaveTime = DateTime.Now.AddMinutes(-20);
		FrameRunner.Run(60);
		Until(() => Save.account.autoSaveTime > saved);

		// Deleting the folder gives a new save with no coins.
		FrameRunner.Reset();
		System.IO.Directory.Delete(dir, true);
		BootPastAnnouncements();
		Assert.Equal(0, Save.account.coin);
		// Right, then Return, on the start screen opens the settings without a save button, and
		// with a notice asking for the account.
		Key(KeyCode.RightArrow);
		Key(KeyCode.Return);
		Assert.False(Shown("SettingPanel/saveBtn"));
		Assert.Equal("请输入云存档账号", Text("NoticePanel/text"));
		Click("NoticePanel/OkBtn");
		// The account id with one more digit finds no cloud save.
		TypeIn("SettingPanel/account", account + "0");
		Click("SettingPanel/getBtn");
		Until(() => Shown("NoticePanel"));
		Assert.Equal("没有找到该账号的云存档！", Text("NoticePanel/text"));
		Click("NoticePanel/OkBtn");

		TypeIn("SettingPanel/account", account);
		Click("SettingPanel/getBtn");
		Until(() => Shown("NoticePanel"));
		Assert.Equal("778", Text("SettingPanel/cloud/coin"));
		Click("NoticePanel/OkBtn");
		// Loading replaces the save: 778 coins, the 100 diamonds and 1000 pay from button 2, and
		// the same account id.
		Assert.Equal(778, Save.account.coin);
		Assert.Equal(100, Save.account.diamond);
		Assert.Equal(1000, Pay);
		Assert.Equal(account, Save.account.AccountID);
	}

	[Fact]
	public void TestPanelButtonsChangeTheSave()
	{
		ToMainMenu();
		Assert.True(Click("MainMenu/TestBtn"));
		TypeIn("TestPanel/gold", "1234");
		TypeIn("TestPanel/diamond", "56");
		Click("TestPanel/moneyBtn");
		Assert.Equal(1234, Save.account.coin);
		Assert.Equal(56, Save.account.diamond);
		Click("TestPanel/AllS");
		// AllS gives every S hero in the tables.
		Assert.Equal(Game.localdata.GetHeroInfoByQuality(Quality.S).Count, Save.herolist.FindAll(h => h.GetInfo().quality == Quality.S).Count);
		Click("TestPanel/NoGuide");
		// NoGuide puts 8888 in the first guide entry.
		Assert.Equal(8888, Save.account.guide[0]);
	}

	/// <summary>
	/// The text is set directly on the found object, without any keys.
	/// </summary>
	static void TypeIn(string path, string text) { FairyGUI.UITree.Find(path).text = text; }
}
