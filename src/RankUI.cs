using FairyGUI;

public class RankUI
{
    public void Init(GComponent c)
    {
    }

    public void Refresh(bool self, int size)
    {
    }

    public void Refresh(int rank, int star, bool self, int size)
    {
    }
}
