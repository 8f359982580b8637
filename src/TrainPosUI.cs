using FairyGUI;

public class TrainPosUI
{
    public GObject islock;
    public GObject isunlock;
    public TrainSave trainsave;

    public void OnClick()
    {
    }

    public void Lock()
    {
    }

    public void Unlock()
    {
    }
}
