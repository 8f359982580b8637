/*
 * Shows a rise or drop in combat power, plays transition t0, and closes itself when the transition
 * ends, which disposes the panel.
 */
using FairyGUI;

//战斗力变化提示 (升为 c1=0，降为 c1=1)，播放完自己关闭
public class PowerChangePanel : GPanelBase
{
    static PowerChangePanel _instance;
    public static PowerChangePanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new PowerChangePanel();
        }
        return _instance;
    }

    public void Refresh(int change)
    {
        Show(true);
        // Zero counts as a rise. For example, 120 shows +120 on page 0, and -35 shows -35 on page
        // 1.
        SetControllerState("c1", change >= 0 ? 0 : 1);
        gcom.GetChild("title").text = (change >= 0 ? "+" : "") + change;
        gcom.GetTransition("t0").Play(Close);
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            // The Lib package must already be loaded, because it is not added here.
            GComponent panel = UIPackage.CreateObject("Lib", "PowerChangePanel").asCom;
            GRoot.inst.AddChild(panel);
            panel.sortingOrder = 1000;
            Init(panel);
        }
        base.Show(b);
        if (!b)
        {
            Dispose();
        }
    }
}
