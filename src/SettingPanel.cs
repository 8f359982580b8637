public class SettingPanel : GPanelBase
{
    static SettingPanel _instance;
    public static SettingPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new SettingPanel();
        }
        return _instance;
    }

    public void GetListBtn()
    {
    }
}
