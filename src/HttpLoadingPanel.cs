public class HttpLoadingPanel : GPanelBase
{
    static HttpLoadingPanel _instance;
    public static HttpLoadingPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new HttpLoadingPanel();
        }
        return _instance;
    }
}
