/*
 * Drives one chapter button on the chapter page by showing the chapter name, a collected-star
 * count, a Spine monster portrait and the lock and red-dot states, and opens the level detail
 * panel when clicked. Init must run first to wire the TV-navigation button and the click handler.
 * Refresh needs both data objects, and its first successful call builds the monster, whose
 * animation and property block the lock tinting relies on. Clicks go through OnClick, which
 * refuses locked chapters.
 */
using DG.Tweening;
using UnityEngine;

public class ChapterItem : GPanelBase
{
    public ChapterInfo chapterinfo;
    public ChapterSave chaptersave;

    public TVBtnG tvbtnG;
    public FairyGUI.GObject starText;

    /// <summary>
    /// Set once initMonster has run and never cleared, so later Refresh calls keep the first
    /// monster even when given other chapter data.
    /// </summary>
    private bool hasInttMonster = false;
    private SkeletonAnimation monsterAnimation;
    private MaterialPropertyBlock mpb;
    public int monsterId;
    
    public override void Init(FairyGUI.GComponent c)
    {
        base.Init(c);
        tvbtnG = UIManager.GetInstance().AddTvBtnG(gcom);
        gcom.onClick.Add(onclick);
        starText = gcom.GetChild("starText");
        
        hasInttMonster = false;


    }




    /// <summary>
    /// Builds the portrait from the prefab chosen by id and moves its hp child under the skeleton
    /// so it follows the skeleton's transform. It gives the skeleton a copied material using the
    /// ghost shader and hands the skeleton to the icon graph through a GoWrapper. It also resets
    /// the boss state to 0 and creates the property block used for tinting.
    /// </summary>
    void initMonster(int id) {
        monsterId = id;
        hasInttMonster = true;
        SetControllerState("isboss", 0);
        GameObject _monster = GameObject.Instantiate(Resources.Load("hylm/monster0" + id)) as GameObject;

        monsterAnimation = _monster.transform.FindChild("skeleton").GetComponent<SkeletonAnimation>();

        _monster.transform.FindChild("hp").parent = monsterAnimation.transform;

        monsterAnimation.transform.localScale = new Vector3(65, 65, 65);
        monsterAnimation.transform.localRotation = new Quaternion(0f, -180, 0f, 0f);

        monsterAnimation.state.SetAnimation(0, "idle", true);

            Material mat1 = new Material(monsterAnimation.meshRenderer.material);
            mat1.shader = Shader.Find("Spine/SkeletonGhostG");
            monsterAnimation.customMat = mat1;

        FairyGUI.GoWrapper gg = new FairyGUI.GoWrapper(monsterAnimation.gameObject);
        gg.supportStencil = true;
        gcom.GetChild("icon").asGraph.SetNativeObject(gg);
        mpb = new MaterialPropertyBlock();
        GameObject.Destroy(_monster);
    }

    /// <summary>
    /// Does nothing before the monster exists, so it must follow Refresh; the boss look is a
    /// smaller scale (50 instead of 65) plus the isboss state.
    /// </summary>
    public void setBoss() 
    {
        if (monsterAnimation != null)
        {
            monsterAnimation.transform.localScale = new Vector3(50, 50, 50);
            SetControllerState("isboss", 1);
        }
    }

    public void Refresh(ChapterInfo _chapterinfo, ChapterSave _chaptersave)
    {
        chapterinfo = _chapterinfo;
        chaptersave = _chaptersave;
        Refresh();
    }

    public void Refresh()
    {
        if (chapterinfo == null || chaptersave == null)
        {
            return;
        }
        
        if (!hasInttMonster)
        {
            initMonster(chapterinfo.head);
        }

        gcom.text = chapterinfo.name;
        // Each level is worth 3 stars: with 4 levels and saved stars 3, 2 and 3 the text reads
        // 8/12, and when the sum equals the maximum a fixed label replaces the fraction.
        var mstar = chapterinfo.LevelList.Count * 3;
        var cstar = 0;
        for (var j = 0; j < chaptersave.levelsavelist.Count; j++)
        {
            cstar += chaptersave.levelsavelist[j].star;
        }

        if (cstar != mstar)
        {
            starText.text = cstar + "/" + mstar;
        }
        else {
            starText.text = "已集齐";
        }


        // A chapter with an id above the newest unlocked one is locked: it can't be chosen, it is
        // grayed out, its name is hidden and the monster is tinted dark through the property
        // block.
        if (chapterinfo.id > GameManager.GetInstance().savedata.NewChapterID)
        {
            tvbtnG.canchoose = false;
            gcom.grayed = true;
            SetControllerState("lock", 1);
            gcom.text = "???";
            mpb.SetColor("_Color", new Color(0.2f, 0.2f, 0.2f));
            monsterAnimation.GetComponent<MeshRenderer>().SetPropertyBlock(mpb);
        }
        else
        {
            tvbtnG.canchoose = true;
            gcom.grayed = false;
            SetControllerState("lock", 0);
            mpb.SetColor("_Color", Color.white);
            monsterAnimation.GetComponent<MeshRenderer>().SetPropertyBlock(mpb);
        }

        //临时用宝箱领取判定有无小红点
        if (GameManager.GetInstance().savedata.HaveChapterBoxReward(chapterinfo.id))
        {
            SetControllerState("redpoint", 1);
        }
        else
        {
            SetControllerState("redpoint", 0);
        }
    }

    void onclick()
    {
        OnClick();
    }


    /// <summary>
    /// Callers that select a specific level right afterwards pass false, so the detail panel does
    /// not pick a level itself.
    /// </summary>
    public void OnClick(bool choosenew = true)
    {
        if (chapterinfo.id > GameManager.GetInstance().savedata.NewChapterID)
        {
            NoticePanel.GetInstance().Refresh(chapterinfo.name + "未解锁", false);
            return;
        }
        Debug.Log("OnClick ~" + gcom.text);
        LevelDetailPanel.GetInstance().Refresh(chapterinfo, chaptersave);
        if (choosenew)
        {
            LevelDetailPanel.GetInstance().chooseNewLevel();
        }
    }
}
