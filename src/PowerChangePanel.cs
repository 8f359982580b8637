public class PowerChangePanel : GPanelBase
{
    static PowerChangePanel _instance;
    public static PowerChangePanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new PowerChangePanel();
        }
        return _instance;
    }

    public void Refresh(int change)
    {
    }
}
