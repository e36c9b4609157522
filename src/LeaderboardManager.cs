/*
 * Drives the online leaderboard screen. It gathers avatar sprites from the shop's skins, then asks
 * InternetManager for the player count and the first 50 entries. After that it initializes the
 * ScrollRectPooling on the same object and centres it on the player's rank. Each step polls
 * InternetManager fields every frame rather than using callbacks: a non-zero
 * numeroGiocatoriLeaderboard, haScaricatoGiocatori, and posizioneGiocatore other than -1. Once the
 * pool is ready, Update checks the visible rows every sogliaRefresh seconds and requests a block
 * around the top row when one still lacks data. isDownloading keeps those requests one at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardManager : MonoBehaviour
{
    private ScrollRectPooling scriptLeaderboard;

    private InternetManager internetManager;

    public bool appariDopoInizializzazione;

    public float tempoPrimaDiCentrareSuGiocatore;

    public bool isDownloading;

    [Header("Immagini Avatar")]
    public Sprite[] immaginiAvatar;

    public RigaLeaderboard rigaLeaderboardPrefab;
    public GameObject canvasLeaderboard;
    public GameObject leaderboardRoot;
    public RectTransform indicatoreLoading;

    [Header("Personalizzazione")]

    public Color coloreNomeGiocatore = Color.white;
    [HideInInspector]
    public Color coloreNomiAltriGiocatori = Color.white;

    private float timerRefresh;
    public float sogliaRefresh = .5f;

    void Awake()
    {
        // Rows that are not the player's go back to the prefab's own background colour, so it is
        // read here before any row exists.
        coloreNomiAltriGiocatori = rigaLeaderboardPrefab.sfondo.color;
        // With appariDopoInizializzazione set, the root starts invisible and is revealed by
        // InizializzaScrollRect once the pool is filled.
        if (appariDopoInizializzazione) leaderboardRoot.GetComponent<CanvasGroup>().alpha = 0;
    }
    // Start is called before the first frame update
    IEnumerator Start()
    {
        ShopManager shopManager = Singleton<ShopManager>.Instance;


        // The avatar index stored in an entry selects skin i's icon, so this array keeps the
        // shop's skin order.
        immaginiAvatar = new Sprite[shopManager.itemSkin.Length];
        for (int i = 0; i < immaginiAvatar.Length; i++)
        {
            immaginiAvatar[i] = shopManager.itemSkin[i].icona;
        }

        internetManager = Singleton<InternetManager>.Instance;

        scriptLeaderboard = GetComponent<ScrollRectPooling>();
        // A zero width means no size was supplied, so the viewport keeps its scene layout.
        if (internetManager.xLeaderboard != 0) scriptLeaderboard.Resize(internetManager.xLeaderboard, internetManager.yLeaderboard, internetManager.posXLeaderboard, internetManager.posYLeaderboard);

        // Reset to 0 so the wait loop below blocks until the request writes a fresh count.
        internetManager.numeroGiocatoriLeaderboard = 0;
        internetManager.ScaricaNumeroGiocatori();

        while (internetManager.numeroGiocatoriLeaderboard == 0)
        {
            yield return null;
        }

        internetManager.ScaricaPlayers(0, 50, false);

        while (!internetManager.haScaricatoGiocatori)
        {
            yield return null;
        }

        StartCoroutine(InizializzaScrollRect());
    }

    private IEnumerator InizializzaScrollRect()
    {
        while (internetManager.numeroGiocatoriLeaderboard == 0) yield return null;
        // The pool must know the full player count before Inizializza, which derives the container
        // height from quantitaRighe.
        scriptLeaderboard.quantitaRighe = internetManager.numeroGiocatoriLeaderboard;
        internetManager.GetPosition();

        while (internetManager.posizioneGiocatore == -1) yield return null;
        StartCoroutine(scriptLeaderboard.Inizializza());

        while (!scriptLeaderboard.pronta) yield return null;

        Debug.Log("LeaderboardPronta");

        scriptLeaderboard.AggiornaContenutoRighe();

        if (appariDopoInizializzazione)
        {
            if (leaderboardRoot.GetComponent<TransizioniUI>()) leaderboardRoot.GetComponent<TransizioniUI>().Appari();
            indicatoreLoading.gameObject.SetActive(false);
        }

        yield return new WaitForSecondsRealtime(tempoPrimaDiCentrareSuGiocatore);

        // Subtracting half the pool centres the player: rank 100 with a pool of 7 scrolls to row
        // 97, since 7 / 2 is 3 in integer division.
        scriptLeaderboard.GoToPosition((internetManager.posizioneGiocatore - scriptLeaderboard.numeroRighePool / 2));


    }

    public void DownloadAsincrono(int pos, int range)
    {
        isDownloading = true;
        StartCoroutine(DownloadAsincronoCoroutine(pos, range));
    }

    private IEnumerator DownloadAsincronoCoroutine(int pos, int range)
    {
        // With pos 40 and range 30 this passes 10 and 60, that is pos minus range and twice range.
        internetManager.ScaricaPlayers(pos - range, range * 2, false);
        while (!internetManager.haScaricatoGiocatori)
        {
            yield return null;
        }
        scriptLeaderboard.AggiornaContenutoRighe();
        isDownloading = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (timerRefresh < sogliaRefresh)
        {
            timerRefresh += Time.unscaledDeltaTime;
        }
        else
        {
            timerRefresh = 0;
            if (scriptLeaderboard && scriptLeaderboard.pronta)
            {
                bool richiedi = false;
                for (int i = scriptLeaderboard.posizioneRigaInAlto; i < (scriptLeaderboard.posizioneRigaInAlto + scriptLeaderboard.numeroRighePool); i++)
                {
                    // An index outside the player list ends the check for this tick without
                    // requesting anything.
                    if (i < 0 || i >= internetManager.numeroGiocatoriLeaderboard)
                    {
                        return;
                    }
                    if (i < internetManager.numeroGiocatoriLeaderboard)
                    {
                        // A negative posizione marks an entry with nothing to show, the same test
                        // RigaLeaderboard.Cambia uses before filling a row.
                        if (internetManager.leaderboardCompleta[i].posizione < 0)
                        {
                            richiedi = true;
                        }

                        if (richiedi) break;
                    }
                }

                if (richiedi && !isDownloading)
                {
                    // The request is built around the top visible row with a range of 30, and
                    // isDownloading blocks a second one until it completes.
                    DownloadAsincrono(scriptLeaderboard.posizioneRigaInAlto, 30);
                }
            }
        }
    }
}
