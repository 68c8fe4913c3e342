/*
 * Bridges in-app purchases to native functions linked into the iOS build through
 * DllImport("__Internal") and keeps at most one pending result callback. OnModuleInit starts the
 * native manager. Pay starts a purchase, and OnPayFailed or OnPaySuccessed later hand the outcome
 * to the stored callback.
 */
using System.Runtime.InteropServices;

public class AppleIAP : GameModule {

	[DllImport("__Internal")]
	private static extern void InitIAPManager();
	
	[DllImport("__Internal")]
	private static extern bool IsProductAvailable();

	[DllImport("__Internal")]
	private static extern void RequstProductInfo(string s);
	
	[DllImport("__Internal")]
	private static extern void BuyProduct(string s);
	
	private enum PayCode {
	    Unknown = 0, //未知
	    ClientInvalid = 1, //应用无效请从官方平台重新下载或联系微信客服
	    PaymentCancelled = 2, //取消付款
	    PaymentInvalid = 3, //付款信息无效联系微信客服
	    PaymentNotAllowed = 4, //当前设备不允许付款
	    StoreProductNotAvailable = 5, //道具不可用
	    CloudServicePermissionDenied = 6, //未获得云端设备权限
	    CloudServiceNetworkConnectionFailed = 7, //云端设备无网络
	    CloudServiceRevoked = 8, //用户取消授予云端设备权限
	    PaySuccessed = 9, //支付成功
	}
	/// <summary>
	/// Set by Pay only when a product is available, and cleared before either result handler
	/// invokes it, so each stored callback runs at most once. A second Pay before a result replaces
	/// it.
	/// </summary>
	private System.Action<bool ,string> curPay;
	
	public void Pay(string s, System.Action<bool, string> cb) {	
		if(IsProductAvailable()) {
			curPay = cb;
			BuyProduct(s);
		}
		else {
			// The callback is called immediately, and it receives the enum name "PaymentInvalid"
			// as its string.
			cb(false, PayCode.PaymentInvalid.ToString());
		}
	}

	private void OnPayFailed(string payCode)
    {
        UnityEngine.Debug.Log("ios pay failed: " + payCode);
	    if(curPay != null) {
		    var callback = curPay;
		    curPay = null;
			callback(false, payCode);
	    }
	}

	private void OnPaySuccessed(string pId)
	{
		UnityEngine.Debug.Log("ios pay Successed: " + pId);
        if(curPay != null) {
			var callback = curPay;
			curPay = null;
			// The success string is the enum name "PaySuccessed", not the product id that was
			// received.
			callback(true, PayCode.PaySuccessed.ToString());
		}
	}
	
	public override void OnModuleInit(GameManager mgr) {
		InitIAPManager();
	}
}
