using FairyGUI;

public class EquipPanel : GPanelBase
{
    static EquipPanel _instance;
    public static EquipPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new EquipPanel();
        }
        return _instance;
    }

    public GObject pieceBtn;
    public GList itemlistObj;

    public void pagonclick(int page)
    {
    }
}
