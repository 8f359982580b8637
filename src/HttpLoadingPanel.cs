/*
 * Waiting overlay for network requests. It is built from the Lib package on first show and given
 * sorting order 1100. Hiding disposes it, so each show rebuilds it; this panel never unloads the
 * package.
 */
using FairyGUI;

//网络请求时的等待界面 请求回来后由testHttp关闭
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

    public override void Show(bool b)
    {
        if (gcom == null || transform == null) {
            UIPackage.AddPackage("ui/Lib");
            GComponent c = UIPackage.CreateObject("Lib", "HttpLoadingPanel").asCom;
            GRoot.inst.AddChild(c);
            c.sortingOrder = 1100;
            Init(c);
            c.MakeFullScreen();
        }
        base.Show(b);
        if (!b) {
            Dispose();
        }
    }
}
