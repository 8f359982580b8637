// Stand-in for the maker's platform SDK (GSDK): channel and internal-network switch from settings
// (GSDK_CHANNEL, GSDK_INTERNAL_NETWORK, GSDK_CHECK_ORDER); no platform exit dialog; billing answers unpaid.
using System;
using GSDKUnityLib.Pay;
using GSDKUnityLib.Pay.CheckOrder;

namespace Gsdk
{
    public static class GsdkNamespace { }
}

namespace GSDKUnityLib
{
    public class GSDK
    {
        public static readonly GSDK Instance = new GSDK();
        static bool paidNext;
        Action<string> returnCheckOrder;

        static bool Setting(string name) => Environment.GetEnvironmentVariable(name) is "1" or "true";

        public string GSDKChannelName => Environment.GetEnvironmentVariable("GSDK_CHANNEL") ?? "GameTV";
        public string PackageVersionName => "1.0";
        public bool IsInternalNetworkPlatform() => Setting("GSDK_INTERNAL_NETWORK");
        public bool GetIsOpenCheckOrder() => Setting("GSDK_CHECK_ORDER");
        public bool hasPlatformExitGame() => false;
        public void platformExitGame(Action<bool> callback) => callback(false);
        public void OnAppExiting() { }
        public string GetExchangeName() => "Currency";
        public float GetExchangePrice(float priceInFen) => priceInFen / 100f;
        // With order checks on, each pay's new order is handed here first, for a later check.
        public void SetReturnCheckOrder(Action<string> callback) => returnCheckOrder = callback;

        // Test hook, for tests only: the next pay or order check answers paid. Nothing else sets it.
        public static void AnswerNextPaid() => paidNext = true;

        static bool TakePaid()
        {
            bool paid = paidNext;
            paidNext = false;
            return paid;
        }

        public void StartPayAsync(PayInfo info, Action<PayResultInfo> callback)
        {
            string order = Guid.NewGuid().ToString("N");
            returnCheckOrder?.Invoke(order);
            callback(new PayResultInfo { Status = TakePaid() ? EPayResultStatus.Success : EPayResultStatus.Fail, OrderIDStr = order });
        }

        public void StartCheckOrderAsync(string order, Action<CheckOrderResultInfo> callback)
        {
            callback(new CheckOrderResultInfo { Order = order, Status = TakePaid() ? ECheckOrderResultStatus.OrderCORRECT : ECheckOrderResultStatus.OrderNOTPAID });
        }
    }

    public static class Util
    {
        public static bool IsPlatformWindows() => false; // the game runs as on its Android TV platform
    }
}

namespace GSDKUnityLib.Pay
{
    public enum EPayResultStatus { Success, Fail, Cancel }

    public class PayInfo
    {
        public string PropID, PropName, PropDesc, UserID, ServerID, UserAccount;
        public long PriceInCurrency;
    }

    public class PayResultInfo
    {
        public EPayResultStatus Status;
        public string OrderIDStr = string.Empty;
    }
}

namespace GSDKUnityLib.Pay.CheckOrder
{
    public enum ECheckOrderResultStatus { OrderCORRECT, OrderNOTPAID }

    public class CheckOrderResultInfo
    {
        public ECheckOrderResultStatus Status;
        public string Order;
    }
}
