/*
 * Runs a step-by-step equipment tutorial overlay whose steps are the pages of controller "c1",
 * with child i of the root component belonging to page i. Show(true) builds the view and sets up
 * page 0. Each ContinueBtn click then moves c1 to guideIndex, and the controller's onChanged
 * handler OnChanged first runs the action armed by the page just left, then sets up the new page.
 * A page shows either typed dialogue beside a portrait, or a button laid over a real menu control
 * together with the navigation that click should trigger. Actions that hide the overlay pause the
 * guide until GoOnGuide resumes it, and after the last page the guide hides, records progress in
 * the save data and opens the pub panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using UnityEngine.UI;

public class GuideEquip:GPanelBase
{

    /// <summary>
    /// One key-navigation controller per c1 page, all attached to the root game object; index i
    /// matches child i and page i, and the current page's one is added to UIControlG while the
    /// previous page's is closed when the player moves on.
    /// </summary>
    private List<ControlUITVG> controls = new List<ControlUITVG>();

    private Typer typer;

    /// <summary>
    /// Index of the next page to set up: OnChanged increments it after each visible page, so while
    /// page k is shown it holds k+1. Example with three pages: Show(true) sets up page 0 (index 1),
    /// two clicks set up pages 1 and 2 (index 3), and the third click finds 3 &gt;= 3 and ends the
    /// guide.
    /// </summary>
    private int guideIndex;

    /// <summary>
    /// Deferred step armed by the current page and run at the start of the next OnChanged, that is
    /// after the player clicks through; it is cleared once run.
    /// </summary>
    private System.Action action;

    /// <summary>
    /// Set to false by Show(true) and back to true by Show(false).
    /// </summary>
    public bool guideOver = true;

    /// <summary>
    /// Cleared while the "高亮碎片" page waits in RecoverControl; it blocks both ContinueButton and the
    /// quit keys until the coroutine sets it back.
    /// </summary>
    private bool canContinue = true;

    private MonoComponent mono;

    private float timeScale;

    private static GuideEquip _instance;

    public static GuideEquip GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GuideEquip();
        }
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);

        // Each c1 page gets its own full-screen child, a click handler on that child's ContinueBtn
        // and a one-button navigation table built from it.
        for (int i = 0; i < GetControllerPageCount("c1"); i++)
        {

            controls.Add(c.displayObject.gameObject.AddComponent<ControlUITVG>());

            GObject btn = c.GetChildAt(i).asCom.GetChild("ContinueBtn");

            c.GetChildAt(i).asCom.MakeFullScreen();

            btn.onClick.Add(ContinueButton);

            List<TVBtnG> list = new List<TVBtnG>
            {
                UIManager.GetInstance().AddTvBtnG(btn)
            };
            controls[i].refreshButtonsTable(list, 1, 1, 1, 0, 0);
        }
        // ContinueButton acts only when this typer's finish flag is set.
        typer = gcom.displayObject.gameObject.AddComponent<Typer>();

        mono = gcom.displayObject.gameObject.AddComponent<MonoComponent>();
        // The MonoComponent forwards its per-frame update to Update and also hosts the
        // RecoverControl coroutine.
        mono.OnUpdate = Update;
    }
    void Update()
    {
        if (canContinue)
        {
            // Escape or joystick button 1 quits through the main menu, but only while input is not
            // paused and the notice panel is absent or hidden.
            if (ControlUITVG.GetKeyDownForChannel(KeyCode.Escape) || ControlUITVG.GetKeyDownForChannel(KeyCode.JoystickButton1))
            {
                if (NoticePanel.GetInstance().gcom == null || !NoticePanel.GetInstance().gcom.visible)
                {
                    MainMenu.GetInstance().Quit(false);
                }
            }
        }
    }

    void ContinueButton()
    {
        if (canContinue && typer.finish)
        {
            // Past the last page, Show(false) runs while guideIndex is still one past the last
            // page, because it closes controls[guideIndex - 1]; GuideOver then opens the pub
            // panel.
            if (guideIndex >= controls.Count)
            {
                Show(false);
                GuideOver();
                return;
            }

            if (guideIndex >= 1)
            {
                // Closes the controller of the page being left; at guideIndex 0 there is no
                // previous page.
                UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);
            }
            // Switching c1 fires onChanged, which calls OnChanged for the new page.
            SetControllerState("c1", guideIndex);
        }
    }

    void OnChanged()
    {
        // Runs the step armed by the page just left, such as opening the equipment panel, before
        // the new page is set up.
        if (action != null)
        {
            action();
            action = null;
        }

        // An action that hid the overlay (GoEquip, GoPubEquip) stops processing here without
        // advancing guideIndex, so GoOnGuide later reruns this method for the same page.
        if (!gcom.visible)
        {
            return;
        }

        UIControlG.GetInstance().addUI(controls[guideIndex].gameObject);

        // Pages whose c1 name starts with "说" show typed dialogue with a portrait; they drop any
        // pending action unless the name ends with one of the two close suffixes below.
        if (GetControllerNowName("c1").StartsWith("说"))
        {
            action = null;
            //引导图
            typer.SetComponent(gcom.GetChildAt(guideIndex).asCom.GetChild("title").asTextField, gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom, true);
            typer.StartType(gcom.GetChildAt(guideIndex).asCom.GetChild("title").asTextField.text, null);

            // The portrait prefab is loaded from "hylm/" plus the page's leaderID text and must
            // contain a child named "skeleton".
            GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("hylm/" + gcom.GetChildAt(guideIndex).asCom.GetChild("leaderID").asTextField.text));
            SkeletonAnimation skele = obj.transform.FindChild("skeleton").GetComponent<SkeletonAnimation>();
            skele.transform.localScale = new Vector3(120, 120, 120);
            //动画
            if (!gcom.GetChildAt(guideIndex).asCom.GetChild("leaderID").asTextField.text.Equals("leader"))
            {
                skele.state.SetAnimation(0, "idle", true);
                gcom.GetChildAt(guideIndex).asCom.GetController("c2").selectedIndex = 1;
            }
            // A timeScale of 0 keeps the skeleton still on its current pose.
            skele.timeScale = 0;

            GoWrapper go = new GoWrapper(skele.gameObject);
            gcom.GetChildAt(guideIndex).asCom.GetChild("leader").asGraph.SetNativeObject(go);

            // The instantiated root is destroyed only after its skeleton has been handed to the
            // GoWrapper.
            GameObject.Destroy(obj);

            // The close runs on the next OnChanged, so the panel stays behind the dialogue until
            // the player continues.
            if (GetControllerNowName("c1").EndsWith("关闭装备"))
            {
                action = CloseEquipPanel;
            }
            else if (GetControllerNowName("c1").EndsWith("关闭召唤"))
            {
                action = ClosePubPanel;
            }
        }
        else if (GetControllerNowName("c1").StartsWith("引导进入召唤"))
        {
            action = GotoPubPanel;
            // Navigation pages move ContinueBtn to the root-space position of the real control it
            // stands for, so the click lands where that control sits; the matching action performs
            // the navigation on the next page change.
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = MainMenu.GetInstance().pubbtn.LocalToRoot(Vector2.zero, GRoot.inst);
        }
        else if (GetControllerNowName("c1").Equals("引导进入装备"))
        {
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = MainMenu.GetInstance().equipbtn.LocalToRoot(Vector2.zero, GRoot.inst);
            action = GotoEquip;
        }
        else if (GetControllerNowName("c1").StartsWith("引导进入碎片"))
        {
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = EquipPanel.GetInstance().pieceBtn.LocalToRoot(Vector2.zero, GRoot.inst);
            action = EnterEquipPiece;
        }
        else if (GetControllerNowName("c1").StartsWith("引导免费召唤"))
        {
            GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("hylm/box"));
            SkeletonAnimation skele = obj.GetComponent<SkeletonAnimation>();
            skele.transform.localScale = new Vector3(35, 35, 35);
            skele.initialSkinName = "1";
            skele.Reset();
            skele.state.SetAnimation(0, "idle", true);
            GoWrapper go = new GoWrapper(skele.gameObject);
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.GetChild("chest").asGraph.SetNativeObject(go);

            // The free-summon page shows a looping chest animation with skin "1" inside
            // ContinueBtn and places the button over the pub panel's "equipCoinBtn"; the pub
            // panel's gcom must already exist at this point.
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = PubPanel.GetInstance().gcom.GetChild("equipCoinBtn").LocalToRoot(Vector2.zero, GRoot.inst);
            action = GoPubEquip;
        }
        else if (GetControllerNowName("c1").StartsWith("引导进入英雄"))
        {
            action = GotoHero;
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = MainMenu.GetInstance().herobtn.LocalToRoot(Vector2.zero, GRoot.inst);
        }
        else if (GetControllerNowName("c1").Equals("引导进入装备选择"))
        {
            action = GotoEquipChoose;
            // Needs at least one equip item in the hero detail list; the button sits over the
            // first one.
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = HeroPanel.GetInstance().heropaneldetail.equipitemList[0].gcom.LocalToRoot(Vector2.zero, GRoot.inst);
        }
        else if (GetControllerNowName("c1").Equals("引导选择装备"))
        {
            action = GoEquip;
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.GetController("c1").selectedIndex = 1;
            // The button mimics the first saved Arms equipment, showing its icon, its name and
            // "攻击+" followed by its att value; at least one Arms save must exist.
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.icon = "ui://Lib/" + GameManager.GetInstance().savedata.GetEquipSaveListByType(EquipType.Arms)[0].GetInfo().icon;
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.GetChild("title").text = GameManager.GetInstance().savedata.GetEquipSaveListByType(EquipType.Arms)[0].GetInfo().name;
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.GetChild("des").text = "攻击+" + GameManager.GetInstance().savedata.GetEquipSaveListByType(EquipType.Arms)[0].GetInfo().att;
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = ChangeEquipPanel.GetInstance().equipitemlist[0].gcom.LocalToRoot(Vector2.zero, GRoot.inst);
        }
        else if (GetControllerNowName("c1").Equals("高亮碎片"))
        {
            // The highlight page blocks input and lets RecoverControl advance the guide by itself.
            mono.StartCoroutine(RecoverControl());
            canContinue = false;
        }

        // Reached for every visible page, so guideIndex now names the next page.
        guideIndex++;

    }

    /// <summary>
    /// Waits for the end of the frame, lays the overlays "equip0" and "equip1" over the equipment
    /// panel's item list in reverse order (equip0 over child 1, equip1 over child 0), fills them
    /// from the first two piece saves with name plus "碎片" and a count out of 10, then after one
    /// second re-enables input and calls ContinueButton. Needs two entries in equippiecesaves and
    /// two children in itemlistObj.
    /// </summary>
    IEnumerator RecoverControl()
    {
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < 2; i++)
        {
            gcom.asCom.GetChild("equip" + i).visible = true;
            gcom.asCom.GetChild("equip" + i).position = EquipPanel.GetInstance().itemlistObj.GetChildAt(1 - i).LocalToRoot(Vector2.zero, GRoot.inst);
            gcom.asCom.GetChild("equip" + i).asCom.icon = "ui://Lib/" + GameManager.GetInstance().localdata.GetEquipInfo(GameManager.GetInstance().savedata.equippiecesaves[i].id).icon;
            gcom.asCom.GetChild("equip" + i).asCom.text = GameManager.GetInstance().localdata.GetEquipInfo(GameManager.GetInstance().savedata.equippiecesaves[i].id).name + "碎片";
            gcom.asCom.GetChild("equip" + i).asCom.GetChild("count").text = GameManager.GetInstance().savedata.equippiecesaves[i].count + "/10";
        }
        yield return new WaitForSeconds(1f);
        canContinue = true;
        ContinueButton();
    }

    void GotoEquipChoose()
    {
        HeroPanel.GetInstance().heropaneldetail.EquipClick(HeroPanel.GetInstance().heropaneldetail.equipitemList[0]);
    }

    void GoEquip()
    {
        // Hides the overlay so the guide pauses, applies the first equip item's save and turns off
        // UIControlG key handling until GoOnGuide restores it.
        gcom.visible = false;
        ChangeEquipPanel.GetInstance().changeClick(ChangeEquipPanel.GetInstance().equipitemlist[0].equipsave);
        UIControlG.CanResponseKeyControlUITV = false;
    }

    void GotoHero()
    {
        // Moves the main menu's key focus onto the hero button before opening the hero panel at
        // index 0.
        MainMenu.GetInstance().control.ChangeChooseBtn(MainMenu.GetInstance().herobtn.displayObject.gameObject.GetComponent<TVBtnG>());
        HeroPanel.GetInstance().open(0);
    }

    void EnterEquipPiece()
    {
        EquipPanel.GetInstance().pagonclick(4);
    }

    void GotoEquip()
    {
        EquipPanel.GetInstance().Show(true);
    }

    void ClosePubPanel()
    {
        PubPanel.GetInstance().Show(false);
    }

    void CloseEquipPanel()
    {
        EquipPanel.GetInstance().Show(false);
    }

    void GoPubEquip()
    {
        // Hides the overlay so the guide pauses until GoOnGuide, then calls the pub panel's
        // equipment-coin purchase with true.
        gcom.visible = false;
        PubPanel.GetInstance().equipCoinBuyAction(true);
    }

    void GotoPubPanel()
    {
        PubPanel.GetInstance().Show(true);
    }

    void GuideOver()
    {
        // Runs after Show(false) has disposed the guide, leaving the pub panel open with button 4
        // chosen.
        PubPanel.GetInstance().Show(true);
        PubPanel.GetInstance().control.ChangeChooseBtn(4);
    }

    /// <summary>
    /// Resume entry after a hiding action: shows the overlay, restores key handling and reruns
    /// OnChanged for the paused page.
    /// </summary>
    public void GoOnGuide()
    {
        gcom.visible = true;
        UIControlG.CanResponseKeyControlUITV = true;
        OnChanged();
    }

    public override void Show(bool b)
    {
        // The view is built on demand: four packages are loaded, the guideEquip component is
        // created at sortingOrder 450, and Init wires every page.
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/equip");
            UIPackage.AddPackage("ui/guide");
            UIPackage.AddPackage("ui/pub");
            UIPackage.AddPackage("ui/hero");
            GComponent gcompnent = UIPackage.CreateObject("guide", "guideEquip").asCom;
            GRoot.inst.AddChild(gcompnent);
            gcompnent.sortingOrder = 450;
            Init(gcompnent);
            gcom.fairyBatching = true;

        }
        base.Show(b);
        if (b)
        {
            MainMenu.GetInstance().HideHero(true);
            // Restarts at page 0, which OnChanged sets up directly; the onChanged handler is
            // attached afterwards for later page switches.
            guideIndex = 0;
            OnChanged();
            UIControlG.GetInstance().addUI(controls[0].gameObject);
            GetController("c1").onChanged.Add(OnChanged);
            // The stored equipment-guide entry is deleted as soon as the guide starts.
            GameManager.GetInstance().savedata.DeleteGuideEquip();
            guideOver = false;
        }
        else
        {
            guideOver = true;
            MainMenu.GetInstance().HideHero(false);
            // Requires guideIndex >= 1, which holds once Show(true) has run OnChanged on a visible
            // page.
            UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);

            UIPackage.RemovePackage("ui/guide");
            // Counts one more completion in slot 2 of the account guide array and writes all four
            // slots back through SetGuide.
            GameManager.GetInstance().savedata.account.guide[2]++;
            GameManager.GetInstance().savedata.SetGuide(GameManager.GetInstance().savedata.account.guide[0],
                                   GameManager.GetInstance().savedata.account.guide[1],
                                   GameManager.GetInstance().savedata.account.guide[2],
                                   GameManager.GetInstance().savedata.account.guide[3]);
            Dispose();
        }

    }
}
