public class GiftPanel : GPanelBase
{
    static GiftPanel _instance;
    public static GiftPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GiftPanel();
        }
        return _instance;
    }
}
