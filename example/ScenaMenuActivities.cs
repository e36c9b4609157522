/*
 * Builds the menu's activities canvas in code: every screen, its buttons, texts and input fields,
 * and the references that Controller, PromptManager and AdManager keep to them. Costruisci is the
 * only entry point. It first sets the shared container that Activity parents each screen to, then
 * builds the screens so that each one exists before a later button or message points at it. Taps
 * are wired with UnityEventTools as persistent listeners, which are stored with the built objects.
 * The shop screens are handed to ScenaMenuShop, and a second canvas holds the sharing set and the
 * overlay.
 */
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;
using static Costruttore;

/// <summary>
/// Il canvas delle activities di MenuHome: ogni activity che Controller nomina, con i suoi widget e collegamenti.
/// </summary>
public static class ScenaMenuActivities
{
	/// <summary>
	/// Parent of every screen that Activity builds, shared by all the helpers below. It is null
	/// until Costruisci assigns the canvas, which is the same parent Costruisci passes for the root
	/// canvas itself, so a screen built before that assignment would not land inside the canvas.
	/// </summary>
	static Transform container;

	/// <summary>Un'activity spenta, con transizioni e, se richiesto, il tasto indietro</summary>
	static GameObject Activity(string nome, string ita, string eng, bool conBack = true)
	{
		// Each screen has the canvas's 720 by 1280 size and goes through this call with false as
		// its last argument; FirstScreen is the only one the code then switches on with
		// SetActive(true).
		GameObject activity = Ui(nome, container, 720, 1280, 0, 0, false);
		activity.Con<TransizioniUI>();
		if (conBack)
		{
			// Screens built with conBack false get no BackButton; Pausa later looks up this
			// component with GetComponent, so it must keep the default.
			activity.Con<BackButton>();
		}
		Scritta("Titolo", activity.transform, eng, ita, eng);
		return activity;
	}

	static void Chiudi(Bottone bottone, Controller controller, GameObject activity)
	{
		// Closing is just Esci on the button's own tap event, so a Chiudi call added after other
		// listeners runs after them.
		Esci(bottone.callbackTap, controller, activity);
	}

	public static void Costruisci(Controller controller, ShopManager shopManager, IAPManager iapManager, PromptManager promptManager, AdManager adManager, InternetManager internet)
	{
		GameObject canvas = Ui("Activities", null, 720, 1280);
		canvas.Con<Canvas>();
		canvas.Con<GraphicRaycaster>();
		container = canvas.transform;
		// ScenaMenuShop.Costruisci reads this back as the parent of its screens, so it has to be
		// set before that call.
		controller.containerActivities = canvas;

		// Schermata iniziale, accesa all'avvio
		GameObject firstScreen = Activity("FirstScreen", "Anelli Rotanti", "Spinning Rings", false);
		firstScreen.SetActive(true);
		// The LeanTweenInitializer object is a child of the first screen and is handed to its
		// Activity_FirstScreen component.
		firstScreen.Con<Activity_FirstScreen>().leanTweenInitializer = Oggetto("LeanTweenInitializer", firstScreen.transform);
		controller.activity_FirstScreen = firstScreen;
		controller.activity_LoadingGame = Activity("LoadingGame", "Caricamento...", "Loading...", false);
		// The two loading screens have no back button, so while they are shown there is no back
		// action to leave them.
		controller.activity_AsyncLoading = Activity("AsyncLoading", "Attendi...", "Please wait...", false);

		// Menu principale
		GameObject mainMenu = Activity("MainMenu", "Menu", "Menu", false);
		controller.activity_MainMenu = mainMenu;
		// Escape opens Quit from the main menu, but only while the menu has focus
		// (soloSeActivityHaFocus), so the same key on other screens does not reach this handler.
		ChiamaFunzioneDaTasto escMenu = mainMenu.Con<ChiamaFunzioneDaTasto>();
		escMenu.tasto = KeyCode.Escape;
		escMenu.soloSeActivityHaFocus = true;
		// Quit is built here, ahead of its Yes and No buttons, because both escMenu and the Esci
		// button of the main menu enter it.
		GameObject quit = Activity("Quit", "Vuoi uscire?", "Do you want to quit?");
		controller.activity_Quit = quit;
		Entra(escMenu.callback, controller, quit);
		Bottone gioca = Pulsante("Gioca", mainMenu.transform, "Gioca", "Play");
		Esci(gioca.callbackTap, controller, mainMenu);
		Entra(gioca.callbackTap, controller, controller.activity_LoadingGame);
		// CreaScenaGioco is registered after Esci and Entra, so on a tap the menu leaves and the
		// loading screen enters before the game scene is built.
		UnityEventTools.AddPersistentListener(gioca.callbackTap, controller.CreaScenaGioco);
		Bottone skin = Pulsante("Skin", mainMenu.transform, "Skin", "Skins");
		// The fixed string "Skin" is passed to SetShop, and "Aiuti" below; the same two strings
		// are the compariSe values of the ShopHider components in ScenaMenuShop. This button also
		// enters the shop through a listener that ScenaMenuShop adds later, so SetShop runs first.
		UnityEventTools.AddStringPersistentListener(skin.callbackTap, controller.SetShop, "Skin");
		Bottone aiuti = Pulsante("Aiuti", mainMenu.transform, "Aiuti", "Helpers");
		UnityEventTools.AddStringPersistentListener(aiuti.callbackTap, controller.SetShop, "Aiuti");
		Bottone classifica = Pulsante("Classifica", mainMenu.transform, "Classifica", "Leaderboard");
		classifica.gameObject.Con<BottoneLeaderboard>();
		UnityEventTools.AddStringPersistentListener(classifica.callbackTap, controller.EntraLeaderboard, "fullScreen");
		// The leaderboard position text gets its Controller, its InternetManager and its Text
		// component set here, by hand.
		ScrittaPosizioneLeaderboard posizione = Oggetto("Posizione", mainMenu.transform).Con<ScrittaPosizioneLeaderboard>();
		posizione.controller = controller;
		posizione.internetManager = internet;
		posizione.scritta = posizione.gameObject.Con<Text>();
		// Opzioni, Feedback and Monete are only created here; their screens are built further down
		// or in ScenaMenuShop, and that is where these buttons get their Entra.
		Bottone opzioni = Pulsante("Opzioni", mainMenu.transform, "Opzioni", "Options");
		Bottone feedback = Pulsante("Feedback", mainMenu.transform, "Suggerimenti", "Feedback");
		Bottone monete = Pulsante("Monete", mainMenu.transform, "Monete", "Coins");
		Bottone esci = Pulsante("Esci", mainMenu.transform, "Esci", "Quit");
		// This button is switched off on the iPhone player only.
		esci.gameObject.Con<PlatformDependentObject>().disattivaSe = RuntimePlatform.IPhonePlayer;
		Entra(esci.callbackTap, controller, quit);
		// Both money texts carry this tag; in Unity, assigning a tag that is not defined in the
		// project throws.
		Scritta("Soldi", mainMenu.transform).tag = "ScrittaSoldi";
		// Both ad buttons share a tag and are listed together in adManager.pulsantiRewardedAd,
		// further down.
		Bottone adMenu = Pulsante("VideoPremio", mainMenu.transform, "Guarda un video", "Watch a video", adManager.MostraRewardedAd);
		adMenu.tag = "BottoneRewardedAd";
		controller.scrittaRewardedAdReward = Scritta("PremioVideo", adMenu.transform);
		CallbackOnEnable aperturaMenu = mainMenu.Con<CallbackOnEnable>();
		UnityEventTools.AddPersistentListener(aperturaMenu.callbackOnEnable, adManager.RewardedAdIsReady);
		// Each time the menu is enabled, the ad's readiness is checked and the money texts are
		// refreshed, in that order.
		UnityEventTools.AddPersistentListener(aperturaMenu.callbackOnEnable, controller.AggiornaScritteSoldi);

		// Uscita
		UnityEventTools.AddPersistentListener(Pulsante("Si", quit.transform, "Sì", "Yes").callbackTap, controller.Quit);
		// No only leaves Quit.
		Chiudi(Pulsante("No", quit.transform, "No", "No"), controller, quit);

		// Inserimento del nome
		GameObject inserisciNome = Activity("InserisciNome", "Come ti chiami?", "What's your name?", false);
		controller.activity_InserisciNome = inserisciNome;
		Activity_InserisciNome nome = inserisciNome.Con<Activity_InserisciNome>();
		nome.inputField = Campo("Nome", inserisciNome.transform);
		// The void listener drops the typed string, so ValidateName receives no argument.
		UnityEventTools.AddVoidPersistentListener(nome.inputField.onValueChanged, nome.ValidateName);
		Bottone ok = Pulsante("Ok", inserisciNome.transform, "OK", "OK", nome.SetName);
		// OK starts hidden, and the Activity_InserisciNome component keeps it through pulsanteOk.
		ok.gameObject.SetActive(false);
		nome.pulsanteOk = ok.gameObject;
		// Tastiera wires its confirm key into activity_MainMenu, so it must run after that field
		// is set above.
		Tastiera(controller, inserisciNome);

		// Opzioni
		GameObject opzioniActivity = Activity("Opzioni", "Opzioni", "Options");
		Entra(opzioni.callbackTap, controller, opzioniActivity);
		Activity_Opzioni scriptOpzioni = opzioniActivity.Con<Activity_Opzioni>();
		scriptOpzioni.toggleMusica = Ui("Musica", opzioniActivity.transform).Con<Toggle>();
		Scritta("Etichetta", scriptOpzioni.toggleMusica.transform, "Music", "Musica", "Music");
		// The dynamic bool listener passes the toggle's new value straight to SetMusica.
		UnityEventTools.AddPersistentListener(scriptOpzioni.toggleMusica.onValueChanged, controller.SetMusica);
		GameObject gruppo = Ui("RegistraLogin", opzioniActivity.transform);
		scriptOpzioni.gruppoRegistraLogin = gruppo;
		Bottone registrati = Pulsante("Registrati", gruppo.transform, "Registrati", "Sign up");
		// The sign-up and login buttons sit in one group object that Activity_Opzioni holds
		// through gruppoRegistraLogin.
		scriptOpzioni.registrati = registrati.gameObject;
		Bottone login = Pulsante("Login", gruppo.transform, "Accedi", "Log in");
		Bottone valuta = Pulsante("Valuta", opzioniActivity.transform, "Valutaci", "Rate us");
		scriptOpzioni.valuta = valuta.gameObject;
		// The Rate button gets the same behaviour as the one in the rating popup further down.
		Valutazione(valuta, controller);
		UnityEventTools.AddPersistentListener(Pulsante("Supporto", opzioniActivity.transform, "Scrivici", "Mail us").callbackTap, controller.MailSupport);
		Chiudi(Pulsante("Chiudi", opzioniActivity.transform, "Chiudi", "Close"), controller, opzioniActivity);

		// Registrazione e login
		GameObject registratiActivity = Activity("Registrati", "Registrati", "Sign up");
		controller.activity_Registrati = registratiActivity;
		// The sign-up screen is also entered from the VuoiRegistrarti popup and from the failure
		// message, so it is stored before both of them.
		Entra(registrati.callbackTap, controller, registratiActivity);
		Activity_Registrati scriptRegistrati = registratiActivity.Con<Activity_Registrati>();
		(scriptRegistrati.inputFieldMail, scriptRegistrati.inputFieldPassword, scriptRegistrati.pulsanteOk) = Modulo(controller, registratiActivity, scriptRegistrati.ValidateField, scriptRegistrati.SignUp);

		GameObject loginActivity = Activity("Login", "Accedi", "Log in");
		controller.activity_Login = loginActivity;
		Entra(login.callbackTap, controller, loginActivity);
		Activity_Login scriptLogin = loginActivity.Con<Activity_Login>();
		(scriptLogin.inputFieldMail, scriptLogin.inputFieldPassword, scriptLogin.pulsanteOk) = Modulo(controller, loginActivity, scriptLogin.ValidateField, scriptLogin.Login);

		// Suggerimenti
		GameObject feedbackActivity = Activity("Feedback", "Suggerimenti", "Feedback");
		controller.activity_Feedback = feedbackActivity;
		Entra(feedback.callbackTap, controller, feedbackActivity);
		Activity_Feedback scriptFeedback = feedbackActivity.Con<Activity_Feedback>();
		// The thank-you text is one fixed string holding both languages.
		scriptFeedback.testoRingraziamento = "Grazie! / Thank you!";
		scriptFeedback.inputFieldFeedback = Campo("Testo", feedbackActivity.transform);
		UnityEventTools.AddVoidPersistentListener(scriptFeedback.inputFieldFeedback.onValueChanged, scriptFeedback.ValidateField);
		Bottone okFeedback = Pulsante("Ok", feedbackActivity.transform, "Invia", "Send", scriptFeedback.SubmitSuggestion);
		okFeedback.gameObject.SetActive(false);
		// As with the name screen, Send stays hidden until Activity_Feedback shows it through
		// pulsanteOk.
		scriptFeedback.pulsanteOk = okFeedback.gameObject;

		// Popup all'avvio
		controller.activity_WelcomeBackReward = Popup(controller, "WelcomeBackReward", "Bentornato! +" + controller.welcomeBackReward, "Welcome back! +" + controller.welcomeBackReward);
		controller.activity_PendantMoney = Popup(controller, "PendantMoney", "Monete in arrivo", "Coins for you");
		// The pending coins text is a TextMeshPro child of the popup, and the controller keeps it
		// to fill in.
		controller.scrittaPendantMoney = ScrittaTMP("Monete", controller.activity_PendantMoney.transform);
		GameObject vuoiValutare = Popup(controller, "VuoiValutare", "Ti piace il gioco? Valutaci!", "Enjoying the game? Rate us!");
		controller.activity_VuoiValutare = vuoiValutare;
		Bottone valutaOra = Pulsante("Valuta", vuoiValutare.transform, "Valuta", "Rate");
		Valutazione(valutaOra, controller);
		// The rating listeners come before Chiudi, so the store page opens and SetValutato(true)
		// runs before the popup closes.
		Chiudi(valutaOra, controller, vuoiValutare);
		GameObject vuoiRegistrarti = Popup(controller, "VuoiRegistrarti", "Registrati per salvare i progressi", "Sign up to save your progress");
		controller.activity_VuoiRegistrarti = vuoiRegistrarti;
		Bottone registratiOra = Pulsante("Registrati", vuoiRegistrarti.transform, "Registrati", "Sign up");
		Chiudi(registratiOra, controller, vuoiRegistrarti);
		// The popup closes first and the sign-up screen enters afterwards, in the order the
		// listeners were added.
		Entra(registratiOra.callbackTap, controller, registratiActivity);

		// Prompt
		GameObject prompt = Activity("Prompt", "Messaggio", "Message");
		// Messaggio reads controller.activity_Prompt for its Esci, so this assignment must precede
		// the messaggi array.
		controller.activity_Prompt = prompt;
		promptManager.scrittaPrompt = ScrittaTMP("Testo", prompt.transform);
		promptManager.bottonePrompt = Pulsante("Ok", prompt.transform, "OK", "OK");
		// Each message gets its own event that closes the prompt. The two failures also reopen the
		// login or sign-up form, which the form's OK button closed before sending.
		promptManager.messaggi = new[]
		{
			Messaggio(controller, "ConnessioneAssente", "Connessione assente, riprova più tardi", "No connection, try again later"),
			Messaggio(controller, "LoginSuccess", "Bentornato! Salvataggio caricato", "Welcome back! Save loaded"),
			Messaggio(controller, "LoginFailure", "Mail o password errate", "Wrong mail or password", loginActivity),
			Messaggio(controller, "RegistratiSuccess", "Registrazione completata", "Signed up"),
			Messaggio(controller, "RegistratiFailure", "Mail già usata", "Mail already in use", registratiActivity),
		};

		// Fine livello e pausa
		GameObject fineLivello = Activity("MenuFineLivello", "Livello superato!", "Level complete!", false);
		controller.activity_MenuFineLivello = fineLivello;
		// The level number is shown in two places, the end-of-level screen and the main menu, and
		// both texts go to controller.scritteLivello.
		controller.scritteLivello = new[] { ScrittaTMP("Livello", fineLivello.transform), ScrittaTMP("LivelloMenu", mainMenu.transform) };
		Scritta("Soldi", fineLivello.transform).tag = "ScrittaSoldi";
		Bottone prossimo = Pulsante("Prossimo", fineLivello.transform, "Prossimo livello", "Next level", controller.EsciLeaderboard, controller.EliminaScenaGioco);
		// Next level and Home share their first listeners and differ only in the screen they
		// enter; only Next level builds a new game scene.
		Esci(prossimo.callbackTap, controller, fineLivello);
		Entra(prossimo.callbackTap, controller, controller.activity_LoadingGame);
		UnityEventTools.AddPersistentListener(prossimo.callbackTap, controller.CreaScenaGioco);
		Bottone casa = Pulsante("Home", fineLivello.transform, "Menu", "Home", controller.EsciLeaderboard, controller.EliminaScenaGioco);
		Esci(casa.callbackTap, controller, fineLivello);
		Entra(casa.callbackTap, controller, mainMenu);
		Bottone adFine = Pulsante("VideoPremio", fineLivello.transform, "Guarda un video", "Watch a video", adManager.MostraRewardedAd);
		adFine.tag = "BottoneRewardedAd";
		CallbackOnEnable aperturaFineLivello = fineLivello.Con<CallbackOnEnable>();
		UnityEventTools.AddPersistentListener(aperturaFineLivello.callbackOnEnable, adManager.RewardedAdIsReady);
		UnityEventTools.AddPersistentListener(aperturaFineLivello.callbackOnEnable, controller.AggiornaScritteSoldi);
		// The same two buttons are registered in the same order as their creation: menu first,
		// then end of level.
		adManager.pulsantiRewardedAd = new[] { adMenu.gameObject, adFine.gameObject };

		GameObject pausa = Activity("Pausa", "Pausa", "Paused");
		controller.activity_Pausa = pausa;
		Activity_Pausa scriptPausa = pausa.Con<Activity_Pausa>();
		// Back and Resume both call scriptPausa.Pausa, so the two paths out of pause behave the
		// same.
		UnityEventTools.AddPersistentListener(pausa.GetComponent<BackButton>().callbackOpzionale, scriptPausa.Pausa);
		Pulsante("Riprendi", pausa.transform, "Riprendi", "Resume", scriptPausa.Pausa);

		// The shop gets the Monete, Skin and Aiuti buttons made above and uses containerActivities
		// as its parent, so this call has to stay after both.
		ScenaMenuShop.Costruisci(controller, shopManager, iapManager, monete, skin, aiuti);

		// Set di condivisione, fuori dal canvas delle activities che EntraSharingSet spegne
		GameObject canvasSharing = Ui("CanvasSharing", null, 720, 1280);
		canvasSharing.Con<Canvas>();
		canvasSharing.Con<GraphicRaycaster>();
		GameObject sharing = Ui("SharingSet", canvasSharing.transform, 720, 1280, 0, 0, false);
		controller.activity_SharingSet = sharing;
		controller.scrittaLivelloSharing = Scritta("Livello", sharing.transform);
		controller.scrittaNomeGiocatoreSharing = Scritta("Nome", sharing.transform);
		Pulsante("Chiudi", sharing.transform, "Chiudi", "Close", controller.EsciSharingSet);
		// The overlay also belongs to the sharing canvas, and the controller keeps it as
		// overlayActivity.
		controller.overlayActivity = Ui("Overlay", canvasSharing.transform, 720, 1280, 0, 0, false);
	}

	/// <summary>Mail, password e OK (nascosto finché i campi non sono validi) di registrazione e login</summary>
	static (TMP_InputField, TMP_InputField, GameObject) Modulo(Controller controller, GameObject activity, UnityEngine.Events.UnityAction valida, UnityEngine.Events.UnityAction invia)
	{
		TMP_InputField mail = Campo("Mail", activity.transform);
		TMP_InputField password = Campo("Password", activity.transform);
		// Both fields run the same void validator, so a change in either one re-checks the form.
		UnityEventTools.AddVoidPersistentListener(mail.onValueChanged, valida);
		UnityEventTools.AddVoidPersistentListener(password.onValueChanged, valida);
		Bottone ok = Pulsante("Ok", activity.transform, "OK", "OK");
		// OK leaves the form before the send call; on failure, the prompt's message enters it
		// again.
		Esci(ok.callbackTap, controller, activity);
		UnityEventTools.AddPersistentListener(ok.callbackTap, invia);
		ok.gameObject.SetActive(false);
		// Returned as a tuple so that the register and login scripts can deconstruct it into their
		// three fields.
		return (mail, password, ok.gameObject);
	}

	static GameObject Popup(Controller controller, string nome, string ita, string eng)
	{
		// A popup is a regular activity with the default back button, plus an OK that only closes
		// it.
		GameObject popup = Activity(nome, ita, eng);
		Chiudi(Pulsante("Ok", popup.transform, "OK", "OK"), controller, popup);
		return popup;
	}

	static void Valutazione(Bottone bottone, Controller controller)
	{
		OpenUrl url = bottone.gameObject.Con<OpenUrl>();
		url.urlAndroid = "market://details?id=example.anelli";
		url.urlIOS = "itms-apps://itunes.apple.com/app/id0";
		UnityEventTools.AddPersistentListener(bottone.callbackTap, url.ApriUrl);
		// The bool true is bound at build time, so every tap marks the game as rated, whatever
		// ApriUrl does.
		UnityEventTools.AddBoolPersistentListener(bottone.callbackTap, controller.SetValutato, true);
	}

	static ClasseStringaMessaggio Messaggio(Controller controller, string id, string ita, string eng, GameObject riapri = null)
	{
		// Each message owns a new UnityEvent, so the listeners added here belong to this message
		// only.
		ClasseStringaMessaggio messaggio = new ClasseStringaMessaggio { idPrompt = id, messaggioITA = ita, messaggioENG = eng, callback = new UnityEngine.Events.UnityEvent() };
		Esci(messaggio.callback, controller, controller.activity_Prompt);
		// The Unity object test is false for null, so messages without riapri only close the
		// prompt.
		if (riapri)
		{
			Entra(messaggio.callback, controller, riapri);
		}
		return messaggio;
	}

	/// <summary>La tastiera a schermo del nome</summary>
	static void Tastiera(Controller controller, GameObject inserisciNome)
	{
		GameObject oggetto = Ui("Tastiera", inserisciNome.transform, 720, 400);
		// The keyboard's background Image, its output text and two sounds at 0.05 go to
		// TastieraInserisciNome; the keys follow.
		TastieraInserisciNome tastiera = oggetto.Con<TastieraInserisciNome>();
		tastiera.sfondoTastiera = oggetto.Con<Image>();
		tastiera.testoOutput = Scritta("Output", oggetto.transform);
		tastiera.suonoTasto = Suono("tasto", 0.05f);
		tastiera.suonoWrong = Suono("sbagliato", 0.05f);
		tastiera.callbackConferma = new TastieraInserisciNome.StringEvent();
		// One key per character, in this order. The three arrays are sized from the string, so
		// with 26 letters each one holds 26 entries at matching indices.
		string lettere = "QWERTYUIOPASDFGHJKLZXCVBNM";
		tastiera.lettere = new Text[lettere.Length];
		tastiera.tastiLettere = new Image[lettere.Length];
		tastiera.glifi = new Text[lettere.Length];
		for (int i = 0; i < lettere.Length; i++)
		{
			Bottone tasto = Pulsante("Tasto" + lettere[i], oggetto.transform, lettere[i].ToString(), lettere[i].ToString());
			Object.Destroy(tasto.GetComponentInChildren<Traduzione>());
			UnityEventTools.AddStringPersistentListener(tasto.callbackTap, tastiera.InserisciLettera, lettere[i].ToString());
			tastiera.lettere[i] = tasto.GetComponentInChildren<Text>();
			// glifi and lettere hold the same Text objects, index by index.
			tastiera.glifi[i] = tastiera.lettere[i];
			tastiera.tastiLettere[i] = tasto.GetComponent<Image>();
		}
		// Space and the "-" key go through InserisciLettera with fixed strings, like the letters;
		// the other keys call their own methods.
		UnityEventTools.AddStringPersistentListener(Pulsante("TastoSpazio", oggetto.transform, "Spazio", "Space").callbackTap, tastiera.InserisciLettera, " ");
		UnityEventTools.AddStringPersistentListener(Pulsante("TastoCancella", oggetto.transform, "-", "-").callbackTap, tastiera.InserisciLettera, "-");
		Pulsante("TastoMaiusc", oggetto.transform, "Maiusc", "Shift", tastiera.Maiusc);
		Pulsante("TastoBlocMaiusc", oggetto.transform, "Bloc Maiusc", "Caps lock", tastiera.BlocMaiusc);
		Pulsante("TastoCancellaTutto", oggetto.transform, "Cancella", "Clear", tastiera.CancellaTutto);
		Bottone conferma = Pulsante("TastoConferma", oggetto.transform, "Conferma", "Confirm", tastiera.Conferma);
		// Confirm starts hidden and is kept as tastiera.bottoneConferma.
		conferma.gameObject.SetActive(false);
		tastiera.bottoneConferma = conferma.gameObject;
		// On confirm, the entered name goes to SetNomeGiocatore, then the name screen leaves and
		// the main menu enters, following the order of these three registrations.
		UnityEventTools.AddPersistentListener(tastiera.callbackConferma, controller.SetNomeGiocatore);
		Esci(tastiera.callbackConferma, controller, inserisciNome);
		Entra(tastiera.callbackConferma, controller, controller.activity_MainMenu);
	}
}
