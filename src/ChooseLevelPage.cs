/*
 * Lays out the chapters of one map scene on five fixed chapter buttons and lets callers move TV
 * focus to a chapter or open it at a given level. Init builds a ChapterItem for each button and
 * registers their TV buttons with one navigation controller, and Refresh then fills the slots from
 * the scene data. SetData only stores data and clears hasinitfrist, leaving the fill to a later
 * Refresh.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class ChooseLevelPage : GPanelBase
{
    /// <summary>
    /// True once Refresh has run with non-null data for the current scene.
    /// </summary>
    public bool hasinitfrist = false;

    public MapSceneInfo mapsceneinfo;
    public MapSceneSave mapscenesave;
    public ControlUITVG control;
    
    private List<FairyGUI.GObject> ItemObjs = new List<FairyGUI.GObject>();
    public List<ChapterItem> chapteritemlist = new List<ChapterItem>();

    public override void Init(FairyGUI.GComponent c)
    {
        base.Init(c);
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        List<TVBtnG> LevelListT = new List<TVBtnG>();
        chapteritemlist.Clear();
        // The children are named chapterBtn1 to chapterBtn5 under the scaler component.
        for (var i = 0; i < 5; i++)
        {
            var item = gcom.GetChild("scaler").asCom.GetChild("chapterBtn"+ (i + 1));
            var ci = new ChapterItem();
            ci.Init(item.asCom);

            ItemObjs.Add(item);
            chapteritemlist.Add(ci);
            LevelListT.Add(chapteritemlist[i].tvbtnG);
        }

        control.refreshButtonsTable(LevelListT, LevelListT.Count, LevelListT.Count);
    }

    //选中章节刷新详细页
    public void chooseChapterID(int chapterid)
    {
        // Only moves TV focus to the matching chapter; the detail panel is left as it is.
        for (int i = 0; i < chapteritemlist.Count; i++)
        {
            if (chapteritemlist[i].chapterinfo != null && chapteritemlist[i].chapterinfo.id == chapterid){
                control.ChangeChooseBtn(chapteritemlist[i].tvbtnG);
                break;
            }
        }


    }
    //打开到对应关卡
    public void openChapterID(int chapterid, int levelid)
    {
        for (int i = 0; i < chapteritemlist.Count; i++)
        {
            if (chapteritemlist[i].chapterinfo != null && chapteritemlist[i].chapterinfo.id == chapterid)
            {
                control.ChangeChooseBtn(chapteritemlist[i].tvbtnG);
                // Opens the chapter's details without choosing a level, so the following
                // chooseLevelID call decides which level is selected.
                chapteritemlist[i].OnClick(false);
                LevelDetailPanel.GetInstance().chooseLevelID(levelid);
                break;
            }
        }
    }
    public void SetData(MapSceneInfo _mapsceneinfo, MapSceneSave _mapscenesave)
    {
        mapsceneinfo = _mapsceneinfo;
        mapscenesave = _mapscenesave;
        hasinitfrist = false;
    }

    public void Refresh(MapSceneInfo _mapsceneinfo, MapSceneSave _mapscenesave)
    {
        mapsceneinfo = _mapsceneinfo;
        mapscenesave = _mapscenesave;
        Refresh();
    }

    public void Refresh()
    {
        if (mapsceneinfo == null || mapscenesave == null)
        {
            return;
        }
        hasinitfrist = true;
        Debug.Log("Refresh~~~~~~~~~~~~~~name :" + mapsceneinfo.name + "  " + mapsceneinfo.id);

        gcom.GetChild("scaler").text = mapsceneinfo.name;
        var chapters = mapscenesave.chaptersavelist;
        int saveindex = 0;
        for (var i = 0; i < chapteritemlist.Count; i++)
        {
            // With fewer than five chapters the fourth slot is skipped so the last slot still gets
            // a chapter. For 4 chapters, slots 0 to 2 take chapters 0 to 2 and slot 4 takes
            // chapter 3 as the boss. For 3 chapters, slots 3 and 4 are both hidden and no boss is
            // set.
            if (mapsceneinfo.ChapterList.Count < 5 && i == 3)
            {
                chapteritemlist[i].Show(false);
            }
            else if (mapsceneinfo.ChapterList.Count > saveindex)
            {

                chapteritemlist[i].Show(true);
                // Saves are indexed in step with ChapterList, so the save list needs at least as
                // many entries as there are chapters.
                var chapter_save = chapters[saveindex];
                chapteritemlist[i].Refresh(mapsceneinfo.ChapterList[saveindex], chapter_save);
                saveindex++;

                if (i == chapteritemlist.Count - 1)
                {
                    chapteritemlist[i].setBoss();
                }
            }
            else 
            {
                chapteritemlist[i].Show(false);
            }
        }
    }
} 
