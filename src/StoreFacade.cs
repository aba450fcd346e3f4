//------------------------------------------------------------------------------
// StoreFacade.cs 
// MyCard/Account 資料對位
//------------------------------------------------------------------------------
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 商城付款系統。
/// </summary>
public class StoreFacade : Singleton<StoreFacade>
{
	/// <summary>
	/// Created by InitMyCard. PurchaseMyCard returns early while it is null, and SetMyCardInfo
	/// calls into it.
	/// </summary>
	private MyCard_SDK_Plugin mMyCardPluginObj;		// MyCard付款插件物件

    /// <summary>
    /// Product ids sent to the store inventory query once billing is supported. Their order fixes
    /// the order of mSkuInfoList, so the index given to PurchaseProduct(int) counts only the ids
    /// the store actually returned. For example, if the second id is missing from the store reply,
    /// index 1 selects the third id.
    /// </summary>
    public string[] mSkus = new string[]{
        "com.zenvilin.tslegend.stone1",				// 100顆
        "com.zenvilin.tslegend.stone2",				// 300顆
        "com.zenvilin.tslegend.stone3",				// 1000顆
        "com.zenvilin.tslegend.stone4",				// 5280
        "com.zenvilin.tslegend.stone5",				// 9800顆
        "com.zenvilin.tslegend.stone6"				// 19800顆
    };


	/// <summary>
	/// Holds the raw text of the last receipt response, which is then parsed as an integer result
	/// code.
	/// </summary>
	private string mWWWStr = string.Empty;

	/// <summary>
    /// 取得Andoridreceipt的位置
	/// </summary>
	private string mReceiptSite = "https://payments.example/googleaddpoint.aspx";              
	
	/// <summary>
	/// Passed to GoogleIAB.init. If it is null or empty, InitAndoridMarket stops before attaching
	/// any handler.
	/// </summary>
	private string AndroidPublcKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";			// Android付款公鑰

	/// <summary>
	/// Unconsumed purchases reported by the store plus newly succeeded ones. While it is not empty,
	/// new purchases are blocked and the player is offered a resend of the first entry's receipt.
	/// </summary>
	private List<GooglePurchase> mPurchaseList = new List<GooglePurchase>();
	
	/// <summary>
	/// Store product info reordered to match mSkus. It is filled only by a successful inventory
	/// query, so PurchaseProduct(int) ignores taps until then.
	/// </summary>
	private List<GoogleSkuInfo> mSkuInfoList = new List<GoogleSkuInfo>();

	/// <summary>
	/// Rebuilt on every PurchaseMyCard call from the role id, account type and the current time.
	/// </summary>
	private string mCP_TXid = string.Empty;					// 交易號碼

	#region StoreFacade
	#region 執行區

	/// <summary>
	/// Returns without setting up either payment path when the version data contains key 2.
	/// Otherwise it detaches handlers and unbinds first, so a repeated call does not stack
	/// duplicate event handlers.
	/// </summary>
	public void InitStoreFacade()
	{
        if (GData.SubmittalsVersionData.ContainsKey(2))
            return;

		Close();
		// The MyCard plugin is still created when the Google setup returns early because the key
		// is missing.
		SetData();
	}
	
	private void SetData()
	{        
		InitAndoridMarket();		//Google付款初始化
		InitMyCard();				//MyCard初始化
	}
	
	private void Close()
	{		
		CloseAndroidMarket();		
	}

	//---------------------產品購買事件---------------------

	/// <summary>
	/// 購買某產品。
	/// </summary>
	/// <param name="idx">產品的順位。</param>
	public void PurchaseProduct(int idx)
	{
		// Any index at or past the matched count is ignored, including every index while the list
		// is still empty.
		if (idx >= mSkuInfoList.Count) return;
			
		// A pending purchase must be settled first. The dialog's callback, SendFailSelect, resends
		// the first pending receipt instead of starting a new purchase.
		if (mPurchaseList.Count > 0)
		{
			MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(
                Singleton<GString>.Inst[60370u],
                 string.Empty, Singleton<GString>.Inst[60371u],
                Singleton<GString>.Inst[60001u],
                string.Empty,
                string.Empty,
                new CheckBoxCallback(SendFailSelect));
		}
		else
		{
			PurchaseProduct(mSkuInfoList[idx].productId, mSkuInfoList[idx].description);
		}
	}

	/// <summary>
	/// 設定是否正在購買產品中。
	/// </summary>
	private void SetIsBuying(bool isbuying)
	{
		// Starting a purchase only shows the waiting UI. Ending it calls StoreSys.OverSavePoint
		// before closing that UI.
		if(isbuying)
			MonoSingleton<UIMgr>.Inst.OpenUI<UI_Waiting>();
		else{
			Singleton<StoreSys>.Inst.OverSavePoint();
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_Waiting>();
		}
	}

	/// <summary>
	/// 購買產品失敗。
	/// </summary>
	/// <param name="error">錯誤原因。</param>
	private void BuyItemFailure(string error)
	{
		// Shared by the purchase-failure and consume-failure events. It clears the busy state
		// without touching mPurchaseList.
		DePanda.Log("BuyFail:" + error);
		SetIsBuying(false);
	}

	/// <summary>
	/// Callback for dialogs that end the flow. It closes the dialog and then refreshes the cash
	/// store view.
	/// </summary>
	private void CloseCheckBox(ECheckBoxResult result, object param)
	{
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
		BuyCashFinished();
	}

	private void BuyCashFinished()
	{
		// The store view is refreshed only when it exists and is visible.
		UI_StoreBuyCash ui = (UI_StoreBuyCash)MonoSingleton<UIMgr>.Inst.GetUI<UI_StoreBuyCash>();
		if(ui != null && ui.Visible){
			ui.BuyCashFinished();
            ui.UpdateShowView();
		}
		// If the top-up succeeded but StoreSys has not yet flagged the points as received, the
		// waiting UI reopens after the dialog closes.
		if(Singleton<StoreSys>.Inst.HaveSavePointSucess && !Singleton<StoreSys>.Inst.HaveGetSavePoint)
			MonoSingleton<UIMgr>.Inst.OpenUI<UI_Waiting>();
	}

	/// <summary>
	/// Returns the live list rather than a copy. A reference held by a caller goes stale when an
	/// inventory query replaces the field.
	/// </summary>
	public List<GooglePurchase> PurchaseList
	{
		get { return mPurchaseList; }
	}

	public List<GoogleSkuInfo> SkuInfoList
	{
		get { return mSkuInfoList; }
	}
	#endregion
	#endregion

	#region Android Market
	#region 初始化

	/// <summary>
	/// 初始化Andoird Market
	/// </summary>
	private void InitAndoridMarket()
	{
		// Without a key, no handlers are attached, so no inventory, purchase or receipt flow can
		// start.
		if (string.IsNullOrEmpty(AndroidPublcKey))
		{
			DePanda.Error("Need valid public key.");
			return;
		}

		// Listen to all events from IAB
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;

		// Init runs only after all handlers are attached, so no event it raises is missed.
		GoogleIAB.init(AndroidPublcKey);
		GoogleIAB.areSubscriptionsSupported();
	}

	/// <summary>
	/// 關閉Android Market
	/// </summary>
	private void CloseAndroidMarket()
	{
		// Removing a delegate that was never added leaves a C# event unchanged, so this is
		// harmless on the first InitStoreFacade call.
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;

		GoogleIAB.unbindService();
	}
	#endregion

	#region 付款處理

	/// <summary>
	/// 當從伺服器確認可以進行付款時。
	/// </summary>
	private void billingSupportedEvent()
	{
		//可以進行付款時，要求取得產品資訊與已購買的訂單
		GoogleIAB.queryInventory(mSkus);
	}

	/// <summary>
	/// 當台灣無法進行付款時。
	/// </summary>
	/// <param name="error">錯誤原因訊息。</param>
	private void billingNotSupportedEvent(string error)
	{
	}

	/// <summary>
	/// 產品購買存貨查詢。
	/// </summary>
	/// <param name="purchases">在Android Market所有已購買未Receipt的訂單。</param>
	/// <param name="skus">在Android Market所有可以購買的產品。</param>
	private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		// Pending purchases are taken wholesale from the store's report, which drops whatever was
		// tracked before.
		mPurchaseList.Clear();
		mPurchaseList = purchases;

		SortSkuInfoList(skus);
	}

	/// <summary>
	/// 對位產品資訊。
	/// </summary>
	/// <param name="skus">要對位產品。</param>
	private void SortSkuInfoList(List<GoogleSkuInfo> skus)
	{
		// The list is rebuilt from scratch in mSkus order. Store products not listed in mSkus are
		// dropped, and ids the store did not return are skipped, which shifts later positions down
		// by one.
		mSkuInfoList.Clear();
		for (int i = 0; i < mSkus.Length; i++)
		{
			int idx = FindIndex(mSkus[i], skus);
			if(idx >= 0)			
				mSkuInfoList.Add(skus[idx]);			
		}
	}

	/// <summary>
	/// 對位產品。
	/// </summary>
	/// <param name="productId">要對位的產品Id。</param>
	/// <param name="skus">要對位的產品列表。</param>
	/// <returns>找到的產品順位。</returns>
	private int FindIndex(string productId, List<GoogleSkuInfo> skus)
	{
		// Linear search by exact product id. It returns the first match, or -1 when there is none.
		for (int i = 0; i < skus.Count; i++)
		{
			if (productId == skus[i].productId) return i;
		}
		return -1;
	}

	/// <summary>
	/// 產品購買存貨查詢失敗。
	/// </summary>
	/// <param name="error">失敗原因。</param>
	private void queryInventoryFailedEvent(string error)
	{
	}

	/// <summary>
	/// 產品購買一次性消耗性產品。
	/// 沒使用。
	/// </summary>
	/// <param name="purchaseData"></param>
	/// <param name="signature"></param>
	private void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
	{
	}

	/// <summary>
	/// 產品訂單成功產生。
	/// </summary>
	/// <param name="purchase">訂單資料。</param>
	private void purchaseSucceededEvent(GooglePurchase purchase)
	{
		// The Contains check keeps a purchase already in the list from being added twice. The
		// receipt is sent to the server either way.
		if(!mPurchaseList.Contains(purchase))
			mPurchaseList.Add(purchase);

		SendAndroidReceipt(purchase);
	}

	/// <summary>
	/// 產品訂單生產失敗。
	/// </summary>
	/// <param name="error">失敗原因。</param>
	private void purchaseFailedEvent(string error)
	{
		BuyItemFailure(error);
	}

	/// <summary>
	/// 訂單成功銷毀。
	/// </summary>
	/// <param name="purchase">被銷毀的訂單資料。</param>
	private void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		// Removes the first pending entry with the same product id rather than the exact purchase
		// object. This matches DeleteReceipt, which also consumes by product id.
		if(mPurchaseList.Count == 0) return;
		int idx = mPurchaseList.FindIndex(t =>
		{
			return t.productId == purchase.productId;
		});
        if (idx > -1)
		{
			mPurchaseList.RemoveAt(idx);
		}
	}

	/// <summary>
	/// 訂單銷毀失敗。
	/// </summary>
	/// <param name="error">失敗原因。</param>
	private void consumePurchaseFailedEvent(string error)
	{
		BuyItemFailure(error);
	}

	/// <summary>
	/// 付款產品。
	/// </summary>
	/// <param name="sku">產品Sku碼。</param>
	/// <param name="developerPayload">記錄此資料。</param>
	private void PurchaseProduct(string sku, string developerPayload)
	{
		// The waiting UI stays up until BuyItemFailure runs or the receipt coroutine finishes.
		SetIsBuying(true);
        GoogleIAB.purchaseProduct(sku, string.Empty);        
	}

	/// <summary>
	/// Callback for dialogs that offer a retry. It closes the dialog and resends a pending receipt.
	/// </summary>
	private void SendFailSelect(ECheckBoxResult result, object param)
	{
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
		ReSendReceipt();
	}	
	
	/// <summary>
	/// 刪除付款接收資料。
	/// </summary>
	/// <param name="purchase">付款訂單。</param>
	private void DeleteReceipt(GooglePurchase purchase)
	{
		// Consumes by product id. On success, consumePurchaseSucceededEvent removes the matching
		// pending entry.
		GoogleIAB.consumeProduct(purchase.productId);
	}

	/// <summary>
	/// 重送付款接收資料。
	/// </summary>
	private void ReSendReceipt()
	{
		// With nothing pending, a dialog ends the flow through CloseCheckBox. Otherwise only the
		// first pending purchase is resent, one per retry.
		if(mPurchaseList.Count == 0)
			MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(
                Singleton<GString>.Inst[60370u],
                string.Empty,
                Singleton<GString>.Inst[60392u],
                Singleton<GString>.Inst[60001u],
                string.Empty,
                string.Empty,
                new CheckBoxCallback(CloseCheckBox));
		else				
			SendAndroidReceipt(mPurchaseList[0]);
	}	
	#endregion

	#region 接收付款
	/// <summary>
	/// 送付款訂單到接收門戶，進行P幣訂單對位。
	/// </summary>
	/// <param name="purchase">付款訂單。</param>
	private void SendAndroidReceipt(GooglePurchase purchase)
	{
        // Cleared before each send, so BuyCashFinished can tell whether the points for this
        // receipt have arrived.
        Singleton<StoreSys>.Inst.HaveGetSavePoint = false;
		string uid = Singleton<GRole>.Inst.GameSetting.StoreAccount;		
		string serverid = Singleton<GRole>.Inst.DBID.ToString();
		string flow = "1";		
		string signature = purchase.signature;			
		string message = purchase.originalJson;		
		string hasch = "YOUR_RECEIPT_HASH_SALT";		
		// The hash covers uid, serverid, flow, signature and the salt, in that order, but not
		// message. The receiving side must concatenate the fields in the same order for the hash
		// to match.
		string hasch2 = GFunction.SetHash(uid + serverid + flow + signature + hasch);

		Singleton<TalkingDataSys>.Inst.CreditCardSavePoint(purchase);

        // Before sending, '+' in the signature becomes '_' and the hash is lowercased, while
        // message is sent as is. The server's reply is handled asynchronously in RecAndroidRecipt.
        CoroutineManager.StartCoroutineEx(RecAndroidRecipt(
		                                                   mReceiptSite,
		                                                   "uid=" + uid + "&serverno=" + serverid + "&flow=" + flow + "&signature=" + signature.Replace("+","_") + "&message=" + message + "&hash=" + hasch2.ToLower(),purchase));
       
	}

    private IEnumerator RecAndroidRecipt(string path,string parameter, GooglePurchase purchase)
    {       
        // Posts the form string as the request body.
        WWW www = new WWW(path, GFunction.GetStringToBytes(parameter));       
        yield return www;
        // On a network error the purchase stays pending and the dialog offers a resend. This
        // branch exits before the final SetIsBuying(false) call.
        if(!string.IsNullOrEmpty(www.error))
        {
            DePanda.Log("error"+www.error);
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(
                                                         Singleton<GString>.Inst[60370u],
                                                         string.Empty,
                                                         Singleton<GString>.Inst[60390u],
                                                         Singleton<GString>.Inst[60001u],
                                                         string.Empty,
                                                         string.Empty,
                new CheckBoxCallback(SendFailSelect));
            yield break;
        } 
        else if(string.IsNullOrEmpty(www.text) || (www.text.Substring(0,1).Equals("<")))
        {
            DePanda.Log("Message Is Empty");
            DeleteReceipt(purchase);
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(
                Singleton<GString>.Inst[60370u],
                string.Empty, Singleton<GString>.Inst[60391u],
                Singleton<GString>.Inst[60001u],
                string.Empty,
                string.Empty,
                new CheckBoxCallback(CloseCheckBox));
            yield break;
        }
        else
        {
            try
            {
                mWWWStr = www.text;
                int Kind;
                // A non-numeric reply becomes -1 and falls to the default branch. For example, "0"
                // gives 0 and "ok" gives -1.
                if(!int.TryParse(mWWWStr,out Kind))
                    Kind = -1;
                switch(Kind)
                {
                // Success consumes the purchase and sets HaveSavePointSucess, which
                // BuyCashFinished checks when the dialog closes.
                case 0:                        
                    DeleteReceipt(purchase);
                    Singleton<TalkingDataSys>.Inst.SavePointSucess();
                    Singleton<StoreSys>.Inst.HaveSavePointSucess = true;
                    MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(
                        Singleton<GString>.Inst[60370u],
                        string.Empty, Singleton<GString>.Inst[60373u],
                        Singleton<GString>.Inst[60001u],
                        string.Empty,
                        string.Empty,
                        new CheckBoxCallback(CloseCheckBox));
                    break;
                // Codes 1 and 2 consume the purchase, so the receipt is discarded after the error
                // dialog is shown.
                case 1:
                    DeleteReceipt(purchase);
                    MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(
                        Singleton<GString>.Inst[60370u],
                        string.Empty, 
                        string.Format("error{0}\n",Kind)+ Singleton<GString>.Inst[60160u],
                        Singleton<GString>.Inst[60001u],
                        string.Empty,
                        string.Empty,
                        new CheckBoxCallback(CloseCheckBox));
                    break;
                case 2:       
                    DeleteReceipt(purchase);
                    MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(
                        Singleton<GString>.Inst[60370u],
                        string.Empty,
                        string.Format("error{0}\n",Kind)+ Singleton<GString>.Inst[60375u],
                     Singleton<GString>.Inst[60001u],
                    string.Empty,
                    string.Empty,
                    new CheckBoxCallback(CloseCheckBox));	                       
                    break;
                // Codes 3 and 4 keep the purchase pending, and their dialogs route to
                // SendFailSelect for a resend.
                case 3:             
                    MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(
                        Singleton<GString>.Inst[60370u],
                        string.Empty,
                        string.Format("error{0}\n",Kind)+Singleton<GString>.Inst[60376u],
                        Singleton<GString>.Inst[60001u],
                        string.Empty,
                        string.Empty,
                        new CheckBoxCallback(SendFailSelect));	 
                    break;
                case 4:                                    
                    MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(
                        Singleton<GString>.Inst[60370u],
                        string.Empty, 
                        string.Format("error{0}\n",Kind)+Singleton<GString>.Inst[60372u],
                        Singleton<GString>.Inst[60001u],
                        string.Empty,
                        string.Empty,
                        new CheckBoxCallback(SendFailSelect));	                                       
                    break;
                // Any other value, including -1 from an unparsable reply, logs the value and
                // consumes the purchase.
                default:
                    DePanda.Log(Kind);
                    DeleteReceipt(purchase);
                    MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(
                        Singleton<GString>.Inst[60370u],
                        string.Empty,
                        string.Format("error{0}\n",Kind)+Singleton<GString>.Inst[60377u],
                        Singleton<GString>.Inst[60001u],
                        string.Empty,
                        string.Empty,
                        new CheckBoxCallback(CloseCheckBox));	                                       
                    break;                                      
                }
            }
            catch(IOException e) 
            {
                if(e.Source != null) 
                {
                    DePanda.Log(e.Source);
                }                   
            }
        }        
		// Reached only through the parsed-reply branch, because both earlier branches exit before
		// this line.
		SetIsBuying(false);
	}
	#endregion
	#endregion

	#region MyCard
	/// <summary>
	/// 初始化MyCard Plugin Android
	/// </summary>    
	public void InitMyCard ()
	{
		// Each call replaces the plugin with a new instance.
		mMyCardPluginObj = new MyCard_SDK_Plugin();
    }

	/// <summary>
	/// 設定發訊給MyCard SDK的玩家資訊
	/// </summary>
	public void SetMyCardInfo()
	{
        // Removes "@fb" from the store account before it is passed on with the role name.
        string Account = Singleton<GRole>.Inst.GameSetting.StoreAccount.ToString().Replace("@fb", string.Empty);
		string CharacterName = Singleton<GRole>.Inst.RoleData.Name;
        mMyCardPluginObj.ChangeCharacter(Account, CharacterName);
	}


	/// <summary>
	/// 付款MyCard
	/// </summary>
	/// <param name="ntd">台幣金額</param>
	/// <param name="product">購買商品</param>
	/// <param name="point">點數</param>
	public void PurchaseMyCard (string ntd, string product, int point)
	{
		if(mMyCardPluginObj == null)
        {
			Debug.Log ("mMyCardPluginObj == null");
			return;
		}
		
		SetMyCardInfo ();

        // Accounts containing "@fb" get type "02", and all others get "01".
        string type = Singleton<GRole>.Inst.GameSetting.StoreAccount.Contains("@fb")? "02":"01"; 

        // The id is "038", then the role id padded to at least three digits, then "001", the type
        // and a 17-digit timestamp down to milliseconds. For example, role id 7 gives "007", and
        // role id 1234 stays "1234" because the format does not truncate.
        mCP_TXid = "038" + string.Format("{0:000}", Singleton<GRole>.Inst.DBID) + "001"+type+ System.DateTime.Now.ToString("yyyyMMddHHmmssfff");
        // The id is built on every platform, but a transaction is made only on Android.
        if (Application.platform == RuntimePlatform.Android)
        {
            mMyCardPluginObj.MakeTransaction(mCP_TXid, ntd, product);            
        }       	

        // Called right after the request without waiting for any transaction result.
        Singleton<StoreSys>.Inst.OverSavePoint();
	}

	#endregion	
}
