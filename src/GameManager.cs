/*
 * Starts the game and holds helpers shared by the panels. Awake loads the local tables from the
 * "localdata" text resource, initialises payment and then the save. Start initialises the HTTP
 * helper and opens the start panel. GetInstance returns null until Awake has run. Update refills
 * power over time. The other methods pick the next guide, compute hero attributes and fight power,
 * build equipment additions, spend money, and turn rewards into save changes plus a list of
 * RewardProcess steps for display.
 */
using System.Collections.Generic;
using UnityEngine;

//游戏入口，挂在第一个场景的 Main Camera 上
public class GameManager : MonoBehaviour
{
	static GameManager _instance;

	public LocalData localdata;
	public SaveData savedata;
	//跳过加载等待
	public bool skiploading = false;
	public List<string> AnnounceList = new List<string>();

	public int MaxPower = 100;
	public int HeroMaxLevel = 30;
	public int MaxLevelChallengeTimes = 5;
	//恢复一点体力的秒数
	public int PowerRecoverSeconds = 300;

	public static GameManager GetInstance()
	{
		return _instance;
	}

	//礼包码是否本地兑换
	public static bool isLocalGift()
	{
		return false;
	}

	void Awake()
	{
		// Set first, so GetInstance already returns this object during the calls below.
		_instance = this;
		TextAsset text = Resources.Load("localdata") as TextAsset;
		localdata = JsonUtility.FromJson<LocalData>(text.text);
		localdata.Init();
		//补单开关 (GSDKpay.IsCheckOrder) 要在读存档的订单前定下
		GSDKpay.GetInstance().Init();
		savedata = new SaveData();
		savedata.Init(false);
	}

	void Start()
	{
		testHttp.GetInstance().Init();
		StartPanel.GetInstance().Show(true);
	}

	//体力未满时按时间恢复
	void Update()
	{
		Account acc = savedata.account;
		// Recovery stops at MaxPower; power at or above it is left as it is.
		if (acc.power >= MaxPower) {
			return;
		}
		// Counting starts from the later of the two times. With PowerRecoverSeconds 300 and 950 s
		// elapsed, count is 3 and the new time is from + 900 s, so 50 s carry over.
		System.DateTime from = acc.powerRecoverTime > acc.powerRecoverBeginTime ? acc.powerRecoverTime : acc.powerRecoverBeginTime;
		// The division is done in double and capped at MaxPower before the cast. A time in the
		// future gives a negative count, which recovers nothing.
		int count = (int)System.Math.Min((System.DateTime.Now - from).TotalSeconds / PowerRecoverSeconds, MaxPower);
		if (count > 0) {
			// The stored time moves forward by whole periods only, keeping the leftover seconds
			// for the next count.
			savedata.RecoverPower(count, from.AddSeconds((double)count * PowerRecoverSeconds));
		}
	}

	//是否进入新手引导：开始存档引导进度 (account.guide) 所到的引导，开始了或正在进行时返回 true
	//guide[0] 主线：0 开场剧情战斗，1 Guide01，2 Guide02，3 Guide03，4 Guide04，各自结束时加一；5 到 9 每首次通过一个新关卡加一 (BattleManager)
	//主线之后各一次：guide[3] 升星 GuideStage，guide[1] 竞技场 GuideArena；guide[2] 装备 GuideEquip 在 guide[0] 到 9 开放装备后
	//(MainMenu.SetUnlockProcess)；guide[3]、guide[2] 开始时为1，结束为2
	public bool CheckGuide()
	{
		// Indexes 0 to 3 are read, so the list needs at least four entries.
		List<int> guide = savedata.account.guide;
		// The opening guide starts even when the main menu is not shown.
		if (guide[0] == 0) {
			GuideAction.GetInstance().StartGuide();
			return true;
		}
		//其余引导在主界面上开始
		if (MainMenu.GetInstance().gcom == null || !MainMenu.GetInstance().gcom.visible) {
			return false;
		}
		switch (guide[0]) {
		case 1:
			return StartGuide(Guide01.GetInstance());
		case 2:
			return StartGuide(Guide02.GetInstance());
		case 3:
			return StartGuide(Guide03.GetInstance());
		case 4:
			return StartGuide(Guide04.GetInstance());
		}
		// The checks run in the order stage, arena, equip, and each returns, so at most one guide
		// starts per call. guide[3] is set to 1 before the guide starts.
		if (guide[3] < 2) {
			savedata.SetGuide(guide[0], guide[1], guide[2], 1);
			return StartGuide(GuideStage.GetInstance());
		}
		if (guide[1] == 0) {
			// The arena guide needs the arena panel open, so the panel is shown before the guide
			// starts.
			ArenaPanel.GetInstance().Show(true);
			return StartGuide(GuideArena.GetInstance());
		}
		if (guide[0] >= 9 && guide[2] < 2) {
			// guide[2] is marked 1 before SetUnlockProcess runs, then the equip guide starts.
			savedata.SetGuide(guide[0], guide[1], 1, guide[3]);
			MainMenu.GetInstance().SetUnlockProcess();
			return StartGuide(GuideEquip.GetInstance());
		}
		return false;
	}

	//正在进行的引导不重新开始
	bool StartGuide(GPanelBase guide)
	{
		// A guide that already has a view is not shown again but still counts as running.
		if (guide.gcom == null) {
			guide.Show(true);
		}
		return true;
	}

	//战斗失败后推荐 S 级战娘礼包 (hero 为 true 时为单个战娘)，每次充值后推荐一次；推荐时返回 true
	public bool CheckSend(bool hero)
	{
		// A click count above zero for the matching button means no recommendation. A single hero
		// needs at least 1 S hero still obtainable, the pack needs 3. int.Parse throws if the
		// stored action value is not a number.
		if (int.Parse(savedata.GetAction(hero ? "clicksendherobtn" : "clicksendbtn")) > 0 || GetHeroCanGet(Quality.S) < (hero ? 1 : 3)) {
			return false;
		}
		if (hero) {
			SendHeroPanel.GetInstance().Show(true);
		} else {
			SendPanel.GetInstance().Show(true);
		}
		return true;
	}

	//=============英雄============

	public Attribute GetHeroAttribute(HeroSave herosave)
	{
		return GetHeroAttribute(herosave.id, herosave.lv, herosave.step);
	}

	//equips 为 null 时用存档中该英雄穿戴的装备
	public Attribute GetHeroAttribute(int id, int lv, int step, List<EquipSave> equips = null)
	{
		HeroInfo info = localdata.GetHeroInfo(id);
		Attribute att = new Attribute();
		att.maxhp = Grow(info.hp, lv, step);
		att.att = Grow(info.att, lv, step);
		att.def = Grow(info.def, lv, step);
		att.speed = Grow(info.speed, lv, step);
		// A null list means the save's equipment for this hero. Null entries (empty slots) are
		// skipped, and bonuses are added flat after growth.
		foreach (EquipSave equip in equips ?? savedata.GetEquipSaveListByHero(id)) {
			if (equip == null) {
				continue;
			}
			EquipAddition add = equip.GetAddition();
			switch (add.type) {
			case AdditionType.Att:
				att.att += add.value;
				break;
			case AdditionType.Def:
				att.def += add.value;
				break;
			case AdditionType.Life:
				att.maxhp += add.value;
				break;
			case AdditionType.Speed:
				att.speed += add.value;
				break;
			}
		}
		// A hero starts at full health.
		att.hp = att.maxhp;
		// For example, maxhp 1000, att 120, def 80 and speed 50 give 100 + 250 = 350.
		att.fightpower = att.maxhp / 10 + att.att + att.def + att.speed;
		return att;
	}

	//1 级 1 星为表中的值，每级 +10%，每星 +20%
	public int Grow(int value, int lv, int step)
	{
		// Multiplying before dividing keeps precision. Level 1 step 1 gives value * 10 * 5 / 50 =
		// value. Level 30 step 5 gives value * 351 / 50, so 100 becomes 702 after truncation. The
		// product must fit in an int.
		return value * (9 + lv) * (4 + step) / 50;
	}

	//出战阵容的战斗力
	public int GetFightPower()
	{
		return GetFightPower(savedata);
	}

	public int GetFightPower(SaveData save)
	{
		int power = 0;
		foreach (int id in save.account.teamlist) {
			// Id 0 marks an empty slot, and heroes missing from that save are skipped. Equipment
			// comes from the given save, not the current one.
			HeroSave hero = id > 0 ? save.GetHeroSave(id) : null;
			if (hero != null) {
				power += GetHeroAttribute(id, hero.lv, hero.step, save.GetEquipSaveListByHero(id)).fightpower;
			}
		}
		return power;
	}

	//竞技场对手阵容 (无装备) 的战斗力
	public int GetFightPower(List<HeroSave> team)
	{
		int power = 0;
		foreach (HeroSave hero in team) {
			if (hero.id > 0) {
				// An empty list, not null, so the player's own equipment is never added to an
				// opponent.
				power += GetHeroAttribute(hero.id, hero.lv, hero.step, new List<EquipSave>()).fightpower;
			}
		}
		return power;
	}

	public List<HeroSave> GetMyHeroList(ChooseHeroType type)
	{
		List<HeroSave> list = savedata.GetMyHeroList();
		if (type != ChooseHeroType.TEAM) {
			return list;
		}
		//上阵时未上阵的英雄排在前面
		List<HeroSave> off = list.FindAll(h => savedata.IsOnBattle(h.id) == 0);
		off.AddRange(list.FindAll(h => savedata.IsOnBattle(h.id) > 0));
		return off;
	}

	public bool TeamIsEmpty()
	{
		return savedata.GetTeamCount() == 0;
	}

	//有空位且有未上阵的英雄
	public bool CheckCanUpHero()
	{
		// teamlist.Count is the number of slots, empty ones included.
		return savedata.GetTeamCount() < savedata.account.teamlist.Count
			&& savedata.herolist.Exists(h => savedata.IsOnBattle(h.id) == 0);
	}

	//英雄在该等级和星级时各技能是否开启
	public List<bool> GetHeroSkillOpenStat(int id, int lv, int step)
	{
		List<bool> list = new List<bool>();
		foreach (int skillid in localdata.GetHeroInfo(id).skilllist) {
			SkillInfo skill = localdata.GetSkillInfo(skillid);
			// A skill opens only when both the level and the step reach its thresholds.
			list.Add(lv >= skill.unlocklv && step >= skill.unlockstep);
		}
		return list;
	}

	//还能获得 (未拥有或未满五星) 的该品质英雄数
	public int GetHeroCanGet(Quality qua)
	{
		int count = 0;
		foreach (HeroInfo info in localdata.GetHeroInfoByQuality(qua)) {
			HeroSave hero = savedata.GetHeroSave(info.id);
			if (hero == null || hero.step < 5) {
				count++;
			}
		}
		return count;
	}

	//图鉴故事开启的百分比：1 星开启 1 个，2 星 2 个，5 星 3 个
	public float GetStoryPercent()
	{
		int open = 0;
		foreach (HeroSave hero in savedata.herolist) {
			// Each owned hero opens 1, 2 or 3 stories. With 10 table heroes and two owned at steps
			// 5 and 1, the result is 4 * 100 / 30 ≈ 13.3.
			open += hero.step >= 5 ? 3 : (hero.step >= 2 ? 2 : 1);
		}
		return open * 100f / (localdata.herolist.Count * 3);
	}

	//队长 (阵容中第一个英雄) 的头像
	public string GetTeamLeader()
	{
		return GetTeamLeader(savedata);
	}

	public string GetTeamLeader(SaveData save)
	{
		foreach (int id in save.account.teamlist) {
			// The first non-zero id is the leader; with none, the result is an empty string.
			if (id > 0) {
				return "ui://Lib/" + localdata.GetHeroInfo(id).icon;
			}
		}
		return string.Empty;
	}

	public string GetTeamLeader(List<HeroSave> team)
	{
		HeroSave hero = team.Find(h => h.id > 0);
		return hero == null ? string.Empty : "ui://Lib/" + localdata.GetHeroInfo(hero.id).icon;
	}

	public string GetStarUrl()
	{
		return "[img]ui://Lib/UI_SL_xx2[/img]";
	}

	//=============装备============

	public EquipAddition GetEquipAddition(EquipInfo info, int step)
	{
		EquipAddition add = new EquipAddition();
		// Speed is the default. The first positive value among att, def and life decides the type
		// instead.
		int value = info.speed;
		add.type = AdditionType.Speed;
		if (info.att > 0) {
			add.type = AdditionType.Att;
			value = info.att;
		} else if (info.def > 0) {
			add.type = AdditionType.Def;
			value = info.def;
		} else if (info.life > 0) {
			add.type = AdditionType.Life;
			value = info.life;
		}
		// The value scales with step; for example att 15 at step 3 gives Att 45.
		add.value = value * step;
		add.info = localdata.GetAdditionInfo(add.type);
		return add;
	}

	//=============货币============

	//type 1 金币，2 钻石；足够时扣除并返回 true，不足且 showshop 时提示去商店
	public bool IsMoneyEnough(int type, int count, bool showshop)
	{
		// Any type other than 1 counts as diamonds. On success the amount is deducted here, so a
		// separate spend is not needed.
		int have = type == 1 ? savedata.account.coin : savedata.account.diamond;
		if (have >= count) {
			if (type == 1) {
				savedata.AddCoin(-count);
			} else {
				savedata.AddDiamond(-count);
			}
			return true;
		}
		if (showshop) {
			// The notice gets the shortfall; needing 500 with 320 gives 180.
			NoticePanel.GetInstance().Refresh(ShopPanel.GetInstance().GetNoticeWord(type, count - have), true, ShopPanel.GetInstance().GetTargetAct(type, count - have));
		}
		return false;
	}

	//=============奖励============

	//把奖励记入存档 (apply 为 false 时不记入)，返回逐步展示的动作
	public List<RewardProcess> ToGetReward(List<Reward> rewards, bool apply)
	{
		List<RewardProcess> list = new List<RewardProcess>();
		foreach (Reward r in rewards) {
			Reward reward = r;
			// Category piece rewards become pieces of one concrete item of that slot and of
			// quality r.id. This happens even when apply is false.
			if (r.type == RewardType.ArmsEquipPiece || r.type == RewardType.ArmorEquipPiece || r.type == RewardType.OrnamentsEquipPiece) {
				EquipType type = r.type == RewardType.ArmsEquipPiece ? EquipType.Arms : (r.type == RewardType.ArmorEquipPiece ? EquipType.Armor : EquipType.Ornaments);
				reward = new Reward(RewardType.EquipPiece, savedata.PubEquipByTypeAndQuality(type, (Quality)r.id).id, r.count);
			}
			// Checked before applying, so the first grant of a hero or an item is shown as GetNew.
			bool isnew = (reward.type == RewardType.Hero && savedata.GetHeroSave(reward.id) == null)
				|| (reward.type == RewardType.Equip && savedata.GetEquipSave(reward.id) == null);
			list.Add(new RewardProcess { actiontype = isnew ? RewardActionType.GetNew : RewardActionType.Get, rewarddata = reward });
			if (apply) {
				// Extra steps such as star rises are added after the reward's own entry.
				ApplyReward(reward, isnew, list);
			}
		}
		return list;
	}

	void ApplyReward(Reward reward, bool isnew, List<RewardProcess> list)
	{
		switch (reward.type) {
		case RewardType.Coin:
			savedata.AddCoin(reward.count);
			break;
		case RewardType.Diamond:
			savedata.AddDiamond(reward.count);
			break;
		case RewardType.Power:
			savedata.AddPower(reward.count);
			break;
		case RewardType.Hero:
			// The copy is taken before GetHeroByID changes the saved hero, so the step rise can be
			// measured.
			HeroSave oldhero = isnew ? null : new HeroSave(savedata.GetHeroSave(reward.id));
			HeroSave hero = savedata.GetHeroByID(reward.id, reward.count);
			if (oldhero != null && hero.step > oldhero.step) {
				list.Add(new RewardProcess { actiontype = RewardActionType.HeroUpStep, rewarddata = reward, herosave = oldhero, UpCount = hero.step - oldhero.step });
				// Both states use the new level, so only skills opened by the step rise are
				// listed.
				List<bool> oldopen = GetHeroSkillOpenStat(hero.id, hero.lv, oldhero.step);
				List<bool> newopen = GetHeroSkillOpenStat(hero.id, hero.lv, hero.step);
				for (int i = 0; i < newopen.Count; i++) {
					if (newopen[i] && !oldopen[i]) {
						list.Add(new RewardProcess { actiontype = RewardActionType.NewHeroSkill, rewarddata = reward, herosave = new HeroSave(hero), heroskillid = hero.GetInfo().skilllist[i] });
					}
				}
			}
			break;
		case RewardType.Equip:
			// Taken before AddEquipById; an item not owned before gets no EquipUpStep entry.
			EquipSave oldequip = CopyEquip(savedata.GetEquipSave(reward.id));
			savedata.AddEquipById(reward.id, reward.count);
			if (oldequip != null) {
				list.Add(new RewardProcess { actiontype = RewardActionType.EquipUpStep, rewarddata = reward, equipsave = oldequip, UpCount = reward.count });
			}
			break;
		case RewardType.EquipPiece:
			savedata.AddEquipPiece(reward.id, reward.count);
			// New pieces may compose an item at once, adding its display steps.
			list.AddRange(ComposeEquipPiece(reward.id));
			break;
		}
	}

	//碎片足够时合成装备，返回展示合成 (已有该装备时还有升星) 的动作；碎片不足时为空
	public List<RewardProcess> ComposeEquipPiece(int id)
	{
		List<RewardProcess> list = new List<RewardProcess>();
		EquipSave before = CopyEquip(savedata.GetEquipSave(id));
		// count is the number of items composed; 0 leaves the list empty.
		int count = savedata.EquipPieceCompose(id);
		if (count > 0) {
			list.Add(new RewardProcess { actiontype = RewardActionType.EquipPieceCompose, rewarddata = new Reward(RewardType.Equip, id, count) });
			if (before != null) {
				list.Add(new RewardProcess { actiontype = RewardActionType.EquipUpStep, rewarddata = new Reward(RewardType.Equip, id, count), equipsave = before, UpCount = count });
			}
		}
		return list;
	}

	EquipSave CopyEquip(EquipSave save)
	{
		if (save == null) {
			return null;
		}
		// A new object, so later changes to the saved entry do not alter the snapshot.
		return new EquipSave { id = save.id, lv = save.lv, step = save.step, host = save.host, hostpos = save.hostpos };
	}
}
