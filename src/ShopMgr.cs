/*
 * Wraps Unity IAP for the shop. Every non-empty product id in the shop item list is registered as
 * a consumable, the store controller arrives through OnInitialized, and purchases are started with
 * BuyProductID. A purchase's completion callback is parked on the OnPurchase event.
 * ProcessPurchase fires and clears it on success, and OnPurchaseFailed clears it without firing.
 * Messages and the loading canvas go through MenuMgr.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;


public class ShopMgr : Singleton<ShopMgr>, IStoreListener
{
    [SerializeField] private ShopItemList m_shopItemList;

    private IStoreController m_StoreController;
    private IExtensionProvider m_StoreExtensionProvider;

    public ShopItemList ShopItemList { get => m_shopItemList; }
    public IStoreController StoreController { get => m_StoreController; }
    public event Action OnPurchase;


    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Only starts initialization while no controller has been received, so calls after a
    /// successful initialization do nothing.
    /// </summary>
    public void Init()
    {
        if (m_StoreController == null)
            InitializePurchasing();
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
            return;

        MenuMgr.Instance.ShowLoadingCanvas();

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        m_shopItemList.ShopItemDataList.ForEach(x => {
            if (!string.IsNullOrEmpty(x.productId))
            {
                builder.AddProduct(x.productId, ProductType.Consumable);
            }
        });

        // Initialize answers later through OnInitialized or OnInitializeFailed, so the loading
        // canvas is hidden right after the request is sent, not when the store replies.
        UnityPurchasing.Initialize(this, builder);
        MenuMgr.Instance.HideCanvas(MenuCanvasType.LOADING_CANVAS);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyProductID(string productId, Action callback)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                // Callbacks accumulate. Two purchases started before either completes leave both
                // callbacks on the event, and both fire when the first purchase is processed.
                OnPurchase += callback;
                DebugMode.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                DebugMode.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            DebugMode.Log("BuyProductID FAIL. Not initialized.");
            MenuMgr.Instance.ShowOperationMessagePrompt("Purchase Failed Please Check Internet Connection");
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        DebugMode.Log("OnInitialized: PASS");
        // IsInitialized reports true only once both of these references are set.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        DebugMode.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Matches the purchased id against the shop list, so only products listed there trigger
        // the callbacks.
        string id = m_shopItemList.ShopItemDataList.Find(x => x.productId == args.purchasedProduct.definition.id).productId;

        if (!string.IsNullOrEmpty(id))
        {
            DebugMode.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            if (OnPurchase != null)
                OnPurchase();
        }
        else
        {
            DebugMode.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Clearing here ties each callback to a single purchase result. Returning Complete tells
        // the store that the purchase needs no further delivery.
        OnPurchase = null;
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        OnPurchase = null;
        DebugMode.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
        MenuMgr.Instance.ShowOperationMessagePrompt("Purchase Failed Please Check Internet Connection");
    }
}
