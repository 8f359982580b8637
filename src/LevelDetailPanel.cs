using FairyGUI;

public class LevelDetailPanel : GPanelBase
{
    static LevelDetailPanel _instance;
    public static LevelDetailPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new LevelDetailPanel();
        }
        return _instance;
    }

    public ControlUITVG control;
    public GComponent details;

    public void Refresh(ChapterInfo chapterinfo, ChapterSave chaptersave)
    {
    }

    public void RefreshBoxHave()
    {
    }

    public void chooseLevelID(int levelid)
    {
    }

    public void chooseNewLevel()
    {
    }

    public void toBattleBtn()
    {
    }
}
