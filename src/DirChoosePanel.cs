/*
 * A popup that shows one hero and offers up to four direction choices, each bound to a callback
 * passed to Refresh. Clicking an arrow or pressing the matching TV direction hides the panel and
 * then runs that callback; nothing happens when that callback is null. Every hide removes the
 * "ui/dirchoose" package and disposes the component. DisposeByOtherPanel does the same teardown
 * without going through UIControlG.
 */
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;

public class DirChoosePanel : GPanelBase
{
    private System.Action upAct;
    private System.Action downAct;
    private System.Action leftAct;
    private System.Action rightAct;

    private static DirChoosePanel _instance;
    /// <summary>
    /// Created with the panel and bound to the "icon" child in Init.
    /// </summary>
    private ChooseHeroBtn herobtn = new ChooseHeroBtn();
    //================================================================
    public DirChoosePanel()
    {
    }
    //================================================================
    public static DirChoosePanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new DirChoosePanel();
        }
        return _instance;
    }
    public override void Init(GComponent c)
    {
        base.Init(c);
        ControlUITVG control= c.displayObject.gameObject.AddComponent<ControlUITVG>();

        GObject closeBtn = c.GetChild("CloseBtn");
        closeBtn.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(closeBtn);

        herobtn.Init(c.GetChild("icon").asCom);

        control.upAction = UpBtn;
        control.downAction = DownBtn;
        control.leftAction = LeftBtn;
        control.rightAction = RightBtn;

        GComponent up = c.GetChild("Up").asCom;
        // Each arrow's c1 is set from 0 to 3 in the order Up, Down, Left, Right.
        c.GetChild("Up").asCom.GetController("c1").SetSelectedIndex(0);
        up.onClick.Add(UpBtn);
        GComponent down = c.GetChild("Down").asCom;
        c.GetChild("Down").asCom.GetController("c1").SetSelectedIndex(1);
        down.onClick.Add(DownBtn);
        GComponent left = c.GetChild("Left").asCom;
        c.GetChild("Left").asCom.GetController("c1").SetSelectedIndex(2);
        left.onClick.Add(LeftBtn);
        GComponent right = c.GetChild("Right").asCom;
        c.GetChild("Right").asCom.GetController("c1").SetSelectedIndex(3);
        right.onClick.Add(RightBtn);

        List<TVBtnG> dontcare = new List<TVBtnG>();
        control.refreshButtonsTable(dontcare,dontcare.Count, 0, 0, 0, 0);
    }
    private void UpBtn()
    {
        if (upAct != null)
        {
            // Show(false) closes and disposes this panel before the callback runs, so a callback
            // that opens another panel does so after this one is gone.
            Show(false);
            upAct();
        }
    }
    private void DownBtn()
    {
        if (downAct != null)
        {
            Show(false);
            downAct();
        }
    }
    private void LeftBtn()
    {
        if (leftAct != null)
        {
            Show(false);
            leftAct();
        }
    }
    private void RightBtn()
    {
        if (rightAct != null)
        {
            Show(false);
            rightAct();
        }
    }
    //================================================================
    public void Refresh(System.Action up, System.Action down,System.Action left,System.Action right,int heroid)
    {
        upAct = up;
        downAct = down;
        leftAct = left;
        rightAct = right;
        Show(true);
        // c1 goes to 1 when either sideways callback exists; nothing here sets it back to 0.
        if (left!=null||right!=null)
        {
            SetControllerState("c1", 1);
        }
        // herobtn shows the save for heroid in its DIRCHOOSE mode.
        herobtn.Refresh(GameManager.GetInstance().savedata.GetHeroSave(heroid),ChooseHeroType.DIRCHOOSE);
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/dirchoose");
            GComponent c = UIPackage.CreateObject("dirchoose", "DirChoosePanel").asCom;
            GRoot.inst.AddChild(c);
            Init(c);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b)
        {
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        { 
            // Every hide is final: the panel leaves UIControlG, its package is removed and the
            // component is disposed.
            UIControlG.GetInstance().closeUI(transform.gameObject);
            UIPackage.RemovePackage("ui/dirchoose");
            Dispose();
        }
    }
    public void DisposeByOtherPanel()
    { 
        // Same teardown as a hide, but without closeUI, for callers other than this panel.
        UIPackage.RemovePackage("ui/dirchoose");
        Dispose();
    }
}
