/*
 * Implements the in-battle pause menu as a singleton FairyGUI panel. Showing it sets
 * Time.timeScale to 0, pauses the BGM and switches controller "c1" by battle type. Init wires the
 * retry, back and continue buttons and registers them with ControlUITVG, with continue also acting
 * as the back button. Each handler hides the panel first. Retry restarts the battle, and continue
 * resumes speed and BGM. Back either returns from a LEVEL battle to the main menu or counts the
 * fight as lost.
 */
using UnityEngine;
using System.Collections.Generic;
using FairyGUI;
using DG.Tweening;
using UnityEngine.Events;

public class PausePanel : GPanelBase
{
    static PausePanel _instance;
    public static PausePanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new PausePanel();
        }
        return _instance;
    }

    public PausePanel()
    {
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        ControlUITVG vg = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        //上按钮
        {
            //重试
            GObject but = c.GetChild("AgainBtn");
            but.onClick.Add(AgainBtn);
            //返回
            GObject but0 = c.GetChild("BackBtn");
            but0.onClick.Add(BackBtn);
            //继续

            GObject but1 = c.GetChild("ContinueBtn");
            but1.onClick.Add(ContinueBtn);
            var but1TVG = UIManager.GetInstance().AddTvBtnG(but1);//必须先加进去
            // The continue button doubles as the back action for this menu.
            vg.backBtn = but1TVG;
            //设置穿透按钮组
            List<TVBtnG> list = new List<TVBtnG>();
            list.Add(UIManager.GetInstance().AddTvBtnG(but));
            list.Add(UIManager.GetInstance().AddTvBtnG(but0));
            list.Add(but1TVG);
            vg.isGetOldBut = false;//是否接替之前上一级的按钮
            // All three buttons are passed, with both counts equal to list.Count, which is 3.
            vg.refreshButtonsTable(list, list.Count, list.Count, 1, 2, 0);//刷新

        }


    }




    void AgainBtn()
    {
        // Show(true) froze time at scale 0, so it is restored before the battle is rebuilt.
        Time.timeScale = 1;
        Show(false);
        BattleManager.GetInstance().EndBattle(); //仍然需要置空舞台
        // EndBattle runs first, so the new battle starts on a cleared stage.
        BattleManager.GetInstance().StartBattle();
        AudioManager.GetInstance().StopBGM();

    }

    void ContinueBtn()
    {

        // Time.timeScale is not set here; resuming speed is left to BattleManager.RefreshSpeed.
        Show(false);
        BattleManager.GetInstance().RefreshSpeed();
        AudioManager.GetInstance().ContinueBGM();
    }

    void BackBtn()
    {
        //情况1:战斗格斗中退出就判输
        Time.timeScale = 1;

        Show(false);



        // A LEVEL battle ends normally and unloads the scene. Only once unloading completes is the
        // main menu shown.
        if (BattleManager.GetInstance().battletype == BattleType.LEVEL)
        {

            BattleManager.GetInstance().EndBattle();
            LoadingPanel.GetInstance().UnloadScene(()=> { MainMenu.GetInstance().Show(true); });
        }


        else
        {
            // For other battle types, the battle coroutine is stopped and progress is forced to
            // LOSE before the AI lose panel opens.
            BattleManager.GetInstance().StopCorotine();
            BattleManager.GetInstance().battleprogress = BattleProgress.LOSE;
            AILosePanel.GetInstance().Show(true);

        }
    }



    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            GComponent panel = UIPackage.CreateObject("battle", "PausePanel").asCom;
            GRoot.inst.AddChild(panel);
            Init(panel);
            // Sorting order 498 draws the menu above siblings with a lower order.
            panel.sortingOrder = 498;
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }
        base.Show(b);

        if (b)
        {

            UIControlG.GetInstance().addUI(transform.gameObject);
            // Time is frozen while the menu is up; every button handler unfreezes it, directly or
            // through BattleManager.
            Time.timeScale = 0;
            AudioManager.GetInstance().PauseBGM();
            switch (BattleManager.GetInstance().battletype)
            {
                case BattleType.LEVEL:
                    break;
                case BattleType.AI:
                    break;
                case BattleType.GUIDE:
                    break;
            }
            // Controller "c1" shows page 0 for LEVEL battles and page 1 for all other types.
            if (BattleManager.GetInstance().battletype == BattleType.LEVEL)
            {
                SetControllerState("c1", 0);
            }
            else
            {
                SetControllerState("c1", 1);
            }
        }
        else
        {
            // Unlike the other panels, hiding does not Dispose. Init therefore runs once, and
            // click handlers are never added twice.
            UIControlG.GetInstance().closeUI(transform.gameObject);
        }
    }
}
