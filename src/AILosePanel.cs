public class AILosePanel : GPanelBase
{
    static AILosePanel _instance;
    public static AILosePanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new AILosePanel();
        }
        return _instance;
    }
}
