public class NamePanel : GPanelBase
{
    static NamePanel _instance;
    public static NamePanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new NamePanel();
        }
        return _instance;
    }
}
