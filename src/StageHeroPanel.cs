using System;

public class StageHeroPanel : GPanelBase
{
    static StageHeroPanel _instance;
    public static StageHeroPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new StageHeroPanel();
        }
        return _instance;
    }

    public void Refresh(HeroStageUpInfo info, Action onback)
    {
    }
}
