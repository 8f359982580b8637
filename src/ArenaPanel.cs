public class ArenaPanel : GPanelBase
{
    static ArenaPanel _instance;
    public static ArenaPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ArenaPanel();
        }
        return _instance;
    }

    public ControlUITVG control;

    public void ShowDes()
    {
    }
}
