using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Connects Unity IAP to the coin packs listed in prodotti_monete. Every entry is registered as a
/// consumable and, once bought, grants its monete through the Controller singleton.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so the store controller outlives this component. A later instance finds it already
    /// set in Start and does not initialize a second time.
    /// </summary>
    private static IStoreController m_StoreController;  
    private static IExtensionProvider m_StoreExtensionProvider; 

    public Controller controller;
    public ClasseItemIAP[] prodotti_monete;



    //------------------------------------------------------------



    private void Awake()
    {
        // Assegna i dati disponibiklidai Controller
        for (int i = 0; i < prodotti_monete.Length; i++)
        {
            // Runs in Awake so every item has received the game number before Start builds the
            // store catalogue from their ids.
            prodotti_monete[i].AggiungiNumeroGioco(controller.numeroGioco);
        }
    }

    private void Start() 
    {
        // Se non ci sono controller
        if (m_StoreController == null) 
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing() 
    {
        if (IsInitialized()) 
        {
            return;
        }
        
        // Inizializza !
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        

        // Assegna ad ogni prodotto un ID
        for (int i = 0; i < prodotti_monete.Length; i++)
        {
            builder.AddProduct(prodotti_monete[i].id, ProductType.Consumable); 
        }

        // Initialization is asynchronous and ends in OnInitialized or OnInitializeFailed. Until
        // OnInitialized runs, IsInitialized is false, and buying or restoring only logs and
        // returns.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized() 
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void CompraConsumable(string id) 
    {
        BuyProductID(id);
    }

    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    /// <summary>
    /// Restoring is only attempted on iPhone and macOS players. Restored products arrive again
    /// through ProcessPurchase.
    /// </summary>
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) 
    {
        Debug.Log("OnInitialized: PASS");
        
        // Salva il Controller e l'ExtensionProvider
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error) 
    {     
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// The loop has no break, so every item whose id matches grants its coins. Complete is returned
    /// even for an unrecognized id, which tells the store the purchase is finished either way.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
    {
        bool compraEffettuata = false;

        // Assegna la quantità di monete corretta 
        for (int i = 0; i < prodotti_monete.Length; i++)
        {
            if (String.Equals(args.purchasedProduct.definition.id, prodotti_monete[i].id, StringComparison.Ordinal))
            {
                 Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

                // Aggiungi le monete
                Singleton<Controller>.Instance.CompraPaccoMonete(prodotti_monete[i].monete);

                compraEffettuata = true;
            }
        }

        // Se il prodotto comprato non è uno di quelli previsti restituisce un warning
        if (!compraEffettuata)
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Segna l'acquisto come completato
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) 
    {
        // Mostra un warning all'avvenuto acquisto con un eventuale fallimento
        Debug.Log(String.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                product.definition.storeSpecificId, failureReason));
    }

    // Ritorna il Controller che gestisce i metodi di acquisto
    public IStoreController GetStore()
    {
        return m_StoreController;
    }
}
