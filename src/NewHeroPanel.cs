using System;

public class NewHeroPanel : GPanelBase
{
    static NewHeroPanel _instance;
    public static NewHeroPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new NewHeroPanel();
        }
        return _instance;
    }

    public void Refresh(HeroSave herosave, Action onback)
    {
    }

    public void onBackBtn()
    {
    }
}
