using System.Collections.Generic;

public class TrainPanel : GPanelBase
{
    static TrainPanel _instance;
    public static TrainPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new TrainPanel();
        }
        return _instance;
    }

    public List<TrainPosUI> posList = new List<TrainPosUI>();

    public void RefreshRedPoint()
    {
    }
}
