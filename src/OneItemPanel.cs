/*
 * A single lazily created popup shows queued rewards one at a time. Callers queue rewards with
 * AddItem, then call CheckShowFirst, which builds the UI through Show(true), dequeues one reward
 * and fills in its description, icon, quality frame and, for first-step equipment, a bonus line.
 * The back button runs the stored close callback if there is one, and otherwise hides the panel.
 * Hiding disposes the component and may unload the "rewardget" package, so the next Show rebuilds
 * everything from the package.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using UnityEngine.UI;

public class OneItemPanel : GPanelBase
{
    /// <summary>
    /// Added to the panel's GameObject in Init; openComplete checks that it still exists before
    /// re-enabling touch on it.
    /// </summary>
    private ControlUITVG control;

    private System.Action OnCloseAction;

    private static OneItemPanel _instance;

    private RewardItem rewardItem;

    /// <summary>
    /// Rewards wait here in arrival order until CheckShowFirst or CloseAct dequeues one;
    /// ClearRewardQue drops any that are left.
    /// </summary>
    private Queue<Reward> rewardQue = new Queue<Reward>();

    /// <summary>
    /// Only creates the object; the UI is built on the first Show call, not here.
    /// </summary>
    public static OneItemPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new OneItemPanel();
        }
        return _instance;

    }

    /// <summary>
    /// Wires the close button found under child "item" and registers it for TV navigation.
    /// </summary>
    public override void Init(GComponent c)
    {
        base.Init(c);

        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();

        GObject backBtn = c.GetChild("item").asCom.GetChild("CloseBtn");
        backBtn.onClick.Add(onbackBtn);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(backBtn);

        rewardItem = new RewardItem();
        rewardItem.Init(gcom.GetChild("item").asCom.GetChild("item").asCom);

        List<TVBtnG> list = new List<TVBtnG>();
        list.Add(control.backBtn);
        // A one-by-one table holding only the back button, so it is the only focus target.
        control.refreshButtonsTable(list, list.Count, 1, 1, 0, 0);
    }

    /// <summary>
    /// When a callback was given to CheckShowFirst, only the callback runs, and the panel stays
    /// open unless the callback closes it.
    /// </summary>
    public void onbackBtn()
    {
        if (OnCloseAction != null)
        {
            OnCloseAction();
        }
        else
        {
            Show(false);
        }
    }

    public override void Close()
    {
        Show(false);
        // Clearing the callback after hiding means the next CheckShowFirst call starts with no
        // callback unless it passes one.
        OnCloseAction = null;
    }

    public void ClearRewardQue()
    {
        rewardQue.Clear();
    }

    public void AddItem(Reward reward)
    {
        rewardQue.Enqueue(reward);
    }

    void CloseAct()
    {
        // Controller c1 goes back to 0 here and is set to 1 again by openComplete when the
        // transition ends.
        gcom.GetTransition("open").Play(openComplete);
        gcom.GetChild("item").asCom.GetController("c1").selectedIndex = 0;
        // Queue<T>.Dequeue throws InvalidOperationException when the queue is empty.
        Reward reward = rewardQue.Dequeue();
        refresh(reward);
        gcom.GetChild("item").text = reward.GetDescribe();
    }

    /// <summary>
    /// A null argument keeps any callback stored earlier. Returns false without showing anything
    /// when no reward is queued.
    /// </summary>
    public bool CheckShowFirst(System.Action _OnCloseAction = null)
    {
        if (_OnCloseAction != null)
        {
            OnCloseAction = _OnCloseAction;
        }
        if (rewardQue.Count > 0)
        {
            // Show comes first because gcom may not exist until Show builds it.
            Show(true);
            Reward reward = rewardQue.Dequeue();
            gcom.GetChild("item").text = reward.GetDescribe();
            refresh(reward);
            // Only for equipment whose saved step is 1: controller c3 at index 1 reveals
            // equipText, filled from the level 1 addition.
            if (reward.type == RewardType.Equip && GameManager.GetInstance().savedata.GetEquipSave(reward.id).step == 1)
            {
                gcom.GetChild("item").asCom.GetController("c3").selectedIndex = 1;
                EquipAddition add = GameManager.GetInstance().GetEquipAddition(GameManager.GetInstance().localdata.GetEquipInfo(reward.id), 1);
                gcom.GetChild("item").asCom.GetChild("equipText").text = add.info.des + ": " + add.value;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets c2 from quality, S to 1, A to 2 and B to 3. Any other quality leaves c2 at its previous
    /// index, and a null reward changes nothing.
    /// </summary>
    void refresh(Reward reward)
    {
        if (reward != null)
        {

            if (reward.type == RewardType.Equip || reward.type == RewardType.EquipPiece)
            {
                EquipInfo equip = GameManager.GetInstance().localdata.GetEquipInfo(reward.id);
                switch (equip.quality)
                {
                    case Quality.S:
                        gcom.GetChild("item").asCom.GetController("c2").selectedIndex = 1;
                        break;
                    case Quality.A:
                        gcom.GetChild("item").asCom.GetController("c2").selectedIndex = 2;
                        break;
                    case Quality.B:
                        gcom.GetChild("item").asCom.GetController("c2").selectedIndex = 3;
                        break;
                }
            }

            rewardItem.Refresh(reward, 0, true);
        }
    }

    /// <summary>
    /// Set as openAct in Show and also passed as the completion handler in CloseAct.
    /// </summary>
    void openComplete()
    {
        gcom.GetChild("item").asCom.GetController("c1").selectedIndex = 1;
        if (control)
        {
            control.StopReceivingTouch = false;
        }
        gcom.touchable = true;
    }

    public override void Show(bool b)
    {
        // Rebuilds when the panel was never built or was disposed on an earlier hide. The package
        // is loaded first if needed, and the new component starts hidden so base.Show decides
        // visibility.
        if (gcom == null || transform == null)
        {
            if (UIPackage.GetByName("rewardget") == null)
            {
                UIPackage.AddPackage("ui/rewardget");
            }

            GComponent gcompnent = UIPackage.CreateObject("rewardget", "OneItemPanel").asCom;
            GRoot.inst.AddChild(gcompnent);
            Init(gcompnent);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
            openAct = openComplete;
            gcom.visible = false;
        }
        base.Show(b);
        if (b)
        {
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            UIControlG.GetInstance().closeUI(transform.gameObject);

            if (UIPackage.GetByName("rewardget") != null && ShowAllRewardManager.GetInstance().CanRemovePackage)
            {
                UIPackage.RemovePackage("ui/rewardget");
            }
            // After Dispose the panel must be rebuilt, which is why the check above runs on every
            // Show.
            Dispose();
        }
    }
}
