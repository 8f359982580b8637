using System.Collections.Generic;

public class AnnoucePanel : GPanelBase
{
    static AnnoucePanel _instance;
    public static AnnoucePanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new AnnoucePanel();
        }
        return _instance;
    }

    public void Refresh(List<Annouce> annoucelist)
    {
    }
}
