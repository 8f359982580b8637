using System.Collections.Generic;
using FairyGUI;

public class BattlePanel : GPanelBase
{
    static BattlePanel _instance;
    public static BattlePanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new BattlePanel();
        }
        return _instance;
    }

    public List<GObject> actionlist = new List<GObject>();
}
