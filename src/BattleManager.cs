/*
 * Runs battles as a singleton. StartBattle loads the "battle01" scene and then calls SetStage;
 * StartGuideBattle sets the GUIDE type and calls SetStage at once. SetStage reads nine anchor
 * positions per side and spawns heroes and monsters, each bound to a BattlePanel hp bar. It then
 * either lets Guide02 continue or starts the Fight coroutine on a MonoComponent created on first
 * use. Fight orders each round by speed, Act resolves one turn, and Result saves the outcome and
 * opens the result panels. battletype, and currentlevel for level battles, must be set before
 * StartBattle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//战斗：英雄站在阵容的位置，怪物站在关卡的位置；每轮活着的角色按速度从快到慢 (行动条) 轮流攻击对方最前面的角色，
//怒气满时放技能；一方全灭时结束
public class BattleManager
{
    static BattleManager _instance;
    public static BattleManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new BattleManager();
        }
        return _instance;
    }

    /// <summary>
    /// Chooses where the enemies come from and how Result saves the outcome.
    /// </summary>
    public BattleType battletype;
    /// <summary>
    /// Becomes FIGHT when Fight starts and WIN or LOSE in Result.
    /// </summary>
    public BattleProgress battleprogress;
    public LevelInfo currentlevel;
    public List<Hero> herolist = new List<Hero>();
    public List<Monster> monsterlist = new List<Monster>();
    /// <summary>
    /// Filled by SetStage from the children "1" to "9"; a slot's position is at index slot - 1.
    /// </summary>
    public List<Vector3> heroposlist = new List<Vector3>();
    public List<Vector3> monsterposlist = new List<Vector3>();

    /// <summary>
    /// Hosts the battle coroutines; StopCorotine stops everything running on it.
    /// </summary>
    MonoComponent mono;

    //剧情战斗的阵容 {位置, id, 等级, 星级}
    static readonly int[][] guideheros = { new[] { 4, 2, 50, 1 }, new[] { 5, 1, 50, 1 }, new[] { 6, 3, 50, 1 }, new[] { 7, 12, 50, 1 }, new[] { 8, 15, 50, 1 }, new[] { 9, 17, 50, 1 } };
    /// <summary>
    /// Laid out like a guideheros row: slot 8, id 33, level 1, star 1.
    /// </summary>
    static readonly int[] guidemonster = { 8, 33, 1, 1 };

    public void StartBattle()
    {
        // SetStage looks up scene objects, so it runs only as the callback after the scene has
        // loaded.
        LoadingPanel.GetInstance().LoadScene("battle01", SetStage);
    }

    //剧情战斗在已载入的剧情场景里进行
    public void StartGuideBattle()
    {
        battletype = BattleType.GUIDE;
        SetStage();
    }

    void SetStage()
    {
        GameManager gm = GameManager.GetInstance();
        //中途退出算输
        MainMenu.GetInstance().backtype = battletype == BattleType.LEVEL ? BackMainType.LEVELLOSE : (battletype == BattleType.AI ? BackMainType.AILOSE : BackMainType.GUIDE);
        BattlePanel.GetInstance().Show(true);
        // Clearing first keeps roles from an earlier battle out of the new one.
        herolist.Clear();
        monsterlist.Clear();
        heroposlist.Clear();
        monsterposlist.Clear();
        Transform heropos = GameObject.Find("heropos").transform;
        Transform monsterpos = GameObject.Find("monsterpos").transform;
        for (int i = 1; i <= 9; i++)
        {
            heroposlist.Add(heropos.FindChild(i + "").position);
            monsterposlist.Add(monsterpos.FindChild(i + "").position);
        }
        if (battletype == BattleType.GUIDE)
        {
            foreach (int[] h in guideheros)
            {
                HeroSave hero = new HeroSave { id = h[1], lv = h[2], step = h[3] };
                herolist.Add(AddHero<Hero>(hero, h[0], gm.GetHeroAttribute(hero.id, hero.lv, hero.step, new List<EquipSave>())));
            }
            monsterlist.Add(AddMonster(new MonsterIdLv { id = guidemonster[1], lv = guidemonster[2], step = guidemonster[3] }, guidemonster[0]));
        }
        else
        {
            // Team entry i stands in slot i + 1; entries whose save lookup returns null leave that
            // slot empty.
            for (int i = 0; i < gm.savedata.account.teamlist.Count; i++)
            {
                HeroSave hero = gm.savedata.GetHeroSave(gm.savedata.account.teamlist[i]);
                if (hero != null)
                {
                    herolist.Add(AddHero<Hero>(hero, i + 1, gm.GetHeroAttribute(hero)));
                }
            }
            // Needs at least nine entries in the level's monster list or the enemy team; an entry
            // with id 0 is an empty slot.
            for (int i = 0; i < 9; i++)
            {
                if (battletype == BattleType.LEVEL && currentlevel.monsterlist[i].id > 0)
                {
                    monsterlist.Add(AddMonster(currentlevel.monsterlist[i], i + 1));
                }
                else if (battletype == BattleType.AI && AIReadyPanel.GetInstance().enemyinfo.teamlist[i].id > 0)
                {
                    HeroSave hero = AIReadyPanel.GetInstance().enemyinfo.teamlist[i];
                    monsterlist.Add(AddHero<Monster>(hero, i + 1, gm.GetHeroAttribute(hero.id, hero.lv, hero.step, new List<EquipSave>())));
                }
            }
        }
        // While the guide is not over, the fight is not started here and Guide02 takes over.
        if (!Guide02.GetInstance().guideOver)
        {
            Guide02.GetInstance().GoOnGuide();
        }
        else
        {
            StartMove();
        }
    }

    //英雄用开启的技能中最后一个
    T AddHero<T>(HeroSave hero, int pos, Attribute attribute) where T : Role
    {
        HeroInfo info = GameManager.GetInstance().localdata.GetHeroInfo(hero.id);
        List<bool> open = GameManager.GetInstance().GetHeroSkillOpenStat(hero.id, hero.lv, hero.step);
        T role = AddRole<T>("hylm/hero0" + hero.id, pos, attribute, info.icon);
        // If no skill is open, skill is never assigned and the role only makes normal attacks.
        for (int i = 0; i < open.Count; i++)
        {
            if (open[i])
            {
                role.skill = GameManager.GetInstance().localdata.GetSkillInfo(info.skilllist[i]);
            }
        }
        return role;
    }

    //怪物的属性按表中的值和等级星级成长，同英雄
    Monster AddMonster(MonsterIdLv monster, int pos)
    {
        GameManager gm = GameManager.GetInstance();
        MonsterInfo info = gm.localdata.GetMonsterInfo(monster.id);
        Attribute att = new Attribute();
        att.maxhp = gm.Grow(info.hp, monster.lv, monster.step);
        att.hp = att.maxhp;
        att.att = gm.Grow(info.att, monster.lv, monster.step);
        att.def = gm.Grow(info.def, monster.lv, monster.step);
        att.speed = gm.Grow(info.speed, monster.lv, monster.step);
        return AddRole<Monster>("hylm/monster0" + monster.id, pos, att, info.icon);
    }

    T AddRole<T>(string prefab, int pos, Attribute attribute, string icon) where T : Role
    {
        bool ishero = typeof(T) == typeof(Hero);
        // For example, hero id 12 loads the prefab "hylm/hero012".
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefab));
        go.transform.position = (ishero ? heroposlist : monsterposlist)[pos - 1];
        T role = go.AddComponent<T>();
        role.standindex = pos;
        // For example, slot 5 gives (5 - 1) / 3 = 1, which is MIDDLE.
        role.positionC = (BattleColumn)((pos - 1) / 3);
        role.attribute = attribute;
        role.icon = icon;
        // Uses bars named "hero1"…"hero9" or "monster1"…"monster9", so BattlePanel must already be
        // shown, as SetStage ensures.
        FairyGUI.GProgressBar bar = BattlePanel.GetInstance().gcom.GetChild((ishero ? "hero" : "monster") + pos).asProgress;
        bar.max = attribute.maxhp;
        bar.value = attribute.hp;
        role.hpslider = bar;
        return role;
    }

    public void StartMove()
    {
        // The bool test also replaces a host object that has been destroyed.
        if (!mono)
        {
            mono = new GameObject("BattleManager").AddComponent<MonoComponent>();
        }
        mono.StartCoroutine(Fight());
    }

    IEnumerator Fight()
    {
        battleprogress = BattleProgress.FIGHT;
        while (true)
        {
            // Each round takes the living roles of both sides, fastest first. OrderByDescending is
            // stable, so at equal speed heroes keep their place ahead of monsters. For example, a
            // monster at speed 12 acts before a hero at speed 10.
            List<Role> order = herolist.Cast<Role>().Concat(monsterlist).Where(r => r.attribute.hp > 0).OrderByDescending(r => r.attribute.speed).ToList();
            while (order.Count > 0)
            {
                BattlePanel.GetInstance().RefreshAction(order);
                Role role = order[0];
                order.RemoveAt(0);
                yield return Act(role);
                // Roles killed this turn are dropped so they cannot act later in the round.
                order.RemoveAll(r => r.attribute.hp <= 0);
                bool heroalive = herolist.Exists(r => r.attribute.hp > 0);
                // The check runs after every single action, so the battle ends the moment one side
                // has no one left alive.
                if (!heroalive || !monsterlist.Exists(r => r.attribute.hp > 0))
                {
                    Result(heroalive);
                    yield break;
                }
            }
        }
    }

    //普通攻击加 50 怒气，怒气满 100 时放技能：技能攻击为攻击力的 attackpercent%，
    //有 CustomSkill 的由它打对方全体 (按它的方式)，否则打最前面的角色
    IEnumerator Act(Role role)
    {
        bool ishero = role is Hero;
        List<Role> targets = ishero ? monsterlist.Cast<Role>().ToList() : herolist.Cast<Role>().ToList();
        // The target is the first living role in spawn order, which is slot order.
        Role target = targets.Find(r => r.attribute.hp > 0);
        int att = role.attribute.att;
        if (role.skill != null && role.rage >= 100)
        {
            role.rage = 0;
            // Integer arithmetic truncates: att 205 at 150% gives 307.
            att = att * role.skill.attackpercent / 100;
            BattlePanel.GetInstance().skillpanel.Refresh(role.icon, ishero, role.skill.name);
            if (!string.IsNullOrEmpty(role.skill.customskill))
            {
                GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("hylm/fx/" + role.skill.customskill));
                // customskill has to name both a prefab under "hylm/fx/" and a type that
                // Type.GetType can resolve.
                CustomSkill skill = (CustomSkill)go.AddComponent(Type.GetType(role.skill.customskill));
                skill.attacker = role;
                skill.type = ishero ? RoleType.HERO : RoleType.MONSTER;
                skill.targetlist = targets;
                skill.att = att;
                // Waits until the skill object destroys itself; that skill deals the damage, so
                // the normal hit below is skipped.
                while (go)
                {
                    yield return null;
                }
                yield break;
            }
        }
        else
        {
            // Two normal attacks reach 100, so a role with a skill casts on every third turn.
            role.rage += 50;
            //闯关引导：战娘怒气满时说明怒气
            if (ishero && role.rage >= 100 && Guide02.GetInstance().showPower)
            {
                Guide02.GetInstance().GoOnGuide();
            }
        }
        // A skill without customskill also ends here and hits the single target with the boosted
        // att; the damage dealt is added to dps.
        role.attribute.dps += target.LoseHp(att, false, 100, 0, string.Empty, false, false, false).realdmg;
        yield return new WaitForSeconds(0.5f);
    }

    //关卡：扣体力、记挑战次数，胜利时按阵亡的英雄数记星 (3 - 阵亡数，至少 1 星) 并发奖励
    void Result(bool win)
    {
        battleprogress = win ? BattleProgress.WIN : BattleProgress.LOSE;
        GameManager gm = GameManager.GetInstance();
        switch (battletype)
        {
            case BattleType.LEVEL:
                // Power and the challenge count are charged on a loss as well as on a win.
                gm.savedata.UsePower(currentlevel.power);
                gm.savedata.AddLevelChallengeTimes(currentlevel.id, 1);
                List<Reward> rewards = new List<Reward>();
                int star = 0;
                if (win)
                {
                    //主线引导 5 到 9 (MainMenu.SetUnlockProcess 的解锁) 之间，每首次通过一个新关卡进一步
                    if (currentlevel.id == gm.savedata.NewLevelID && gm.savedata.account.guide[0] >= 5 && gm.savedata.account.guide[0] < 9)
                    {
                        Guide02.GetInstance().GuideIndexOver();
                        MainMenu.GetInstance().SetUnlockProcess();
                    }
                    // For example, one dead hero gives 2 stars; three or more dead still give 1.
                    star = Math.Max(1, 3 - herolist.Count(h => h.attribute.hp <= 0));
                    gm.savedata.UpdateLevelSave(currentlevel.id, star);
                    rewards = gm.localdata.GetLevelReward(currentlevel.id);
                    MainMenu.GetInstance().backtype = BackMainType.LEVELWIN;
                }
                BattleWinPanel.GetInstance().Refresh(win, star, rewards);
                if (win)
                {
                    ShowAllRewardManager.GetInstance().BeginShow(gm.ToGetReward(rewards, true), false, null, true);
                }
                else
                {
                    gm.CheckSend(true);
                }
                break;
            case BattleType.AI:
                // Saving here clears isAIBattling, so EndAIBattle does not count the result a
                // second time.
                SaveAIResult(win);
                if (win)
                {
                    BattleWinPanel.GetInstance().Refresh(true, 0, new List<Reward>());
                }
                else
                {
                    AILosePanel.GetInstance().Show(true);
                }
                break;
            case BattleType.GUIDE:
                gm.savedata.SetGuide(1, 0, 0, 0);
                // The guide battle has no result panel; the stage is cleared and the scene is
                // unloaded back to the main menu at once.
                EndBattle();
                SheepUnloadScene();
                break;
        }
    }

    public void RefreshSpeed()
    {
        // Only sets the time scale back to normal speed.
        Time.timeScale = 1;
    }

    public void StopCorotine()
    {
        if (mono)
        {
            mono.StopAllCoroutines();
        }
    }

    //清空舞台
    public void EndBattle()
    {
        StopCorotine();
        // Each role object is destroyed first; the lists are cleared only after the loop has
        // finished walking them.
        foreach (Role role in herolist.Cast<Role>().Concat(monsterlist))
        {
            UnityEngine.Object.Destroy(role.gameObject);
        }
        herolist.Clear();
        monsterlist.Clear();
        BattlePanel.GetInstance().Show(false);
    }

    //卸载战斗场景回到主界面
    public void SheepUnloadScene()
    {
        // GuideBattlePanel is closed only if it has a component.
        if (GuideBattlePanel.GetInstance().gcom != null)
        {
            GuideBattlePanel.GetInstance().Show(false);
        }
        LoadingPanel.GetInstance().UnloadScene(() => MainMenu.GetInstance().Show(true));
    }

    //竞技场战斗的结果 (battletype 为 AI) 在战斗结束时存档: 胜利加一颗段位星, 失败减一颗
    void SaveAIResult(bool win)
    {
        if (win)
        {
            GameManager.GetInstance().savedata.AddRankStar();
        }
        else
        {
            GameManager.GetInstance().savedata.MinusRankStar();
        }
        GameManager.GetInstance().savedata.IsAIBattling(false);
    }

    //结果界面返回: 回主界面重开竞技场; 暂停中退出的战斗这时才存结果
    public void EndAIBattle(bool win)
    {
        // A value of 1 means the result has not been saved yet; this flag stops a star from being
        // added or taken twice.
        if (GameManager.GetInstance().savedata.account.isAIBattling == 1)
        {
            SaveAIResult(win);
        }
        // This tells MainMenu how it is being reached once the scene is unloaded.
        MainMenu.GetInstance().backtype = win ? BackMainType.AIWIN : BackMainType.AILOSE;
        EndBattle();
        LoadingPanel.GetInstance().UnloadScene(() => { MainMenu.GetInstance().Show(true); });
    }
}
