using System.Collections.Generic;

public class HeroPanelDetail
{
    public List<EquipItem> equipitemList = new List<EquipItem>();

    public void EquipClick(EquipItem item)
    {
    }
}
