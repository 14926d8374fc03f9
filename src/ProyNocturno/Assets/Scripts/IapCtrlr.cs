/*
 * Runs in-app purchases through Unity IAP and mirrors each purchase, promo and deferred-payment
 * event to a web server. Start registers six products and starts Unity Purchasing. The store
 * callbacks (ProcessPurchase, OnPurchaseFailed, OnDeferred) turn store events into TransaccIap
 * records that are appended to player.cfgActual.transaccIapPdtes, a persisted queue in which
 * status 0 means still to be sent. DoChkTransaccPdtes posts each pending record to the page
 * matching its tipo, and DoGetOwns first drains that queue and then pulls goldens, pro state and
 * update id into the config, which SaveCfg writes to disk. The token field links a server-issued
 * purchase token from DoStartPurchase to the store callback that follows, and every server
 * exchange uses the same coroutine pattern: post a form, poll until done or player.timeout, spin
 * an optional status image, then read a three-character reply code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Implements IStoreListener, so Unity Purchasing calls OnInitialized, OnInitializeFailed,
/// ProcessPurchase and OnPurchaseFailed on this component. As a MonoBehaviour it also hosts every
/// coroutine below, so disabling or destroying its GameObject stops all pending server exchanges at
/// once.
/// </summary>
public class IapCtrlr : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Central dependency: every server call reads player.srvUrl and player.timeout, and all
    /// purchase state lives in player.cfgActual, including the pending transaction queue, the
    /// purchaser id and the golden counters.
    /// </summary>
    public naveCtrlr player;
    public PnlCtrlAdv pnlctrlrAdv;
    public Panel_ResetCfg pnlReset;
    public Wrecovery popupWrecovery;

    public string appIdentifier;
    /// <summary>
    /// Set true just before InitiatePurchase in BuyProductID and cleared by the purchase, failure,
    /// deferral and simulation paths; GetIapIsOn reports it as busy while it stays true.
    /// </summary>
    public bool m_PurchaseInProgress;
    /// <summary>
    /// Set true at Start and by every deferral, and set false only by DoChkDeferred when the server
    /// reports zero deferred goldens and zero deferred pro products; HasToWatchDeferredPurchase
    /// returns it only on platforms with deferred purchases.
    /// </summary>
    public bool m_watchDeferred = true;
    public bool m_restoring;
    /// <summary>
    /// Transaction ids seen by ProcessPurchase and SimulProcessPurchase, created lazily the first
    /// time one of them, or StartTransaccRestore, finds it null; the list only grows.
    /// </summary>
    public List<string> m_restoreTransaccsId;
    public IStoreController m_Controller;
    public IExtensionProvider m_StoreExtensionProvider;
    
    /// <summary>
    /// Base product ids. Start turns them into store ids by adding ".mac" for the Mac App Store
    /// and, for the four non-consumables, ".nc" for the Apple App Store; for example "proedition"
    /// is sold as "proedition.nc" on Apple. The two golden packs have no Apple-specific id, so they
    /// keep the base id there.
    /// </summary>
    public string prod1Id = "25goldenwildcards";
    public string prod2Id = "100goldenwildcards";
    public string prod3Id = "proedition";
    public string prod4Id = "proeditionplus100";
    public string prod7Id = "pronotes";
    public string prod6Id = "prosolver";

    private IAppleExtensions m_AppleExtensions;
    private IMicrosoftExtensions m_MicrosoftExtensions;
    private bool m_IsGooglePlayStoreSelected;

    private string m_LastTransationID;
    private string m_LastReceipt;
    /// <summary>
    /// Server page names, each appended to player.srvUrl when a request is built. Fields without a
    /// default here hold no page name unless one is assigned from outside this file.
    /// </summary>
    public string srvPagGetPrchsr;
    /// <summary>
    /// Each Coroutine handle doubles as a busy flag: it is set when its coroutine starts and set
    /// back to null when that coroutine reaches its end. GetIapIsOn and the *IsOn methods read
    /// these handles.
    /// </summary>
    private Coroutine coGetPrchsr;
    public string srvPagGetOwns;
    private Coroutine coGetOwns;
    public string srvPagGetPromo;
    private Coroutine coGetPromo;
    public string srvPageGetTransaccToken;
    public string srvPageGetPurchaseToken;
    public string srvPageDeferrPurchase = "DeferrPurchase.php";
    public string srvPagePurchaseProErr;
    public string srvPageCancelDeferr = "CancelDeferred.php";
    public string srvPageCancelToken;
    public string srvPagePurchaseNoToken = "PurchaseNoToken.php";
    public string srvPageGetDeferreds = "GetDeferreds.php";
    public string srvPageRecovery = "GetRecoveryInfo.php";
    public string srvSetGstats = "SetGstats.php";
    private Coroutine coTransacc;
    private Coroutine coPurchaseToken;
    /// <summary>
    /// Retry delays grow linearly with the attempt number: with 60 seconds and a maximum of 5
    /// attempts, the waits are 60, 120, 180, 240 and 300 seconds, or 900 seconds in all, before
    /// retries stop.
    /// </summary>
    public float timeRetryGetOwns = 60f;
    public int maxRetryGetOwns = 5;
    /// <summary>
    /// Counts consecutive failed owns syncs that led to a retry; DoGetOwns resets it to zero on
    /// every successful reply.
    /// </summary>
    private int vecesRetryGetOwns;
    private Coroutine coRetryOwns;
    private Coroutine coGetPromo1Golden;
    private Coroutine coSavecfg;
    public float timeRetrySave = 3f;
    /// <summary>
    /// When true, PlatformHasDeferredPurchase reports true on any platform, and DoStartPurchase
    /// calls OnDeferred with the product instead of opening the store purchase. The context-menu
    /// simulators then act on simulaDeferredItem.
    /// </summary>
    public bool simulaDeferred;
    public Product simulaDeferredItem;
    /// <summary>
    /// Used only by SimulProcessPurchase, which looks up the product through pnlctrlrAdv.ixToProd
    /// and records this transaction id in place of a store-issued one.
    /// </summary>
    public int simulProdIx = 1;
    public string simulTransaccId = "1b477c50-a3f6-4b7d-8dfb-6c8ff35b358c";
    /// <summary>
    /// Server purchase token for the purchase now in flight. TokenOk and TokenFail write it during
    /// DoStartPurchase, and ProcessPurchase and OnPurchaseFailed compare it with string.Empty to
    /// decide whether the store event belongs to a token-backed purchase or arrived on its own.
    /// </summary>
    private string token;
   
    public void Awake()
    {
    }

    /// <summary>
    /// Resets every busy handle and flag before registering products, so GetIapIsOn starts out
    /// reporting idle.
    /// </summary>
    private void Start()
    {
        coGetPrchsr = null;
        coGetOwns = null;
        coGetPromo = null;
        coTransacc = null;
        coPurchaseToken = null;
        m_PurchaseInProgress = false;
        m_watchDeferred = true;
        m_restoring = false;

        appIdentifier = Application.identifier;
        Debug.Log("IapCtrlr >> appIdentifier: " + appIdentifier);

        StandardPurchasingModule module = StandardPurchasingModule.Instance();
        Debug.Log("IapCtrlr >> module: " + module.ToString());

        Debug.Log("IapCtrlr >> NO useFakeStoreUIMode ");

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
        // True only on Android when the purchasing module targets Google Play.
        m_IsGooglePlayStoreSelected = Application.platform == RuntimePlatform.Android && module.appStore == AppStore.GooglePlay;

        // The golden packs are consumables, so the store can sell them again after each purchase
        // completes.
        builder.AddProduct(prod1Id, ProductType.Consumable, new IDs
        {
            {prod1Id+".mac", MacAppStore.Name}
        });
        builder.AddProduct(prod2Id, ProductType.Consumable, new IDs
        {
            {prod2Id+".mac", MacAppStore.Name}
        });
        // The pro products are non-consumables, which the store keeps as owned and can return
        // through StartTransaccRestore on platforms that support restoring.
        builder.AddProduct(prod3Id, ProductType.NonConsumable, new IDs
        {
            {prod3Id+".nc", AppleAppStore.Name},
            {prod3Id+".mac", MacAppStore.Name}
        });
        builder.AddProduct(prod4Id, ProductType.NonConsumable, new IDs
        {
            {prod4Id+".nc", AppleAppStore.Name},
            {prod4Id+".mac", MacAppStore.Name}
        });
        builder.AddProduct(prod7Id, ProductType.NonConsumable, new IDs
        {
            {prod7Id+".nc", AppleAppStore.Name},
            {prod7Id+".mac", MacAppStore.Name}
        });
        builder.AddProduct(prod6Id, ProductType.NonConsumable, new IDs
        {
            {prod6Id+".nc", AppleAppStore.Name},
            {prod6Id+".mac", MacAppStore.Name}
        });
        // Initialization is asynchronous: the outcome arrives later in OnInitialized or
        // OnInitializeFailed. Until OnInitialized runs, IsInitialized is false and BuyProductID
        // refuses every purchase.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Both references are assigned together in OnInitialized, so this becomes true once
    /// initialization has succeeded.
    /// </summary>
    public bool IsInitialized() => m_Controller != null && m_StoreExtensionProvider != null;

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        m_StoreExtensionProvider = extensions;
        // Both extensions are fetched on every platform. RegisterPurchaseDeferredListener routes
        // purchases awaiting external approval to OnDeferred rather than to ProcessPurchase or
        // OnPurchaseFailed.
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        m_MicrosoftExtensions = extensions.GetExtension<IMicrosoftExtensions>();
        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
        Debug.Log("Available items:\n");
        LogProductsInfo();
    }

    /// <summary>
    /// Only logs the reason. m_Controller stays null, so IsInitialized remains false and later
    /// purchase attempts end in the "Not initialized" branch of BuyProductID.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Purchasing failed to initialize!");

        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Debug.Log("Purchasing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Debug.Log("No products available for purchase!");
                break;
        }
    }

    /// <summary>
    /// Last step of a token-backed purchase, called from DoStartPurchase. The token is passed as
    /// the payload argument of InitiatePurchase, and the outcome comes back asynchronously through
    /// ProcessPurchase, OnPurchaseFailed or OnDeferred.
    /// </summary>
    public void BuyProductID(string productId, string token)
    {
        if (IsInitialized())
        {
            Product product = m_Controller.products.WithID(productId);

            // An unknown id or a product the store marks unavailable plays the queNo sound and
            // returns without touching m_PurchaseInProgress, so the panel receives no store
            // callback for this attempt.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("BuyProductID >> " + product.definition.id));
                this.m_PurchaseInProgress = true;
                m_Controller.InitiatePurchase(product, token);
            }
            else
            {
                player.PlayAudioHud(player.queNo);
                Debug.Log("BuyProductID: FAIL. No existe el producto o is not available for purchase");
            }
        }
        else
        {
            player.PlayAudioHud(player.queNo);
            Debug.Log("BuyProductID FAIL >> Not initialized.");
        }
    }

    /* Compra realizada  */
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // A non-empty token means DoStartPurchase started this purchase. The token is copied to a
        // local before the field is cleared, so pnlctrlrAdv.PurchaseOk receives it while the next
        // purchase starts from an empty field. Returning Complete tells Unity IAP the purchase is
        // finished and will not be delivered again.
        if (token != string.Empty)
        {
            this.m_PurchaseInProgress = false;
            var t = token;
            token = string.Empty;
            pnlctrlrAdv.PurchaseOk(e, t);
            return PurchaseProcessingResult.Complete;
        }
        //compra no deferida

        Product product = e.purchasedProduct;

        // Store purchases without a transaction id are treated as having an empty id, which keeps
        // them out of m_restoreTransaccsId.
        string transactionID = product.transactionID != null ? product.transactionID : string.Empty;

        if (m_restoreTransaccsId == null)
        {
            m_restoreTransaccsId = new List<string>();
        }

        if (transactionID != string.Empty)
        {
            m_restoreTransaccsId.Add(transactionID);
        }

        // Three outcomes for purchases with no token, such as restores or approved deferrals: with
        // a purchaser id, the purchase is queued as a purchaseNoToken record and synced; while the
        // recovery popup is open and a recovery check runs, it is left Pending; otherwise a
        // coroutine first tries to obtain a purchaser id.
        if (player.EsPrchsr)
        {
            // Maps the store product id to the panel's product index, then derives from that index
            // the goldens it grants, its pro value and the product index used by the server; all
            // four come from pnlctrlrAdv.
            int ixProdBd = pnlctrlrAdv.idToProdIx(product.definition.id);
            int prodGoldens = pnlctrlrAdv.ixToProdGoldens(ixProdBd);
            string prodPro = pnlctrlrAdv.ixToProdPro(ixProdBd);
            int iProdStore = pnlctrlrAdv.ixToProdBdIx(ixProdBd);
            AddTransacc(TransaccIap.TransaccIapPurchaseNoToken(player.PrchsrCode, player.cfgActual.uid, product.transactionID,
                product.receipt, Application.platform.ToString(), string.Empty, iProdStore, prodGoldens, prodPro));

            this.m_PurchaseInProgress = false;
            // GetSrvOwns drains the pending queue, including the record just added, before it asks
            // the server for owned goldens and pro state.
            GetSrvOwns(null, null, 0, pnlctrlrAdv.imStatusIapConex);
            return PurchaseProcessingResult.Complete;
        }
        else if (popupWrecovery.shown && pnlReset.checkingRecovery)
        {
            // Pending keeps the purchase unfinished in Unity IAP, so the store delivers it to
            // ProcessPurchase again later, after the recovery check has had a chance to restore a
            // purchaser id.
            return PurchaseProcessingResult.Pending;
        }
        else
        {
            // Complete is returned at once, while the coroutine is still running. If that
            // coroutine cannot obtain a purchaser id, the purchase is not queued anywhere, and
            // only the recovery popup follows.
            StartCoroutine(DoPrchsrMasPromoTienda(product, pnlctrlrAdv.imStatusIapConex));
            return PurchaseProcessingResult.Complete;
        }
    }

    /// <summary>
    /// Makes up to three sequential attempts to create a purchaser id. Each attempt waits for the
    /// previous one to finish, and later attempts are skipped once player.EsPrchsr turns true.
    /// </summary>
    private IEnumerator DoPrchsrMasPromoTienda(Product prd, Image imgChk = null, float velocRotImChking = -180, bool deactivateImgOnEnd = false)
    {
        
        if (!player.EsPrchsr) //intenta crear PrchsrId
        {
            // yield return on a Coroutine suspends until it finishes. Storing the handle in
            // coGetPrchsr makes GetIapIsOn report busy, and DoGetPrchsr sets the handle back to
            // null when it ends.
            yield return coGetPrchsr = StartCoroutine(DoGetPrchsr(null, null, imgChk, velocRotImChking, deactivateImgOnEnd));
        }
        if (!player.EsPrchsr) //intenta crear PrchsrId
        {
            yield return coGetPrchsr = StartCoroutine(DoGetPrchsr(null, null, imgChk, velocRotImChking, deactivateImgOnEnd));
        }
        if (!player.EsPrchsr) //intenta crear PrchsrId
        {
            yield return coGetPrchsr = StartCoroutine(DoGetPrchsr(null, null, imgChk, velocRotImChking, deactivateImgOnEnd));
        }
        // Once a purchaser id exists, this repeats the same queue-and-sync steps as the purchaser
        // branch of ProcessPurchase.
        if (player.EsPrchsr)
        {
            int ixProdBd = pnlctrlrAdv.idToProdIx(prd.definition.id);
            int prodGoldens = pnlctrlrAdv.ixToProdGoldens(ixProdBd);
            string prodPro = pnlctrlrAdv.ixToProdPro(ixProdBd);
            int iProdStore = pnlctrlrAdv.ixToProdBdIx(ixProdBd);

            Debug.Log("DoPrchsrMasPromoTienda >> start  >>  prod: " + ixProdBd + "     prchsrId: " + player.cfgActual.prchsrId);

            AddTransacc(TransaccIap.TransaccIapPurchaseNoToken(player.PrchsrCode, player.cfgActual.uid, prd.transactionID,
                prd.receipt, Application.platform.ToString(), string.Empty, iProdStore, prodGoldens, prodPro));

            this.m_PurchaseInProgress = false;
            GetSrvOwns(null, null, 0, pnlctrlrAdv.imStatusIapConex);
        }
        else
        {
            // The popup opens only when it is not already shown and no recovery check is running,
            // so repeated failed purchases do not stack popups.
            if (!popupWrecovery.shown && !pnlReset.checkingRecovery)
            {
                popupWrecovery.Activar(true);
            }
        }
    }

    [ContextMenu("Test Promo Tienda")]
    public void TestPromoTienda()
    {
    }

    /// <summary>
    /// Context-menu helper that opens the recovery popup directly, for testing it outside a failed
    /// purchase.
    /// </summary>
    [ContextMenu("Test recovery")]
    public void TestRecovery()
    {
        popupWrecovery.Activar(true);
    }

    /// <summary>
    /// A non-empty token means the failure ends a token-backed purchase: the token is cancelled on
    /// the server and the panel is told why. With no token, the failure is treated as the
    /// cancellation of a deferred purchase: a cancelDeferred record is queued and an owns sync runs
    /// without a status image.
    /// </summary>
    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        if (token != string.Empty)
        {
            // The token is passed before the field is cleared. CancelToken does not wait for the
            // server, so the panel is notified whatever the cancellation reply turns out to be.
            CancelToken(token);
            token = string.Empty;
            pnlctrlrAdv.PurchaseFail(item, r);
            this.m_PurchaseInProgress = false;
        }
        else
        {
            // Only the server product index is needed for a cancellation record; goldens and pro
            // value are not part of it.
            int iProd = pnlctrlrAdv.idToProdIx(item.definition.id);
            int iProdStore = pnlctrlrAdv.ixToProdBdIx(iProd);
            AddTransacc(TransaccIap.TransaccIapCancelDeferr(player.PrchsrCode, player.cfgActual.uid, iProdStore));
            this.m_PurchaseInProgress = false;
            GetSrvOwns(null, null, 0, null);
        }
    }

    /// <summary>
    /// Reached through the Apple deferred listener, or directly from DoStartPurchase when
    /// simulaDeferred is set. It sets m_watchDeferred again so the deferral keeps being checked.
    /// </summary>
    private void OnDeferred(Product item)
    {
        m_watchDeferred = true;
        int ixProdBd = pnlctrlrAdv.idToProdIx(item.definition.id);
        int prodGoldens = pnlctrlrAdv.ixToProdGoldens(ixProdBd);
        string prodPro = pnlctrlrAdv.ixToProdPro(ixProdBd);
        int iProdStore = pnlctrlrAdv.ixToProdBdIx(ixProdBd);
        
        // Uses the current token before it is cleared below. When called from DoStartPurchase in
        // simulation, this is the token fetched for that purchase.
        AddTransacc(TransaccIap.TransaccIapDeferr(player.PrchsrCode, player.cfgActual.uid, token, iProdStore, prodGoldens, prodPro));
        pnlctrlrAdv.PurchaseDeferred(item, string.Empty);
        this.m_PurchaseInProgress = false;
        // Clearing the token makes the later approval or cancellation take the no-token branches
        // of ProcessPurchase and OnPurchaseFailed.
        token = string.Empty;
        GetSrvOwns(null, null, 0, pnlctrlrAdv.imStatusIapConex);

        Debug.Log("Purchase deferred: " + item.definition.id);
    }

    /// <summary>
    /// Writes one log entry per registered product with its definition and localized store
    /// metadata, including price, transaction id and receipt when the store has them.
    /// </summary>
    private void LogProductsInfo()
    {
        Product[] allp = m_Controller.products.all;
        foreach (Product item in allp)
        {
            string out1 = "id: " + item.definition.id + "\nstoreSpecificId: " + item.definition.storeSpecificId + "\ntype: " + item.definition.type.ToString()+"\nenabled: " + (item.definition.enabled?"enabled":"disabled\n");
            string out2 = "localizedTitle: " + item.metadata.localizedTitle + "\nlocalizedDescription: " + item.metadata.localizedDescription + "\nisoCurrencyCode: " + item.metadata.isoCurrencyCode + "\nlocalizedPrice: " + item.metadata.localizedPrice.ToString() + "\nlocalizedPriceString: " + item.metadata.localizedPriceString + "\ntransactionID: " + item.transactionID + "\nreceipt: " + item.receipt;
            Debug.Log(out1 + "\n" + out2);
        }
    }

    /// <summary>
    /// The success flag is not read; the method only ends the restoring state. The restored
    /// purchases themselves arrive one by one through ProcessPurchase.
    /// </summary>
    private void OnTransactionsRestored(bool success)
    {
        m_restoring = false;
        Debug.Log("Transactions restored.");
    }

    /// <summary>
    /// Does nothing on platforms without restore. Windows Store players use the Microsoft extension
    /// and do not set m_restoring; Apple platforms set m_restoring until OnTransactionsRestored
    /// runs.
    /// </summary>
    public void StartTransaccRestore()
    {

        if (!PlatformHasRestore())
        {
            return;
        }

        // These three players are the Windows Store entries of PlatformHasRestore; the remaining
        // allowed platforms, tvOS, iPhone and macOS, take the Apple branch.
        if (Application.platform == RuntimePlatform.WSAPlayerARM || Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WSAPlayerX86)
        {
            m_MicrosoftExtensions.RestoreTransactions();
        }
        else
        {
            if (m_restoreTransaccsId == null)
            {
                m_restoreTransaccsId = new List<string>();
            }
            m_restoring = true;
            m_AppleExtensions.RestoreTransactions(OnTransactionsRestored);
        }
    }
        
    /// <summary>
    /// Restore is offered on Apple platforms (tvOS, iPhone, macOS) and on the three Windows Store
    /// players.
    /// </summary>
    public bool PlatformHasRestore()
    {
        return Application.platform == RuntimePlatform.tvOS ||
               Application.platform == RuntimePlatform.IPhonePlayer ||
               Application.platform == RuntimePlatform.OSXPlayer ||
               Application.platform == RuntimePlatform.WSAPlayerARM ||
               Application.platform == RuntimePlatform.WSAPlayerX64 ||
               Application.platform == RuntimePlatform.WSAPlayerX86;
    }

    /// <summary>
    /// simulaDeferred forces true everywhere, which lets deferred flows be exercised on platforms
    /// whose store never defers.
    /// </summary>
    public bool PlatformHasDeferredPurchase()
    {
        if (simulaDeferred)
        {
            return true;
        }
        return Application.platform == RuntimePlatform.tvOS ||
               Application.platform == RuntimePlatform.IPhonePlayer ||
               Application.platform == RuntimePlatform.OSXPlayer;
    }

    /// <summary>
    /// True only on a deferred-capable platform while m_watchDeferred is set, which DoChkDeferred
    /// clears once the server reports nothing deferred.
    /// </summary>
    public bool HasToWatchDeferredPurchase()
    {   
        if (!PlatformHasDeferredPurchase()) {
            return false;
        }
        
        return m_watchDeferred;
    }

    /// <summary>
    /// Checks the busy sources in a fixed order and logs only the first one found. A pending owns
    /// retry wait, a promo-golden run or a config save does not count as busy here.
    /// </summary>
    public bool GetIapIsOn()
    {
        if (coGetPrchsr != null)
        {
            Debug.Log("coGetPrchsr ON");
            return true;
        }
        if (coGetOwns != null)
        {
            Debug.Log("coGetOwns ON");
            return true;
        }
        if (coGetPromo != null)
        {
            Debug.Log("coGetPromo ON");
            return true;
        }
        if (coTransacc != null)
        {
            Debug.Log("coTransacc ON");
            return true;
        }
        if (coPurchaseToken != null)
        {
            Debug.Log("coPurchaseToken ON");
            return true;
        }
        if (m_PurchaseInProgress)
        {
            Debug.Log("m_PurchaseInProgress ON");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Counts non-null entries whose status is 0; for example, a queue of [pending, null, done,
    /// pending] gives 2. A null or empty queue gives 0.
    /// </summary>
    private int NumTransaccPdtes()
    {
        int ll = player.cfgActual.transaccIapPdtes == null ? 0 : player.cfgActual.transaccIapPdtes.Length;

        if (ll == 0)
        {
            return 0;
        }
        int nTr = 0;
        for (int i = 0; i < ll; i++)
        {
            if (player.cfgActual.transaccIapPdtes[i] != null)
            {
                if (player.cfgActual.transaccIapPdtes[i].status == 0) nTr++;
            }
        }

        return nTr;
    }

    /// <summary>
    /// Starts a fresh DoChkTransaccPdtes only when at least one entry is pending. Otherwise it
    /// stops any running check and returns. A new run always replaces the one in progress, after
    /// the queue has been compacted.
    /// </summary>
    public void ChkTransaccPdtes(System.Action OnRetOk = null, System.Action OnRetFail = null, float waitMin = 0, Image imgChk = null, float velocRotImChking = -180, bool deactivateImgOnEnd = false)
    {
        int ll = player.cfgActual.transaccIapPdtes == null ? 0 : player.cfgActual.transaccIapPdtes.Length;

        if (ll == 0)
        {
            if (coTransacc != null) StopCoroutine(coTransacc);
            return;
        }

        int nTr = 0;
        for (int i = 0; i < ll; i++)
        {
            if (player.cfgActual.transaccIapPdtes[i] != null)
            {
                if (player.cfgActual.transaccIapPdtes[i].status == 0) nTr++;
            }
        }

        if (nTr == 0)
        {
            if (coTransacc != null) StopCoroutine(coTransacc);
            return;
        }

        // Stop, compact, start: compacting first means the new coroutine walks only pending
        // entries.
        if (coTransacc != null) StopCoroutine(coTransacc);
        CleanTransaccs();
        coTransacc = StartCoroutine(DoChkTransaccPdtes(OnRetOk, OnRetFail, waitMin, imgChk, velocRotImChking, deactivateImgOnEnd));
    }


    /// <summary>
    /// Compacts the queue down to its pending entries. For example, [pending A, done, null, pending
    /// B] becomes a two-slot array holding clones of A and B, and a queue with nothing pending
    /// becomes an empty array. A null or empty queue is left as it is.
    /// </summary>
    private void CleanTransaccs()
    {
        int ll = player.cfgActual.transaccIapPdtes == null ? 0 : player.cfgActual.transaccIapPdtes.Length;
        if (ll == 0)
        {
            return;
        }

        int nTr = 0;
        for (int i = 0; i < ll; i++)
        {
            if (player.cfgActual.transaccIapPdtes[i] != null)
            {
                if (player.cfgActual.transaccIapPdtes[i].status == 0) nTr++;
            }
        }

        // When every slot is non-null and pending, there is nothing to remove, so the array is
        // kept without cloning.
        if (nTr == ll)
        {
            return;
        }

        TransaccIap[] nTriaps = new TransaccIap[nTr];
        int k = 0;
        for (int i = 0; i < ll; i++)
        {
            if (player.cfgActual.transaccIapPdtes[i] != null)
            {
                if (player.cfgActual.transaccIapPdtes[i].status == 0)
                {
                    // After compaction the array holds what Clone returns rather than the original
                    // references, so a TransaccIap reference taken earlier may no longer be the
                    // object stored in the queue.
                    nTriaps[k] = player.cfgActual.transaccIapPdtes[i].Clone();
                    k++;
                }
            }
        }

        player.cfgActual.transaccIapPdtes = nTriaps;
    }

    /// <summary>
    /// True while any pending entry has tipo "proerr", meaning a pro purchase record still has to
    /// reach the server.
    /// </summary>
    public bool ExisteTransaccPdtePro()
    {
        int ll = player.cfgActual.transaccIapPdtes == null ? 0 : player.cfgActual.transaccIapPdtes.Length;
        if (ll == 0)
        {
            return false;
        }

        for (int i = 0; i < ll; i++)
        {
            if (player.cfgActual.transaccIapPdtes[i] != null)
            {
                // Only status 0 counts; entries that DoChkTransaccPdtes has already marked as done
                // are ignored even before compaction removes them.
                if (player.cfgActual.transaccIapPdtes[i].status == 0 && player.cfgActual.transaccIapPdtes[i].tipo == "proerr")
                {
                    return true;
                }
            }
        }

        return false;
    }


    /// <summary>
    /// Appends triap to the queue and compacts it in the same pass. For example, [pending A, done]
    /// plus X becomes [clone of A, X]. Null or empty queues become a one-slot array. The returned
    /// element is the triap reference passed in, not a clone.
    /// </summary>
    public TransaccIap AddTransacc(TransaccIap triap)
    {
        if (player.cfgActual.transaccIapPdtes == null)
        {
            player.cfgActual.transaccIapPdtes = new TransaccIap[1];
            player.cfgActual.transaccIapPdtes[0] = triap;
            return player.cfgActual.transaccIapPdtes[0];
        }

        int ll = player.cfgActual.transaccIapPdtes.Length;
        if (ll == 0)
        {
            player.cfgActual.transaccIapPdtes = new TransaccIap[1];
            player.cfgActual.transaccIapPdtes[0] = triap;
            return player.cfgActual.transaccIapPdtes[0];
        }

        // Counts the pending entries first so the new array is sized exactly: the pending entries
        // plus one slot for triap.
        int nTr = 0;
        for (int i = 0; i < ll; i++)
        {
            if (player.cfgActual.transaccIapPdtes[i] != null)
            {
                if (player.cfgActual.transaccIapPdtes[i].status == 0) nTr++;
            }
        }
        TransaccIap[] nTriaps = new TransaccIap[nTr + 1];
        int k = 0;
        for (int i = 0; i < ll; i++)
        {
            if (player.cfgActual.transaccIapPdtes[i] != null)
            {
                if (player.cfgActual.transaccIapPdtes[i].status == 0)
                {
                    nTriaps[k] = player.cfgActual.transaccIapPdtes[i].Clone();
                    k++;
                }
            }
        }
        // The new record goes last, so DoChkTransaccPdtes sends records in the order they were
        // added.
        nTriaps[nTr] = triap;
        player.cfgActual.transaccIapPdtes = nTriaps;
        return player.cfgActual.transaccIapPdtes[nTr];
    }

    /// <summary>
    /// Sends the pending records one at a time, each as a separate POST whose page and fields
    /// depend on its tipo, and marks each accepted one as done (status 1). Entries still pending
    /// after a timeout, error or unrecognised code stay at status 0 for a later run.
    /// </summary>
    private IEnumerator DoChkTransaccPdtes(System.Action OnRetOk = null, System.Action OnRetFail = null, float waitMin = 0, Image imgChk = null, float velocRotImChking = -180, bool deactivateImgOnEnd = false)
    {
        // The queue length is read once; records added while this coroutine is running are picked
        // up by a later run.
        int ll = player.cfgActual.transaccIapPdtes == null ? 0 : player.cfgActual.transaccIapPdtes.Length;

        for (int i = 0; i < ll; i++)
        {
            if (player.cfgActual.transaccIapPdtes[i] != null)
            {
                if (player.cfgActual.transaccIapPdtes[i].status == 0)
                {
                    // A local reference to the record, used for the tipo checks and form values;
                    // status updates go through the array index.
                    TransaccIap triap = player.cfgActual.transaccIapPdtes[i];
                    string wpage = string.Empty;

                    WWWForm form = new WWWForm();

                    // Each recognised tipo selects a server page and the fields it posts.
                    // tPrchsrId is sent for all of them, and every tipo except tokenPurchase also
                    // sends the config uid.
                    if (triap.tipo == "tokenPurchase")
                    {
                        wpage = srvPageGetPurchaseToken;
                        form.AddField("tPrchsrId", player.PrchsrCode);
                        form.AddField("tToken", triap.tToken);
                        form.AddField("tTransacc", triap.tTransacc);
                        form.AddField("tReceipt", triap.tReceipt);
                        form.AddField("tStore", triap.tStore);
                        form.AddField("tProdStore", triap.tProdStore);
                    }
                    else if (triap.tipo == "promoerr")
                    {
                        // A queued promo: posted to the same page DoGetPromo uses, with the
                        // platform name and user language joined by "-" as the store field.
                        wpage = srvPagGetPromo;
                        form.AddField("tPrchsrId", player.PrchsrCode);
                        form.AddField("tCfgId", player.cfgActual.uid);
                        form.AddField("tPromo", triap.tPromoId);
                        form.AddField("tStore", Application.platform.ToString() + "-" + player.GetUserLang());
                    }
                    else if (triap.tipo == "proerr") //se compro pro deferr y no se ha podido grabar 
                    {
                        // Posted to srvPagePurchaseProErr for a pro purchase record that could not
                        // be stored earlier; ExisteTransaccPdtePro looks for this tipo while it is
                        // pending.
                        wpage = srvPagePurchaseProErr;
                        form.AddField("tPrchsrId", player.PrchsrCode);
                        form.AddField("tCfgId", player.cfgActual.uid);
                        form.AddField("tTransacc", triap.tTransacc);
                        form.AddField("tReceipt", triap.tReceipt);
                        form.AddField("tStore", triap.tStore);
                        form.AddField("tProdStore", triap.tProdStore);
                    }
                    else if (triap.tipo == "deferrPurcahse")
                    {
                        // The tipo string is compared exactly as "deferrPurcahse", here and in the
                        // status handling below, so a record carries this tipo only if it was
                        // created with that exact spelling.
                        wpage = srvPageDeferrPurchase;
                        form.AddField("tPrchsrId", player.PrchsrCode);
                        form.AddField("tCfgId", player.cfgActual.uid);
                        form.AddField("tToken", triap.tToken);
                        form.AddField("tProdId", triap.iProdId.ToString());
                        form.AddField("tTransacc", triap.tTransacc);
                        form.AddField("tStore", triap.tStore);
                    }
                    else if (triap.tipo == "cancelDeferred")
                    {
                        // A deferred purchase that the store later failed, as queued by
                        // OnPurchaseFailed when it had no token.
                        wpage = srvPageCancelDeferr;
                        form.AddField("tPrchsrId", player.PrchsrCode);
                        form.AddField("tCfgId", player.cfgActual.uid);
                        form.AddField("tProdId", triap.iProdId.ToString());
                        form.AddField("tTransacc", triap.tTransacc);
                        form.AddField("tStore", triap.tStore);
                    }
                    else if (triap.tipo == "purchaseNoToken")
                    {
                        // A store purchase with no server token, as queued by ProcessPurchase, its
                        // coroutine or the simulators, including its receipt and server product
                        // index.
                        wpage = srvPagePurchaseNoToken;
                        form.AddField("tPrchsrId", player.PrchsrCode);
                        form.AddField("tCfgId", player.cfgActual.uid);
                        form.AddField("tTransacc", triap.tTransacc);
                        form.AddField("tProdId", triap.iProdId.ToString());
                        form.AddField("tStore", triap.tStore);
                        form.AddField("tReceipt", triap.tReceipt);
                        form.AddField("tStore", triap.tStore);
                        form.AddField("tProdStore", triap.tProdStore);
                    }
                    else
                    {
                       // An unrecognised tipo is marked as done without any request, so the next
                       // compaction drops it instead of retrying it forever.
                       triap.status = 1; // no se reconoce el tipo
                       continue;
                    }

                    // The request's own timeout is floor(player.timeout + 1); for example, 10.5
                    // gives 11 seconds, so the manual polling below normally gives up first.
                    UnityEngine.Networking.UnityWebRequest w = new UnityEngine.Networking.UnityWebRequest();
                    w = UnityEngine.Networking.UnityWebRequest.Post(player.srvUrl + wpage, form);
                    w.chunkedTransfer = false;
                    // Timeout is in whole seconds, hence the floor to int.
                    w.timeout = Mathf.FloorToInt(player.timeout + 1);
                    w.useHttpContinue = false;

                    // The two 0.1-second waits before and after sending use scaled time, so a time
                    // scale of zero would hold the coroutine here.
                    yield return new WaitForSeconds(0.1f);
                    UnityEngine.Networking.UnityWebRequestAsyncOperation webOP = w.SendWebRequest();
                    yield return new WaitForSeconds(0.1f);
                    string codRet = string.Empty;
                    string qret = string.Empty;
                    bool estimeout = true;
                    float timeStart = Time.realtimeSinceStartup;

                    if (imgChk != null)
                    {
                        imgChk.gameObject.SetActive(true);
                        imgChk.rectTransform.localEulerAngles = Vector3.zero;
                    }

                    // Polls once per frame against real time. A request that finishes with an
                    // empty body keeps being polled until the deadline, so an empty reply ends up
                    // being handled as a timeout.
                    while (Time.realtimeSinceStartup < (timeStart + player.timeout)) //timeout
                    {
                        if (imgChk != null)
                        {
                            Vector3 ang = imgChk.rectTransform.localEulerAngles;
                            // Spins the status image by velocRotImChking degrees per second; the
                            // default of -180 gives half a turn per second.
                            ang.z += (velocRotImChking) * Time.deltaTime;
                            imgChk.rectTransform.localEulerAngles = ang;
                        }

                        if (webOP.isDone && w.isDone)
                        {
                            if (string.IsNullOrEmpty(w.downloadHandler.text))
                            {
                                yield return new WaitForSecondsRealtime(0);
                                continue;
                            }
                            estimeout = false;
                            break;
                        }

                        yield return new WaitForSecondsRealtime(0);
                    }

                    if (imgChk != null)
                    {
                        imgChk.rectTransform.localEulerAngles = Vector3.zero;
                        if (deactivateImgOnEnd) imgChk.gameObject.SetActive(false);
                    }

                    // The reply code is the first three characters of the body; shorter or empty
                    // bodies, timeouts and transport errors produce text that matches none of the
                    // codes below, which leaves the record pending.
                    if (estimeout)
                    {
                        codRet = "timeout";
                        Debug.Log("Error >> DoChkTransaccPdtes >>  timeout");
                    }
                    else if (!string.IsNullOrEmpty(w.error))
                    {
                        codRet = w.error;
                        Debug.Log("Error >> DoChkTransaccPdtes >>   >> " + w.error);
                    }
                    else
                    {
                        qret = w.downloadHandler.text;
                        Debug.Log("DoChkTransaccPdtes >>  ret ok >> " + qret);

                        if (string.IsNullOrEmpty(qret))
                        {
                            codRet = "respuesta del srvr incorrecta";
                            Debug.Log("DoChkTransaccPdtes  >>  respuesta del srvr es nula o vacia ");
                        }
                        else if (qret.Length < 3)
                        {
                            codRet = "respuesta del srvr incorrecta";
                            Debug.Log("DoChkTransaccPdtes >> respuesta del srvr >> longitud rspuesta menor de 3 caracteres");
                        }
                        else
                        {
                            codRet = qret.Substring(0, 3);
                        }
                    }
                    // "021" marks the record as done for any tipo. "010" counts only for
                    // cancelDeferred, "011" and "012" only for purchaseNoToken, and "100", "101",
                    // "110" and "111" count for every tipo, with extra panel updates for three of
                    // them. Any other code keeps status 0 for a retry.
                    if (codRet == "021")
                    {
                        player.cfgActual.transaccIapPdtes[i].status = 1;
                    }
                    else if (codRet == "010" && triap.tipo == "cancelDeferred")
                    {
                        player.cfgActual.transaccIapPdtes[i].status = 1; //se podra comprar en este momento
                    }
                    else if (codRet == "011" && triap.tipo == "purchaseNoToken")
                    {
                        player.cfgActual.transaccIapPdtes[i].status = 1; //producto a cobrar no existe
                    }
                    else if (codRet == "012" && triap.tipo == "purchaseNoToken")
                    {
                        player.cfgActual.transaccIapPdtes[i].status = 1; //ya se habia salvado
                    }
                    else if (codRet == "100" || codRet == "101" || codRet == "110" || codRet == "111")
                    {
                        player.cfgActual.transaccIapPdtes[i].status = 1;

                        // Success codes also refresh the panel's purchase variables, and the
                        // cancellation and no-token branches first tell the panel which product
                        // the server matched.
                        if (triap.tipo == "deferrPurcahse")
                        {
                            pnlctrlrAdv.SetIapVars();
                        }
                        else if (triap.tipo == "cancelDeferred")
                        {
                            // The product comes from the second ";" field after the code; for the
                            // reply "100;12;5", the text from the fifth character is "12;5", so
                            // the product is 5. A missing or unparsable field gives 0, and then
                            // the fail notice is skipped.
                            int prodFail = ExtraeParseInt(qret, 5, 2);
                            if (prodFail > 0)
                            {
                                // "100" is reported to the panel as state "deferred"; "101", "110"
                                // and "111" are reported as "pendiente".
                                string est = (codRet == "100") ? "deferred" : "pendiente";
                                pnlctrlrAdv.PurchaseFailNoToken(prodFail, est);
                            }
                            pnlctrlrAdv.SetIapVars();
                        }
                        else if (triap.tipo == "purchaseNoToken")
                        {
                            int ixProdBD = ExtraeParseInt(qret, 5, 2);
                            // "100" and "101" are reported as "deferred", "110" and "111" as
                            // "pendiente". Unlike the cancellation branch, the notice is sent even
                            // when the parsed product is 0.
                            string est = (codRet == "100" || codRet == "101") ? "deferred" : "pendiente";
                            pnlctrlrAdv.PurchaseOkNoToken(ixProdBD, est);
                            pnlctrlrAdv.SetIapVars();
                        }
                    }
                }
            }
        }
        // Compacts away the records marked as done in this run and clears the busy handle.
        CleanTransaccs();
        coTransacc = null;
    }


    /// <summary>
    /// True while a purchaser-id request started through a handle assignment is still running.
    /// </summary>
    public bool GetSrvPrchsrIsOn()
    {
        return (coGetPrchsr != null);
    }

    /// <summary>
    /// Does nothing when a purchaser id already exists. Otherwise it replaces any request in
    /// progress with a new one, so only the last caller's callbacks and status image are used.
    /// </summary>
    public void GetSrvPrchsr(System.Action OnPrchsrCreated = null, System.Action OnPrchsrFailed = null, Image imgChk = null, float velocRotImChking = -180, bool deactivateImgOnEnd = false)
    {
        if (player.EsPrchsr)
        {
            Debug.Log("GetPrchsr >> prchsrId ya esta definido");
            return;
        }

        Debug.Log("GetPrchsr >> start");
        if (coGetPrchsr != null)
        {
            StopCoroutine(coGetPrchsr);
        }
        coGetPrchsr = StartCoroutine(DoGetPrchsr(OnPrchsrCreated, OnPrchsrFailed, imgChk, velocRotImChking, deactivateImgOnEnd));
    }

    /// <summary>
    /// Asks the server to create a purchaser id with a GET request. A usable reply is "100;"
    /// followed by the id. On success the id is stored in the config and saved, and the matching
    /// callback runs in either case.
    /// </summary>
    private IEnumerator DoGetPrchsr(System.Action OnPrchsrCreated = null, System.Action OnPrchsrFailed = null, Image imgChk = null, float velocRotImChking = -180, bool deactivateImgOnEnd = false)
    {
        bool prchsrCreated = false;
        string nprchsrId = string.Empty;

        UnityEngine.Networking.UnityWebRequest w = new UnityEngine.Networking.UnityWebRequest();
        // GET with no form: the request carries nothing from the player.
        w = UnityEngine.Networking.UnityWebRequest.Get(player.srvUrl + srvPagGetPrchsr);
        w.chunkedTransfer = false;
        w.timeout = Mathf.FloorToInt(player.timeout + 1);
        w.useHttpContinue = false;

        yield return new WaitForSeconds(0.1f);
        UnityEngine.Networking.UnityWebRequestAsyncOperation webOP = w.SendWebRequest();
        yield return new WaitForSeconds(0.1f);

        bool estimeout = true;
        float timeStart = Time.realtimeSinceStartup;

        if (imgChk != null)
        {
            // This method and DoGetPromo rotate the image through transform, while the other
            // requests use rectTransform; for a UI Image both refer to the same component.
            imgChk.gameObject.SetActive(true);
            imgChk.transform.localEulerAngles = Vector3.zero;
        }

        while (Time.realtimeSinceStartup < (timeStart + player.timeout)) //timeout
        {
            if (imgChk != null)
            {
                Vector3 ang = imgChk.transform.localEulerAngles;
                ang.z += (velocRotImChking) * Time.deltaTime;
                imgChk.transform.localEulerAngles = ang;
            }

            if (webOP.isDone && w.isDone)
            {
                if (string.IsNullOrEmpty(w.downloadHandler.text))
                {
                    yield return new WaitForSecondsRealtime(0);
                    continue;
                }
                estimeout = false;
                break;
            }

            yield return new WaitForSecondsRealtime(0);
        }

        if (imgChk != null)
        {
            imgChk.transform.localEulerAngles = Vector3.zero;
            if (deactivateImgOnEnd) imgChk.gameObject.SetActive(false);
        }

        if (estimeout)
        {
            Debug.Log("Error >> DoGetPrchsr >>  timeout");
            prchsrCreated = false;
        }
        else if (!string.IsNullOrEmpty(w.error))
        {
            Debug.Log("Error >> DoGetPrchsr >>   >> " + w.error);
            prchsrCreated = false;
        }
        else
        {
            string ret = w.downloadHandler.text;
            Debug.Log("DoGetPrchsr >>  ret ok >> " + ret);

            if (string.IsNullOrEmpty(ret))
            {
                Debug.Log("DoGetPrchsr  >>  respuesta del srvr es nula o vacia ");
                prchsrCreated = false;
            }
            else if (ret.Length < 3)
            {
                Debug.Log("DoGetPrchsr >> respuesta del srvr >> longitud rspuesta menor de 3 caracteres");
                prchsrCreated = false;
            }
            else
            {

                string codRet = ret.Substring(0, 3);

                // Codes 000 to 006 are server-side failures that are only logged; none of them is
                // retried here, though DoPrchsrMasPromoTienda and the promo paths call this up to
                // three times.
                if (codRet == "000")
                {
                    Debug.Log("DoGetPrchsr >>  respuesta del srvr >> parametro incorecto");
                    prchsrCreated = false;
                }
                else if (codRet == "001")
                {
                    Debug.Log("DoGetPrchsr >>  respuesta del srvr >> no se ha podido crear un prchsrId");
                    prchsrCreated = false;
                }
                else if (codRet == "002")
                {
                    Debug.Log("DoGetPrchsr >>  respuesta del srvr >> error");
                    prchsrCreated = false;
                }
                else if (codRet == "003")
                {
                    Debug.Log("DoGetPrchsr >>  respuesta del srvr >> error en el acceso a la BD");
                    prchsrCreated = false;
                }
                else if (codRet == "004")
                {
                    Debug.Log("DoGetPrchsr >>  respuesta del srvr >> error en select");
                    prchsrCreated = false;
                }
                else if (codRet == "005")
                {
                    Debug.Log("DoGetPrchsr >>  respuesta del srvr >> error en insert");
                    prchsrCreated = false;
                }
                else if (codRet == "006")
                {
                    Debug.Log("DoGetPrchsr >>  respuesta del srvr >> error en replace");
                    prchsrCreated = false;
                }
                else if (codRet == "100")
                {
                    // A "100" reply needs at least one character after the four-character "100;"
                    // prefix to carry an id.
                    if (ret.Length < 5)
                    {
                        Debug.Log("DoGetPrchsr  >>  respuesta del srvr >> cod respuesta ok, pero longitud rspuesta menor de 5 caracteres");
                        prchsrCreated = false;
                    }
                    else
                    {
                        prchsrCreated = true;
                        // Everything after the fourth character is the id; for example, "100;"
                        // followed by a 12-character id yields those 12 characters.
                        nprchsrId = ret.Substring(4);
                        Debug.Log("DoGetPrchsr  >>  respuesta del srvr ok >> " + nprchsrId);
                    }
                }
                else
                {
                    Debug.Log("DoGetPrchsr  >>  respuesta del srvr >> no tiene un codigo de respueta correcto: " + codRet);
                    prchsrCreated = false;
                }
            }
        }

        // Even with code 100, an id shorter than 10 characters is rejected and reported through
        // OnPrchsrFailed, and the config keeps its previous value.
        if (prchsrCreated && nprchsrId != null && nprchsrId.Length >= 10)
        {
            player.cfgActual.prchsrId = nprchsrId;
            SaveCfg("GetPrchsr");
            Debug.Log("GetPrchsr >> end  >> nuevo prchsrId creado y salvada cfg");
            if (OnPrchsrCreated != null) OnPrchsrCreated();
        }
        else
        {
            Debug.Log("GetPrchsr >> end  >> no se ha creado ");
            if (OnPrchsrFailed != null) OnPrchsrFailed();
        }

        // Cleared at the end, so callers that yield on this coroutine can test player.EsPrchsr
        // right after it returns.
        coGetPrchsr = null;
    }

    /// <summary>
    /// Context-menu and public entry point; does nothing until the player has a config with a stats
    /// object.
    /// </summary>
    [ContextMenu("Send Gstats")]
    public void SendGstats()
    {
        if (player.cfgActual == null)
        {
            return;
        }
        if (player.cfgActual.gst == null)
        {
            return;
        }
        StartCoroutine(DoSendGstats());
    }

    /// <summary>
    /// Refreshes the stats counters through the player's GstUpdt_* methods, then posts every field
    /// of the stats object in one form. The outcome is only logged: there is no callback, no retry
    /// and no change to local state.
    /// </summary>
    public IEnumerator DoSendGstats()
    {
        // These updates run before the form is built, so the posted values include the current
        // panel times, user, date and app time.
        player.GstUpdt_PanelsTime(null);
        player.GstUpdt_user(null);
        player.GstUpdt_Date(null);
        player.GstUpdt_TiempoApp(null);

        Gstats g = player.cfgActual.gst;

        WWWForm form = new WWWForm();

        form.AddField("gVersion", g.gVersion);
        form.AddField("origen", g.origen);
        form.AddField("plataforma", g.plataforma);
        form.AddField("lang", g.lang);
        form.AddField("cfgId", g.cfgId);
        form.AddField("prchsrId", g.prchsrId);
        form.AddField("usrName", g.usrName);
        form.AddField("usrAvtr", g.usrAvtr);
        form.AddField("startDate", g.startDate);
        form.AddField("lastDate", g.lastDate);
        form.AddField("tTot", g.tTot);
        form.AddField("nDias", g.nDias);
        form.AddField("nFrJoin", g.nFrJoin);
        form.AddField("nFrCreate", g.nFrCreate);
        form.AddField("nInvSend", g.nInvSend);
        form.AddField("nInvReceived", g.nInvReceived);
        form.AddField("nGames", g.nGames);
        form.AddField("tPtos", g.tPtos);
        form.AddField("nComodJuego", g.nComodJuego);
        form.AddField("nComodGolden", g.nComodGolden);
        form.AddField("nComodExtra", g.nComodExtra);
        form.AddField("nVecesVRnotReady", g.nVecesVRnotReady);
        form.AddField("nVecesVR", g.nVecesVR);
        form.AddField("nVRShown", g.nVRShown);
        form.AddField("nVRErr", g.nVRErr);
        form.AddField("nVRCancel", g.nVRCancel);
        form.AddField("nVROk", g.nVROk);
        form.AddField("nVideoOcasiones", g.nVideoOcasiones);
        form.AddField("nVideoShown", g.nVideoShown);
        form.AddField("nVideoErr", g.nVideoErr);
        form.AddField("nVideoCancel", g.nVideoCancel);
        form.AddField("nVideoOk", g.nVideoOk);
        form.AddField("nPrVideonotReady", g.nPrVideonotReady);
        form.AddField("nPrVideo", g.nPrVideo);
        form.AddField("nPrVideoShown", g.nPrVideoShown);
        form.AddField("nPrVidErr", g.nPrVidErr);
        form.AddField("nPrVidCancel", g.nPrVidCancel);
        form.AddField("nPrVideoOk", g.nPrVideoOk);
        form.AddField("nPromos", g.nPromos);
        form.AddField("tGoldens", g.tGoldens);
        form.AddField("nIap0", g.nIap0);
        form.AddField("nIap1", g.nIap1);
        form.AddField("nIap2", g.nIap2);
        form.AddField("nIap3", g.nIap3);
        form.AddField("nIap4", g.nIap4);
        form.AddField("nIap5", g.nIap5);
        form.AddField("nIap6", g.nIap6);
        form.AddField("nIap7", g.nIap7);
        form.AddField("nIap8", g.nIap8);
        form.AddField("nIap9", g.nIap9);
        form.AddField("tTotGame", g.tTotGame);
        form.AddField("tTotLearn", g.tTotLearn);
        form.AddField("tTotAdv", g.tTotAdv);
        form.AddField("tTotStart", g.tTotStart);
        form.AddField("tTotGameEnd", g.tTotGameEnd);
        form.AddField("tTotWelcome", g.tTotWelcome);
        form.AddField("tTotInfo", g.tTotInfo);
        form.AddField("tTotTut", g.tTotTut);
        form.AddField("tTotInfoOp", g.tTotInfoOp);
        form.AddField("tTotAvtrs", g.tTotAvtrs);
        form.AddField("nL1", g.nL1);
        form.AddField("nL2", g.nL2);
        form.AddField("nS1", g.nS1);
        form.AddField("nS2", g.nS2);
        form.AddField("nS3", g.nS3);
        form.AddField("nInfo", g.nInfo);
        form.AddField("nGrAcceso", g.nGrAcceso);
        form.AddField("nGrSelect", g.nGrSelect);
        form.AddField("nGrreset", g.nGrreset);

        UnityEngine.Networking.UnityWebRequest w = new UnityEngine.Networking.UnityWebRequest();
        // srvSetGstats has a default page name, unlike the owns and promo pages.
        w = UnityEngine.Networking.UnityWebRequest.Post(player.srvUrl + srvSetGstats, form);
        w.chunkedTransfer = false;
        w.timeout = Mathf.FloorToInt(player.timeout + 1);
        w.useHttpContinue = false;

        yield return new WaitForSeconds(0.1f);
        UnityEngine.Networking.UnityWebRequestAsyncOperation webOP = w.SendWebRequest();
        yield return new WaitForSeconds(0.1f);

        Debug.Log("DoSendGstats >>  SendWebRequest >> ");

        bool retOk = false;
        bool estimeout = true;
        float timeStart = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup < (timeStart + player.timeout)) //timeout
        {
            if (webOP.isDone && w.isDone)
            {
                if (string.IsNullOrEmpty(w.downloadHandler.text))
                {
                    yield return new WaitForSecondsRealtime(0);
                    continue;
                }
                estimeout = false;
                break;
            }

            yield return new WaitForSecondsRealtime(0);
        }

        if (estimeout)
        {
            Debug.Log("Error >> DoSendGstats >>  timeout");
            retOk = false;
        }
        else if (!string.IsNullOrEmpty(w.error))
        {
            Debug.Log("Error >> DoSendGstats >>   >> " + w.error);
            retOk = false;
        }
        else
        {
            string ret = w.downloadHandler.text;
            Debug.Log("DoSendGstats >>  ret recibido >> " + ret);

            if (string.IsNullOrEmpty(ret))
            {
                Debug.Log("DoSendGstats  >>  respuesta del srvr es nula o vacia ");
                retOk = false;
            }
            else if (ret.Length < 3)
            {
                Debug.Log("DoSendGstats >> respuesta del srvr >> longitud rspuesta menor de 3 caracteres");
                retOk = false;
            }
            else
            {
                string codRet = ret.Substring(0, 3);
                // Only "100" counts as stored; any other code is logged as not updated.
                if (codRet == "100")
                {
                    retOk = true;
                }
            }
        }

        if (retOk)
        {
            Debug.Log("DoSendGstats >> respuesta del srvr >> OK : 100");
        }
        else
        {
            Debug.Log("DoSendGstats >> No se ha actualizado en BD");
        }
    }



    public bool GetSrvOwnsIsOn()
    {
        return (coGetOwns != null);
    }

    /// <summary>
    /// Needs a purchaser id. Without one it resets the local IAP fields (empty id, not pro, zero
    /// goldens and consumption, update id -1) and returns without contacting the server or saving
    /// the config. With one it restarts DoGetOwns, dropping any sync in progress.
    /// </summary>
    public void GetSrvOwns(System.Action OnRetOk = null, System.Action OnRetFail = null, float waitMin = 0, Image imgChk = null, float velocRotImChking = -180, bool deactivateImgOnEnd = false)
    {
        if (!player.EsPrchsr)
        {
            Debug.Log("GetSrvOwns >> player no tiene prchsrId");
            // Clearing prchsrId keeps player.EsPrchsr false for later callers, which then go
            // through purchaser creation again.
            player.cfgActual.prchsrId = string.Empty;
            player.cfgActual.esPro = false;
            player.cfgActual.lastGoldensSync = 0;
            player.cfgActual.goldensConsumFromLastSync = 0;
            player.cfgActual.lastGoldensUpdateId = -1;
            return;
        }

        Debug.Log("GetSrvOwns >> start  >> prchsrId: " + player.cfgActual.prchsrId);
        if (coGetOwns != null)
        {
            StopCoroutine(coGetOwns);
        }
        coGetOwns = StartCoroutine(DoGetOwns(OnRetOk, OnRetFail, waitMin, imgChk, velocRotImChking, deactivateImgOnEnd));
    }

    /// <summary>
    /// Syncs owned state: first sends the pending queue, then posts the last synced goldens and the
    /// goldens consumed since then, and on a valid reply overwrites the local goldens, pro flags
    /// and update id. A failed sync schedules a delayed retry.
    /// </summary>
    private IEnumerator DoGetOwns(System.Action OnRetOk = null, System.Action OnRetFail = null, float waitMin = 0, Image imgChk = null, float velocRotImChking = -180, bool deactivateImgOnEnd = false)
    {
        // Compacts only when no separate check coroutine is registered in coTransacc.
        if (coTransacc == null)
        {
            CleanTransaccs();
        }


        // Runs the queue check inline, because yielding an IEnumerator nests it in this coroutine,
        // so queued purchases and promos reach the server before owned state is read. This inline
        // run does not go through coTransacc.
        if (NumTransaccPdtes() > 0)
        {
            //esperar a ChkPdtes si no  hay ninguno en proceso
            yield return DoChkTransaccPdtes(null, null, 0, imgChk, velocRotImChking, deactivateImgOnEnd);
        }

        bool retOk = false;
        // Values are captured after the queue check, so goldens consumed during that check are
        // included in this request.
        string prchsrId = player.cfgActual.prchsrId;
        int goldens = player.cfgActual.lastGoldensSync;
        int goldensConsum = player.cfgActual.goldensConsumFromLastSync;
        int retGoldens = 0;
        string retPro = string.Empty;
        int retUpdateId = 0;

        WWWForm form = new WWWForm();
        form.AddField("tPrchsrId", prchsrId);
        // The server receives both the last synced total and the local consumption since that
        // sync, so it can work out the current balance on its side.
        form.AddField("tGoldens", goldens.ToString());
        form.AddField("tGoldensConsum", goldensConsum.ToString());

        UnityEngine.Networking.UnityWebRequest w = new UnityEngine.Networking.UnityWebRequest();
        // srvPagGetOwns has no default, so the page name must be assigned from outside this file.
        w = UnityEngine.Networking.UnityWebRequest.Post(player.srvUrl + srvPagGetOwns, form);
        w.chunkedTransfer = false;
        w.timeout = Mathf.FloorToInt(player.timeout + 1);
        w.useHttpContinue = false;

        yield return new WaitForSeconds(0.1f);
        UnityEngine.Networking.UnityWebRequestAsyncOperation webOP = w.SendWebRequest();
        yield return new WaitForSeconds(0.1f);

        bool estimeout = true;
        float timeStart = Time.realtimeSinceStartup;

        if (imgChk != null)
        {
            imgChk.gameObject.SetActive(true);
            imgChk.rectTransform.localEulerAngles = Vector3.zero;
        }

        while (Time.realtimeSinceStartup < (timeStart + player.timeout)) //timeout
        {
            if (imgChk != null)
            {
                Vector3 ang = imgChk.rectTransform.localEulerAngles;
                ang.z += (velocRotImChking) * Time.deltaTime;
                imgChk.rectTransform.localEulerAngles = ang;
            }

            if (webOP.isDone && w.isDone)
            {
                if (string.IsNullOrEmpty(w.downloadHandler.text))
                {
                    yield return new WaitForSecondsRealtime(0);
                    continue;
                }
                estimeout = false;
                break;
            }

            yield return new WaitForSecondsRealtime(0);
        }

        if (imgChk != null)
        {
            imgChk.rectTransform.localEulerAngles = Vector3.zero;
            if (deactivateImgOnEnd) imgChk.gameObject.SetActive(false);
        }

        if (estimeout)
        {
            Debug.Log("Error >> DoGetOwns >>  timeout");
            retOk = false;
        }
        else if (!string.IsNullOrEmpty(w.error))
        {
            Debug.Log("Error >> DoGetOwns >>   >> " + w.error);
            retOk = false;
        }
        else
        {
            string ret = w.downloadHandler.text;
            Debug.Log("DoGetOwns >>  ret ok >> " + ret);

            if (string.IsNullOrEmpty(ret))
            {
                Debug.Log("DoGetOwns  >>  respuesta del srvr es nula o vacia ");
                retOk = false;
            }
            else if (ret.Length < 3)
            {
                Debug.Log("DoGetOwns >> respuesta del srvr >> longitud rspuesta menor de 3 caracteres");
                retOk = false;
            }
            else
            {

                string codRet = ret.Substring(0, 3);
                if (codRet == "000")
                {
                    Debug.Log("DoGetOwns >>  respuesta del srvr >> prcsrId incorecto");
                    retOk = false;
                }
                else if (codRet == "001")
                {
                    Debug.Log("DoGetOwns >>  respuesta del srvr >> no se ha encontrado prchsrId");
                    retOk = false;
                }
                else if (codRet == "002")
                {
                    Debug.Log("DoGetOwns >>  respuesta del srvr >> error");
                    retOk = false;
                }
                else if (codRet == "003")
                {
                    Debug.Log("DoGetOwns >>  respuesta del srvr >> error en el acceso a la BD");
                    retOk = false;
                }
                else if (codRet == "004")
                {
                    Debug.Log("DoGetOwns >>  respuesta del srvr >> error en select");
                    retOk = false;
                }
                else if (codRet == "005")
                {
                    Debug.Log("DoGetOwns >>  respuesta del srvr >> error en insert");
                    retOk = false;
                }
                else if (codRet == "006")
                {
                    Debug.Log("DoGetOwns >>  respuesta del srvr >> error en replace");
                    retOk = false;
                }
                else if (codRet == "100" || codRet == "101" || codRet == "102")
                {
                    // Codes 100, 101 and 102 are handled alike. The body after "10x;" must be
                    // "prchsrId;goldens;pro;updateId"; for example, a tail of "<id>;40;1;7" gives
                    // 40 goldens, pro "1" and update id 7.
                    if (ret.Length < 5)
                    {
                        Debug.Log("DoGetOwns  >>  respuesta del srvr >> cod respuesta ok, pero longitud rspuesta menor de 5 caracteres");
                        retOk = false;
                    }
                    else
                    {
                        // Substring(4) skips the three-digit code and its separator.
                        string rest = ret.Substring(4);
                        retOk = true;
                        Debug.Log("DoGetOwns  >>  respuesta del srvr ok >> " + rest + "  >> parsing ... ");

                        // Extra fields after the fourth are ignored; fewer than four reject the
                        // whole reply.
                        string[] aa = rest.Split(';');
                        if (aa.Length < 4)
                        {
                            Debug.Log("DoGetOwns >>  respuesta del srvr >> prchsrId existe, error parsing respuesta >> no hay 4 elementos");
                            retOk = false;
                        }
                        else
                        {
                            string retPrchsrId = aa[0];
                            // A mismatched id sets retOk to false, but parsing goes on, so every
                            // field is still checked and logged; any single failure rejects the
                            // reply.
                            if (prchsrId != retPrchsrId)
                            {
                                Debug.Log("DoGetOwns >>  respuesta del srvr >> prchsrId existe, error parsing respuesta >> el prchsrId devuelto no coincide");
                                retOk = false;
                            }
                            // TryParse leaves retGoldens at 0 on failure; the value is unused
                            // then, because retOk is already false.
                            retGoldens = 0;
                            if (!int.TryParse(aa[1], out retGoldens))
                            {
                                Debug.Log("DoGetOwns >>  respuesta del srvr >> prchsrId existe, error parsing respuesta >> goldens");
                                retOk = false;
                            }

                            // The pro field must be exactly one character among "0", "1" and "2";
                            // anything else rejects the reply.
                            retPro = aa[2];
                            if (retPro.Length != 1)
                            {
                                Debug.Log("DoGetOwns >>  respuesta del srvr >> prchsrId existe, error parsing respuesta >> pro");
                                retOk = false;
                            }
                            else if (retPro != "0" && retPro != "1" && retPro != "2")
                            {
                                Debug.Log("DoGetOwns >>  respuesta del srvr >> prchsrId existe, error en respuesta pro >> no es 0 , 1");
                                retOk = false;
                            }

                            // The update id is stored as lastGoldensUpdateId on success;
                            // GetSrvOwns resets it to -1 when there is no purchaser.
                            retUpdateId = 0;
                            if (!int.TryParse(aa[3], out retUpdateId))
                            {
                                Debug.Log("DoGetOwns >>  respuesta del srvr >> prchsrId existe, error parsing respuesta >> updateId");
                                retOk = false;
                            }
                        }

                    }
                }
                else
                {
                    Debug.Log("DoGetOwns  >>  respuesta del srvr >> no tiene un codigo de respueta correcto: " + codRet);
                    retOk = false;
                }
            }
        }

        // Success replaces lastGoldensSync with the server value instead of adding to it, and
        // zeroes the local consumption counter, so the server total becomes the new baseline.
        if (retOk)
        {
            vecesRetryGetOwns = 0;

            player.cfgActual.lastGoldensSync = retGoldens;
            player.cfgActual.goldensConsumFromLastSync = 0;
            // "1" sets EsPro only and "2" sets EsAnotation only; "0" clears both.
            player.EsPro = (retPro == "1") ? true : false;
            player.EsAnotation = (retPro == "2") ? true : false;
            player.cfgActual.lastGoldensUpdateId = retUpdateId;
            // The new state is written to disk through the SaveCfg retry loop before the success
            // callback runs.
            SaveCfg("DoGetOwns");

            if (OnRetOk != null)
            {
                OnRetOk();
            }
        }
        else
        {
            Debug.Log("DoGetOwns >> end  >> cfg iap no se ha actualizada ");
            if (OnRetFail != null)
            {
                OnRetFail();
            }

            // Every failure schedules a retry, whatever the reason, until maxRetryGetOwns attempts
            // in a row have been used.
            RetryGetOwns();
        }

        // The handle is cleared and the panel refreshed on both outcomes, so the panel reflects
        // whatever state the config holds now.
        coGetOwns = null;
        pnlctrlrAdv.SetIapVars();

    }

    private void RetryGetOwns()
    {
        // Only one retry wait can be pending; further failures during that wait are absorbed
        // without scheduling a second one.
        if (coRetryOwns != null) return;
        // After maxRetryGetOwns consecutive retries, no more are scheduled until a successful
        // DoGetOwns resets the counter.
        if (vecesRetryGetOwns < maxRetryGetOwns)
        {
            vecesRetryGetOwns++;
            // The delay is the base time multiplied by the attempt number; the third retry with
            // the default 60 seconds waits 180 seconds.
            coRetryOwns = StartCoroutine(WaitAndRetryGetOwns(timeRetryGetOwns * vecesRetryGetOwns));
        }
    }

    /// <summary>
    /// Waits in scaled time, then starts a new sync that shows the panel's connection status image.
    /// </summary>
    private IEnumerator WaitAndRetryGetOwns(float delay)
    {
        yield return new WaitForSeconds(delay);
        // The handle is cleared right after starting the sync; if that sync fails too, its
        // RetryGetOwns call schedules the next wait.
        GetSrvOwns(null, null, 0, pnlctrlrAdv.imStatusIapConex);
        coRetryOwns = null;
    }



    public bool GetSrvPromoIsOn()
    {
        return (coGetPromo != null);
    }

    /// <summary>
    /// Requests a promo by code. The result reaches OnRetOk with the goldens granted, or OnRetFail
    /// with a reason string.
    /// </summary>
    public void GetPromo(string qPromo, System.Action<int> OnRetOk = null, System.Action<string> OnRetFail = null, Image imgChk = null, float velocRotImChking = -180, bool deactivateImgOnEnd = false)
    {
        // A promo already in flight fails this call at once with "errorApp" and the queNo sound,
        // instead of replacing the running request.
        if (GetSrvPromoIsOn())
        {
            player.PlayAudioHud(player.queNo);
            string reason = "errorApp";
            if (OnRetFail != null) OnRetFail(reason);
            return;
        }

        // With a purchaser id, the promo request starts directly; without one, purchaser creation
        // is attempted first.
        if (player.EsPrchsr)
        {
            Debug.Log("GetSrvPromo >> start  >>  promo: " + qPromo + "     prchsrId: " + player.cfgActual.prchsrId);

            if (coGetPromo != null)
            {
                StopCoroutine(coGetPromo);
            }
            coGetPromo = StartCoroutine(DoGetPromo(qPromo, OnRetOk, OnRetFail, imgChk, velocRotImChking, deactivateImgOnEnd));
        }
        else
        {
            Debug.Log("GetPromo >> prchsrId no esta definido >> crear prchsr");
            // Any purchaser request already running is stopped, so the wrapper's own attempts are
            // the only ones left running.
            if (coGetPrchsr != null) //intenta crear PrchsrId
            {
                StopCoroutine(coGetPrchsr);
            }
            // coGetPromo first holds the wrapper coroutine; the wrapper then replaces it with the
            // DoGetPromo handle once a purchaser id exists.
            coGetPromo = StartCoroutine(DoPrchsrMasPromo(qPromo, OnRetOk, OnRetFail, imgChk, velocRotImChking, deactivateImgOnEnd));
        }
    }

    /// <summary>
    /// Grants free goldens through the pending queue rather than through a direct promo request; a
    /// new call replaces one still running.
    /// </summary>
    public void GetPromo1Golden(int nGolds = 1)
    {
        Debug.Log("GetPromo1Golden >> start");

        if (coGetPromo1Golden != null)
        {
            StopCoroutine(coGetPromo1Golden);
        }
        coGetPromo1Golden = StartCoroutine(DoPromo1Golden(nGolds));
    }

    /// <summary>
    /// Up to three purchaser attempts, then queues a promo record and syncs. Nothing happens if no
    /// purchaser id can be obtained.
    /// </summary>
    private IEnumerator DoPromo1Golden(int nGolds = 1)
    {
        // Promo codes cover 1 to 3 goldens; any other count keeps "P1G" while nGolds itself is
        // still passed to the record.
        string qPromo = "P1G";
        if (nGolds == 2) qPromo = "P2G";
        if (nGolds == 3) qPromo = "P3G";

        // These attempts pass no callbacks and no status image, so they run silently.
        if (!player.EsPrchsr)
        {
            yield return coGetPrchsr = StartCoroutine(DoGetPrchsr()); //intenta crear PrchsrId
        }
        if (!player.EsPrchsr)
        {
            yield return coGetPrchsr = StartCoroutine(DoGetPrchsr()); //intenta crear PrchsrId
        }
        if (!player.EsPrchsr)
        {
            yield return coGetPrchsr = StartCoroutine(DoGetPrchsr()); //intenta crear PrchsrId
        }

        if (player.EsPrchsr)
        {
            Debug.Log("DoPromo1Golden >>  add Transacc pdte ");
            // Queuing the promo means DoChkTransaccPdtes posts it on the next sync and retries it
            // if the server cannot be reached.
            AddTransacc(TransaccIap.TransaccIapPromo(player.PrchsrCode, player.cfgActual.uid, qPromo, 5, nGolds, 0));
            GetSrvOwns();
        }

        coGetPromo1Golden = null;
    }

    /// <summary>
    /// Promo request for a player who must already have a purchaser id. Without one it clears the
    /// local IAP fields like GetSrvOwns and returns without calling either callback.
    /// </summary>
    public void GetSrvPromo(string qPromo, System.Action<int> OnRetOk = null, System.Action<string> OnRetFail = null, Image imgChk = null, float velocRotImChking = -180, bool deactivateImgOnEnd = false)
    {
        // Unlike GetPromo, this path never creates a purchaser id.
        if (!player.EsPrchsr)
        {
            Debug.Log("GetSrvOwns >> player no tiene prchsrId");
            player.cfgActual.prchsrId = string.Empty;
            player.cfgActual.esPro = false;
            player.cfgActual.lastGoldensSync = 0;
            player.cfgActual.goldensConsumFromLastSync = 0;
            player.cfgActual.lastGoldensUpdateId = -1;
            return;
        }

        Debug.Log("GetSrvPromo >> start  >>  promo: " + qPromo + "     prchsrId: " + player.cfgActual.prchsrId);

        if (coGetPromo != null)
        {
            StopCoroutine(coGetPromo);
        }
        coGetPromo = StartCoroutine(DoGetPromo(qPromo, OnRetOk, OnRetFail, imgChk, velocRotImChking, deactivateImgOnEnd));
    }

    /// <summary>
    /// Purchaser-creation wrapper for GetPromo: up to three attempts sharing the caller's status
    /// image, then the promo request, or "errorApp" if no id could be obtained.
    /// </summary>
    private IEnumerator DoPrchsrMasPromo(string qPromo, System.Action<int> OnRetOk = null, System.Action<string> OnRetFail = null, Image imgChk = null, float velocRotImChking = -180, bool deactivateImgOnEnd = false)
    {
        if (!player.EsPrchsr) //No es Prchsr intenta conseguir credencial
        {
            yield return coGetPrchsr = StartCoroutine(DoGetPrchsr(null, null, imgChk, velocRotImChking, deactivateImgOnEnd)); //intenta crear PrchsrId
        }
        if (!player.EsPrchsr)
        {
            yield return coGetPrchsr = StartCoroutine(DoGetPrchsr(null, null, imgChk, velocRotImChking, deactivateImgOnEnd)); //intenta crear PrchsrId
        }
        if (!player.EsPrchsr)
        {
            yield return coGetPrchsr = StartCoroutine(DoGetPrchsr(null, null, imgChk, velocRotImChking, deactivateImgOnEnd)); //intenta crear PrchsrId
        }

        // This holds both when the player already had an id and when one of the attempts above
        // created it.
        if (player.EsPrchsr) //era prchsr o asignada
        {
            //intenta obtener promo
            Debug.Log("GetSrvPromo >> start  >>  promo: " + qPromo + "     prchsrId: " + player.cfgActual.prchsrId);

            if (coGetPromo != null)
            {
                StopCoroutine(coGetPromo);
            }
            coGetPromo = StartCoroutine(DoGetPromo(qPromo, OnRetOk, OnRetFail, imgChk, velocRotImChking, deactivateImgOnEnd));
        }
        else //no ha podido ser asignada
        {
            // "errorApp" is the same reason GetPromo reports for a busy promo, so the caller
            // cannot tell the two cases apart.
            string reason = "errorApp";
            if (OnRetFail != null) OnRetFail(reason);
        }
    }

    /// <summary>
    /// Posts the promo code with the purchaser id, config uid, and platform and language. A valid
    /// reply is "10x;prchsrId;goldens". On success the goldens are added locally and saved, and on
    /// failure the reply is mapped to a reason for the caller.
    /// </summary>
    private IEnumerator DoGetPromo(string qPromo, System.Action<int> OnRetOk = null, System.Action<string> OnRetFail = null, Image imgChk = null, float velocRotImChking = -180, bool deactivateImgOnEnd = false)
    {
        bool retOk = false;
        string prchsrId = player.cfgActual.prchsrId;
        string cfgId = player.cfgActual.uid;
        int retGoldens = 0;

        WWWForm form = new WWWForm();
        // The store field combines the platform name and user language, as in the promoerr records
        // sent by DoChkTransaccPdtes.
        form.AddField("tPrchsrId", prchsrId);
        form.AddField("tCfgId", cfgId);
        form.AddField("tPromo", qPromo);
        form.AddField("tStore", Application.platform.ToString() + "-" + player.GetUserLang());


        UnityEngine.Networking.UnityWebRequest w = new UnityEngine.Networking.UnityWebRequest();
        w = UnityEngine.Networking.UnityWebRequest.Post(player.srvUrl + srvPagGetPromo, form);
        w.chunkedTransfer = false;
        w.timeout = Mathf.FloorToInt(player.timeout + 1);
        w.useHttpContinue = false;

        yield return new WaitForSeconds(0.1f);
        UnityEngine.Networking.UnityWebRequestAsyncOperation webOP = w.SendWebRequest();
        yield return new WaitForSeconds(0.1f);

        bool estimeout = true;
        float timeStart = Time.realtimeSinceStartup;

        if (imgChk != null)
        {
            imgChk.gameObject.SetActive(true);
            imgChk.transform.localEulerAngles = Vector3.zero;
        }

        while (Time.realtimeSinceStartup < (timeStart + player.timeout)) //timeout
        {
            if (imgChk != null)
            {
                Vector3 ang = imgChk.transform.localEulerAngles;
                ang.z += (velocRotImChking) * Time.deltaTime;
                imgChk.transform.localEulerAngles = ang;
            }

            if (webOP.isDone && w.isDone)
            {
                if (string.IsNullOrEmpty(w.downloadHandler.text))
                {
                    yield return new WaitForSecondsRealtime(0);
                    continue;
                }
                estimeout = false;
                break;
            }

            yield return new WaitForSecondsRealtime(0);
        }

        if (imgChk != null)
        {
            imgChk.transform.localEulerAngles = Vector3.zero;
            if (deactivateImgOnEnd)
            {
                imgChk.gameObject.SetActive(false);
            }
        }

        string codRet = string.Empty;
        if (estimeout)
        {
            Debug.Log("Error >> DoGetPromo >>  timeout");
            codRet = "timeout";
            retOk = false;
        }
        else if (!string.IsNullOrEmpty(w.error))
        {
            Debug.Log("Error >> DoGetPromo >>   >> " + w.error);
            codRet = "noanswer";
            retOk = false;
        }
        else
        {
            string ret = w.downloadHandler.text;
            Debug.Log("DoGetPromo >>  ret ok >> " + ret);

            if (string.IsNullOrEmpty(ret))
            {
                Debug.Log("DoGetPromo  >>  respuesta del srvr es nula o vacia ");
                codRet = "answernula";
                retOk = false;
            }
            else if (ret.Length < 3)
            {
                Debug.Log("DoGetPromo >> respuesta del srvr >> longitud rspuesta menor de 3 caracteres");
                codRet = "repnovalida";
                retOk = false;
            }
            else
            {

                // codRet also carries the local failure labels set above ("timeout", "noanswer",
                // "answernula", "repnovalida"), which the reason mapping at the end reads.
                codRet = ret.Substring(0, 3);

                if (codRet == "000")
                {
                    Debug.Log("DoGetPromo >>  respuesta del srvr >> parametro incorecto");
                    retOk = false;
                }
                else if (codRet == "001")
                {
                    Debug.Log("DoGetPromo >>  respuesta del srvr >> no se ha encontrado prchsrId");
                    retOk = false;
                }
                else if (codRet == "002")
                {
                    Debug.Log("DoGetPromo >>  respuesta del srvr >> error");
                    retOk = false;
                }
                else if (codRet == "003")
                {
                    Debug.Log("DoGetOwns >>  respuesta del srvr >> error en el acceso a la BD");
                    retOk = false;
                }
                else if (codRet == "004")
                {
                    Debug.Log("DoGetPromo >>  respuesta del srvr >> error en select");
                    retOk = false;
                }
                else if (codRet == "005")
                {
                    Debug.Log("DoGetPromo >>  respuesta del srvr >> error en insert");
                    retOk = false;
                }
                else if (codRet == "006")
                {
                    Debug.Log("DoGetPromo >>  respuesta del srvr >> error en replace");
                    retOk = false;
                }
                else if (codRet == "007")
                {
                    Debug.Log("DoGetPromo >>  respuesta del srvr >> error en transaccion");
                    retOk = false;
                }
                else if (codRet == "011")
                {
                    Debug.Log("DoGetPromo >>  respuesta del srvr >> promo no encontrada");
                    retOk = false;
                }
                else if (codRet == "021")
                {
                    Debug.Log("DoGetPromo >>  respuesta del srvr >> error maxpromos");
                    retOk = false;
                }
                else if (codRet == "100" || codRet == "101" || codRet == "102" || codRet == "103")
                {
                    // Codes 100 to 103 are handled alike. At least one character must follow
                    // "10x;".
                    if (ret.Length < 5)
                    {
                        Debug.Log("DoGetPromo  >>  respuesta del srvr >> cod respuesta ok, pero longitud rspuesta menor de 5 caracteres");
                        retOk = false;
                    }
                    else
                    {
                        // The first two ";" fields are the purchaser id and the goldens granted;
                        // any extra fields are ignored.
                        string rest = ret.Substring(4);
                        retOk = true;
                        Debug.Log("DoGetPromo  >>  respuesta del srvr ok >> " + rest + "  >> parsing ... ");

                        // With fewer than two fields the reply is rejected and the caller gets
                        // "errorApp".
                        string[] aa = rest.Split(';');
                        if (aa.Length < 2)
                        {
                            Debug.Log("DoGetPromo >>  respuesta del srvr >> prchsrId existe, error parsing respuesta >> no hay 2 elementos");
                            retOk = false;
                        }
                        else
                        {
                            string retPrchsrId = aa[0];
                            if (prchsrId != retPrchsrId)
                            {
                                Debug.Log("DoGetPromo >>  respuesta del srvr >> prchsrId existe, error parsing respuesta >> el prchsrId devuelto no coincide");
                                retOk = false;
                            }
                            retGoldens = 0;
                            if (!int.TryParse(aa[1], out retGoldens))
                            {
                                Debug.Log("DoGetPromo >>  respuesta del srvr >> prchsrId existe, error parsing respuesta >> goldens");
                                retOk = false;
                            }
                        }
                    }
                }
                else
                {
                    Debug.Log("DoGetPromo  >>  respuesta del srvr >> no tiene un codigo de respueta correcto: " + codRet);
                    retOk = false;
                }
            }
        }

        if (retOk)
        {
            // Promo goldens are added to lastGoldensSync rather than replacing it, unlike
            // DoGetOwns, which overwrites it with the server total.
            player.cfgActual.lastGoldensSync += retGoldens;
            SaveCfg("DoGetPromo");
            if (OnRetOk != null)
            {
                OnRetOk(retGoldens);
            }
        }
        else
        {
            // Maps failures to reasons: a timeout or transport error gives "errorConex", "021"
            // gives "errorMaxpromos", "011" gives "errorNotpromo", and every other failure gives
            // "errorApp".
            Debug.Log("DoGetPromo >> end  >> cfg iap no se ha actualizada ");
            string reason = "errorApp";
            if (codRet == "timeout" || codRet == "noanswer") reason = "errorConex";
            else if (codRet == "021") reason = "errorMaxpromos";
            else if (codRet == "011") reason = "errorNotpromo";
            if (OnRetFail != null)
            {
                OnRetFail(reason);
            }
        }

        coGetPromo = null;

    }

    /// <summary>
    /// Keeps at most one save loop running: a new request stops the previous loop and starts over
    /// with its own label for the log.
    /// </summary>
    private void SaveCfg(string sQuien)
    {
        if (coSavecfg != null)
        {
            StopCoroutine(coSavecfg);
        }
        coSavecfg = StartCoroutine(DoSaveCfg(sQuien));
    }

    /// <summary>
    /// Repeats the disk write until player.cfgSalvada becomes true. sQuien is only used in the log
    /// lines.
    /// </summary>
    private IEnumerator DoSaveCfg(string sQuien)
    {
        // The flag is cleared first so only a save made after this point can end the loop.
        player.cfgSalvada = false;
        while (!player.cfgSalvada)
        {
            // Each attempt checks the flag for up to two real seconds. If it is still false, the
            // loop waits timeRetrySave seconds (3 by default) in scaled time and writes again,
            // with no limit on the number of attempts.
            player.StoreCfgToDisk(true, true);
            float ts = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < ts + 2f)
            {
                if (player.cfgSalvada) break;
            }
            if (player.cfgSalvada) break;
            yield return new WaitForSeconds(timeRetrySave);
            Debug.Log(sQuien + "  >> end  >> cfg  actualizada y salvada");
        }

        coSavecfg = null;
        Debug.Log(sQuien + "  >> end  >> cfg iap actualizada y salvada");

    }



    /// <summary>
    /// Entry point of a purchase. In panel simulation mode a scripted outcome is played; otherwise
    /// DoStartPurchase runs. Only the failure callback is passed on; a successful purchase is
    /// reported to pnlctrlrAdv from ProcessPurchase.
    /// </summary>
    public void StartPurchase(string qProdId, int bdProdId, System.Action<int> OnRetOk = null, System.Action<string> OnRetFail = null, float waitMin = 0, Image imgChk = null, float velocRotImChking = -180, bool deactivateImgOnEnd = false)
    {
        if (pnlctrlrAdv.simulOn)
        {
            StartCoroutine(SimulIAPProcess());
        }
        else
        {
            StartCoroutine(DoStartPurchase(qProdId, bdProdId, null, OnRetFail, waitMin, imgChk, velocRotImChking, deactivateImgOnEnd));
        }
    }

    /// <summary>
    /// Waits player.timeout real seconds to mimic a server and store round trip, then calls the
    /// panel method matching pnlctrlrAdv.simulProcess. Values other than the six handled here do
    /// nothing.
    /// </summary>
    private IEnumerator SimulIAPProcess()
    {
        float t1 = Time.realtimeSinceStartup;
        // WaitForSeconds(0) yields one frame per check, so the wait lasts at least player.timeout
        // seconds of real time.
        while (Time.realtimeSinceStartup < t1 + player.timeout)
        {
            yield return new WaitForSeconds(0);
        }

        if (pnlctrlrAdv.simulProcess == SimulIapProcess.start)
        {
            pnlctrlrAdv.StartPurchaseFail(pnlctrlrAdv.simulFailstart.ToString());
        }
        else if (pnlctrlrAdv.simulProcess == SimulIapProcess.purchaseFail)
        {
            pnlctrlrAdv.PurchaseFail(pnlctrlrAdv.simulProd, pnlctrlrAdv.simulFailReason);
        }
        else if (pnlctrlrAdv.simulProcess == SimulIapProcess.purcahseOk)
        {
            pnlctrlrAdv.PurchaseOk(null, pnlctrlrAdv.simulToken);
        }
        else if (pnlctrlrAdv.simulProcess == SimulIapProcess.deferred)
        {
            pnlctrlrAdv.PurchaseDeferred(pnlctrlrAdv.simulProd, pnlctrlrAdv.simulTxAdic);
        }
        else if (pnlctrlrAdv.simulProcess == SimulIapProcess.deferredAproved)
        {
            pnlctrlrAdv.PurchaseOkNoToken(pnlctrlrAdv.ixToProdBdIx(pnlctrlrAdv.simulIxProd), pnlctrlrAdv.simuldeferEstado.ToString());
        }
        else if (pnlctrlrAdv.simulProcess == SimulIapProcess.deferredCanceled)
        {
            pnlctrlrAdv.PurchaseFailNoToken(pnlctrlrAdv.ixToProdBdIx(pnlctrlrAdv.simulIxProd), pnlctrlrAdv.simuldeferEstado.ToString());
        }

    }

    /// <summary>
    /// Makes one purchaser attempt, fetches a server purchase token, pads the elapsed time up to
    /// waitMin, then opens the store purchase, or a simulated deferral when simulaDeferred is set.
    /// A failure reports "errorPurchasr" or "errorToken".
    /// </summary>
    private IEnumerator DoStartPurchase(string qProdId, int bdProdId, System.Action<int> OnRetOk = null, System.Action<string> OnRetFail = null, float waitMin = 0, Image imgChk = null, float velocRotImChking = -180, bool deactivateImgOnEnd = false)
    {
        // The start time is taken before the purchaser and token requests, so waitMin counts both
        // network exchanges.
        float t1 = Time.realtimeSinceStartup;

        // Only one purchaser attempt is made here, unlike the three made by the promo and store
        // paths.
        if (!player.EsPrchsr)
        {
            yield return coGetPrchsr = StartCoroutine(DoGetPrchsr(null, null, imgChk, velocRotImChking, deactivateImgOnEnd)); //intenta crear PrchsrId
        }

        if (!player.EsPrchsr)
        {
            if (OnRetFail != null)
            {
                OnRetFail("errorPurchasr");
            }
        }
        else
        {
            // A token request still running is stopped, so only this purchase's request can set
            // the token field.
            if (coPurchaseToken != null)
            {
                StopCoroutine(coPurchaseToken);
            }
            // Clearing first means a failed or stopped token request leaves the field empty, which
            // the check below reads as failure.
            token = string.Empty;
            // TokenOk and TokenFail write the token field; this coroutine resumes once the request
            // has finished.
            yield return coPurchaseToken = StartCoroutine(DoGetPurchaseToken(bdProdId.ToString(), TokenOk, TokenFail, 0, imgChk, velocRotImChking, deactivateImgOnEnd));

            if (token == string.Empty)
            {
                if (OnRetFail != null)
                {
                    OnRetFail("errorToken");
                }
            }
            else
            {
                // Pads to waitMin; for example, waitMin 2 with 0.7 seconds elapsed waits another
                // 1.3 seconds before purchasing.
                float t2 = Time.realtimeSinceStartup;
                float elapsed = t2 - t1;
                if (elapsed < waitMin)
                {
                    yield return new WaitForSeconds(waitMin - elapsed);
                }
                // In simulation, the product is kept in simulaDeferredItem, so the SimulaDeferred*
                // context-menu commands can later approve or cancel it.
                if (simulaDeferred)
                {
                    simulaDeferredItem = m_Controller.products.WithID(qProdId);
                    OnDeferred(simulaDeferredItem);
                }
                else
                {
                    BuyProductID(qProdId, token);
                }
            }
        }
    }

    /// <summary>
    /// Context-menu simulation of a deferred purchase being approved: queues a purchaseNoToken
    /// record for simulaDeferredItem, then syncs.
    /// </summary>
    [ContextMenu("Simula Deferred Purchase")]
    public void SimulaDeferredPurchase()
    {
        // Without simulation mode or a deferred item, nothing is queued, but the in-progress flag
        // is still cleared and a sync still runs.
        if (simulaDeferred && simulaDeferredItem != null)
        {
            player.PlayAudioHud(player.click);
            token = string.Empty;
            int ixProdBd = pnlctrlrAdv.idToProdIx(simulaDeferredItem.definition.id);
            int prodGoldens = pnlctrlrAdv.ixToProdGoldens(ixProdBd);
            string prodPro = pnlctrlrAdv.ixToProdPro(ixProdBd);
            AddTransacc(TransaccIap.TransaccIapPurchaseNoToken(player.PrchsrCode, player.cfgActual.uid, simulaDeferredItem.transactionID,
                simulaDeferredItem.receipt, Application.platform.ToString(), string.Empty, ixProdBd, prodGoldens, prodPro));
        }
        // The sync drains the queued record to the server and refreshes the owned state.
        this.m_PurchaseInProgress = false;
        GetSrvOwns(null, null, 0, pnlctrlrAdv.imStatusIapConex);
    }

    /// <summary>
    /// Context-menu simulation of a deferred purchase being cancelled, mirroring the no-token
    /// branch of OnPurchaseFailed.
    /// </summary>
    [ContextMenu("Simula Deferred Cancel")]
    public void SimulaDeferredCancel()
    {
        if (simulaDeferred && simulaDeferredItem != null)
        {
            player.PlayAudioHud(player.click);
            token = string.Empty;
            int ixProdBd = pnlctrlrAdv.idToProdIx(simulaDeferredItem.definition.id);
            AddTransacc(TransaccIap.TransaccIapCancelDeferr(player.PrchsrCode, player.cfgActual.uid, ixProdBd));
        }
        this.m_PurchaseInProgress = false;
        GetSrvOwns(null, null, 0, pnlctrlrAdv.imStatusIapConex);
    }

    /// <summary>
    /// Context-menu simulation of a store purchase with no token, following the non-token branches
    /// of ProcessPurchase with simulProdIx, simulTransaccId and a fixed receipt text.
    /// </summary>
    [ContextMenu("Simula ProcessPurchase")]
    public void SimulProcessPurchase()
    {
        player.PlayAudioHud(player.click);
        token = string.Empty;
        // The product comes from the panel's index, not from the store controller, so this works
        // without initialized purchasing.
        Product product = pnlctrlrAdv.ixToProd(simulProdIx);
        string transactionID = simulTransaccId;

        if (m_restoreTransaccsId == null)
        {
            m_restoreTransaccsId = new List<string>();
        }

        if (transactionID != string.Empty)
        {
            m_restoreTransaccsId.Add(transactionID);
        }

        // Without a purchaser id, only the recovery popup is opened, and only when it is not
        // already shown and no recovery check is running.
        if (player.EsPrchsr)
        {
            int ixProdBd = pnlctrlrAdv.idToProdIx(product.definition.id);
            int prodGoldens = pnlctrlrAdv.ixToProdGoldens(ixProdBd);
            string prodPro = pnlctrlrAdv.ixToProdPro(ixProdBd);
            AddTransacc(TransaccIap.TransaccIapPurchaseNoToken(player.PrchsrCode, player.cfgActual.uid, transactionID,
                "receipt de pruebas", Application.platform.ToString(), string.Empty, ixProdBd, prodGoldens, prodPro));

            this.m_PurchaseInProgress = false;
            GetSrvOwns(null, null, 0, pnlctrlrAdv.imStatusIapConex);
        }
        else if (!popupWrecovery.shown && !pnlReset.checkingRecovery)
        {
            popupWrecovery.Activar(true);
        }
    }

    /// <summary>
    /// Toggle pair for deferred simulation; the sound tells on from off.
    /// </summary>
    public void SimulDeferredOn()
    {
        simulaDeferred = true;
        player.PlayAudioHud(player.click);
    }
    public void SimulDeferredOff()
    {
        simulaDeferred = false;
        player.PlayAudioHud(player.queNo);
    }


    /// <summary>
    /// Success callback of DoGetPurchaseToken; stores the token that BuyProductID sends and the
    /// store callbacks later read.
    /// </summary>
    public void TokenOk(string qtoken)
    {
        token = qtoken;
    }
    public void TokenFail()
    {
        token = string.Empty;
    }

    /// <summary>
    /// Asks the server for a purchase token for one product. A "100;" reply followed by text yields
    /// that text as the token; any other outcome runs OnRetFail. It returns nothing itself: results
    /// go only through the callbacks.
    /// </summary>
    private IEnumerator DoGetPurchaseToken(string qProdId, System.Action<string> OnRetOk = null, System.Action OnRetFail = null, float waitMin = 0, Image imgChk = null, float velocRotImChking = -180, bool deactivateImgOnEnd = false)
    {
        WWWForm form = new WWWForm();
        // PrchsrCode is sent where most other requests send cfgActual.prchsrId.
        form.AddField("tPrchsrId", player.PrchsrCode);
        form.AddField("tCfgId", player.cfgActual.uid);
        form.AddField("tProdId", qProdId);
        Debug.Log("DoGetPurchaseToken >> start >> prod: " + qProdId);


        UnityEngine.Networking.UnityWebRequest w = new UnityEngine.Networking.UnityWebRequest();
        w = UnityEngine.Networking.UnityWebRequest.Post(player.srvUrl + srvPageGetTransaccToken, form);
        w.chunkedTransfer = false;
        w.timeout = Mathf.FloorToInt(player.timeout + 1);
        w.useHttpContinue = false;


        yield return new WaitForSeconds(0.1f);
        UnityEngine.Networking.UnityWebRequestAsyncOperation webOP = w.SendWebRequest();
        yield return new WaitForSeconds(0.1f);


        string codRet = string.Empty;
        // This local token hides the field of the same name; the field changes only through the
        // callbacks.
        string token = string.Empty;
        bool estimeout = true;

        float timeStart = Time.realtimeSinceStartup;


        if (imgChk != null)
        {
            imgChk.gameObject.SetActive(true);
            imgChk.rectTransform.localEulerAngles = Vector3.zero;
        }


        while (Time.realtimeSinceStartup < (timeStart + player.timeout)) //timeout
        {
            if (imgChk != null)
            {
                Vector3 ang = imgChk.rectTransform.localEulerAngles;
                ang.z += (velocRotImChking) * Time.deltaTime;
                imgChk.rectTransform.localEulerAngles = ang;
            }

            if (webOP.isDone && w.isDone)
            {
                if (string.IsNullOrEmpty(w.downloadHandler.text))
                {
                    yield return new WaitForSecondsRealtime(0);
                    continue;
                }
                estimeout = false;
                break;
            }

            yield return new WaitForSecondsRealtime(0);
        }


        if (imgChk != null)
        {
            imgChk.rectTransform.localEulerAngles = Vector3.zero;
            if (deactivateImgOnEnd) imgChk.gameObject.SetActive(false);
        }


        if (estimeout)
        {
            codRet = "timeout";
            Debug.Log("Error >> DoGetPurchaseToken >>  timeout");
        }
        else if (!string.IsNullOrEmpty(w.error))
        {
            codRet = w.error;
            Debug.Log("Error >> DoGetPurchaseToken >>   >> " + w.error);
        }
        else
        {
            string ret = w.downloadHandler.text;
            Debug.Log("DoGetPurchaseToken >>  ret ok");

            if (string.IsNullOrEmpty(ret))
            {
                codRet = "respuesta del srvr incorrecta";
                Debug.Log("DoGetPurchaseToken  >>  respuesta del srvr es nula o vacia ");
            }
            else if (ret.Length < 3)
            {
                codRet = "respuesta del srvr incorrecta";
                Debug.Log("DoGetPurchaseToken >> respuesta del srvr >> longitud rspuesta menor de 3 caracteres");
            }
            else
            {
                codRet = ret.Substring(0, 3);
                // Only code 100 with at least one character after "100;" gives a token; every
                // other code is logged and ends in OnRetFail.
                if (codRet == "100")
                {
                    if (ret.Length < 5)
                    {
                        Debug.Log("DoGetPrchsr  >>  respuesta del srvr >> cod respuesta ok, pero longitud rspuesta menor de 5 caracteres");
                    }
                    else
                    {
                        // Everything after the fourth character is taken as the token, including
                        // any ";".
                        token = ret.Substring(4);
                        Debug.Log("DoGetPurchaseToken  >>  respuesta del srvr ok >> token recibido");
                    }
                }
                else
                {
                    Debug.Log("DoGetPrchsr  >>  respuesta del srvr >> cod respuesta: " + codRet);
                }
            }
        }

        // An empty token, from any cause, takes the failure path, so DoStartPurchase reports
        // "errorToken".
        if (token.Length > 0)
        {
            if (OnRetOk != null)
            {
                OnRetOk(token);
            }
        }
        else
        {
            if (OnRetFail != null)
            {
                OnRetFail();
            }
        }

        // Waits one more frame before clearing the handle, so GetIapIsOn still reports busy during
        // the frame the callbacks ran in.
        yield return new WaitForSeconds(0);
        coPurchaseToken = null;
    }



    /// <summary>
    /// Starts an untracked request: no handle is kept, GetIapIsOn does not see it, and its result
    /// is only logged.
    /// </summary>
    public void CancelToken(string qToken)
    {
        StartCoroutine(DoCancelToken(qToken));
    }

    /// <summary>
    /// Posts the purchaser code and token to srvPageCancelToken; a "100" reply is logged as
    /// cancelled and anything else as an error, with no local state changed.
    /// </summary>
    private IEnumerator DoCancelToken(string qToken)
    {
        WWWForm form = new WWWForm();
        form.AddField("tPrchsrId", player.PrchsrCode);
        form.AddField("tToken", qToken);
        string codRet = string.Empty;

        UnityEngine.Networking.UnityWebRequest w = new UnityEngine.Networking.UnityWebRequest();
        w = UnityEngine.Networking.UnityWebRequest.Post(player.srvUrl + srvPageCancelToken, form);
        w.chunkedTransfer = false;
        w.timeout = Mathf.FloorToInt(player.timeout + 1);
        w.useHttpContinue = false;

        yield return new WaitForSeconds(0.1f);
        UnityEngine.Networking.UnityWebRequestAsyncOperation webOP = w.SendWebRequest();
        yield return new WaitForSeconds(0.1f);

        float timeStart = Time.realtimeSinceStartup;
        bool estimeout = true;

        while (Time.realtimeSinceStartup < (timeStart + player.timeout))
        {
            if (webOP.isDone && w.isDone)
            {
                if (string.IsNullOrEmpty(w.downloadHandler.text))
                {
                    yield return new WaitForSecondsRealtime(0);
                    continue;
                }
                estimeout = false;
                break;
            }

            yield return new WaitForSecondsRealtime(0);
        }

        if (estimeout)
        {
            Debug.Log("DoCancelToken >> Error >>  timeout");
        }
        else if (!string.IsNullOrEmpty(w.error))
        {
            Debug.Log("DoCancelToken >> Error >>    >> " + w.error);
        }
        else
        {
            string ret = w.downloadHandler.text;
            Debug.Log("DoCancelToken >>  ret:  " + ret);

            if (string.IsNullOrEmpty(ret))
            {
                Debug.Log("DoCancelToken  >>  respuesta del srvr es nula o vacia ");
            }
            else if (ret.Length < 3)
            {
                Debug.Log("DoCancelToken >> respuesta del srvr >> longitud rspuesta menor de 3 caracteres");
            }
            else
            {
                codRet = ret.Substring(0, 3);
                if (codRet == "100")
                {
                    Debug.Log("DoCancelToken  >>  ok ");
                }
                else
                {
                    Debug.Log("DoCancelToken  >>  error al cancelar token ");
                }
            }
        }
    }



    /// <summary>
    /// Asks the server how many goldens and pro products are still deferred for this purchaser;
    /// OnRet receives the two counts.
    /// </summary>
    public void ChkDeferred(System.Action<int, int> OnRet = null)
    {
        StartCoroutine(DoChkDeferred(OnRet));
    }

    /// <summary>
    /// Reply "100;goldens;prods". OnRet receives (0, 0) for a non-100 code or fewer than two
    /// fields. After a timeout, transport error, or empty or too-short reply, OnRet is not called
    /// at all.
    /// </summary>
    private IEnumerator DoChkDeferred(System.Action<int, int> OnRet = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("tPrchsrId", player.PrchsrCode);
        string codRet = string.Empty;

        UnityEngine.Networking.UnityWebRequest w = new UnityEngine.Networking.UnityWebRequest();
        w = UnityEngine.Networking.UnityWebRequest.Post(player.srvUrl + srvPageGetDeferreds, form);
        w.chunkedTransfer = false;
        w.timeout = Mathf.FloorToInt(player.timeout + 1);
        w.useHttpContinue = false;

        yield return new WaitForSeconds(0.1f);
        UnityEngine.Networking.UnityWebRequestAsyncOperation webOP = w.SendWebRequest();
        yield return new WaitForSeconds(0.1f);

        float timeStart = Time.realtimeSinceStartup;
        bool estimeout = true;

        while (Time.realtimeSinceStartup < (timeStart + player.timeout))
        {
            if (webOP.isDone && w.isDone)
            {
                if (string.IsNullOrEmpty(w.downloadHandler.text))
                {
                    yield return new WaitForSecondsRealtime(0);
                    continue;
                }
                estimeout = false;
                break;
            }

            yield return new WaitForSecondsRealtime(0);
        }

        if (estimeout)
        {
            Debug.Log("DoCancelToken >> Error >>  timeout");
        }
        else if (!string.IsNullOrEmpty(w.error))
        {
            Debug.Log("DoChkDeferred >> Error >>    >> " + w.error);
        }
        else
        {
            string ret = w.downloadHandler.text;
            Debug.Log("DoChkDeferred >>  ret:  " + ret);

            if (string.IsNullOrEmpty(ret))
            {
                Debug.Log("DoChkDeferred  >>  respuesta del srvr es nula o vacia ");
            }
            else if (ret.Length < 3)
            {
                Debug.Log("DoChkDeferred >> respuesta del srvr >> longitud rspuesta menor de 3 caracteres");
            }
            else
            {
                codRet = ret.Substring(0, 3);
                if (codRet == "100")
                {
                    Debug.Log("DoChkDeferred  >> parsing ... ");

                    // Substring(4) assumes the "100;" prefix; the fields start right after it.
                    string rest = ret.Substring(4);
                    string[] aa = rest.Split(';');

                    // Fewer than two fields count as nothing deferred for the callback, but
                    // m_watchDeferred stays set.
                    if (aa.Length < 2)
                    {

                        Debug.Log("DoGetPromo >>  respuesta del srvr >> no hay 2 elementos");
                        if (OnRet != null) OnRet(0, 0);
                    }
                    else
                    {
                        int iGoldens = 0;
                        int iProds = 0;
                        // TryParse failures leave 0, so an unparsable count is treated as zero.
                        int.TryParse(aa[0], out iGoldens);
                        int.TryParse(aa[1], out iProds);

                        Debug.Log("DoChkDeferred  >>  goldens deferred: " + iGoldens + "   pros defered: " + iProds);
                        if (OnRet != null) OnRet(iGoldens, iProds);
                        // Only when both counts are zero does watching stop, which makes
                        // HasToWatchDeferredPurchase return false until the next deferral sets the
                        // flag again.
                        if (iGoldens == 0 && iProds == 0)
                        {
                            m_watchDeferred = false;
                        }
                    }
                }
                else
                {
                    Debug.Log("DoChkDeferred  >>  error ");
                    if (OnRet != null) OnRet(0, 0);
                }
            }
        }
    }



    public void GetRecoveryInfo(System.Action<int, int> OnRet = null)
    {
        StartCoroutine(DoChkDeferred(OnRet));
    }

    /// <summary>
    /// Looks up the purchaser and saved config linked to a store transaction id. On code 100 the
    /// callback receives the purchaser id, config id, config date and config text; every failure
    /// passes a short reason code or the transport error text to OnRetFail.
    /// </summary>
    private IEnumerator DoGetRecoveryInfo(string qTransaccId, System.Action<string, string, string, string> OnRetOk = null, System.Action<string> OnRetFail = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("$qTransaccId", qTransaccId);
        string codRet = string.Empty;
        string prchsrId = string.Empty;
        string cfgId = string.Empty;
        string cfg = string.Empty;
        string cfgDate = string.Empty;

        UnityEngine.Networking.UnityWebRequest w = new UnityEngine.Networking.UnityWebRequest();
        w = UnityEngine.Networking.UnityWebRequest.Post(player.srvUrl + srvPageRecovery, form);
        w.chunkedTransfer = false;
        w.timeout = Mathf.FloorToInt(player.timeout + 1);
        w.useHttpContinue = false;

        yield return new WaitForSeconds(0.1f);
        UnityEngine.Networking.UnityWebRequestAsyncOperation webOP = w.SendWebRequest();
        yield return new WaitForSeconds(0.1f);

        float timeStart = Time.realtimeSinceStartup;
        bool estimeout = true;

        while (Time.realtimeSinceStartup < (timeStart + player.timeout))
        {
            if (webOP.isDone && w.isDone)
            {
                if (string.IsNullOrEmpty(w.downloadHandler.text))
                {
                    yield return new WaitForSecondsRealtime(0);
                    continue;
                }
                estimeout = false;
                break;
            }

            yield return new WaitForSecondsRealtime(0);
        }

        if (estimeout)
        {
            Debug.Log("DoGetRecoveryInfo  >>  time out ");
            if (OnRetFail != null) OnRetFail("errConex");
        }
        else if (!string.IsNullOrEmpty(w.error))
        {
            Debug.Log("DoGetRecoveryInfo >> Error >>    >> " + w.error);
            if (OnRetFail != null) OnRetFail(w.error);
        }
        else
        {
            string ret = w.downloadHandler.text;
            Debug.Log("DoGetRecoveryInfo >>  ret:  " + ret);

            if (string.IsNullOrEmpty(ret))
            {
                Debug.Log("DoGetRecoveryInfo  >>  respuesta del srvr es nula o vacia ");
                if (OnRetFail != null) OnRetFail("errConex");
            }
            else if (ret.Length < 3)
            {
                Debug.Log("DoGetRecoveryInfo >> respuesta del srvr >> longitud rspuesta menor de 3 caracteres");
                if (OnRetFail != null) OnRetFail("errAnswer");
            }
            else
            {
                codRet = ret.Substring(0, 3);
                // Only "100" counts as found; any other code is reported as "errTransacc".
                if (codRet == "100")
                {
                    // Fields are read starting at the fifth character: the first field after
                    // "100;" is skipped, and fields 2 to 5 are the purchaser id, config id, config
                    // and date.
                    prchsrId = ExtraeParseString(ret, 5, 2);
                    cfgId = ExtraeParseString(ret, 5, 3);
                    cfg = ExtraeParseString(ret, 5, 4);
                    cfgDate = ExtraeParseString(ret, 5, 5);

                    Debug.Log("DoGetRecoveryInfo  >>  ok ");
                    // The callback order (purchaser, config id, date, config) differs from the
                    // field order in the reply, with the date before the config.
                    if (OnRetOk != null) OnRetOk(prchsrId, cfgId, cfgDate, cfg);
                }
                else
                {
                    Debug.Log("DoGetRecoveryInfo  >>  no existe transaccion: " + qTransaccId);
                    if (OnRetFail != null) OnRetFail("errTransacc");
                }
            }
        }
    }

    /// <summary>
    /// Returns field qElem, counted from 1, of the ";"-separated text that starts at character
    /// startAt, also counted from 1. For example, ("100;12;5", 5, 2) reads "12;5" and returns 5.
    /// Any miss returns 0, which looks the same as a parsed zero.
    /// </summary>
    public int ExtraeParseInt(string s, int startAt, int qElem)
    {
        // qElem below 1 or a string shorter than startAt returns 0 before any slicing. A null s
        // would throw when its Length is read.
        if (qElem < 1) return 0;
        if (s.Length < startAt) return 0;
        // startAt - 1 converts the 1-based position to Substring's 0-based index; startAt 5 skips
        // a three-digit code and its separator.
        string rest = s.Substring(startAt - 1);
        string[] vstrings = rest.Split(';');
        if (vstrings.Length < qElem) return 0;
        int ret = 0;
        // A field that is not an integer leaves ret at 0.
        int.TryParse(vstrings[qElem - 1], out ret);
        return ret;
    }

    /// <summary>
    /// String form of ExtraeParseInt with the same 1-based positions; any miss returns an empty
    /// string instead of 0.
    /// </summary>
    public string ExtraeParseString(string s, int startAt, int qElem)
    {
        if (qElem < 1) return string.Empty;
        if (s.Length < startAt) return string.Empty;
        string rest = s.Substring(startAt - 1);
        string[] vstrings = rest.Split(';');
        // With fewer fields than qElem, the result is an empty string, so a missing field and an
        // empty field look the same.
        if (vstrings.Length < qElem) return string.Empty;
        return vstrings[qElem - 1];
    }
}
