using FairyGUI;

public class TrainDetailPanel : GPanelBase
{
    static TrainDetailPanel _instance;
    public static TrainDetailPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new TrainDetailPanel();
        }
        return _instance;
    }

    public GObject quickbtn;

    public void QuickBtnAction(bool free)
    {
    }

    public void CeshiQuickComplete(TrainSave trainsave)
    {
    }
}
