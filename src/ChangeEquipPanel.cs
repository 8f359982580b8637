using System.Collections.Generic;

public class ChangeEquipPanel : GPanelBase
{
    static ChangeEquipPanel _instance;
    public static ChangeEquipPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ChangeEquipPanel();
        }
        return _instance;
    }

    public List<EquipItem> equipitemlist = new List<EquipItem>();

    public void changeClick(EquipSave equipsave)
    {
    }
}
