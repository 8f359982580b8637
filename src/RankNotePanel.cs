public class RankNotePanel : GPanelBase
{
    static RankNotePanel _instance;
    public static RankNotePanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new RankNotePanel();
        }
        return _instance;
    }
}
