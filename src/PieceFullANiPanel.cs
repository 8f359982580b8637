/*
 * Shows a full-screen animation for a completed equipment piece set: Refresh opens the panel,
 * stores the reward, paints seven item slots with its icon and quality, and attaches a glow
 * effect. The openAct set on first build closes this panel and passes the same stored reward to
 * PieceFullPanel.
 */
using FairyGUI;
using UnityEngine;
using UnityEngine.UI;

public class PieceFullAniPanel : GPanelBase
{

    private static PieceFullAniPanel _instance;

    EquipInfo reward;

    public static PieceFullAniPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new PieceFullAniPanel();
        }
        return _instance;

    }


    public void Refresh(EquipInfo reward)
    {
        Show(true);
        this.reward = reward;
        for (int i = 1; i <= 7; i++)
        {
            // Slots Item01 to Item07 use controller index 4 minus quality, so for example quality
            // 1 selects index 3.
            gcom.GetChild("Item0" + i).asCom.GetController("c1").selectedIndex = 4 - (int)reward.quality;
            gcom.GetChild("Item0" + i).icon = "ui://Lib/" + reward.icon;
        }

        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("hylm/fx/PowerupGlow"));
        GoWrapper go = new GoWrapper(obj);

        gcom.GetChild("fx").asGraph.SetNativeObject(go);
    }


    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            // The rewardget package is added only if it is not loaded already.
            if (UIPackage.GetByName("rewardget") == null)
            {
                UIPackage.AddPackage("ui/rewardget");
            }
            GComponent gcompnent = UIPackage.CreateObject("rewardget", "PieceFullAniPanel").asCom;
            GRoot.inst.AddChild(gcompnent);
            Init(gcompnent);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();

            // Reads the stored reward field, so Refresh must have set it before this runs.
            openAct = () =>
            {
                Show(false);
                PieceFullPanel.GetInstance().refresh(reward);
            };
        }
        base.Show(b);
        if (b)
        {
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            // Hiding unregisters the panel from key control and disposes it.
            UIControlG.GetInstance().closeUI(transform.gameObject);
            Dispose();
        }
    }
}
