public class BattleWinPanel : GPanelBase
{
    static BattleWinPanel _instance;
    public static BattleWinPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new BattleWinPanel();
        }
        return _instance;
    }

    public void BackBtn()
    {
    }
}
