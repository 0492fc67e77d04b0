// Stand-in for the payment / URL / clipboard / share SDK: billing answers unpaid unless a test asks for paid;
// URLs and copied texts are recorded.
using System;
using System.Collections.Generic;

public static class SdkManager
{
    public class PaymentRecord
    {
        public int AreaNo, AreaPlat, ProductId, ServerId, Price;
        public long RoleId;
        public string RoleName, ProductName;
    }

    /// <summary>Test hook: when true, payments answer paid (on the next frame). Default false: unpaid.</summary>
    public static bool PayAnswerForTest;
    public static readonly List<PaymentRecord> Payments = new List<PaymentRecord>();
    public static readonly List<string> OpenedUrls = new List<string>();
    public static readonly List<string> CopiedTexts = new List<string>();
    static Action mPaymentCallback;

    /// <summary>Records the order; the billing answer comes on the next frame and, only when paid, reports the product
    /// to the server stand-in and calls onSuccess.</summary>
    public static void Payment(int areaNo, int areaPlat, long roleId, string roleName, int productId, string productName, int serverId, int price, Action onSuccess)
    {
        Payments.Add(new PaymentRecord { AreaNo = areaNo, AreaPlat = areaPlat, RoleId = roleId, RoleName = roleName, ProductId = productId, ProductName = productName, ServerId = serverId, Price = price });
        mPaymentCallback = onSuccess;
        bool paid = PayAnswerForTest;
        ClientHost.Invoke(typeof(SdkManager), () =>
        {
            var callback = mPaymentCallback;
            mPaymentCallback = null;
            if (!paid) return;
            // The payment service tells the game server of the paid product, which counts it and pushes it.
            GameServer.Paid(productId);
            callback?.Invoke();
        }, 0);
    }

    public static void CleanPaymentCallback() => mPaymentCallback = null;

    public static void OpenUrl(string url) => OpenedUrls.Add(url);

    public static void CopyTextToClipboard(string text) => CopiedTexts.Add(text);

    public static void Reset()
    {
        PayAnswerForTest = false;
        Payments.Clear();
        OpenedUrls.Clear();
        CopiedTexts.Clear();
        mPaymentCallback = null;
        ClientHost.CancelInvoke(typeof(SdkManager), null);
    }
}

public static class ShareUtil
{
    public static bool EnabelShare = true;
}
