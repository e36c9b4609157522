/*
 * Builds the coin-pack screen, the shop and the item-detail screen under the activities canvas,
 * and links them to the menu buttons that ScenaMenuActivities passes in. It must run after
 * ScenaMenuActivities has set controller.containerActivities. ShopManager receives a template item
 * button plus the detail widgets it fills in, and its callbackPochiSoldi event opens the coin
 * packs when money runs short.
 */
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;
using static Costruttore;

/// <summary>
/// Negozio, dettaglio dell'articolo e pacchi di monete di MenuHome.
/// </summary>
public static class ScenaMenuShop
{
	public static void Costruisci(Controller controller, ShopManager shopManager, IAPManager iapManager, Bottone monete, Bottone skin, Bottone aiuti)
	{
		// This is the canvas ScenaMenuActivities stored, so these screens sit alongside its
		// activities.
		Transform container = controller.containerActivities.transform;

		// Pacchi di monete
		GameObject iap = Ui("IAP", container, 720, 1280, 0, 0, false);
		iap.Con<TransizioniUI>();
		iap.Con<BackButton>();
		Scritta("Titolo", iap.transform, "Coins", "Monete", "Coins");
		controller.activity_IAP = iap;
		Entra(monete.callbackTap, controller, iap);
		// One pack button per entry of prodotti_monete, with the loop index as its id; for
		// example, three products give Pacco0 to Pacco2 with ids 0 to 2.
		for (int i = 0; i < iapManager.prodotti_monete.Length; i++)
		{
			Bottone pacco = Pulsante("Pacco" + i, iap.transform, "Compra", "Buy");
			ElementoIAP elemento = pacco.gameObject.Con<ElementoIAP>();
			elemento.id = i;
			elemento.iapManager = iapManager;
			elemento.bottone = pacco;
			elemento.scrittaMonete = ScrittaTMP("Monete", pacco.transform);
			elemento.scrittaPrezzo = ScrittaTMP("Prezzo", pacco.transform);
		}
		TMP_Text offerta = ScrittaTMP("Offerta", iap.transform);
		// The price shown in the offer is looked up under the game number followed by
		// ".monete500".
		offerta.gameObject.Con<GetPriceItem>().idItemIAP = controller.numeroGioco + ".monete500";
		Pulsante("Ripristina", iap.transform, "Ripristina acquisti", "Restore purchases", iapManager.RestorePurchases);
		Esci(Pulsante("Chiudi", iap.transform, "Chiudi", "Close").callbackTap, controller, iap);

		// Negozio
		GameObject shop = Ui("Shop", container, 720, 1280, 0, 0, false);
		shop.Con<TransizioniUI>();
		Scritta("Titolo", shop.transform, "Shop", "Negozio", "Shop");
		controller.activity_Shop = shop;
		Activity_Shop scriptShop = shop.Con<Activity_Shop>();
		// On the shop, Back runs Riprendi, the same call the Close button adds after its Esci.
		UnityEventTools.AddPersistentListener(shop.Con<BackButton>().callbackOpzionale, scriptShop.Riprendi);
		Entra(skin.callbackTap, controller, shop);
		// Skin and Aiuti open the same screen. Which section appears is left to the two ShopHider
		// components, which match the strings that those buttons pass to SetShop.
		Entra(aiuti.callbackTap, controller, shop);
		Bottone pulsanteIAP = Pulsante("Monete", shop.transform, "Monete", "Coins");
		Entra(pulsanteIAP.callbackTap, controller, iap);
		scriptShop.pulsanteIAP = pulsanteIAP.gameObject;
		NascondiEarnCoin nascondi = shop.Con<NascondiEarnCoin>();
		Bottone compraMonete = Pulsante("CompraMonete", shop.transform, "Compra monete", "Buy coins");
		Entra(compraMonete.callbackTap, controller, iap);
		nascondi.compraMonete = compraMonete.gameObject;
		CallbackOnEnable allApertura = shop.Con<CallbackOnEnable>();
		UnityEventTools.AddPersistentListener(allApertura.callbackOnEnable, scriptShop.HideIAP);
		// Each time the shop opens, HideIAP runs first and then Check.
		UnityEventTools.AddPersistentListener(allApertura.callbackOnEnable, nascondi.Check);
		GameObject sezioneSkin = Ui("SezioneSkin", shop.transform, 720, 900);
		GameObject sezioneAiuti = Ui("SezioneAiuti", shop.transform, 720, 900);
		// Both ShopHiders sit on the shop object, one per section.
		ShopHider hiderSkin = shop.Con<ShopHider>();
		hiderSkin.compariSe = "Skin";
		hiderSkin.oggettoDaMostrare = sezioneSkin;
		ShopHider hiderAiuti = shop.Con<ShopHider>();
		hiderAiuti.compariSe = "Aiuti";
		hiderAiuti.oggettoDaMostrare = sezioneAiuti;
		// The item lists start 700 wide and 0 high, and ShopManager keeps each container's
		// RectTransform.
		shopManager.scrollRectContainerSkin = Ui("ContainerSkin", sezioneSkin.transform, 700, 0).GetComponent<RectTransform>();
		shopManager.scrollRectContainerAiuti = Ui("ContainerAiuti", sezioneAiuti.transform, 700, 0).GetComponent<RectTransform>();
		Bottone chiudiShop = Pulsante("Chiudi", shop.transform, "Chiudi", "Close");
		Esci(chiudiShop.callbackTap, controller, shop);
		UnityEventTools.AddPersistentListener(chiudiShop.callbackTap, scriptShop.Riprendi);

		// Il pulsante di un articolo, copiato da ShopManager per ogni skin e aiuto
		Bottone articolo = Pulsante("ElementoShop", sezioneSkin.transform, "", "");
		// The template is 600 by 100 and is parented to the skin section.
		articolo.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 100);
		Object.Destroy(articolo.GetComponentInChildren<Traduzione>());
		ElementoShop elementoShop = articolo.gameObject.Con<ElementoShop>();
		// Il modello ha i valori di una skin: le copie leggono lo stato degli aiuti solo dopo aver ricevuto tipo e indice
		elementoShop.tipoItem = ElementoShop.TipoItem.ItemSkin;
		elementoShop.scrittaNomeArticolo = ScrittaTMP("Nome", articolo.transform);
		elementoShop.aloneEquipaggiamento = Oggetto("Alone", articolo.transform, false);
		elementoShop.iconaArticolo = Ui("Icona", articolo.transform, 80, 80).Con<Image>();
		// The template's own ElementoShop is bound as the fixed argument. When the template is
		// cloned with Instantiate, references inside the cloned object are remapped, so each copy
		// passes its own ElementoShop to CaricaItem.
		UnityEventTools.AddObjectPersistentListener<ElementoShop>(articolo.callbackTap, shopManager.CaricaItem, elementoShop);
		shopManager.prefabBottoneElementoShop = articolo.gameObject;

		// Dettaglio dell'articolo
		GameObject dettaglio = Ui("DettaglioShop", container, 720, 1280, 0, 0, false);
		dettaglio.Con<TransizioniUI>();
		controller.activity_DettaglioShop = dettaglio;
		// Back from the detail screen enters the shop, and the Close button below does the same.
		Entra(dettaglio.Con<BackButton>().callbackOpzionale, controller, shop);
		shopManager.scrittaTitolo = ScrittaTMP("Titolo", dettaglio.transform);
		shopManager.scrittaDescrizione = ScrittaTMP("Descrizione", dettaglio.transform);
		shopManager.immagineDescrizione = Ui("Immagine", dettaglio.transform, 300, 300).Con<Image>();
		shopManager.scrittaPrezzo = ScrittaTMP("Prezzo", dettaglio.transform);
		shopManager.bottoneCompra = Pulsante("Compra", dettaglio.transform, "Compra", "Buy");
		Bottone chiudiDettaglio = Pulsante("Chiudi", dettaglio.transform, "Chiudi", "Close");
		Esci(chiudiDettaglio.callbackTap, controller, dettaglio);
		Entra(chiudiDettaglio.callbackTap, controller, shop);
		// Pochi soldi: i pacchi di monete si aprono sopra il negozio, che resta sotto
		Esci(shopManager.callbackPochiSoldi, controller, dettaglio);
		Entra(shopManager.callbackPochiSoldi, controller, shop);
		// The shop enters before the coin packs, so both are open once the detail screen has left.
		Entra(shopManager.callbackPochiSoldi, controller, iap);
	}
}
