/*
 * Runs a full-screen hero catalogue panel as a lazily created singleton. CheckInit, called by
 * Refresh and Show, loads the "ui/dic" package and wires the panel through Init on first use.
 * Refresh then fills a story bar and a hero collection bar and rebuilds one card per locally
 * defined hero, sorted by id. The cards' buttons go to a ControlUITVG grid, and returning to the
 * panel refreshes the existing cards in place.
 */
using UnityEngine;
using FairyGUI;
using System.Collections;
using System;
using System.Collections.Generic;
using Gsdk;

public class DicPanel : GPanelBase
{
    private GProgressBar sliderHero;
    private GProgressBar sliderStory;
    private GList itemlistObj;
    private ControlUITVG control;
    private MonoComponent mono;
    /// <summary>
    /// Card wrappers in the same order as the children of itemlistObj; Refresh disposes and
    /// rebuilds them together.
    /// </summary>
    private List<DicHeroBtn> dicherobtnlist = new List<DicHeroBtn>();

    private static DicPanel _instance;
    //================================================================
    public DicPanel()
    {
    }
    //================================================================
    public static DicPanel GetInstance()
    {
        // Only the C# object is created here; the UI is built later by CheckInit.
        if (_instance == null)
        {
            _instance = new DicPanel();
        }
        return _instance;
    }
    public override void Init(GComponent c)
    {
        base.Init(c);
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();

        GObject closeBtn = c.GetChild("dicContent").asCom.GetChild("CloseBtn");
        closeBtn.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(closeBtn);

        itemlistObj = gcom.GetChild("dicContent").asCom.GetChild("HeroList").asCom.GetChild("HeroList").asList;
        sliderHero = c.GetChild("dicContent").asCom.GetChild("sliderHero").asProgress;
        sliderStory = c.GetChild("dicContent").asCom.GetChild("sliderStory").asProgress;

        // MonoComponent gives this panel a MonoBehaviour host, which Show needs to start the
        // OpenAnimation coroutine.
        mono = transform.gameObject.AddComponent<MonoComponent>();
        mono.OnUpdate = Update;
        // Going back to the panel re-renders each card from its own heroinfo instead of rebuilding
        // the list, so the card count and order stay the same.
        control.onPanelBack = () =>
        {
            refreshlist();
        };
    }
    //================================================================
    private void Update()
    {

    }
    private void refreshlist()
    {
        if (dicherobtnlist.Count > 0)
        {
            for (int i = 0; i < dicherobtnlist.Count; i++)
            {
                dicherobtnlist[i].Refresh(dicherobtnlist[i].heroinfo);
            }
        }
    }
    //================================================================
    public void Refresh()
    {
        CheckInit();
        sliderStory.value = GameManager.GetInstance().GetStoryPercent();
        // Percentage of heroes collected, as saved heroes over defined heroes times 100; for
        // example, 12 of 40 gives 30. The 1.0f makes the division floating-point, since integer
        // division would give 0 here.
        sliderHero.value = GameManager.GetInstance().savedata.herolist.Count * 1.0f / GameManager.GetInstance().localdata.herolist.Count * 100f;
        sliderStory.GetChild("titleShow").text = "[color=#FFFAAD,#E86300]" + sliderStory.GetChild("title").text + "[/color]";
        sliderHero.GetChild("titleShow").text = "[color=#FFFAAD,#E86300]" + sliderHero.GetChild("title").text + "[/color]";

        // Old cards are removed and disposed first so that repeated Refresh calls don't stack
        // duplicate cards.
        itemlistObj.RemoveChildren();
        foreach (var item in dicherobtnlist)
        {
            item.Dispose();
        }
        dicherobtnlist.Clear();

        List<TVBtnG> listbtn = new List<TVBtnG>();

        List<HeroInfo> localherolist = new List<HeroInfo>(GameManager.GetInstance().localdata.herolist);
        // Sorts a copy by ascending id, which leaves the shared localdata list untouched; the
        // 1-based Index follows this sorted order.
        localherolist.Sort((HeroInfo a, HeroInfo b) => { if (a.id > b.id) { return 1; } else if (a.id < b.id) { return -1; } else { return 0; } });
        for (int i = 0; i < localherolist.Count; i++)
        {
            var heroCard = FairyGUI.UIPackage.CreateObject("Lib", "heroCard");
            UIManager.GetInstance().AddBtnChooseFx(heroCard, "dicchoose01");
            var obj = itemlistObj.AddChild(heroCard);
            DicHeroBtn itemsimple = new DicHeroBtn();
            itemsimple.Index = i + 1;
            itemsimple.Init(obj.asCom);
            itemsimple.Refresh(localherolist[i]);
            dicherobtnlist.Add(itemsimple);
            listbtn.Add(itemsimple.tvbtnG);
        }

        // Registers the card buttons with the controller as a grid five wide.
        control.refreshButtonsTable(listbtn, listbtn.Count, 5, 0, 0, 0);

        Show(true);
    }
    IEnumerator OpenAnimation()
    {
        // Waits five end-of-frame yields before playing openAct.
        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForEndOfFrame();
        }
        gcom.GetTransition("openAct").Play();
    }
    //================================================================
    public void chooseItem(int pos, bool anim)
    {
        // pos is 1-based like DicHeroBtn.Index, so pos 1 scrolls to list child 0.
        itemlistObj.ScrollToView(pos-1, anim, true);
    }
    //================================================================
    private void CheckInit()
    {
        // A null gcom or transform means the panel was never built or has been disposed, so it is
        // built again from the package.
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/dic");
            GComponent c = UIPackage.CreateObject("dic", "DicPanel").asCom;
            GRoot.inst.AddChild(c);
            Init(c);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
            // Closing unregisters the panel, unloads the package and disposes the detail panel and
            // this panel, so the next CheckInit rebuilds everything.
            closeAct = () =>
             {
                 UIControlG.GetInstance().closeUI(transform.gameObject);
                 UIPackage.RemovePackage("ui/dic");
                 DicDetailPanel.GetInstance().Dispose();
                 Dispose();
             };
        }
    }
    public override void Show(bool b)
    {
        CheckInit();
        base.Show(b);
        if (b)
        {
            mono.StartCoroutine(OpenAnimation());
            UIControlG.GetInstance().addUI(transform.gameObject); 
        }
        else
        { 
            
        }
    }
}
