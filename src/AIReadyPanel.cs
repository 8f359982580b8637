public class AIReadyPanel : GPanelBase
{
    static AIReadyPanel _instance;
    public static AIReadyPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new AIReadyPanel();
        }
        return _instance;
    }

    public void Refresh(AiInfo enemyinfo)
    {
    }
}
