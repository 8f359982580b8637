/*
 * Plays the scripted intro cutscene before the tutorial battle, as a lazily created singleton.
 * StartGuide loads the battle scene, then Init spawns the heroes and one monster from the ID
 * tables and offsets them sideways from their slots. worldsAction then runs a DOTween sequence of
 * narration pages, each paused until the panel's OK button resumes it. Its last step calls
 * TalkAction, which builds a second sequence of run-ins, speech, camera shakes and a pan that ends
 * in gotoBattle. guideindex is shared state: setting it to 2 stops narration from reopening and
 * makes TalkAction run at most once. CloseGuide (the skip path) and gotoBattle both pause the
 * sequences, dispose the spawned players and drop the singleton.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;

public class GuideAction
{
    /// <summary>
    /// Host object whose Update hook runs each frame; it is created only on the first Init of an
    /// instance.
    /// </summary>
    private MonoComponent mono = null;

    private static GuideAction _instance = null;

    /// <summary>
    /// Creates the instance on first use. CloseGuide and gotoBattle reset _instance to null, so the
    /// next call after a finished cutscene starts from fresh state.
    /// </summary>
    public static GuideAction GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GuideAction();
        }
        return _instance;
    }

    /// <summary>
    /// Horizontal offset in world units. Init moves the heroes this far left of their slots and the
    /// monster this far right of its slot, and the camera pan later targets this x.
    /// </summary>
    private float initx = 10;
    private float walkspeed = 1;
    /// <summary>
    /// Units per second for the run-in. With the initx offset of 10, a run takes 10 / 5 = 2
    /// seconds.
    /// </summary>
    private float runspeed = 5;
    private float beginTalkX = 3;

    /// <summary>
    /// Phase flag: 1 while narration plays, and 2 once the talk phase starts or the cutscene is
    /// torn down. The narration callbacks check it so they don't reopen text after that point.
    /// </summary>
    private int guideindex = 0;

    public void Init()
    {
        if (mono == null)
        {
            mono = new GameObject("GuideAction").AddComponent<MonoComponent>();
            mono.OnUpdate = Update;

        }


        beginMoveCameraX = initx - camerainitx;


        // Clearing first keeps slot indices aligned with positions if Init runs again on the same
        // instance.
        heroposlist.Clear();
        monsterposlist.Clear();
        guideheros.Clear();
        guidemonsters.Clear();
        herolist.Clear();
        mteamlist.Clear();

        MainCamera = GameObject.Find("Main Camera").gameObject;
        // camerainitx is 0, so this leaves the camera where the scene placed it.
        MainCamera.transform.position -= new Vector3(camerainitx, 0, 0);

        Transform heropos = GameObject.Find("heropos").transform;
        Transform monsterpos = GameObject.Find("monsterpos").transform;


        // The scene must provide children named 1 to 9 under both the heropos and monsterpos
        // markers.
        for (int i = 0; i < 9; i++)
        {
            heroposlist.Add(heropos.FindChild((i + 1) + "").position);
            monsterposlist.Add(monsterpos.FindChild((i + 1) + "").position);

            // Each guideHeroIDs row is read as {slot, id, level, step}, but the slot number used
            // comes from i, not from the first column.
            HeroSave hd = new HeroSave();
            hd.id = guideHeroIDs[i][1];
            hd.lv = guideHeroIDs[i][2];
            hd.step = guideHeroIDs[i][3];
            herolist.Add(hd);




            // Rows with id 0 (the first three) get no hero, so guideheros holds slots 4 to 9 at
            // indices 0 to 5.
            if (hd.id > 0)
            {
                GameObject prefab = Resources.Load("hylm/hero0" + hd.id) as GameObject;
                GameObject s = GameObject.Instantiate(prefab);
                s.transform.position = heroposlist[i];
                // The battle Hero behaviour is removed and replaced by GuidePlayer, which drives
                // the model during the cutscene.
                GameObject.Destroy(s.transform.GetComponent<Hero>());

                GuidePlayer gp = s.AddComponent<GuidePlayer>();
                gp.posindex = i + 1;
                gp.Init(s.transform, 0);
                guideheros.Add(gp);

                // Init places it at its slot, then it is moved initx to the left so it can run in
                // later.
                s.transform.position -= new Vector3(initx, 0, 0);

            }
            // guideMonsterIDs has 8 rows, so slot 9 never gets a monster entry.
            if (i < guideMonsterIDs.Length)
            {
                MonsterIdLv ml = new MonsterIdLv();
                ml.id = guideMonsterIDs[i][1];
                ml.lv = guideMonsterIDs[i][2];
                ml.step = guideMonsterIDs[i][3];
                mteamlist.Add(ml);
            }

        }

        // Only the last row has a nonzero id, so exactly one monster spawns, at slot 8, and it
        // becomes guidemonsters[0].
        for (int i = 0; i < mteamlist.Count; i++)
        {
            if (mteamlist[i].id != 0)
            {
                GameObject prefab = Resources.Load("hylm/monster0" + mteamlist[i].id) as GameObject;
                GameObject s = GameObject.Instantiate(prefab);
                GameObject.Destroy(s.GetComponent<Monster>());
                s.transform.position = monsterposlist[i];

                GuidePlayer gm = s.AddComponent<GuidePlayer>();
                gm.posindex = i + 1;
                gm.Init(s.transform, 1);
                guidemonsters.Add(gm);

                // Offset initx to the right of its slot. Unlike the heroes it never moves back;
                // the camera pans toward it instead.
                s.transform.position += new Vector3(initx, 0, 0);

            }
        }


        // Mode 0 sets both panel controllers to state 0. OnTouchBack becomes backaction, so a
        // completed skip hold calls CloseGuide.
        GuideBattlePanel.GetInstance().Refresh(0, OnTouchBack);

        GuideBattlePanel.GetInstance().wordsText.text = "";
        // Hidden during narration; TalkAction shows it.
        GuideBattlePanel.GetInstance().closebtn.visible = false;



    }

    /// <summary>
    /// Linear search by slot number. It returns null for slots 1 to 3 and for any slot without a
    /// hero, so callers must pass 4 to 9.
    /// </summary>
    private GuidePlayer getguideheros(int pos)
    {
        for (int i = 0; i < guideheros.Count; i++)
        {
            if (guideheros[i].posindex == pos)
            {
                return guideheros[i];

            }
        }
        return null;
    }

    //开始剧情动画
    public void StartGuide()
    {
        // Init and the narration start only in the load callback, because they look up objects in
        // the battle05 scene.
        LoadingPanel.GetInstance().LoadScene("battle05", loadover);


    }

    private void loadover()
    {
        Init();
        worldsAction();


    }

    //剧情旁白
    private void worldsAction()
    {
        // Narration phase. TalkAction and the teardown methods set this to 2, which stops the t0
        // replays below.
        guideindex = 1;
        opentrans = GuideBattlePanel.GetInstance().gcom.GetTransition("t0");
        closetrans = GuideBattlePanel.GetInstance().gcom.GetTransition("t1");

        wordsSequence = DOTween.Sequence();
        // One second of lead-in before the first page.
        wordsSequence.PrependInterval(1);

        AudioManager.GetInstance().ChangeBGM("12_dungeon_pvp_bgm_loop");
        AudioManager.GetInstance().SetVolume(0.3f);


        wordsSequence.AppendCallback(() =>
        {
            GuideBattlePanel.GetInstance().wordsText.text = "在遥远的西方大陆上,有着一个充满魔法、神秘而富裕的王国-亚特兰蒂斯。一直以来,王国都受到来自魔界怪物的骚扰,不过由于各大猎人公会的存在,怪物们始终无法入侵王国。";
            GuideBattlePanel.GetInstance().wordsText.visible = true;

            FairyGUI.Transition t1 = GuideBattlePanel.GetInstance().gcom.GetTransition("t0");
            t1.Stop();
            // Skips reopening the text if the cutscene has already moved past narration.
            if (guideindex == 1)
            {
                t1.Play(delegate { });
            }

        });

        wordsSequence.AppendInterval(2.1f);

        // The sequence pauses itself and waits for the OK button. The interval after this step
        // runs only once onokbtn resumes it.
        wordsSequence.AppendCallback(() =>
        {
            wordsSequence.Pause();
            GuideBattlePanel.GetInstance().showOkBtn(() =>
            {
                wordsSequence.Play();
            });

        });
        wordsSequence.AppendInterval(0.1f);
        wordsSequence.AppendCallback(() =>
        {
            closetrans.Stop();
            // The second page's text is set only after the close transition finishes, and then t0
            // opens it again.
            closetrans.Play(delegate
            {
                GuideBattlePanel.GetInstance().wordsText.text = "直到有一天,魔界最强的统治者-魔王,带领着它的魔界大军,向王国发动了总攻。在紧要关头,公会决定派遣最强大的冒险者们与魔王一决生死......";
             

                FairyGUI.Transition t1 = GuideBattlePanel.GetInstance().gcom.GetTransition("t0");
                t1.Stop();
                if (guideindex == 1)
                {
                    t1.Play(delegate { });
                }
            });

        });



        wordsSequence.AppendInterval(4.1f);
        wordsSequence.AppendCallback(() =>
        {
            wordsSequence.Pause();
            GuideBattlePanel.GetInstance().showOkBtn(() =>
            {
                wordsSequence.Play();
            });
        });

        wordsSequence.AppendInterval(0.1f);
        wordsSequence.AppendCallback(() =>
        {
            closetrans.Stop();
            // TalkAction runs when the close transition completes; its own guard ignores a second
            // call.
            closetrans.Play(delegate
            {
                TalkAction();
            });
        });

    }
    //主角们讲话
    private void TalkAction()
    {
        // Runs at most once per instance, and not at all after CloseGuide or gotoBattle.
        if (guideindex == 2)
        {
            return;
        }
        // Restores the full volume that worldsAction lowered to 0.3 for narration.
        AudioManager.GetInstance().SetVolume(1);

        guideindex = 2;

        GuideBattlePanel.GetInstance().closebtn.visible = true;

        // Pauses any narration still pending, so its callbacks cannot fire during the talk phase.
        if (wordsSequence != null)
        {
            wordsSequence.Pause();
        }
        GuideBattlePanel.GetInstance().gcom.GetTransition("t0").Stop();
        GuideBattlePanel.GetInstance().gcom.GetTransition("t1").Stop();
        GuideBattlePanel.GetInstance().wordsText.visible = false;



        mySequence = DOTween.Sequence();
        mySequence.PrependInterval(1);

        mySequence.AppendCallback(() =>
        {
            FairyGUI.Transition trans = GuideBattlePanel.GetInstance().gcom.GetTransition("t2");
            trans.Stop();
            // dialogOver gates the panel's skip handling, so skipping becomes possible only after
            // t2 completes.
            trans.Play(delegate { 
                GuideBattlePanel.GetInstance().dialogOver = true;
            });

        });

        mySequence.AppendInterval(2);

        //目标x
        float targetdiszhuangmaohu = heroposlist[getguideheros(5).posindex - 1].x;
        //当前x
        float dangqiandiszhuangmaohu = getguideheros(5).transform.position.x;
        //开始和结束的距离
        float dis = Math.Abs(targetdiszhuangmaohu - dangqiandiszhuangmaohu);
        // All heroes were offset by the same initx, so one duration serves every run-in. For
        // example, dis = 10 gives t1 = 10 / 5 = 2 seconds. The positions are read when the
        // sequence is built, before anyone moves.
        float t1 = dis / runspeed;

        mySequence.AppendCallback(() =>
        {
            getguideheros(5).PlayRun();

            getguideheros(5).transform.DOLocalMoveX(heroposlist[getguideheros(5).posindex - 1].x, t1).SetEase(Ease.Linear).OnComplete(() =>
                {
                    getguideheros(5).PlayIdle();

                    getguideheros(5).Talk("终于到这了，魔王就在洞窟深处。");

                });

        });

        // Waits for the run (t1) plus one second for the spoken line before the next heroes start.
        mySequence.AppendInterval(t1 + 1);

        mySequence.AppendCallback(() =>
        {

            getguideheros(4).PlayRun();
            getguideheros(4).transform.DOLocalMoveX(heroposlist[getguideheros(4).posindex - 1].x, t1).SetEase(Ease.Linear).OnComplete(() =>
            {
                getguideheros(4).PlayIdle();
            });

            getguideheros(6).PlayRun();
            getguideheros(6).transform.DOLocalMoveX(heroposlist[getguideheros(6).posindex - 1].x, t1).SetEase(Ease.Linear).OnComplete(() =>
            {
                getguideheros(6).PlayIdle();
            });

        });

        mySequence.AppendInterval(t1 + 1);

        mySequence.AppendCallback(() =>
        {
            getguideheros(4).Talk("魔王就在里面嘛？");


        });
        mySequence.AppendInterval(2);

        mySequence.AppendCallback(() =>
        {
            getguideheros(6).Talk("从公会那获得的情报，应该不会错的!");


        });



        mySequence.AppendInterval(2);

        mySequence.AppendCallback(() =>
        {
            // Indices 3 to 5 are slots 7, 8 and 9, the heroes that speak from talktable.
            for (int i = 3; i < guideheros.Count; i++)
            {
                guideheros[i].PlayRun();
                // The OnComplete lambda runs later, after the shared loop variable i has moved
                // past the list, so it captures this per-iteration copy instead.
                GuidePlayer p = guideheros[i];
                guideheros[i].transform.DOLocalMoveX(heroposlist[guideheros[i].posindex - 1].x, t1).SetEase(Ease.Linear).OnComplete(() =>
                {
                    p.PlayIdle();
                });


            }
        });

        // Slightly longer than the run, so the first talktable line (delay 0) starts after the
        // heroes arrive.
        mySequence.AppendInterval(t1 + 0.2f);


        // s, player and talkstr are declared inside the loop body, so each appended callback keeps
        // its own row rather than the last one.
        for (int i = 0; i < talktable.Length; i++)
        {
            string[] s = talktable[i];
           GuidePlayer player= getguideheros(int.Parse(s[0]));
            string talkstr = s[1];
            float time = float.Parse(s[2]);
            mySequence.AppendInterval(time);
            mySequence.AppendCallback(() =>
            {
                player.Talk(talkstr);

            });


        }

       

        mySequence.AppendInterval(2.5f);
        mySequence.AppendCallback(() =>
        {
            // Five-second shake while every hero plays Surprise; the 5.5-second interval after it
            // lets the shake finish.
            MainCamera.transform.DOShakePosition(5, new Vector3(0.4f, 0.2f, 0.1f), 10, 90, false, true).SetEase(Ease.Linear);

            for (int i = 0; i < guideheros.Count; i++)
            {
                guideheros[i].Surprise(7);

            }

        });

        mySequence.AppendInterval(5.5f);
        mySequence.AppendCallback(() =>
        {
            //移动到怪堆那里去
            float targetx = initx;

            // Pans to x = initx, the same offset Init used to place the monster right of its slot.
            MainCamera.transform.DOLocalMoveX(targetx, 1).SetEase(Ease.InOutSine);


        });

        float t2 = Math.Abs(monsterposlist[guidemonsters[0].posindex - 1].x - guidemonsters[0].transform.position.x) / runspeed;

        mySequence.AppendInterval(1.6f);
        mySequence.AppendCallback(() =>
        {
            // guidemonsters[0] is the single monster, from slot 8.
            guidemonsters[0].Talk("是谁这么吵影响我睡觉！");

        });

        mySequence.AppendInterval(2);
        mySequence.AppendCallback(() =>
        {
            guidemonsters[0].PlayAttack2();
            AudioManager.GetInstance().PlaySound("dragon_2-2");


        });


        mySequence.AppendInterval(1f);

        mySequence.AppendCallback(() =>
        {
            // Second, stronger shake with more vibrato. The sequence does not wait for its three
            // seconds and moves on after its own 1-second interval.
            MainCamera.transform.DOShakePosition(3, new Vector3(0.5f, 0.2f, 0.1f), 15, 90, false, true).SetEase(Ease.Linear).OnComplete(() =>
            {

            });





        });
        mySequence.AppendInterval(1);

        mySequence.AppendCallback(() =>
        {
            // gotoBattle runs when t3 completes, ending the cutscene.
            GuideBattlePanel.GetInstance().gcom.GetTransition("t3").Play(gotoBattle);
        });



    }

    private float camerainitx = 0;

    private float beginMoveCameraX = 0;

    /// <summary>
    /// Registered as the panel's backaction in Init; the panel calls it when the skip hold fills.
    /// </summary>
    private void OnTouchBack()
    {
        CloseGuide();
    }

    /// <summary>
    /// Setting guideindex to 2 first makes any pending narration callback skip its t0 replay and
    /// any later TalkAction call return.
    /// </summary>
    private void CloseGuide()
    {
        guideindex = 2;
        Debug.Log("结束剧情引导");
        // With backaction null, later skip holds on the panel take its battle branch.
        GuideBattlePanel.GetInstance().backaction = null;
        if (wordsSequence != null)
        {
            wordsSequence.Pause();
        }
        if (mySequence != null)
        {
            mySequence.Pause();
        }
        GuideBattlePanel.GetInstance().wordsText.visible = false;
        // opentrans and closetrans are set only in worldsAction, so this check covers a close
        // before narration started.
        if (opentrans != null)
        {
            opentrans.Stop();
            closetrans.Stop();

        }

        for (int i = 0; i < guideheros.Count; i++)
        {
            guideheros[i].Dispose();

        }
        for (int i = 0; i < guidemonsters.Count; i++)
        {
            guidemonsters[i].Dispose();

        }
        // The next GetInstance builds a fresh instance; the disposed players are not reused.
        _instance = null;
    }

    private void gotoBattle()
    {
        // Same teardown as CloseGuide, followed by the hand-over to the battle.
        guideindex = 2;
        Debug.Log(" 去战斗");
        GuideBattlePanel.GetInstance().backaction = null;
        if (wordsSequence != null)
        {
            wordsSequence.Pause();
        }
        if (mySequence != null)
        {
            mySequence.Pause();
        }
        GuideBattlePanel.GetInstance().wordsText.visible = false;
        if (opentrans != null)
        {
            opentrans.Stop();
            closetrans.Stop();

        }

        for (int i = 0; i < guideheros.Count; i++)
        {
            guideheros[i].Dispose();

        }
        for (int i = 0; i < guidemonsters.Count; i++)
        {
            guidemonsters[i].Dispose();

        }
        BattleManager.GetInstance().StartGuideBattle();

        // Hides the skip button and has the panel reveal it again one second later. Because
        // backaction is already null, a skip during the battle ends the battle.
        GuideBattlePanel.GetInstance().visclosebtn();
        _instance = null;
    }


    private GameObject MainCamera;
    private GameObject blcakImage;

    #region 动画逻辑


    FairyGUI.Transition opentrans;
    FairyGUI.Transition closetrans;



    /// <summary>
    /// Narration and talk-phase sequences; both teardown methods pause them.
    /// </summary>
    public Sequence wordsSequence;
    public Sequence mySequence;



    #endregion

    private void Update()
    {

    }

    #region 引导配置


    /// <summary>
    /// Slot positions 1 to 9 at indices 0 to 8, read from the scene in Init.
    /// </summary>
    private List<Vector3> heroposlist = new List<Vector3>();
    private List<Vector3> monsterposlist = new List<Vector3>();

    private List<HeroSave> herolist = new List<HeroSave>();
    private List<MonsterIdLv> mteamlist = new List<MonsterIdLv>();



    private List<GuidePlayer> guideheros = new List<GuidePlayer>();

    private List<GuidePlayer> guidemonsters = new List<GuidePlayer>();

    /// <summary>
    /// One row per slot, as {slot, hero id, level, step}. Init reads columns 1 to 3 and builds the
    /// resource path by appending the id.
    /// </summary>
    private int[][] guideHeroIDs = {
        new int[]{1,0,1,1},
        new int[]{2,0,1,1},
        new int[]{3,0,1,1},
		new int[]{4,2,50,1},
		new int[]{5,1,50,1},
		new int[]{6,3,50,1},
		new int[]{7,12,50,1},
		new int[]{8,15,50,1},
		new int[]{9,17,50,1}

        };
    /// <summary>
    /// Same layout as guideHeroIDs; only the slot 8 row names a monster.
    /// </summary>
    private int[][] guideMonsterIDs = {
        new int[]{1,0,1,1},
        new int[]{2,0,1,1},
        new int[]{3,0,1,1},
        new int[]{4,0,1,1},
        new int[]{5,0,1,1},
        new int[]{6,0,1,1},
        new int[]{7,0,1,1},
        new int[]{8,33,1,1}

        };

    /// <summary>
    /// Rows are {hero slot, line, delay before it in seconds}. Slots must be 4 to 9, or
    /// getguideheros returns null.
    /// </summary>
    private string[][] talktable = new string[][]
        {
            new string[]{"7","就让魔王尝尝我的圣枪的厉害！","0"},
            new string[]{"8","我要把它冻成冰棒！","2"},
            new string[]{"9","你们都让开，魔王是我的猎物。","2"}

        };



    #endregion
}
