/*
 * Shows a treasure-box Spine animation on a singleton panel and opens the box as soon as the panel
 * is shown. ShowHeroSendBox stores a close action and shows the panel. Building the panel loads
 * the "ui/heroget" package, and Init places the box skeleton into the "icon" graph. Spine events
 * drive the rest: "open" plays a sound, and "over" hides and disposes the panel.
 */
using UnityEngine;
using DG.Tweening;
using Spine;
using Spine.Unity;

using FairyGUI;
using UnityEngine.Events;


public class SendBoxPanel : GPanelBase
{
    private SkeletonAnimation boxSkeleton;
    static SendBoxPanel _instance;
    public static SendBoxPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new SendBoxPanel();
        }
        return _instance;
    }


    public override void Init(GComponent c)
    {
        base.Init(c);
        ControlUITVG vg = c.displayObject.gameObject.AddComponent<ControlUITVG>();

        //宝箱里不做处理

        //icon
        GObject icon = gcom.GetChild("icon");


        GameObject b = Instantiate(Resources.Load("hylm/box")) as GameObject;
        boxSkeleton = b.GetComponent<SkeletonAnimation>();
        // The prefab's root SkeletonAnimation uses skin "3"; Reset below applies it.
        boxSkeleton.initialSkinName = "3";


        boxSkeleton.transform.localScale = new Vector3(60, 60, 60);

        boxSkeleton.Reset();
        // The box idles in a loop until OpenBox switches track 0 to "open".
        boxSkeleton.state.SetAnimation(0, "idle1", true);

        GoWrapper w = new GoWrapper(boxSkeleton.gameObject);
        icon.asGraph.SetNativeObject(w);

        // Each rebuild after Dispose creates a new skeleton and subscribes this handler to it.
        boxSkeleton.state.Event += HandleEvent;


    }

 

    void HandleEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        switch (e.Data.name)
        {
            case "open":
                {
                    AudioManager.GetInstance().PlaySound("play_magic_cast4");
                    break;
                }
            case "over":
                {
                    // The "over" event ends the panel. Show(false) disposes it, so the next show
                    // builds a fresh box.
                    Show(false);
                    break;
                }
        }

    }

    void OpenBox()
    {
        // This skips restarting the one-shot "open" while it is already on track 0. A freshly
        // built box has "idle1" there, so it opens.
        if (boxSkeleton.state.GetCurrent(0).Animation.Name != "open")
        {
            boxSkeleton.state.SetAnimation(0, "open", false);
            AudioManager.GetInstance().PlaySound("play_magic_cast16");
        }
    }

#region(Show)


    public void ShowHeroSendBox(System.Action action)
    {
        // The action is stored in the inherited closeAct field.
        closeAct=action;
        Show(true);
    }



    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/heroget");//优先加载包，不然报错
                GComponent panel = UIPackage.CreateObject("heroget", "SendBoxPanel").asCom;
            GRoot.inst.AddChild(panel);
            Init(panel);
            
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }
        base.Show(b);

        if (b)
        {
            // Opening starts immediately on show, and the Spine events then drive closing.
            OpenBox();
        }
        else
        {

            // Disposing means the next Show reloads the package branch above and runs Init again.
            Dispose();
        }
    }
#endregion



}
