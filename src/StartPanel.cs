/*
 * Builds the title screen: Init wires the quit, start and recover buttons and starts fetching
 * announcements, and Show picks a button layout from the platform, channel and saved account. The
 * two layouts set different controller states and navigation tables. Starting hides and disposes
 * this panel and, unless CheckGuide returns true, goes through a fake loading screen to the main
 * menu.
 */
using FairyGUI;
using GSDKUnityLib;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class StartPanel : GPanelBase
{
    private GObject findBackBtn;
    private static StartPanel _instance;
    private GObject startbtn;
    private GObject startBtn2;
    private ControlUITVG control;

    public override void Init(GComponent c)
    {
        base.Init(c);
        this.control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject closeBtn = c.GetChild("CloseBtn");
        closeBtn.onClick.Add(this.Quit);
        this.control.backBtn = UIManager.GetInstance().AddTvBtnG(closeBtn);
        this.startbtn = c.GetChild("StartBtn");
        this.startbtn.onClick.Add(this.Start);
        // Both start buttons and the recover button are created untouchable.
        this.startbtn.touchable = false;
        this.startBtn2 = c.GetChild("startBtn2");
        this.startBtn2.onClick.Add(this.Start);
        this.startBtn2.touchable = false;
        this.findBackBtn = c.GetChild("findBackBtn");
        this.findBackBtn.touchable = false;
        this.findBackBtn.onClick.Add(delegate {
            SettingPanel.GetInstance().GetListBtn();
        });
        List<TVBtnG> controlBtns = new List<TVBtnG>();
        controlBtns.Add(UIManager.GetInstance().AddTvBtnG(this.startbtn));
        this.control.refreshButtonsTable(controlBtns, controlBtns.Count, controlBtns.Count, 1, 0, 0);
        this.gcom.GetChild("channel").asTextField.text = GSDK.Instance.GSDKChannelName + GSDK.Instance.PackageVersionName;
        GameObject fx = (GameObject) UnityEngine.Object.Instantiate(Resources.Load("hylm/fx/startfx"));
        GoWrapper goWrapper = new GoWrapper(fx);
        this.gcom.GetChild("fx").asGraph.SetNativeObject(goWrapper);
        this.GetAnnouceList();
    }

    /// <summary>
    /// Skipped on the internal network platform and on the cyberTV channel. Every notice content is
    /// appended to the game's announcement list, but only titles ending in an asterisk go to the
    /// popup, with the asterisk removed and the title colored, so "Event*" is listed as "Event"
    /// inside a color tag.
    /// </summary>
    public void GetAnnouceList()
    {
        if (!GSDK.Instance.IsInternalNetworkPlatform() && (GSDK.Instance.GSDKChannelName != "cyberTV"))
        {
            HttpLoadingPanel.GetInstance().Show(true);
            testHttp.GetInstance().GetNotice(delegate (JsonData result) {
                List<Annouce> annoucelist = new List<Annouce>();
                for (int i = 0; i < result["data"].Count; i++)
                {
                    string content = (string) result["data"][i]["content"];
                    string title = (string) result["data"][i]["title"];
                    GameManager.GetInstance().AnnounceList.Add(content);
                    if (title.EndsWith("*"))
                    {
                        Annouce annouce = new Annouce {
                            title = "[color=#F0E0B6,#F09956]" + title.Remove(title.Length - 1) + "[/color]",
                            content = content
                        };
                        annoucelist.Add(annouce);
                    }
                }
                // The popup opens only when at least one title was marked.
                if (annoucelist.Count > 0)
                {
                    AnnoucePanel.GetInstance().Refresh(annoucelist);
                }
            });
        }
    }

    private void QuitYes()
    {
        Application.Quit();
    }

    /// <summary>
    /// In the Windows editor the layout with the recover button is always used; on the internal
    /// platform or cyberTV the plain start layout is used; otherwise an account of "0" or an id of
    /// 0 picks the recover layout.
    /// </summary>
    private void RefreshUIandBtnByAccount()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            this.SetHaveSaveBtn();
        }
        else if (GSDK.Instance.IsInternalNetworkPlatform() || (GSDK.Instance.GSDKChannelName == "cyberTV"))
        {
            this.SetNoSaveBtn();
        }
        else if ((GameManager.GetInstance().savedata.account.saveaccount == "0") || (GameManager.GetInstance().savedata.account.saveid == 0))
        {
            this.SetHaveSaveBtn();
        }
        else
        {
            this.SetNoSaveBtn();
        }
    }

    /// <summary>
    /// Controller state 1 with startBtn2 and the recover button as the navigation entries.
    /// </summary>
    private void SetHaveSaveBtn()
    {
        this.SetControllerState("c1", 1);
        List<TVBtnG> controlBtns = new List<TVBtnG>();
        controlBtns.Add(UIManager.GetInstance().AddTvBtnG(this.startBtn2));
        controlBtns.Add(UIManager.GetInstance().AddTvBtnG(this.findBackBtn));
        this.control.refreshButtonsTable(controlBtns, controlBtns.Count, controlBtns.Count, 1, 0, 0);
    }

    private void SetNoSaveBtn()
    {
        this.SetControllerState("c1", 0);
        List<TVBtnG> controlBtns = new List<TVBtnG>();
        controlBtns.Add(UIManager.GetInstance().AddTvBtnG(this.startbtn));
        this.control.refreshButtonsTable(controlBtns, controlBtns.Count, controlBtns.Count, 1, 0, 0);
        // In this layout any direction key also starts the game.
        this.control.upAction = this.control.downAction = this.control.leftAction = this.control.rightAction = this.Start;
    }

    /// <summary>
    /// When the platform provides its own exit dialog, OnAppExiting is called only if the player
    /// confirms; otherwise an in-game prompt calls QuitYes on yes.
    /// </summary>
    private void Quit()
    {
        if (GSDK.Instance.hasPlatformExitGame())
        {
            GSDK.Instance.platformExitGame(delegate (bool exit) {
                if (exit)
                {
                    GSDK.Instance.OnAppExiting();
                }
            });
        }
        else
        {
            NoticePanel.GetInstance().Refresh("是否退出游戏？", true, this.QuitYes, false, false);
        }
    }

    private void Start()
    {
        // The panel is disposed before the guide check, so it is gone whichever path follows.
        this.Show(false);
        if (!GameManager.GetInstance().CheckGuide())
        {
            LoadingPanel.GetInstance().LoadingFake(() => {
                MainMenu.GetInstance().Show(true);
            });
        }
    }

    public override void Show(bool b)
    {
        if ((this.gcom == null) || (this.transform == null))
        {
            UIPackage.AddPackage("ui/start");
            GComponent panel = UIPackage.CreateObject("start", "StartPanel").asCom;
            GRoot.inst.AddChild(panel);
            this.Init(panel);
            this.gcom.fairyBatching = true;
            this.gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b)
        {
            RefreshUIandBtnByAccount();
            // Unlike hiding, showing registers the view with UIControlG; Show(false) unloads the
            // package and disposes without calling closeUI.
            UIControlG.GetInstance().changeUIImmediatly(base.transform.gameObject);
        }
        else
        {
            UIPackage.RemovePackage("ui/start");
            this.Dispose();
        }
    }

    public static StartPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new StartPanel();
        }
        return _instance;
    }
}
