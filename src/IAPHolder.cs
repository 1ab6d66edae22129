using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using DG.Tweening;

public class IAPHolder : MonoBehaviour, IStoreListener
{
    public static IAPHolder _instance;
    string kProductNameAppleSubscription = "com.lorlerel.solrevex.basicpackage";
    string kProductNameGooglePlaySubscription = "com.lorlerel.solrevex.basicpackage";


    // Unity IAP objects
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    // Product identifiers for all products capable of being purchased:
    // "convenience" general identifiers for use with Purchasing, and their store-specific identifier
    // counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers
    // also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)

    // General product identifiers for the consumable, non-consumable, and subscription products.
    // Use these handles in the code to reference which product to purchase. Also use these values
    // when defining the Product Identifiers on the store. Except, for illustration purposes, the
    // kProductIDSubscription - it has custom Apple and Google identifiers. We declare their store-
    // specific mapping to Unity Purchasing's AddProduct, below.
    public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "nonconsumable";
    public static string kProductIDSubscription = "subscription";

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }
    void Start()
    {
        // Both store identifiers are replaced by the one subscription id from the language asset;
        // this runs before InitializePurchasing, so the product is registered under that id.
        string subscriptionId = Resources.Load<Lang_ScriptableObject>("LanguageData_ScripableObject").subscriptionId;
        kProductNameAppleSubscription = subscriptionId;
        kProductNameGooglePlaySubscription = subscriptionId;
        // if we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // SUBSCRIPTION
        builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs()
        {
            {
                kProductNameAppleSubscription, AppleAppStore.Name
            },
            {
                kProductNameGooglePlaySubscription, GooglePlay.Name
            },
		});

        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyConsumable()
    {
        // Buy the consumable product using its general identifier. Expect a response either
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDConsumable);
    }

    public void BuyNonConsumable()
    {
        // Buy the non-consumable product using its general identifier. Expect a response either
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDNonConsumable);
    }

    public void BuySubscription()
    {
        // Buy the subscription product using its general identifier. Expect a response either
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDSubscription);
        // Starts the receipt polling right away, without waiting for the purchase to finish, so a
        // receipt that shows up later still reaches the server.
        SendRecieptsContinueFor5Minutes();
    }

    void SendRecieptsContinueFor5Minutes()
    {
        // StopCoroutine on a fresh enumerator matches no running instance, so a loop started by an
        // earlier purchase keeps going alongside the new one.
        StopCoroutine(SendRecieptsLoop_Routine());
        StartCoroutine(SendRecieptsLoop_Routine());
    }

    /// <summary>
    /// Polls every 10 seconds for up to 50 rounds, about 500 seconds in all, and sends the first
    /// non-empty receipt it finds, once, then stops.
    /// </summary>
    IEnumerator SendRecieptsLoop_Routine()
    {
        // send receipts every 10 seconds, for 8 minutes (usually it takes a minute for purchase to process + verify with google/apple the validity of the order)
        for (int i = 0; i < 50; i++)
        {
            yield return new WaitForSeconds(10f);
            // if we have any subscriptions products
            if (m_StoreController != null && m_StoreController.products != null)
            {
                foreach (Product item in m_StoreController.products.all)
                {
                    string receiptStr = item.receipt;
                    if (!string.IsNullOrEmpty(receiptStr))
                    {
                        // Passes false so this background resend never opens the success or
                        // failure popups.
                        StartCoroutine(SendReceipt(receiptStr, false));
                        // Only one receipt is sent per loop run, even if several products carry
                        // receipts.
                        yield break;
                    }
                }
            }
        }
    }

    void BuyProductID(string productId)
    {
        {
            // If Purchasing has been initialized ...
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));//
                                                                                                                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                                                                                                                // asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
                // retrying initiailization.
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;


        // Logs the first product's receipt, if there is one, to show on start whether a purchase
        // is already known.
        if (m_StoreController.products != null && m_StoreController.products.all.Length > 0)
        {
            Debug.Log(m_StoreController.products.all[0].receipt);
        }
        else
        {
            Debug.Log("[UnityIAP] No products");
        }
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // The consumable and non-consumable branches only log; only the subscription branch
        // unlocks content and reports the sale.
        if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The price is cut to a whole number before the multiply by 100, so 4.99 is sent as
            // 400, not 499.
            AnalyticsSingleton._instance.SendPurchaseEvent(args.purchasedProduct.metadata.isoCurrencyCode, (decimal.ToInt32(args.purchasedProduct.metadata.localizedPrice) * 100), "Subscription", kProductIDSubscription, "Parents section", args.purchasedProduct.receipt, "");
            FbAnalyticsSingleton._instance.Event_Subscription();
            // send purchase receipt to server
            StartCoroutine(SendReceipt(args.purchasedProduct.receipt));
            // if the mail is a promotional one, when user buys, change the mail to be able to login with normal email/pass
            if (UserData.email.Contains("solrevex_"))
            {
                UserData.rememberMe = 1;
                UserData.Instance.SaveUserOnDrive();
                if (ParentZone_Controller._instance.sidePanel_isOn)
                {
                    ParentZone_Controller._instance.myAccount.CloseSubscription();
                }
                // show success message (which has email instructions)
                if (ParentZone_Controller._instance.sidePanel_isOn)
                {
                    AlertsSingleton._instance.ChangeMail_PopUp_Show();
                }
            }
            Subscribe_PopUp.instance.popUp.SetActive(false);
            if (Subscribe_PopUp.instance.subscribeLernMore_PopUp.activeSelf)
            {
                Subscribe_PopUp.instance.SubscribeLernMore_PopUp_Show(false);
            }
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }
    public void CheckIfSubscriptionIsActive()
    {
        // Builds a fresh configuration only to hook the Apple promotional callback; the receipt
        // check result is never used.
        var appleConfig = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance()).Configure<IAppleConfiguration>();
        appleConfig.SetApplePromotionalPurchaseInterceptorCallback(OnPromotionalPurchase);
        bool is_recepit_null_or_empty = string.IsNullOrEmpty(appleConfig.appReceipt);
    }
    [ContextMenu("OnPromotionSimulate")]
    public void OnPromotionSimulate()
    {
        OnPromotionalPurchase(null);
    }
    /// <summary>
    /// Flags the subscribe popup to open and, for a logged-in user only (userId not 0), goes to the
    /// Lobby where it is shown; item is null when simulated from the context menu.
    /// </summary>
    void OnPromotionalPurchase(Product item)
    {
        if (item != null)
        {
            Debug.Log("Attempted promotional purchase: " + item.definition.id);
        }
        // go to subscribe page --> pop up, tracker on play
        Subscribe_PopUp.NeedToShowFromPromotion = true;
        if (UserData.userId != 0)
        {
            if (GenericLoading._instance)
            {
                GenericLoading._instance.FadeAndLoad(null, new Color(0, 52f / 255f, 93f / 255f, 1), "Lobby");
            }
            else
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("Lobby");
            }
        }
    }
    public void ContinuePromotion()
    {
        Subscribe_PopUp.NeedToShowFromPromotion = false;
    }
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }

    // --- ONLINE  RECEIPT CHECK METHODS
    public IEnumerator SendReceipt(string receipt, bool showPopUp = true)
    {
        if (receipt != null && receipt != string.Empty)
        {
            WWWForm form = new WWWForm();
            form.AddField("method", "set");
            form.AddField("id_parent", UserData.userId);
            form.AddField("recipe", receipt);
            Debug.Log("[SendReceipt] receipt:" + receipt);
            Dictionary<string, string> headers = form.headers;
            headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
            headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
            byte[] rawData = form.data;

            WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.sendReceipt, rawData, headers);

            yield return www;
            Debug.Log("[SendReceipt]: " + www.text);

            // if error get/parse error
            if (www.error != null || string.IsNullOrEmpty(www.text))
            {
                Debug.Log("[SendReceipt] get config error");
            }
            else
            {
                VerifySuccess verifySuccessJson = JsonUtility.FromJson<VerifySuccess>(www.text);
                // A server reply of "user blocked" shows the blocked message; any other failure is
                // only logged.
                if (!verifySuccessJson.success)
                {
                    if (verifySuccessJson.message == "user blocked")
                    {
                        AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"), true);
                    }
                    Debug.Log("[SendReceipt] not success");
                }
                else
                {
                    Debug.Log("[SendReceipt] success");
                    // Only the "valid" status unlocks content; the first scene logic found is
                    // refreshed, in the order video, series, downloads, game.
                    if (verifySuccessJson.status == "valid")
                    {
                        // refresh pages
                        // renew subscription label
                        ParentZone_Controller._instance.myAccount.CheckSubscriptionStats();
                        // unlock episodes
                        if (VideoSceneLogic.instance)
                        {
                            VideoSceneLogic.instance.UnlockVideos();
                        }
                        else if (SeriesSceneLogic.instance)
                        {
                            SeriesSceneLogic.instance.UnlockVideos();
                        }
                        else if (DownloadsScene_Logic.instance)
                        {
                            DownloadsScene_Logic.instance.UnlockElements();
                        }
                        else
                        {
                            GameSceneLogic gameSceneLogic = FindObjectOfType<GameSceneLogic>();
                            if (gameSceneLogic)
                            {
                                Debug.Log("gamescene logic found");
                                gameSceneLogic.ReloadGamePopup();
                            }
                        }
                        // show success message
                        if (showPopUp)
                        {
                            AlertsSingleton._instance.SubscriptionSucceded_Show(true);
                        }
                    }
                    else
                    {
                        if (showPopUp)
                        {
                            AlertsSingleton._instance.SubscriptionFailed_Show(true);
                        }
                    }
                }
            }
        }
        else
        {
            yield return null;
        }
    }
}
