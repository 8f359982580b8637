/*
 * Drives one shop tile: Init attaches a highlight effect and click handler, Refresh binds a
 * PayProp and fills the amount, bonus and price labels, and a click opens a confirmation prompt
 * whose yes button starts payment for that product. Index decides which tiles get the larger
 * effect and the bonus split.
 */
using FairyGUI;
using GSDKUnityLib.Pay;
using System;
using UnityEngine;

public class ShopIcon : GPanelBase
{
    /// <summary>
    /// Set by ShopPanel to the tile's 1-based position; tiles 3 and 6 get the larger effect and the
    /// bonus text.
    /// </summary>
    public int Index;
    private GObject price;
    private GObject propNum;
    public PayProp payprop;

    public override void Init(GComponent c)
    {
        base.Init(c);
        this.propNum = this.gcom.GetChild("item");
        this.price = this.gcom.GetChild("price");
        this.gcom.onClick.Add(this.OnClick);
        // Tiles 3 and 6 load a different effect prefab from the others.
        if ((this.Index == 3) || (this.Index == 6))
        {
            GameObject fx = (GameObject) UnityEngine.Object.Instantiate(Resources.Load("hylm/fx/choose/shopchoosebig"));
            GoWrapper goWrapper = new GoWrapper(fx);
            c.GetChild("fx").asGraph.SetNativeObject(goWrapper);
        }
        else
        {
            GameObject fx = (GameObject) UnityEngine.Object.Instantiate(Resources.Load("hylm/fx/choose/shopchoosesmall"));
            GoWrapper goWrapper = new GoWrapper(fx);
            c.GetChild("fx").asGraph.SetNativeObject(goWrapper);
        }
    }

    private void OnChoose()
    {
    }

    private void OnClick()
    {
        // Does nothing until Refresh has bound a product.
        if (this.payprop != null)
        {
            // A coin product shows its coin amount and icon; anything else is shown as a diamond
            // product.
            if (this.payprop.addCoin > 0)
            {
                NoticePanel.GetInstance().Refresh(string.Concat(new object[] { "是否花费", this.payprop.ExchangePrice, this.payprop.ExchangeName, "购买\n<img src = 'ui://Lib/UI_ZJM_jb' width='40' height='40'/>x", this.payprop.addCoin }), true, new Action(this.PayYes), false, true);
            }
            else
            {
                NoticePanel.GetInstance().Refresh(string.Concat(new object[] { "是否花费", this.payprop.ExchangePrice, this.payprop.ExchangeName, "购买\n<img src = 'ui://Lib/UI_ZJM_zs' width='40' height='40'/>x", this.payprop.addDiamond }), true, new Action(this.PayYes), false, true);
            }
        }
    }

    /// <summary>
    /// Starts payment for the bound product id with a callback that takes no action.
    /// </summary>
    private void PayYes()
    {
        GSDKpay.GetInstance().CallPay(this.payprop.id, new Action<PayInfo, PayResultInfo>((payinfo, payresult) => {
        }));
    }

    /// <summary>
    /// Must run after Init, since it writes to the labels Init looked up.
    /// </summary>
    public void Refresh(PayProp _payprop)
    {
        this.payprop = _payprop;
        if (this.payprop.addDiamond > 0)
        {
            // On tile 3 a fifth of the diamonds is shown as a bonus: 600 diamonds gives zi 120, so
            // the main label shows 480 and the bonus 120.
            int zi = this.payprop.addDiamond / 5;
            this.propNum.text = ((this.Index == 3) ? (this.payprop.addDiamond - zi) : this.payprop.addDiamond) + "";
            if (this.Index == 3)
            {
                this.gcom.GetChild("addItem").text = "[color=#F0E0B6,#F0B63A]赠送     " + zi + "[/color]";
            }
        }
        else if (this.payprop.addCoin > 0)
        {
            int zi = this.payprop.addCoin / 5;
            // Coins are shown in units of ten thousand with integer division: 1,000,000 coins on
            // tile 6 gives zi 200000, a main label of 80 and a bonus of 20.
            this.propNum.text = ((this.Index == 6) ? (this.payprop.addCoin - zi) / 10000 : (this.payprop.addCoin / 10000)) + "万";
            if (this.Index == 6)
            {
                this.gcom.GetChild("addItem").text = "[color=#F0E0B6,#F0B63A]赠送     " + (zi / 10000) + "万[/color]";
            }
        }

        this.price.text = string.Concat(new object[] { "[color=#F0E0B6,#F0B63A]", this.payprop.ExchangePrice, this.payprop.ExchangeName, "[/color]" });
    }
}
