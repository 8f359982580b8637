public class HeroPanel : GPanelBase
{
    static HeroPanel _instance;
    public static HeroPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new HeroPanel();
        }
        return _instance;
    }

    public HeroPanelDetail heropaneldetail;

    public void RefreshRedPoint()
    {
    }

    public void open(int heroid)
    {
    }
}
