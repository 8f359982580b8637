/*
 * Runs a single shared world-map level chooser built from a FairyGUI package. Show builds the
 * component on first use, Init makes one ChooseLevelPage per map list item and wires the arrow,
 * back and close handlers, and choosePage moves the 1-based pagIndex that the other methods read.
 * RefreshWithLevelID opens the panel on the page and chapter that hold a given level and hides
 * every other page. Opening and closing run as coroutines on the added MonoComponent: each waits
 * five frames, plays a transition, and key input stays off until the transition's callback runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChooseLevelPanel : GPanelBase
{
    /// <summary>
    /// Added to the panel's game object in Init; it hosts the open and close coroutines that Show
    /// starts.
    /// </summary>
    public MonoComponent mono;

    private FairyGUI.GList mapGList;
    /// <summary>
    /// The current page as a 1-based number, so page n is mapPageList[n - 1]; it stays 0 until
    /// choosePage first accepts an index.
    /// </summary>
    private int pagIndex;
    /// <summary>
    /// Holds one entry per MapList item, in list order, filled by Init.
    /// </summary>
    public List<ChooseLevelPage> mapPageList = new List<ChooseLevelPage>();

    private FairyGUI.GObject UpArrow;
    private FairyGUI.GObject DownArrow;

    static ChooseLevelPanel _instance;

    /// <summary>
    /// Creates the shared instance on first call; the UI itself is built later by Show.
    /// </summary>
    public static ChooseLevelPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ChooseLevelPanel();
        }
        return _instance;
    }



    public override void Init(FairyGUI.GComponent c)
    {
        base.Init(c);
        mono = transform.gameObject.AddComponent<MonoComponent>();
        ControlUITVG controlU = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        
        var closeBtn = c.GetChild("CloseBtn");
        closeBtn.onClick.Add(Close);
        controlU.backBtn = UIManager.GetInstance().AddTvBtnG(closeBtn);

        mapGList = gcom.GetChild("MapList").asList;
        
        // Cleared so that a second Init does not keep pages from an earlier build.
        mapPageList.Clear();
        for (var i = 0; i < mapGList.numItems; i++)
        {
            var item = mapGList.GetChildAt(i);
            // Item i shows scene i through its scaler's "scence" controller and gets map scene
            // info i + 1, so page n is built from GetMapSceneInfo(n).
            item.asCom.GetChild("scaler").asCom.GetController("scence").selectedIndex = i;
            var page = new ChooseLevelPage();
            page.Init(item.asCom);
            page.gameObject.name += i;
            var scene = GameManager.GetInstance().localdata.GetMapSceneInfo(i + 1);
            var save = GameManager.GetInstance().savedata.GetMapSceneSave(scene.id);
            page.SetData(scene, save);
            ControlUITVG ct = page.transform.GetComponent<ControlUITVG>();
            ct.upAction = ToUpArrow;
            ct.downAction = ToDownArrow;
            ct.backAction = Close;
            mapPageList.Add(page);
            ct.onPanelBack = () =>   //展开本的扩展页也弹回父节点
            {
                gcom.visible = true;
                gcom.GetChild("MapList").scale = Vector2.one;
                gcom.GetChild("mask").scale = Vector2.one * 12;
            };
        }

        UpArrow = gcom.GetChild("UpArrow");
        UpArrow.onClick.Add(ToUpArrow);
        DownArrow = gcom.GetChild("DownArrow");
        DownArrow.onClick.Add(ToDownArrow);
        // The scene2 model is wrapped in a GoWrapper with stencil support and shown in the "back"
        // graph.
        GameObject model = GameObject.Instantiate(Resources.Load("hylm/scene/scene2")) as GameObject;
        FairyGUI.GoWrapper gg = new FairyGUI.GoWrapper(model);
        gg.supportStencil = true;
        gcom.GetChild("back").asGraph.SetNativeObject(gg);
        //动画隐藏类弹回到父节点中
        controlU.onPanelBack = () =>   
        {
            gcom.visible = true;
        };

    }

    private void ToUpArrow() 
    {
        // Page 1 is the top. From pagIndex 2, choosePage(1) runs, then mapPageList[1], the page
        // just left, plays its close transition.
        if (pagIndex - 1 < 1)
        {
            AudioManager.GetInstance().PlaySound("cant");
        }
        else
        {
            choosePage(pagIndex - 1, true);
            mapPageList[pagIndex].gcom.GetTransition("close").Play();
            AudioManager.GetInstance().PlaySound("intro_paper");
        }
    } 

    private void ToDownArrow() 
    {
        // Refuses in two cases: already on the last page, or the next page (zero-based index
        // pagIndex) has a scene id above the save's NewMapSceneID.
        if (pagIndex >= mapPageList.Count)
        {
            AudioManager.GetInstance().PlaySound("cant");
        }
        else if (pagIndex < mapPageList.Count && mapPageList[pagIndex].mapsceneinfo.id > GameManager.GetInstance().savedata.NewMapSceneID)
        {
            AudioManager.GetInstance().PlaySound("cant");
        }
        else
        {
            // After choosePage, pagIndex is the new page, so pagIndex - 2 is the page just left;
            // going from 1 to 2 closes mapPageList[0].
            choosePage(pagIndex + 1, true);
            mapPageList[pagIndex - 2].gcom.GetTransition("close").Play();
            AudioManager.GetInstance().PlaySound("intro_paper");
        }
    } 

    public void refrehChoosePage()
    {
        // Skips the page refresh while pagIndex is still 0 or out of range.
        if (pagIndex > 0 && pagIndex <= mapPageList.Count)
        {
            mapPageList[pagIndex - 1].Refresh();
        }
        refreshArrowStat();
    }

    /// <summary>
    /// Hides at most one arrow by position (up on page 1, otherwise down on the last page), and
    /// also hides down when the next page's scene id is above NewMapSceneID. It never shows arrows,
    /// so choosePage makes both visible first.
    /// </summary>
    public void refreshArrowStat()
    {
        if (pagIndex <= 1)
        {
            UpArrow.visible = false;
        }
        else if(pagIndex >= mapPageList.Count)
        {
            DownArrow.visible = false;
        }
        if (pagIndex < mapPageList.Count && mapPageList[pagIndex].mapsceneinfo.id > GameManager.GetInstance().savedata.NewMapSceneID)
        {
            DownArrow.visible = false;
        }

    }

    public void choosePage(int _index, bool control = false)
    {
        // Out-of-range indexes are ignored and leave pagIndex and the arrows unchanged.
        if( _index < 1 || _index > mapPageList.Count ){
            return;
        }

        if (!mapPageList[_index - 1].hasinitfrist)
        {
            mapPageList[_index - 1].Refresh();
        }

        // With control set, key input stays off until the page's open transition completes and
        // UnLock runs.
        if (control)
        {
            UIControlG.CanResponseKeyControlUITV = false;
            mapPageList[_index - 1].gcom.GetTransition("open").Play(UnLock);
        }
        pagIndex = _index;
        UpArrow.visible = true;
        DownArrow.visible = true;
        refreshArrowStat();
        // Controller c1 is zero-based, so page n selects index n - 1.
        SetControllerState("c1", pagIndex - 1);
        UIControlG.GetInstance().changeTopUI((mapPageList[pagIndex - 1].transform).gameObject);
    }
    void UnLock()
    {
        UIControlG.CanResponseKeyControlUITV = true;
    }

    public override void Close()
    {
        // Frees unused assets before base.Close; a full garbage collection also runs unless the
        // game is skipping loading.
        Resources.UnloadUnusedAssets();
        if (!GameManager.GetInstance().skiploading)
        {
            System.GC.Collect();
        }
        base.Close();
    }

    public void RefreshWithLevelID(int levelid, bool openChapter)
    {
        Show(true);
        var mapsceneid = 0;
        var chapterid = 0;
        // break leaves only the level loop, so the scan continues over every map scene and chapter
        // and the last match wins. If nothing matches, both ids stay 0 and page 1 is chosen.
        for (var i = 0; i < GameManager.GetInstance().localdata.mapscenes.Count; i++)
        {
            for(var j=0;j< GameManager.GetInstance().localdata.mapscenes[i].ChapterList.Count; j++)
            {
                for(var k = 0; k < GameManager.GetInstance().localdata.mapscenes[i].ChapterList[j].LevelList.Count; k++)
                {
                    if (GameManager.GetInstance().localdata.mapscenes[i].ChapterList[j].LevelList[k].id == levelid){
                        mapsceneid = GameManager.GetInstance().localdata.mapscenes[i].id;
                        chapterid = GameManager.GetInstance().localdata.mapscenes[i].ChapterList[j].id;
                        break;
                    }
                }
            }
        }
        Debug.Log("RefreshWithLevelID ~~" + mapsceneid + " " + chapterid + " " + levelid);
        // Treats the map scene id as the page number, matching Init. A level in scene 3 scrolls
        // the list to item 2 and chooses page 3.
        if (mapsceneid > 0 && mapsceneid <= mapPageList.Count && chapterid > 0)
        {
            mapGList.ScrollToView(mapsceneid - 1, false, true);
            // Chosen without control, so no open transition plays here and key input is left to
            // the open animation.
            choosePage(mapsceneid);
            if (openChapter)
            {
                mapPageList[pagIndex - 1].openChapterID(chapterid, levelid);
            }
            else 
            {
                mapPageList[pagIndex - 1].chooseChapterID(chapterid);
            }
        }
        else
        {
            choosePage(1);
        }

        // Controller c2 switches to 1 once the save's NewMapSceneID is 2 or more.
        if (GameManager.GetInstance().savedata.NewMapSceneID >= 2)
        {
            SetControllerState("c2", 1);
        }
        // Leaves only the current page visible.
        for (int i = 0; i < mapPageList.Count; i++)
        {
            if (i != pagIndex - 1)
            {
                mapPageList[i].gcom.visible = false;
            }
        }
    }

    public void CheckGuide()
    {
        // Runs when openAct finishes. It gives key input back, then resumes each guide that is not
        // over.
        UIControlG.CanResponseKeyControlUITV = true;
        if (!Guide02.GetInstance().guideOver)
        {
            Guide02.GetInstance().GoOnGuide();
        }
        if (!Guide03.GetInstance().guideOver)
        {
            Guide03.GetInstance().GoOnGuide();
        }
    }

    IEnumerator OpenAnimation()
    {
        // Waits five end-of-frames before playing openAct.
        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForEndOfFrame();
        }
        gcom.GetTransition("openAct").Play(CheckGuide);
    }

    public override void Show(bool b)
    {
        // Builds the panel from the ui/chooselevel package whenever no component exists, then Init
        // wires it.
        if (gcom == null || transform == null)
        {   
            FairyGUI.UIPackage.AddPackage("ui/chooselevel");
            var package = FairyGUI.UIPackage.CreateObject("chooselevel", "ChooseLevelPanel").asCom;
            FairyGUI.GRoot.inst.AddChild(package);
            Init(package);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }
        if (b)
        {
            base.Show(b);
            MainMenu.GetInstance().gcom.visible = false;
            // Key input is blocked here and restored by CheckGuide after openAct.
            UIControlG.CanResponseKeyControlUITV = false;
            UIControlG.GetInstance().addUI(transform.gameObject);
            AudioManager.GetInstance().ChangeBGM("04_worldmap_bgm_loop");
            mono.StartCoroutine(OpenAnimation());

        }
        else 
        {
            // Hiding is animated: WaitClose plays closeAct and then DisposeAct, with key input off
            // in between.
            mono.StartCoroutine(WaitClose());
            UIControlG.CanResponseKeyControlUITV = false;
        }
    }

    /// <summary>
    /// Skips the five-frame wait and closeAct and tears down at once.
    /// </summary>
    public void CloseImmediately()
    {
        DisposeAct();
    }

    IEnumerator WaitClose()
    {
        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForEndOfFrame();
        }
        gcom.GetTransition("closeAct").Play(DisposeAct);
    }

    /// <summary>
    /// Closes the current page through UIControlG, so pagIndex must name a valid page. It then
    /// removes the package and disposes the panel.
    /// </summary>
    void DisposeAct()
    {
        base.Show(false);
        UIControlG.CanResponseKeyControlUITV = true;
        AudioManager.GetInstance().ChangeBGM("08_pub_bgm_loop");
        UIControlG.GetInstance().closeUI((mapPageList[pagIndex - 1].transform).gameObject);
        FairyGUI.UIPackage.RemovePackage("ui/chooselevel");
        Dispose();
    }

    public bool RefreshRedPoint()
    {
        // Resets the red point to 0 first. It then scans the first NewChapterID chapter saves,
        // setting the red point to 1 and returning true at the first chapter with a box reward;
        // otherwise the red point stays 0 and the method returns false.
        MainMenu.GetInstance().battlebtn.asCom.GetController("redpoint").selectedIndex = 0;
        for (int i = 0; i < GameManager.GetInstance().savedata.NewChapterID; i++)
        {
            var cid = GameManager.GetInstance().savedata.chaptersaves[i].id;

            var res = GameManager.GetInstance().savedata.HaveChapterBoxReward(cid);
               
            if (res)
            {
                MainMenu.GetInstance().battlebtn.asCom.GetController("redpoint").selectedIndex = 1;

                return true;
            }
        }
        return false;
    }
}
