/*
 * One cell in the hero dictionary list. Refresh looks up the hero's save: an owned hero gets a
 * frozen Spine figure drawn with a ghost shader, and an unowned one gets a locked state.
 * RefreshPos is given the list object and hides the figure when the cell moves past the list's top
 * or bottom edge, using the last seen position to tell the scroll direction. Clicking an owned
 * hero opens DicDetailPanel, and clicking an unowned one shows a notice that can jump to PubPanel.
 * TV focus reports Index to DicPanel.
 */
using UnityEngine;
using FairyGUI;
using System;

public class DicHeroBtn : GPanelBase
{
    public int Index;
    public HeroInfo heroinfo;
    private HeroSave herosave;
    public TVBtnG tvbtnG;
    /// <summary>
    /// Root y of the cell at the previous RefreshPos call; 0 before the first call.
    /// </summary>
    private float lasty = 0;
    public DicHeroBtn() : base()
    {

    }
    public override void Init(GComponent c)
    {
        base.Init(c);
        tvbtnG = UIManager.GetInstance().AddTvBtnG(gcom);
        gcom.onClick.Add(OnClick);
        tvbtnG.tvonchoose = OnChoose;
    }
    public void Refresh(HeroInfo _heroinfo)
    {
        heroinfo = _heroinfo;
        herosave = GameManager.GetInstance().savedata.GetHeroSave(heroinfo.id);
        if (herosave != null)
        {
            SetControllerState("c3", 0);
            var obj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("hylm/hero0" + heroinfo.id)) as UnityEngine.GameObject;
            var skena = obj.transform.FindChild("skeleton").GetComponent<SkeletonAnimation>();
            skena.transform.localScale = new Vector3(100, 100, 100);
            skena.state.SetAnimation(0, "idle", true);
            // timeScale 0 freezes the idle pose. A copy of the renderer's material takes the
            // "Spine/SkeletonGhostG" shader and is set as customMat.
            skena.timeScale = 0;
            Material material = new Material(skena.meshRenderer.material);
            material.shader = Shader.Find("Spine/SkeletonGhostG");
            skena.customMat = material;
            FairyGUI.GoWrapper goobj = new FairyGUI.GoWrapper(skena.gameObject);
            // supportStencil lets the wrapped object take part in FairyGUI stencil masking, as
            // inside a clipped list.
            goobj.supportStencil = true;
            gcom.GetChild("Icon").asGraph.SetNativeObject(goobj);
            UnityEngine.Object.Destroy(obj);
        }
        else
        {
            SetControllerState("c3", 1);
        }

        switch (_heroinfo.quality)
        {
            case Quality.B:
                gcom.GetChild("Name").text = heroinfo.name;
                SetControllerState("c1", 0);
                break;
            case Quality.A:
                gcom.GetChild("Name").text = heroinfo.name;
                SetControllerState("c1", 1);
                break;
            case Quality.S:
                // Only S names get a UBB color tag with two colors; B and A names are shown plain.
                gcom.GetChild("Name").text = "[color=#FFECAB,#E86300]" + heroinfo.name + "[/color]";
                SetControllerState("c1", 2);
                break;
            default:
                break;
        }
    }
    public void RefreshPos(GObject itemlist)
    {
        if (herosave!=null)
        { 
            float topy = itemlist.LocalToRoot(Vector2.zero, GRoot.inst).y;
            float bottomy = itemlist.LocalToRoot(new Vector2(0,itemlist.height), GRoot.inst).y;
            // Comparing the cell's root y with lasty gives the scroll direction. Moving up, the
            // cell hides once its one-third point is above the list top or its half point is below
            // the list bottom; moving down, it uses the half and three-quarter points. For
            // example, with height 90, moving up, top 100 and cell y 60: 60+30=90 < 100, so Icon
            // is hidden. If y did not change, visibility stays as it is.
            if (gcom.LocalToRoot(Vector2.zero, GRoot.inst).y - lasty < 0)
            {
                if (gcom.LocalToRoot(new Vector2(0, gcom.height * 1f / 3f), GRoot.inst).y < topy)
                {
                    gcom.GetChild("Icon").visible = false;
                }
                else if (gcom.LocalToRoot(new Vector2(0, gcom.height * 2f / 4f), GRoot.inst).y > bottomy)
                {
                    gcom.GetChild("Icon").visible = false;
                }
                else
                {
                    gcom.GetChild("Icon").visible = true;
                }
            }
            else if (gcom.LocalToRoot(Vector2.zero, GRoot.inst).y - lasty > 0)
            {
                if (gcom.LocalToRoot(new Vector2(0, gcom.height * 2f / 4f), GRoot.inst).y < topy)
                {
                    gcom.GetChild("Icon").visible = false;
                }
                else if (gcom.LocalToRoot(new Vector2(0, gcom.height * 3f / 4f), GRoot.inst).y > bottomy)
                {
                    gcom.GetChild("Icon").visible = false;
                }
                else
                {
                    gcom.GetChild("Icon").visible = true;
                }
            } 
        }
        // Updated for owned and unowned cells alike, so the next call compares against this
        // position.
        lasty = gcom.LocalToRoot(Vector2.zero, GRoot.inst).y ;
    }
    public void OnChoose()
    {
        DicPanel.GetInstance().chooseItem(Index,true);
    }
    private void OnClick()
    { 
        if (herosave == null)
        {
            // The tab passed to PubPanel is 2 for A or S heroes and 1 for B or any other quality.
            int index = 1;
            if (heroinfo.quality == Quality.A || heroinfo.quality == Quality.S)
            {
                index = 2;
            }
            NoticePanel.GetInstance().Refresh("未获得此战娘", false, () =>
            {
                PubPanel.GetInstance().Show(true);
                PubPanel.GetInstance().control.ChangeChooseBtn(index);
            }, false, false);
            return;
        }
        DicDetailPanel.GetInstance().Refresh(heroinfo);
    }
}
