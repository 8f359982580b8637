/*
 * A single lazily created popup shows equipment entries queued with AddItem. CheckShowFirst stores
 * the close callback and hands the first entry to PieceFullAniPanel instead of showing this panel.
 * Each later Close shows the next queued entry through CheckShow, and only when the queue is empty
 * does it clear the callback and really close. Showing starts a coroutine that, after one second,
 * advances controllers and plays a transition that ends by revealing the button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using UnityEngine.UI;

public class PieceFullPanel : GPanelBase
{
    private System.Action OnCloseAction;

    private static PieceFullPanel _instance;

    private RewardItem rewardItem;

    /// <summary>
    /// Added to the panel's GameObject in Init so that the FlyWord coroutine has a component to run
    /// on.
    /// </summary>
    MonoComponent mono;

    private Queue<EquipInfo> rewardQue = new Queue<EquipInfo>();

    public static PieceFullPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new PieceFullPanel();
        }
        return _instance;

    }

    public override void Init(GComponent c)
    {
        base.Init(c);

        ControlUITVG ctrl = c.displayObject.gameObject.AddComponent<ControlUITVG>();

        GObject backBtn = c.GetChild("CloseBtn");
        backBtn.onClick.Add(onbackBtn);
        ctrl.backBtn = UIManager.GetInstance().AddTvBtnG(backBtn);

        rewardItem = new RewardItem();

        rewardItem.Init(c.GetChild("Item").asCom);

        List<TVBtnG> list = new List<TVBtnG>();

        list.Add(ctrl.backBtn);

        ctrl.refreshButtonsTable(list, list.Count, 1, 1, 0, 0);

        mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
    }

    /// <summary>
    /// With no callback this goes through Close, which may show the next queued entry rather than
    /// hiding.
    /// </summary>
    public void onbackBtn()
    {
        if (OnCloseAction != null)
        {
            OnCloseAction();
        }
        else
        {
            Close();
        }
    }

    /// <summary>
    /// Example with three entries added: CheckShowFirst takes one, so two remain. The first close
    /// shows the second entry, the next close shows the third, and the close after that really
    /// closes.
    /// </summary>
    public override void Close()
    {
        if (CheckShow())
        {
            
        }
        else
        {
            OnCloseAction = null;
            base.Close();
        }
    }

    public void ClearRewardQue()
    {
        rewardQue.Clear();
    }

    public void AddItem(EquipInfo equip)
    {
        rewardQue.Enqueue(equip);
    }

    public bool CheckShowFirst(System.Action _OnCloseAction = null)
    {


        // Unlike the null check in OneItemPanel, this always assigns, so passing null clears an
        // earlier callback.
        OnCloseAction = _OnCloseAction;
   
        if (rewardQue.Count > 0)
        {
            EquipInfo equip = rewardQue.Dequeue();
            PieceFullAniPanel.GetInstance().Refresh(equip);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Show(true) runs twice on this path, here and again inside refresh, so FlyWord is started
    /// twice.
    /// </summary>
    public bool CheckShow()
    {
        if (rewardQue.Count > 0)
        {
            Show(true);
            EquipInfo equip = rewardQue.Dequeue();
            refresh(equip);
            return true;
        }
        return false;
    }


    /// <summary>
    /// Calls Show(true) first so gcom exists. Sets c1 from quality as S to 1, A to 2 and B to 3;
    /// other qualities leave c1 unchanged.
    /// </summary>
    public void refresh(EquipInfo equipInfo)
    {
        Show(true);
        gcom.GetChild("title").text = equipInfo.name;
        rewardItem.Refresh(new Reward(RewardType.Equip, equipInfo.id, 1), 0, true);

        switch (equipInfo.quality)
        {
            case Quality.S:
                SetControllerState("c1", 1);
                break;
            case Quality.A:
                SetControllerState("c1", 2);
                break;
            case Quality.B:
                SetControllerState("c1", 3);
                break;
        }

        // Controller c4 and equipText change only when the saved step is 1, and are otherwise left
        // as they were before.
        if (GameManager.GetInstance().savedata.GetEquipSave(equipInfo.id).step == 1)
        {
            gcom.GetController("c4").selectedIndex = 1;
            EquipAddition add = GameManager.GetInstance().GetEquipAddition(equipInfo, 1);
            gcom.GetChild("equipText").text = add.info.des + ": " + add.value;
        }
    }

    IEnumerator FlyWord()
    {
        // WaitForSeconds counts scaled time, so this delay stretches or pauses with
        // Time.timeScale.
        yield return new WaitForSeconds(1f);
        SetControllerState("c3", 1);

        // ShowButton runs when "openAct" finishes and sets c2 to 1.
        gcom.GetTransition("openAct").Play(ShowButton);
    }

    void ShowButton()
    {
        SetControllerState("c2", 1);
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            // The "rewardget" package is not added here, so it must already be loaded, for example
            // by OneItemPanel.
            GComponent gcompnent = UIPackage.CreateObject("rewardget", "PieceFullPanel").asCom;
            GRoot.inst.AddChild(gcompnent);
            Init(gcompnent);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b)
        {
            // Each Show(true) starts a new FlyWord coroutine on mono.
            mono.StartCoroutine(FlyWord());
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            if (UIPackage.GetByName("rewardget") != null && ShowAllRewardManager.GetInstance().CanRemovePackage)
            {
                UIPackage.RemovePackage("ui/rewardget");
            }
            // After Dispose, the next Show sees gcom or transform missing and rebuilds the panel.
            Dispose();
        }
    }
}
