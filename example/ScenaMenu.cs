/*
 * Builds the menu scene in code. It creates a camera and a Controller object that carries the
 * internet, prompt, shop, ad and audio managers and the values the Controller reads. An IAP child,
 * the shop catalogue and an inactive 3D set placed off to the side follow. The same managers then
 * go to ScenaMenuActivities, before the chat canvas and the leaderboard prefab are added. Links
 * between components are persistent listeners, so they behave like links set in an editor scene.
 * The activities, the chat and the leaderboard all take the Controller built here, so those steps
 * come after it is filled in.
 */
using System.Collections.Generic;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Costruttore;

/// <summary>
/// La scena "MenuHome" costruita in codice, con i valori e i collegamenti che terrebbe la scena dell'editor.
/// </summary>
public static class ScenaMenu
{
	public const string Nome = "MenuHome";

	/// <summary>Indirizzo del server di gioco: l'host e i test lo puntano al sostituto locale.</summary>
	public static string urlServer = "http://127.0.0.1:9/Games/";

	public static void Costruisci()
	{
		// Telecamera del menu
		GameObject telecamera = Oggetto("CameraMenu");
		telecamera.tag = "MainCamera";
		// The camera sits at x 1000, level with the 3D set placed at the same x, and 10 units in
		// front of it.
		telecamera.transform.position = new Vector3(1000, 0, -10);
		telecamera.Con<Camera>();
		telecamera.Con<AudioListener>();

		// Controller e manager
		GameObject oggettoController = Oggetto("Controller");
		oggettoController.tag = "Controller";
		Controller controller = oggettoController.Con<Controller>();
		InternetManager internet = oggettoController.Con<InternetManager>();
		PromptManager promptManager = oggettoController.Con<PromptManager>();
		ShopManager shopManager = oggettoController.Con<ShopManager>();
		AdManager adManager = oggettoController.Con<AdManager>();
		AudioManager audioManager = oggettoController.Con<AudioManager>();
		// There is a single audio channel, on the Controller object itself.
		audioManager.canali = new[] { Sorgente(oggettoController) };

		controller.livello = 1;
		controller.welcomeBackReward = 50;
		controller.rewardedAdReward = 25;
		controller.accensioniPrimaDiValutare = 4;
		controller.accensioniPrimaDiRegistrare = 3;
		controller.nomeGioco = "Anelli Rotanti";
		controller.nomeScenaGioco = ScenaGioco.Nome;
		controller.mailSupport = "supporto@anelli.example";
		controller.numeroGioco = 14;
		controller.internetManager = internet;
		controller.promptManager = promptManager;
		controller.shopManager = shopManager;
		controller.adManager = adManager;
		controller.cameraController = telecamera;

		// The value is copied when the scene is built, so changing urlServer later does not reach
		// an InternetManager that already exists.
		internet.urlSitoObvalix = urlServer;
		internet.nomeProgetto = "AnelliRotanti";
		internet.data = "All";

		adManager.rewardedAdMassimiInUnaSessione = 3;
		UnityEventTools.AddPersistentListener(adManager.callbackRewardedAd, controller.RewardedAdComplete);

		GameObject oggettoIAP = Oggetto("IAPManager", oggettoController.transform);
		oggettoIAP.tag = "IAPManager";
		IAPManager iapManager = oggettoIAP.Con<IAPManager>();
		iapManager.controller = controller;
		iapManager.prodotti_monete = new[] { new ClasseItemIAP { id = "monete100", monete = 100 }, new ClasseItemIAP { id = "monete500", monete = 500 } };
		UnityEngine.Purchasing.UnityPurchasing.Prices["14.monete100"] = "0,99 €";
		UnityEngine.Purchasing.UnityPurchasing.Prices["14.monete500"] = "3,99 €";

		// There are three skins and the first is free. This count sizes the preview's skin objects
		// below, but the mesh list there is written out with three entries by hand.
		shopManager.itemSkin = new[]
		{
			new ClasseItemShop { titoloITA = "Classica", titoloENG = "Classic", descrizioneITA = "La palla di sempre", descrizioneENG = "The usual ball", icona = Immagine("skin0"), prezzo = 0 },
			new ClasseItemShop { titoloITA = "Corona", titoloENG = "Crown", descrizioneITA = "Gioca con la corona", descrizioneENG = "Play wearing the crown", icona = Immagine("skin1"), prezzo = 100 },
			new ClasseItemShop { titoloITA = "Notte", titoloENG = "Night", descrizioneITA = "Una palla scura", descrizioneENG = "A dark ball", immaginePath = "notte", icona = Immagine("skin2"), prezzo = 200 },
		};
		shopManager.itemAiuti = new[]
		{
			new ClasseItemShop { titoloITA = "Invincibile", titoloENG = "Invincible", descrizioneITA = "Gli anelli spariscono", descrizioneENG = "The rings vanish", icona = Immagine("aiuto0"), prezzo = 150 },
			new ClasseItemShop { titoloITA = "Piccolo", titoloENG = "Small", descrizioneITA = "Parti piccolo", descrizioneENG = "Start small", icona = Immagine("aiuto1"), prezzo = 80 },
		};
		shopManager.suonoComprato = Suono("comprato");
		shopManager.suonoPochiSoldi = Suono("pochiSoldi");

		// Set 3D del menu: anteprima della skin e decorazioni
		// Spento: Controller.EntraActivity lo accende con il menu principale, dopo aver caricato il salvataggio
		GameObject set3D = Oggetto("Set3DMainMenu", null, false);
		set3D.transform.position = new Vector3(1000, 0, 0);
		controller.set3DMainMenu = set3D;
		GameObject anteprima = Oggetto("AnteprimaSkin", set3D.transform);
		anteprima.transform.localPosition = new Vector3(0, 1, 0);
		SkinSetter skinSetter = anteprima.Con<SkinSetter>();
		skinSetter.skinsObj = new GameObject[shopManager.itemSkin.Length];
		for (int i = 0; i < skinSetter.skinsObj.Length; i++)
		{
			// Each skin object starts inactive.
			skinSetter.skinsObj[i] = Oggetto("Skin" + i, anteprima.transform, false);
		}
		anteprima.Con<MeshFilter>();
		SkinSetterMesh skinSetterMesh = anteprima.Con<SkinSetterMesh>();
		skinSetterMesh.skinsMeshes = new[] { new Mesh { name = "MeshSkin0" }, new Mesh { name = "MeshSkin1" }, new Mesh { name = "MeshSkin2" } };
		anteprima.Con<Rotazione>().rotazione = new Vector3(0, 45, 0);
		GameObject ombra = Oggetto("Ombra", set3D.transform);
		ombra.transform.localPosition = new Vector3(0.2f, -0.5f, 0);
		// The shadow is given the preview as its target.
		ombra.Con<OmbraOffset>().target = anteprima.transform;
		Muovi muovi = Oggetto("Nuvola", set3D.transform).Con<Muovi>();
		muovi.velocita = 0.25f;
		muovi.vettoreMovimento = new Vector3(2, 0, 0);
		Scala scala = Oggetto("Stella", set3D.transform).Con<Scala>();
		scala.velocita = 0.5f;
		scala.scalaFinale = Vector3.one * 1.5f;
		Pendolo pendolo = Oggetto("Insegna", set3D.transform).Con<Pendolo>();
		pendolo.velocita = 2;
		pendolo.angolo = 10;
		// Palla di prova da trascinare
		GameObject pallaProva = Oggetto("PallaProva", set3D.transform);
		pallaProva.transform.localPosition = new Vector3(0, -2, 0);
		// The collider lets touches reach the ball, and press, drag and release each call the
		// listener through persistent links.
		pallaProva.Con<BoxCollider>();
		ListenerTouchableProva listener = pallaProva.Con<ListenerTouchableProva>();
		listener.trans = pallaProva.transform;
		Touchable touchablePalla = pallaProva.Con<Touchable>();
		UnityEventTools.AddPersistentListener(touchablePalla.callbackPremuto, listener.Premuto);
		UnityEventTools.AddPersistentListener(touchablePalla.callbackTrascinato, listener.Trascinami);
		UnityEventTools.AddPersistentListener(touchablePalla.callbackRilasciato, listener.Toccato);

		// This step receives the managers configured above, so it must run after them.
		ScenaMenuActivities.Costruisci(controller, shopManager, iapManager, promptManager, adManager, internet);
		LorrariaChat(controller);
		ScenaLeaderboard.Costruisci(controller);
	}

	static void LorrariaChat(Controller controller)
	{
		GameObject oggetto = Oggetto("LorrariaChat");
		LorrariaChat chat = oggetto.Con<LorrariaChat>();
		chat.curvaEntrata = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		chat.curvaUscita = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		// The chat canvas starts inactive.
		GameObject canvas = Ui("CanvasLorrariaChat", oggetto.transform, 720, 1280, 0, 0, false);
		canvas.Con<Canvas>();
		canvas.Con<GraphicRaycaster>();
		chat.canvasLorrariaChat = canvas;
		GameObject pannello = Ui("Pannello", canvas.transform, 600, 200);
		pannello.Con<Image>();
		chat.pannello = pannello.GetComponent<RectTransform>();
		chat.scrittaTesto = Scritta("Testo", pannello.transform);
		chat.scrittaDomanda = Scritta("Domanda", pannello.transform);
		Bottone risposta1 = Pulsante("Risposta1", pannello.transform, "No", "No");
		Bottone risposta2 = Pulsante("Risposta2", pannello.transform, "Sì", "Yes");
		chat.objRisposta1 = risposta1.gameObject;
		chat.objRisposta2 = risposta2.gameObject;
		// GetComponentInChildren finds the label that Pulsante created under each reply button.
		chat.scrittaRisposta1 = risposta1.GetComponentInChildren<Text>();
		chat.scrittaRisposta2 = risposta2.GetComponentInChildren<Text>();
		// Le risposte le scrive Prompt
		Object.Destroy(chat.scrittaRisposta1.GetComponent<Traduzione>());
		Object.Destroy(chat.scrittaRisposta2.GetComponent<Traduzione>());
		UnityEventTools.AddPersistentListener(chat.callbackValutaNo, chat.Esci);
		// The yes event first calls SetValutato with true and then closes the chat; persistent
		// listeners run in the order they were added.
		UnityEventTools.AddBoolPersistentListener(chat.callbackValutaSi, controller.SetValutato, true);
		UnityEventTools.AddPersistentListener(chat.callbackValutaSi, chat.Esci);
	}
}
