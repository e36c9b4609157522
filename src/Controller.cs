/*
 * Keeps the player's saved state, drives the menu screens and loads the gameplay scene. At Start,
 * Inizializza sizes the skin and help arrays from the shop, reads the stored record, queries the
 * internet manager, and loads the game scene additively without activating it. It then opens the
 * first menu screens and saves. Saving flattens the fields into tagged text, Base64-encodes it and
 * appends a SHA-1 digest after '*', storing the result in PlayerPrefs; loading reverses this and
 * deletes all prefs when the digest does not match. Screens are children of containerActivities,
 * opened with EntraActivity and closed through EsciActivity, which blocks input until the exit
 * transition ends.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System;
using System.Text;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;
using TMPro;
using UnityEngine.UI;
using System.Security.Cryptography;

public class Controller : Singleton<Controller> {

	/// <summary>
	/// The protected constructor leaves creation to the Singleton base; other scripts reach this
	/// object through Controller.Instance.
	/// </summary>
	protected Controller () {}

	/// <summary>
	/// Applied in Awake to Debug.unityLogger.logEnabled, so false silences every Debug.Log call in
	/// the program.
	/// </summary>
	public bool debugLog = true;
	public bool developing;
	[Header("Variabili globali")]
	public int welcomeBackReward;
	public int rewardedAdReward;
	public int prezzoBaule;
	public int accensioniPrimaDiValutare;
	public int accensioniPrimaDiRegistrare;
	public string nomeGioco;
	public string nomeScenaGioco;
	public string mailSupport;
	public string appleID;
	[Tooltip("1=pushBattle, 14=RunTwist")]
	public int numeroGioco;

	/// <summary>
	/// Every field from here through accensioni is written by Salva and read back by Carica; lingua
	/// is not saved and is reset from the system language in Awake.
	/// </summary>
	[Header("Da salvare")]
	public string idGiocatore;
	public string nomeGiocatore;
	public string mailGiocatore;
	public string passwordGiocatore;
	public bool registrato;
	public bool haChiestoDiRegistrarsi;
	public bool valutato;
	public bool haChiestoDiValutare;
	public bool musica = true;

	public int livello;
	public int soldi;
	/// <summary>
	/// Ownership flags indexed like shopManager.itemSkin; index 0 is set true at startup, and
	/// owning any other index turns ads off for the session.
	/// </summary>
	public bool[] skin;
	public bool[] aiuti;
	public bool[] aiutiEquipaggiati;
	public int skinEquipaggiata;
	public int partite;
	public int accensioni;
	public SystemLanguage lingua;
	[TextArea]
	public string saveFile;
	[TextArea]
	public string saveFileEncoded;

	[Header("Activities")]
	public GameObject containerActivities;
	public GameObject activity_FirstScreen;
	public GameObject activity_LoadingGame;
	public GameObject activity_IAP;
	public GameObject activity_InserisciNome;
	public GameObject activity_AsyncLoading;
	public GameObject activity_Login;
	public GameObject activity_Registrati;
	public GameObject activity_MainMenu;
	public GameObject activity_Feedback;
	public GameObject activity_SharingSet;
	public GameObject activity_Pausa;
	public GameObject activity_WelcomeBackReward;
	public GameObject activity_Shop;
	public GameObject activity_DettaglioShop;
	public GameObject activity_PendantMoney;
	public GameObject activity_VuoiValutare;
	public GameObject activity_VuoiRegistrarti;
	public GameObject activity_MenuFineLivello;
	public GameObject activity_Quit;
	public GameObject activity_Prompt;
	public GameObject overlayActivity;

	public GameObject leaderboardPrefab;
	public GameObject set3DMainMenu;
	public GameObject cameraController;
	public TMP_Text scrittaPendantMoney;
	public Text scrittaRewardedAdReward;
	public GameObject[] pulsantiRewardedAd;
	public TMP_Text[] scritteLivello;
	public Text scrittaLivelloSharing;
	public Text scrittaNomeGiocatoreSharing;

	[Space(2)]
	public bool canRedeemMoney;
	public int pendantMoney;
	public string tipoShop;

	private LorrariaChat lorrariaChat;
	private Coroutine coroutineEsciActivity;
	private Coroutine coroutineEsciLeaderboard;
	private AsyncOperation caricamentoScenaGioco;
	private GameObject istanzaLeaderboard;
	/// <summary>
	/// Rebuilt by PrendiScritteSoldi from the objects tagged ScrittaSoldi every time the money
	/// labels are refreshed.
	/// </summary>
	private Text[] scritteSoldi;

	[Header("Singleton")]
	public InternetManager internetManager;
	public PromptManager promptManager;
	public ShopManager shopManager;
	public AdManager adManager;
	public bool noAds;

	/// <summary>
	/// False while a screen's exit transition runs; EsciActivityCoroutine sets it back to true.
	/// </summary>
	public bool canInput;
	[HideInInspector]
	public GameObject lastActivity;

	private void Awake()
	{
		Debug.unityLogger.logEnabled = debugLog;

		canInput = true;
		lingua = Application.systemLanguage;
	}

	// Partenza vera e propria del gioco
	void Start () {
		StartCoroutine(Inizializza());
	}

	private IEnumerator Inizializza () {

		Application.targetFrameRate = 60;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		internetManager.SetController(this);

		// Arrays are sized from the shop catalogue before Carica runs, because the bool[] loader
		// fits saved values into the existing length.
		skin = new bool[shopManager.itemSkin.Length];
		// The first skin is owned by default; a saved record loaded next overwrites this flag with
		// its stored value.
		skin[0] = true;
		aiuti = new bool[shopManager.itemAiuti.Length];
		aiutiEquipaggiati = new bool[aiuti.Length];

		// Carica il salvataggio
		if (PlayerPrefs.HasKey("saveFile"))
		{
			Carica();
		}

		shopManager.Inizializza();
		internetManager.CheckConnection();
		// Server lookups run only when the player already has both an id and a name.
		if (!string.IsNullOrEmpty(idGiocatore) && !string.IsNullOrEmpty(nomeGiocatore))
		{
			internetManager.CanRedeemMoney();
			internetManager.GetPendantMoney();
			internetManager.GetPosition();
		}

		// WaitForSecondsRealtime ignores Time.timeScale, so these delays elapse even when the time
		// scale is zero.
		yield return new WaitForSecondsRealtime(0.1f);
		EntraActivity(activity_LoadingGame);
		yield return new WaitForSecondsRealtime(0.2f);
		CaricaScenaGioco();
		// Attesa finchè la scena non viene caricata
		while (caricamentoScenaGioco.progress < 0.9f) {
			// Unity holds progress at 0.9 while allowSceneActivation is false, so waiting for 1.0
			// would never finish; activation happens later in CreaScenaGioco.
			yield return 0; 
		}
		Debug.Log("Load time " + Time.timeSinceLevelLoad);
		// A fast startup keeps the loading screen up another 0.7 s, e.g. 0.4 s since scene load
		// becomes about 1.1 s.
		if (Time.timeSinceLevelLoad < 1f)
		{
			yield return new WaitForSecondsRealtime(0.7f);
		}

		SetScrittaFineLivello();
		// FindGameObjectsWithTag returns only active objects, so labels and buttons that are
		// inactive now are missed until these lists are gathered again.
		PrendiScritteSoldi();
		PrendiPulsantiRewardedAd();
		EsciActivity(activity_LoadingGame);
		EsciActivity(activity_FirstScreen);

		// Outside the MenuHome scene, no menu screen is opened and the menu camera is switched
		// off.
		if (SceneManager.GetActiveScene().name == "MenuHome")
		{
			if (string.IsNullOrEmpty(nomeGiocatore))
			{
				EntraActivity(activity_InserisciNome);
			}
			else
			{

				// Counts launches that reach the main menu with a named player; the rating,
				// registration and ad thresholds compare against it.
				accensioni++;
				EntraActivity(activity_MainMenu);

				// Each popup is opened after the main menu, so it is placed above it;
				// AggiungiSoldi also saves immediately.
				if (pendantMoney != 0)
				{
					scrittaPendantMoney.text = "" + pendantMoney;
					EntraActivity(activity_PendantMoney);
					AggiungiSoldi(pendantMoney);
					pendantMoney = 0;
				}

				if (canRedeemMoney)
				{
					EntraActivity(activity_WelcomeBackReward);

					AggiungiSoldi(welcomeBackReward);
					canRedeemMoney = false;
				}

				// Each request is shown at most once, because the asked flag is set here and
				// stored by the Salva below; e.g. with accensioniPrimaDiRegistrare = 3, an
				// unregistered player with an id sees it on the third counted launch.
				if (accensioni >= accensioniPrimaDiRegistrare && !string.IsNullOrEmpty(idGiocatore)
				    && !registrato && !haChiestoDiRegistrarsi)
				{
					EntraActivity(activity_VuoiRegistrarti);
					haChiestoDiRegistrarsi = true;
				}

				if (accensioni >= accensioniPrimaDiValutare && !valutato && !haChiestoDiValutare)
				{
					EntraActivity(activity_VuoiValutare);
					haChiestoDiValutare = true;
				}
			}
		}
		else
		{
			cameraController.SetActive(false);
		}

		// Starting at 1 skips the default skin; owning any other skin sets noAds, which is not
		// saved and is recomputed here on each startup.
		for (int i = 1; i < skin.Length; i++)
		{
			if (skin[i])
			{
				noAds = true;
				break;
			}
		}

		// One save at the end stores the incremented accensioni and any asked flags set above.
		Salva();
		AggiornaScritteSoldi();
		scrittaRewardedAdReward.text = "" + rewardedAdReward;

	}

	private void PrendiScritteSoldi()
	{
		GameObject[] temp = GameObject.FindGameObjectsWithTag("ScrittaSoldi");
		scritteSoldi = new Text[temp.Length];
		for (int i = 0; i < temp.Length; i++)
		{
			scritteSoldi[i] = temp[i].GetComponent<Text>();
		}
	}

	private void PrendiPulsantiRewardedAd()
	{
		pulsantiRewardedAd = GameObject.FindGameObjectsWithTag("BottoneRewardedAd");
	}

	public void AggiungiSoldi (int val) {
		// Adds, refreshes the labels and saves at once.
		soldi += val;
		AggiornaScritteSoldi();
		Salva();
	}

	/// <summary>
	/// Unlike AggiungiSoldi, this does not call Salva, so the deduction is stored only at the next
	/// save.
	/// </summary>
	public void TogliSoldi (int val) {
		soldi -= val;
		AggiornaScritteSoldi();
	}

	#region METODI_ACTIVITIES

	public void SetNomeGiocatore(string str)
	{
		nomeGiocatore = str;
		Salva();
	}

	/// <summary>
	/// Maps a preset name to size and offset, e.g. "menuPerso" gives 500 by 560 at (0, 200); an
	/// unknown name only logs.
	/// </summary>
	public void EntraLeaderboard(string dimensione)
	{
		switch (dimensione)
		{
			case "fullScreen":	
				EntraLeaderboard(500, 800, 0, -40);
				break;
			case "menuPerso":
				EntraLeaderboard(500, 560, 0, 200);
				break;
			default:
				Debug.Log("Dimensione Leaderboard non supportata");
				break;
		}
	}

	/// <summary>
	/// Keeps one leaderboard at a time: an existing one starts its exit first. The size and
	/// position are passed to internetManager before the prefab is instantiated.
	/// </summary>
	public void EntraLeaderboard(float x = 0, float y = 0, float posX = 0, float posY = 0)
	{
		// Se c'è già una leaderboard instanziata, l'esce
		if (istanzaLeaderboard)
		{
			EsciLeaderboard();
		}
		internetManager.AssegnaPosizioneLeaderboard(x, y, posX, posY);
		istanzaLeaderboard = Instantiate(leaderboardPrefab, Vector3.zero, Quaternion.identity);
		istanzaLeaderboard.SetActive(true);
	}

	/// <summary>
	/// Starts the TransizioniUI exit when the component is present, then hands the instance to a
	/// coroutine that destroys it.
	/// </summary>
	public void EsciLeaderboard()
	{
		if (!istanzaLeaderboard) return;

		if (coroutineEsciLeaderboard != null)
			StopCoroutine(coroutineEsciLeaderboard);
		if (istanzaLeaderboard.GetComponent<TransizioniUI>())
			istanzaLeaderboard.GetComponent<TransizioniUI>().Scompari(true);

		coroutineEsciLeaderboard = StartCoroutine(EsciLeaderboardCoroutine(istanzaLeaderboard));
	}

	/// <summary>
	/// With an exit animation, this waits until the transition deactivates the object; otherwise
	/// the object is destroyed at once.
	/// </summary>
	private IEnumerator EsciLeaderboardCoroutine(GameObject leaderboard)
	{
		if (leaderboard.GetComponent<TransizioniUI>() && 
			leaderboard.GetComponent<TransizioniUI>().animazioneInUscita)
		{
			while (leaderboard.activeSelf)
			{
				yield return 0;
			}
		}
		Destroy(leaderboard);
	}

	// Entra in un activity
	public void EntraActivity(GameObject activity)
	{
		internetManager.CheckConnection();
		// Opening the main menu also shows its 3D set; EsciActivity hides it again.
		if (activity == activity_MainMenu)
		{
			set3DMainMenu.SetActive(true);
		}

		// Lo porta davanti a tutti 
		activity.transform.SetAsLastSibling();
		// Salva l'activity che ha fatto partire la coroutine
		lastActivity = activity;
		activity.SetActive(true);
	}

	/// <summary>
	/// Returns the last active child in sibling order, which is the frontmost because EntraActivity
	/// moves each opened screen to last sibling; with none active it falls back to
	/// activity_FirstScreen.
	/// </summary>
	private GameObject GetLastActivity()
	{
		GameObject res = activity_FirstScreen;
		for (int i = 0; i < containerActivities.transform.childCount; i++)
		{
			if (containerActivities.transform.GetChild(i).gameObject.activeSelf)
			{
				res = containerActivities.transform.GetChild(i).gameObject;
			}
		}
		return res;
	}

	// Esce da un activity solo dopo che la sua relativa animazione in uscita è finita
	public void EsciActivity(GameObject activity)
	{
		// A screen that is already inactive is left alone, so a repeated call does nothing.
		if (!activity.activeSelf) return;

		// Only one exit coroutine is tracked; stopping the previous one leaves this new one to
		// restore the raycaster and canInput.
		if (coroutineEsciActivity != null)
			StopCoroutine(coroutineEsciActivity);
		if (activity == activity_MainMenu)
		{
			set3DMainMenu.SetActive(false);
		}

		// Raycasts on the whole screen container are off during the transition, so no button
		// responds mid-exit.
		containerActivities.GetComponent<GraphicRaycaster>().enabled = false;
		canInput = false;
		if (activity.GetComponent<TransizioniUI>())
			activity.GetComponent<TransizioniUI>().Scompari(true);

		coroutineEsciActivity = StartCoroutine(EsciActivityCoroutine(activity));

	}

	private IEnumerator EsciActivityCoroutine(GameObject activity)
	{
		// With an exit animation, the transition is expected to deactivate the screen and this
		// loop waits for it; without one, the screen is hidden directly.
		if (activity.GetComponent<TransizioniUI>() != null && 
			activity.GetComponent<TransizioniUI>().animazioneInUscita)
		{
			while (activity.activeSelf)
			{
				yield return 0;
			}
		}
		else
		{
			activity.SetActive(false);
		}

		containerActivities.GetComponent<GraphicRaycaster>().enabled = true;
		canInput = true;
		// Recomputed from what is still visible, so the back button now targets the new frontmost
		// screen.
		lastActivity = GetLastActivity();
	}

	/// <summary>
	/// Requires an existing istanzaLeaderboard; the leaderboard and the whole screen canvas are
	/// hidden while the sharing set is shown, and EsciSharingSet restores both.
	/// </summary>
	public void EntraSharingSet()
	{
		scrittaLivelloSharing.text = livello.ToString();
		scrittaNomeGiocatoreSharing.text = nomeGiocatore;
		istanzaLeaderboard.SetActive(false);
		containerActivities.GetComponent<Canvas>().enabled = false;
		activity_SharingSet.SetActive(true);
	}

	public void EsciSharingSet()
	{
		containerActivities.GetComponent<Canvas>().enabled = true;
		istanzaLeaderboard.SetActive(true);
		activity_SharingSet.SetActive(false);
	}

	/// <summary>
	/// A back press is ignored unless the given screen is the frontmost one.
	/// </summary>
	public void BackButtonActivity(GameObject activity)
	{
		if (lastActivity == activity)
		{
			EsciActivity(activity);
		}
	}

	#endregion

	public void SetValutato(bool val)
	{
		valutato = val;
		Salva();
	}

	[ContextMenu("CancellaSalvataggi")]
	public void CancellaSalvataggi()
	{
		// Removes every PlayerPrefs key, not only "saveFile".
		PlayerPrefs.DeleteAll();
		Debug.Log("Salvataggi Cancellati");
	}

	[ContextMenu("Salva")]
	public void Salva()
	{
		// saveFile is rebuilt from scratch on each save; loading looks fields up by tag, so their
		// order does not matter.
		saveFile = string.Empty;

		ScriviValore("idGiocatore", idGiocatore);
		ScriviValore("nomeGiocatore", nomeGiocatore);
		ScriviValore("mailGiocatore", mailGiocatore);
		ScriviValore("passwordGiocatore", passwordGiocatore);
		ScriviValore("registrato", registrato);
		ScriviValore("haChiestoDiRegistrarsi", haChiestoDiRegistrarsi);
		ScriviValore("valutato", valutato);
		ScriviValore("haChiestoDiValutare", haChiestoDiValutare);
		ScriviValore("musica", musica);
		ScriviValore("livello", livello);
		ScriviValore("soldi", soldi);
		ScriviValore("valutato", valutato);
		// Arrays become '_'-joined bits, e.g. {true, false, true} is written as 1_0_1.
		ScriviValore("skin", skin);
		ScriviValore("aiuti", aiuti);
		ScriviValore("aiutiEquipaggiati", aiutiEquipaggiati);
		ScriviValore("skinEquipaggiata", skinEquipaggiata);
		ScriviValore("accensioni", accensioni);
		ScriviValore("partite", partite);

		// The digest covers the Base64 text rather than the plain text, and Carica checks it
		// before decoding anything.
		saveFileEncoded = Encode64(saveFile);
		AggiungiHash();

		// Registered players also trigger a cloud save through internetManager.
		if (registrato)
		{
			internetManager.SalvaInCloud();
		}

		// Salva la stringa
		PlayerPrefs.SetString("saveFile", saveFileEncoded);
		// Scrive il salvataggio su disco
		PlayerPrefs.Save();
		Debug.Log("SALVATO!");
	}

	/// <summary>
	/// Keeps the part before the first '*'; Base64 output never contains '*', so the split cannot
	/// cut into the data.
	/// </summary>
	private string TogliHash(string stringa)
	{
		string[] temp = stringa.Split('*');
		return temp[0];
	}

	private void AggiungiHash()
	{
		saveFileEncoded += "*" + Sha1(saveFileEncoded);
	}

	/// <summary>
	/// Recomputes the digest of the Base64 part and compares it with the appended one; any
	/// difference counts as a tampered save.
	/// </summary>
	private bool IsSaveGameCraccato()
	{
		string[] temp = saveFileEncoded.Split('*');
		string stringaSenzaHash = temp[0];
		string hashAllegato = temp[1];
		return (Sha1(stringaSenzaHash) != hashAllegato);
	}

	private string BoolToString(bool val)
	{
		return val ? "1" : "0";
	}

	// overload
	private void ScriviValore(string tag, string valore)
	{
		// Produces one line per field, e.g. tag "livello" with value "7" gives
		// <livello>7</livello>.
		saveFile += "<" + tag + ">" + valore + "</" + tag + ">\n";
	}
	private void ScriviValore(string tag, bool valore)
	{
		ScriviValore(tag, BoolToString(valore));
	}
	private void ScriviValore(string tag, int valore)
	{
		ScriviValore(tag, valore.ToString());
	}
	private void ScriviValore(string tag, bool[] valore)
	{
		string stringa = string.Empty;
		for (int i = 0; i < valore.Length; i++)
		{
			if (i != 0)
			{
				stringa += "_";
			}
			stringa += BoolToString(valore[i]);
		}
		ScriviValore(tag, stringa);
	}

	/// <summary>
	/// Returns "0" when the tag is absent, so a field missing from a record loads as 0, false, the
	/// string "0" or an all-false array.
	/// </summary>
	private string CaricaValore(string tag)
	{
		if (saveFile.Contains(tag))
		{
			return CaricaValore(saveFile, tag);
		}
		else
		{
			return "0";
		}
	}

	private void CaricaValore(string tag, ref int variabileDaPopolare)
	{
		variabileDaPopolare = int.Parse(CaricaValore(tag));
	}
	private void CaricaValore(string tag, ref bool variabileDaPopolare)
	{
		variabileDaPopolare = (CaricaValore(tag) == "1");
	}
	private void CaricaValore(string tag, ref string variabileDaPopolare)
	{
		variabileDaPopolare = CaricaValore(tag);
	}
	/// <summary>
	/// Fits the saved list to the current array length: extra saved entries are dropped and missing
	/// ones are padded with "0". E.g. saved 1_0 into a length of 4 gives true, false, false, false.
	/// </summary>
	private void CaricaValore(string tag, ref bool[] variabileDaPopolare)
	{
		string stringaCaricata = CaricaValore(tag);
		string[] stringaArray = stringaCaricata.Split('_');
		if (variabileDaPopolare.Length < stringaArray.Length)
		{
			Array.Resize(ref stringaArray, variabileDaPopolare.Length);
		}
		else if (variabileDaPopolare.Length > stringaArray.Length)
		{
			Array.Resize(ref stringaArray, variabileDaPopolare.Length);
			for (int i = 0; i < stringaArray.Length; i++)
			{
				if (string.IsNullOrEmpty(stringaArray[i]))
				{
					stringaArray[i] = "0";
				}
			}
		}
		for (int i = 0; i < variabileDaPopolare.Length; i++)
		{
			variabileDaPopolare[i] = (stringaArray[i] == "1");
		}
	}

	/// <summary>
	/// Returns the text between the first &lt;tag&gt; and the next &lt;/tag&gt; after it.
	/// </summary>
	private string CaricaValore(string s, string tag)
	{
		string apertura = "<" + tag + ">";
		int posOfStart = s.IndexOf(apertura) + apertura.Length;
		int posOfEnd = s.IndexOf("</" + tag + ">", posOfStart);
		return s.Substring(posOfStart, posOfEnd - posOfStart);
	}

	[ContextMenu("Carica")]
	public void Carica()
	{
		Carica(false);
	}
	/// <summary>
	/// With daLogin, the caller has already put the encoded text into saveFileEncoded, as
	/// CaricaDaCloud does; otherwise it is read from PlayerPrefs. A digest mismatch deletes the
	/// prefs and returns before any field changes.
	/// </summary>
	public void Carica(bool daLogin = false)
	{
		if (!daLogin)
		{
			// Riempie la stringa dalle preferenze
			saveFileEncoded = PlayerPrefs.GetString("saveFile");
		}

		if (IsSaveGameCraccato())
		{
			PunizioneCraccato();
			return;
		}

		if (saveFileEncoded.Length <= 0)
		{
			Debug.Log("savefile inesistente");
			return;
		}

		// Only after the check passes is the Base64 part decoded and each field overwritten.
		saveFile = Decode64(TogliHash(saveFileEncoded));

		CaricaValore("idGiocatore", ref idGiocatore);
		CaricaValore("nomeGiocatore", ref nomeGiocatore);
		CaricaValore("mailGiocatore", ref mailGiocatore);
		CaricaValore("passwordGiocatore", ref passwordGiocatore);
		CaricaValore("registrato", ref registrato);
		CaricaValore("haChiestoDiRegistrarsi", ref haChiestoDiRegistrarsi);
		CaricaValore("valutato", ref valutato);
		CaricaValore("haChiestoDiValutare", ref haChiestoDiValutare);
		CaricaValore("musica", ref musica);
		CaricaValore("livello", ref livello);
		CaricaValore("soldi", ref soldi);
		CaricaValore("valutato", ref valutato);
		CaricaValore("skin", ref skin);
		CaricaValore("aiuti", ref aiuti);
		CaricaValore("aiutiEquipaggiati", ref aiutiEquipaggiati);
		CaricaValore("skinEquipaggiata", ref skinEquipaggiata);
		CaricaValore("accensioni", ref accensioni);
		CaricaValore("partite", ref partite);

		Debug.Log("CARICATO!");
	}

	/// <summary>
	/// Loads a record received from the cloud, stores it locally with Salva and refreshes the money
	/// and level labels.
	/// </summary>
	public void CaricaDaCloud(string save)
	{
		saveFileEncoded = save;
		Carica(true);
		Salva();
		AggiornaScritteSoldi();
		SetScrittaFineLivello();
	}

	private void PunizioneCraccato()
	{
		Debug.Log("Hacker noob.");
		CancellaSalvataggi();
	}

	#region ENCODE_DECODE_SAVEFILE

	public string Encode64(string stringa)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(stringa);
		string codedString = Convert.ToBase64String(bytes);
		return codedString;
	}
	public string Decode64(string stringa)
	{
		byte[] bytes = Convert.FromBase64String(stringa);
		string decodedString = Encoding.UTF8.GetString(bytes);
		return decodedString;
	}
	public string Sha1(string str)
	{
		// The input here is Base64 text, which is pure ASCII, so ASCII encoding loses nothing.
		var encoding = new ASCIIEncoding();
		byte[] bytes = encoding.GetBytes(str);
		var sha = new SHA1CryptoServiceProvider();
		// BitConverter gives uppercase hex pairs joined by '-'; the stored digest is compared in
		// this same form.
		string hash = BitConverter.ToString(sha.ComputeHash(bytes));
		return hash;
	}

	#endregion

	#region METODI_SCENE
	/// <summary>
	/// Starts an additive load but holds activation, so the scene is prepared in the background
	/// until CreaScenaGioco releases it.
	/// </summary>
	public void CaricaScenaGioco()
	{
		caricamentoScenaGioco = SceneManager.LoadSceneAsync(nomeScenaGioco, LoadSceneMode.Additive);
		caricamentoScenaGioco.allowSceneActivation = false;
	}

	public void CreaScenaGioco()
	{
		StartCoroutine(CreaScenaGiocoCoroutine());
	}

	/// <summary>
	/// The first call releases the preloaded scene; once activation has been allowed, later calls
	/// load a new additive copy with LoadScene. The menu listener is disabled first, and the menu
	/// camera is turned off one frame later.
	/// </summary>
	private IEnumerator CreaScenaGiocoCoroutine()
	{
		cameraController.GetComponent<AudioListener>().enabled = false;
		if (!caricamentoScenaGioco.allowSceneActivation)
		{
			caricamentoScenaGioco.allowSceneActivation = true;
		}
		else
		{
			SceneManager.LoadScene(nomeScenaGioco, LoadSceneMode.Additive);
			
		}
		yield return 0;

		cameraController.SetActive(false);
	}

	/// <summary>
	/// allowSceneActivation stays true after this, so the next CreaScenaGioco loads the scene again
	/// with LoadScene.
	/// </summary>
	public void EliminaScenaGioco()
	{
		SceneManager.UnloadSceneAsync(nomeScenaGioco);
		Destroy(GameObject.FindGameObjectWithTag("Gioco"));
		cameraController.SetActive(true);
		cameraController.GetComponent<AudioListener>().enabled = true;
	}
	#endregion

	public void Quit()
	{
		Application.Quit();
	}

	// Musica
	public void SetMusica(bool val)
	{
		musica = val;
		Salva();
	}


	public void MailSupport()
	{
		string email = mailSupport;
		string subject = MyEscapeURL(nomeGioco + "-Feedback");
		string body = MyEscapeURL("");
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}

	string MyEscapeURL(string url) 
	{
		return WWW.EscapeURL(url).Replace("+","%20");
	}

	public void EquipaggiaSkin(int val)
	{
		// Not saved here; the choice is stored at the next Salva.
		skinEquipaggiata = val;
	}

	// Aiuti e Skins
	public void SetShop(string tipo)
	{
		tipoShop = tipo;
	}

	// Aggiorna il testo della scritta dei soldi
	public void AggiornaScritteSoldi()
	{
		// Finds the labels again on every call, so labels created after startup are updated too.
		PrendiScritteSoldi();
		for (int i = 0; i < scritteSoldi.Length; i++)
		{
			scritteSoldi[i].text = string.Empty + soldi;
		}
	}

	/// <summary>
	/// Credits and saves the reward, then hides every ad button currently found by tag.
	/// </summary>
	public void RewardedAdComplete()
	{
		AggiungiSoldi(rewardedAdReward);
		Debug.Log("RewardedAdGuardato");
		PrendiPulsantiRewardedAd();
		SetActivePulsantiRewardedAd(false);
	}

	public void SetActivePulsantiRewardedAd(bool val)
	{
		for (int i = 0; i < pulsantiRewardedAd.Length; i++)
		{
			pulsantiRewardedAd[i].SetActive(val);
		}
	}

	public void CompraPaccoMonete(int monete)
	{
		AggiungiSoldi(monete);
		// The event name carries the amount, e.g. "Monete 500".
		Analytics.CustomEvent("Monete " + monete);
		EsciActivity(activity_IAP);
		EntraActivity(activity_Shop);
	}

	/// <summary>
	/// Registers the player only if there is no id yet, then advances the level and game count and
	/// saves before showing the end screen. The score is sent and the leaderboard shown only with
	/// an id. partite is incremented before MostraAd, so the ad frequency test sees the new count.
	/// </summary>
	public void Vinto()
	{
		RegistraPlayer();
		livello++;
		partite++;
		SetScrittaFineLivello();
		Salva();
		EntraActivity(activity_MenuFineLivello);
		if (!string.IsNullOrEmpty(idGiocatore))
		{
			internetManager.SubmitScore(livello);
			EntraLeaderboard("menuPerso");
		}
		MostraAd();
		TogliAiuti();
		Salva();
	}

	// METODI_USER
	public void CancellaMailPassword()
	{
		passwordGiocatore = string.Empty;
		mailGiocatore = string.Empty;
	}

	public void SignUp()
	{
		registrato = true;
		Salva();
	}

	public void SetScrittaFineLivello()
	{
		for (int i = 0; i < scritteLivello.Length; i++)
		{
			scritteLivello[i].text = livello.ToString();
		}
	}

	public void RegistraPlayer()
	{
		// Only a player without an id is registered; SetIdGiocatore stores the id and saves it.
		if (string.IsNullOrEmpty(idGiocatore))
		{
			internetManager.RegistraPlayer(nomeGiocatore);
		}
	}

	public void SetIdGiocatore(string id)
	{
		idGiocatore = id;
		Salva();
	}

	// METODI_PROMPT
	public void EntraPrompt(string id)
	{
		promptManager.CaricaPrompt(id);
		EntraActivity(activity_Prompt);
	}

	/// <summary>
	/// Called from Vinto, so owned and equipped helps last for one won level.
	/// </summary>
	public void TogliAiuti()
	{
		for (int i = 0; i < aiuti.Length; i++)
		{
			aiuti[i] = false;
			aiutiEquipaggiati[i] = false;
		}
		shopManager.TogliTuttiAiuti();
	}

	public void MostraAd()
	{
		if (noAds)
		{
			return;
		}

		// Shows an ad only after enough launches, below the session cap and on every Nth game;
		// e.g. with ogniNumeroPartiteMostraAd = 3, it fires when partite is 3, 6 or 9.
		if (accensioni >= adManager.accensioniPrimaDiMostrareAds && 
			adManager.adMostrati < adManager.adMassimiInUnaSessione && 
			partite % adManager.ogniNumeroPartiteMostraAd == 0)
		{
			adManager.MostraAd();
		}
	}

	public void TogliAds()
	{
		// noAds is not part of the save; at startup it is recomputed from the owned skins.
		noAds = true;
	}

	public void AumentaPartite()
	{
		partite++;
	}

	[ExecuteInEditMode]
	void OnValidate()
	{
		// Editor clamp: a livello below 1 entered in the Inspector becomes 1.
		if (livello <= 1)
		{
			livello = 1;
		}
	}
}
