/*
 * Sets up a coin-pack button from IAPManager's prodotti_monete entry at index id. It shows the
 * store's localized price and the coin count, and makes a tap buy that consumable.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Purchasing;

public class ElementoIAP : MonoBehaviour
{
	
	public TMP_Text scrittaMonete;
	public TMP_Text scrittaPrezzo;
	public int id;

	[Header ("References")]
	public IAPManager iapManager;
	public Bottone bottone;


	private IStoreController m_StoreController;


	void Start()
	{

		// The store controller must already be available here, since its products are read
		// straight away.
		m_StoreController = iapManager.GetStore();

		string localisedPrice = m_StoreController.products.WithID (iapManager.prodotti_monete[id].id).metadata.localizedPriceString;

		scrittaPrezzo.text = localisedPrice;

		scrittaMonete.text = iapManager.prodotti_monete[id].monete.ToString();

		// Removing existing listeners first means a tap triggers only this purchase.
		bottone.callbackTap.RemoveAllListeners();
		bottone.callbackTap.AddListener(delegate{iapManager.CompraConsumable(iapManager.prodotti_monete[id].id);});
	}

}
