/*
 * Finds the IAPManager on the object tagged IAPManager and writes the store's localized price for
 * idItemIAP into the TMP_Text and/or legacy Text on this object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class GetPriceItem : MonoBehaviour
{
	private IStoreController m_StoreController;
	
	public string idItemIAP;
	
	void Start ()
	{
		m_StoreController = GameObject.FindGameObjectWithTag ("IAPManager").GetComponent<IAPManager>().GetStore();

		string localisedPrice = m_StoreController.products.WithID (idItemIAP).metadata.localizedPriceString;

		//se il TMP è connesso lo setto
		if (GetComponent<TMP_Text>())
		{
			GetComponent<TMP_Text>().text =  localisedPrice;
		}

		// Both checks run independently, so an object carrying both text components gets the price
		// in each.
		if (GetComponent<Text>())
		{
			GetComponent<Text>().text =  localisedPrice;
		}
	}
	
}
