/*
 * Redeems gift codes locally. The typed code goes to the save data, and the type number that comes
 * back selects a fixed reward. Init wires the close button and a two-button navigation row made of
 * the input field and the OK button. Show builds the component from the "ui/gift" package when it
 * is missing, and on close unloads the package and disposes the panel.
 */
using System.Collections.Generic;
using FairyGUI;

//礼包码 输入礼包码 在本地兑换奖励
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

    GTextField code;

    public override void Init(GComponent c)
    {
        base.Init(c);
        ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject close = c.GetChild("CloseBtn");
        close.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(close);
        code = c.GetChild("code").asTextField;
        TVBtnG input = UIManager.GetInstance().AddTvBtnG(code);
        input.btntype = TVBtnG.btnType.INPUT;
        GObject ok = c.GetChild("OkBtn");
        ok.onClick.Add(OkClick);
        control.refreshButtonsTable(new List<TVBtnG> { input, UIManager.GetInstance().AddTvBtnG(ok) }, 2, 1, 2, 0, 0);
    }

    //礼包码类型 1体力 3钻石 4金币 (2技能点:游戏里已没有技能点 同无效码)
    void OkClick()
    {
        // Trimmed, so a code made only of spaces counts as empty and gets the prompt.
        string s = code.text.Trim();
        if (s == string.Empty) {
            NoticePanel.GetInstance().Refresh("请输入礼包码");
            return;
        }
        Reward reward = null;
        // Any result other than 1, 3 or 4 leaves reward null and falls through to the invalid-code
        // notice; that includes 2 and unknown codes.
        switch (GameManager.GetInstance().savedata.UseLocalCode(s)) {
        case 1:
            reward = new Reward(RewardType.Power, 0, 100);
            break;
        case 3:
            reward = new Reward(RewardType.Diamond, 0, 100);
            break;
        case 4:
            reward = new Reward(RewardType.Coin, 0, 10000);
            break;
        }
        if (reward == null) {
            NoticePanel.GetInstance().Refresh("礼包码无效或已使用！");
            return;
        }
        // The field is cleared only after a valid code, so an invalid entry stays on screen to be
        // corrected.
        code.text = string.Empty;
        // The reward is granted through ToGetReward first, and the returned processes drive the
        // reward display.
        List<RewardProcess> re = GameManager.GetInstance().ToGetReward(new List<Reward> { reward }, true);
        ShowAllRewardManager.GetInstance().BeginShow(re, false, null, false);
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null) {
            UIPackage.AddPackage("ui/gift");
            GComponent c = UIPackage.CreateObject("gift", "GiftPanel").asCom;
            GRoot.inst.AddChild(c);
            Init(c);
            gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b) {
            UIControlG.GetInstance().addUI(transform.gameObject);
        } else {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            UIPackage.RemovePackage("ui/gift");
            Dispose();
        }
    }
}
