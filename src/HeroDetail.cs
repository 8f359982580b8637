using FairyGUI;

public class HeroDetail
{
    public void Init(GComponent c)
    {
    }

    public void Refresh(int heroid)
    {
    }
}
