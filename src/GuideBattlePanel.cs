/*
 * Builds and drives the full-screen overlay used by the intro cutscene and the tutorial battle, as
 * a lazily created singleton. Show builds the FairyGUI component on demand, and Init wires the OK
 * button, the skip button with its hold-to-fill image, and controller navigation. Each frame,
 * Update first lets Return, the D-pad center or joystick button 0 press OK. Once dialogOver is
 * set, it also handles hold-to-skip: holding Escape or joystick button 1 fills the image, and a
 * full image calls closeBtn. backaction decides what a skip does: when it is set, the cutscene
 * closes and the main menu returns; when it is null, the battle ends.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using FairyGUI;
using System;

public class GuideBattlePanel : GPanelBase
{
    private bool isOnTouch = false;
    private int mode;
    public System.Action backaction;
    public System.Action okaction;
    public GObject wordsText;
    public GObject closebtn;
    public GObject okBtn;
    private GImage fillimage;
    /// <summary>
    /// Seconds left before the skip button fades; reset to 2 whenever the button is shown.
    /// </summary>
    private float vistime = 2;
    /// <summary>
    /// Delay, set by visclosebtn, before Update makes the hidden skip button visible again.
    /// </summary>
    private float showtime = 0;


    /// <summary>
    /// Set by the cutscene after transition t2. Until it is true, Update handles only the OK keys.
    /// </summary>
    public bool dialogOver=false;


    public UseSkillPanel skillpanel = new UseSkillPanel();


    private static GuideBattlePanel _instance = null;
    public static GuideBattlePanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GuideBattlePanel();
        }
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        // Provides controller navigation; the close button is registered below as its back button.
        var control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
      
        closebtn = c.GetChild("CloseBtn");
        closebtn.onClick.Add(onback);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(closebtn);
        okBtn = c.GetChild("okBtn");
        okBtn.onClick.Add(onokbtn);
        okBtn.visible = false;
        wordsText = c.GetChild("words");
        fillimage = closebtn.asCom.GetChild("load").asImage;

        MonoComponent mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
        mono.OnUpdate = Update;

        // Starts transparent; ShowCloseAction or holding the skip key fades it in.
        closebtn.alpha = 0;

        skillpanel.Init(gcom.GetChild("skill").asCom);

        c.sortingOrder = 101;
        GObject showclosebtn = c.GetChild("ShowCloseBtn");
        showclosebtn.onClick.Add(ShowCloseAction);
        List<TVBtnG> tvbtnlist = new List<TVBtnG>();
        tvbtnlist.Add(UIManager.GetInstance().AddTvBtnG(showclosebtn));

        // ShowCloseBtn is the only button registered for navigation.
        control.refreshButtonsTable(tvbtnlist, tvbtnlist.Count, 1);
    }

    private void ShowCloseAction()
    {
        // Before the talk phase starts, the tap does nothing.
        if (dialogOver)
        {
            // Plays the reveal transition only when the button is fully hidden, so repeated taps
            // don't restart it.
            if (closebtn.alpha == 0)
            {
                gcom.GetTransition("backBtn").Play();

            }

            vistime = 2;
            closebtn.alpha = 1;
        }
    }

    public void onokbtn()
    {
        if (okaction!=null)
        {
            // okaction is cleared after it runs, so a second press during the same wait cannot
            // resume the sequence twice.
            okBtn.visible = false;
            okaction.Invoke();
            okaction = null;
        }
    }

    public void showOkBtn(System.Action act)
    {
        okaction = act;
        okBtn.visible = true;
    }

    private void Update()
    {
        if (okBtn!=null&&okBtn.visible)
        {
            // Key confirms work only while okBtn is shown, that is, while a narration page is
            // waiting.
            if (ControlUITVG.GetKeyDownForChannel(KeyCode.Return) || ControlUITVG.GetKeyDownForChannel(UIControlG.DPAD_CENTER) || ControlUITVG.GetKeyDownForChannel(KeyCode.JoystickButton0))
            {
                onokbtn();
                return;
            }
        }


        if (!dialogOver)
        {
            return;
        }

        // After visclosebtn the button is invisible. showtime counts down and then restores it at
        // alpha 0, and no skip input is read in the meantime.
        if (closebtn != null && !closebtn.visible)
        {
            if (closebtn != null && showtime > 0)
            {
                showtime -= Time.deltaTime;
                if (showtime <= 0)
                {
                    closebtn.alpha = 0;
                    closebtn.visible = true;
                }
            }
            return;
        }
        // Holding adds deltaTime to the fill each frame, so the image reaches 1 after about one
        // second. closeBtn runs on the first frame at or above 1, and the fill then resets.
        if (Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.JoystickButton1))
        {
            if (closebtn.alpha == 0)
            {
                gcom.GetTransition("backBtn").Play();

            }
            isOnTouch = true;
            float fill = fillimage.fillAmount;


            float add = Time.deltaTime / 1;
            if (fill >= 1)
            {
                closeBtn();
                fillimage.fillAmount = 0;
            }
            else
            {
                fillimage.fillAmount = fill + add;
            }
            closebtn.alpha = 1;
            vistime = 2;
            return;

        }
        else if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.JoystickButton1))
        {
            // Releasing the key early discards the progress.
            isOnTouch = false;
            fillimage.fillAmount = 0;

        }
        // Fade-out: vistime counts down from 2, and in its last second alpha drops by deltaTime
        // per frame. A button at alpha 1 is gone about 2 seconds after the last input, and vistime
        // then resets.
        if (closebtn.alpha > 0)
        {
            if (vistime > 0)
            {
                vistime -= Time.deltaTime;
                if (vistime <= 1)
                {
                    float la = closebtn.alpha - Time.deltaTime / 1;
                    if (la < 0)
                    {
                        la = 0;
                    }
                    closebtn.alpha = la;
                }
            }
            else
            {
                closebtn.alpha = 0;
                vistime = 2f;

            }
        }

    }

    public void visclosebtn()
    {
        fillimage.fillAmount = 0;
        vistime = 2;
        closebtn.alpha = 0;
        // Update restores visibility one second later, at alpha 0.
        showtime = 1;
        closebtn.visible = false;
    }



    void onback()
    {


    }

    void closeBtn()
    {


        // Set during the cutscene: backaction tears it down, then the panel hides, guide progress
        // is saved and the scene unloads back to the main menu.
        if (backaction!=null)
        {

            backaction();
            Show(false);
            GameManager.GetInstance().savedata.SetGuide(1, 0, 0, 0);
            LoadingPanel.GetInstance().UnloadScene(() => { MainMenu.GetInstance().Show(true); });
          
        }
        else
        {
            // CloseGuide and gotoBattle clear backaction, so during the tutorial battle a skip
            // saves the same guide state and ends the battle instead.
            GameManager.GetInstance().savedata.SetGuide(1, 0, 0, 0);
            BattleManager.GetInstance().EndBattle();
            BattleManager.GetInstance().SheepUnloadScene();
        }

    }

    /// <summary>
    /// backaction is replaced on every call, so passing no action makes a later skip end a battle
    /// rather than a cutscene.
    /// </summary>
    public void Refresh(int _mode, System.Action action = null)
    {
        Show(true);


        backaction = action;


        mode = _mode;

        // Mode 0 puts controllers c1 and c2 in state 0; any other mode puts them in state 1.
        if (mode == 0)
        {
            SetControllerState("c1", 0);
            SetControllerState("c2", 0);
          

        }
        else
        {
            SetControllerState("c1", 1);
            SetControllerState("c2", 1);
           

        }
    }

    public override void Show(bool b)
    {
        // Builds the UI when no component exists yet, loading the ui/battle package first.
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/battle");
            GComponent t = UIPackage.CreateObject("battle", "GuideBattlePanel").asCom;
            GRoot.inst.AddChild(t);
            Init(t);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }
        base.Show(b);


        if (b)
        {
            // Gives this panel controller focus.
            UIControlG.GetInstance().changeUIImmediatly(transform.gameObject);
        }
        else
        {
            // Hiding unloads the package and disposes both the panel and its skill panel.
            UIPackage.RemovePackage("ui/battle");
            Dispose();
            skillpanel.Dispose();
        }
    }


}
