using System;

public class ServerSaveData
{
    static ServerSaveData _instance;
    public static ServerSaveData GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ServerSaveData();
        }
        return _instance;
    }

    public void UpdateSaveData(Action<string> callback)
    {
    }
}
