using System.Collections;
using UnityEngine;
using TMPro;


/// <summary>
/// Singleton that calls PHP scripts under urlConcatenato. Each public method only starts a
/// coroutine. Results land in these fields or in the Controller after the reply, never
/// synchronously.
/// </summary>
public class InternetManager : Singleton<InternetManager> 
{     
    // SITO
    [Header("URL")]
    public string urlSitoObvalix = "https://ranked.example/Games/";
    [Tooltip("Nome della cartella remota")] public string nomeProgetto;
    private string urlConcatenato;
    /// <summary>
    /// Empty or "All" means no dataBestscore field is sent, so the scripts receive no date filter.
    /// </summary>
    [Tooltip("'All' per tutti o 'yyyy-mm-dd'")] public string data;
    public bool connesso = false;
    
    // LEADERBOARD
    // Numero giocatori presenti in leaderboard
    public int numeroGiocatoriLeaderboard = 0;
    // Posizione del giocatore in leaderboard
    public int posizioneGiocatore = 0;
    // Array che contiene tutti i giocatori scaricati per map
    public ClasseRigaLeaderboard[] giocatoriScaricati;
    // Array che contiene tutti i giocatori
    public ClasseRigaLeaderboard[] leaderboardCompleta = new ClasseRigaLeaderboard[0];
    // Vero se ho già scaricato i giocatori
    public bool haScaricatoGiocatori;

    // STATISTICHE
    [Header("Statistiche")]
    // Quanti bytes ho scaricato in totale
    public int bytesScaricati = 0;
    // Kilobytes scaricati
    public float kilobytesScaricati = 0;
    // Megabytes scaricati
    public float megabytesScaricati = 0;
    
    [Header("Leaderboard")]
    // Dimensione coordinata X della leaderboard
    public float xLeaderboard;
    [Header("Leaderboard")]
    // Dimensione coordinata Y della leaderboard
    public float yLeaderboard;
    [Header("Leaderboard")]
    // Coordinata X della leaderboard
    public float posXLeaderboard;
    [Header("Leaderboard")]
    // Coordinata Y della leaderboard
    public float posYLeaderboard;

    // Controller
    private Controller controller;

    private bool checkingConnection;

    private bool isUploadingSavegame;

    #region Setups



    public void SetController(Controller ctrl)
    {
        controller = ctrl;
    }


    protected InternetManager () {} // guarantee this will be always a singleton only - can't use the constructor!


    private void Awake()
    {
        urlConcatenato = urlSitoObvalix + nomeProgetto;
    }


	/// <summary>
	/// The tag lookup only runs when SetController has not already supplied a Controller.
	/// </summary>
	private IEnumerator Start ()
    {
        // Controlla dovepesca Controller
        if (!controller && GameObject.FindGameObjectWithTag("Controller"))
        {
            controller = GameObject.FindGameObjectWithTag("Controller").GetComponent<Controller>();
        }

        yield return null;
	}
    #endregion




    #region Online Database
    // ----------------------------------------------------------------
    // I METODI PER INTERAGIRE COL DATABASE ONLINE
    // ----------------------------------------------------------------


    /// <summary>
    /// Metodo per controllare la connessione ad Internet    
    /// </summary>
    public void CheckConnection()
    {
        // The flag drops a new check while one is pending. The coroutine clears it after either
        // reply branch.
        if (!checkingConnection)
        {
            StartCoroutine(CheckConnectionCoroutine());
        } 
    }

    /// <summary>
    /// Metodo per controllare la connessione ad Internet    
    /// </summary>
    private IEnumerator CheckConnectionCoroutine()
    {
        checkingConnection = true;
        // Uses the site root, not urlConcatenato, so the test file is shared by every project.
        WWW www = new WWW(urlSitoObvalix + "ConnectionTest.txt");

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("<color='red'>♣ Connessione assente:" + www.error + "</color>");
            // connesso only changes once a reply arrives and keeps its old value while the request
            // is pending.
            connesso = false;
        }
        else if (www.isDone)
        {
            // Controlla quanti bytes ho scaricato
            DownloadSize(www.bytesDownloaded);

            Debug.Log("♣ Connessione ok");
            connesso = true;
        }
        checkingConnection = false;
    }


    /// <summary>
    /// Metodo per uppare il punteggio sul DB
    /// </summary>
    ///<param name="score">Punteggio completo del personaggio </param>
    public void SubmitScore(int score)
    {
        StartCoroutine(SubmitScoreCoroutine(score));
    }

    /// <summary>
    /// Metodo per uppare il punteggio sul DB
    /// </summary>
    ///<param name="score">Punteggio completo del personaggio </param>
    IEnumerator SubmitScoreCoroutine(int score)
    {
        WWWForm form = new WWWForm();

        form.AddField("nome", controller.nomeGiocatore);
        form.AddField("score", score);
        form.AddField("idGiocatore", controller.idGiocatore);

        WWW www = new WWW(urlConcatenato + "/SubmitScore.php", form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("<color='red'>♣ Punteggio non uppato:" + www.error + "</color>");
        }
        // Metodo da chiamare quando è finito l'invio dei dati
        else if (www.isDone)
        {
            // Controlla quanti bytes ho scaricato
            DownloadSize(www.bytesDownloaded);

            Debug.Log("♣ Punteggio di '" + score + "' submitted! :)");

            // Logga la stringa riceuta come risposta dallo script PHP
            Debug.Log(www.text);
        }
    }

    /// <summary>
    /// Metodo per salvare il giocatore nuovo (traccio il suo id)
    /// </summary>
    ///<param name="nome">Il nome del giocatore</param>
    public void RegistraPlayer(string nome)
    {
        StartCoroutine(RegistraPlayerCoroutine(nome));
    }

    /// <summary>
    /// Metodo per salvare il giocatore nuovo (traccio il suo id)
    /// </summary>  
    /// <param name="nome">Il nome del giocatore</param>
    private IEnumerator RegistraPlayerCoroutine(string nome)
    {
        WWWForm form = new WWWForm();

        form.AddField("nome", nome);

        // Whatever text the script replies with becomes the player id through
        // controller.SetIdGiocatore.
        WWW www = new WWW(urlConcatenato + "/InserisciGiocatore.php", form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("<color='red'>♣ Giocatore non inserito:" + www.error + "</color>");
        }
        // Metodo da chiamare quando è finito l'invio dei dati
        else if (www.isDone)
        { 
            // Controlla quanti bytes ho scaricato
            DownloadSize(www.bytesDownloaded);

            // Assegna il giocatore al Controller
            controller.SetIdGiocatore(www.text);

           Debug.Log("♣ Giocatore '" + nome + "' inserito! ID: " + www.text);
        }
    }


    /// <summary>
    /// Metodo per scaricare il numero giocatori
    /// </summary>
    public void ScaricaNumeroGiocatori()
    {
        StartCoroutine(ScaricaNumeroGiocatoriCoroutine());
    }


    /// <summary>
    /// Metodo per scaricare il numero giocatori
    /// </summary>
    private IEnumerator ScaricaNumeroGiocatoriCoroutine()
    {
        WWW www;

        // Controlla se devo controllare un giorno specifico 
        if (!string.IsNullOrEmpty(data) && data != "All")
        {
            WWWForm form = new WWWForm();

            form.AddField("dataBestscore", data);
            www = new WWW(urlConcatenato + "/ScaricaNumeroGiocatori.php", form);
        }
        else // se non devo controllare una data in particolare
        {
            www = new WWW(urlConcatenato + "/ScaricaNumeroGiocatori.php");
        }
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("<color='red'>♣ Non riesco a scaricare numero giocatori:" + www.error + "</color>");
        }
        // Metodo da chiamare quando è finito l'invio dei dati
        else if (www.isDone)
        {
            // Assegna il numero giocatori
            numeroGiocatoriLeaderboard = int.Parse(www.text);

            // Crea la leaderboardCompleta da 0 ai max giocatori e riempi di oggetti ClasseRigaLeaderboard
            leaderboardCompleta = new ClasseRigaLeaderboard[numeroGiocatoriLeaderboard];
            for (int i = 0; i < numeroGiocatoriLeaderboard; i++)
            {
                // Every slot starts as a fresh row. ScaricaPlayers treats a row whose posizione is
                // negative as not yet downloaded.
                leaderboardCompleta[i] = new ClasseRigaLeaderboard();
            }

            // Controlla quanti bytes ho scaricato
            DownloadSize(www.bytesDownloaded);

            Debug.Log("♣ Ci sono '" + numeroGiocatoriLeaderboard + "' giocatori :)");
        }
    }


    /// <summary>
    /// Metodo per scaricare la posizione dei giocatori
    /// </summary>
    public void GetPosition()
    {
        // -1 marks a pending request. It stays -1 after a network error or an empty reply, and
        // becomes 0 when there is no Controller.
        posizioneGiocatore = -1;
        StartCoroutine(GetPositionCoroutine());
    }


    /// <summary>
    /// Metodo per scaricare la posizione dei giocatori
    /// </summary>
    private IEnumerator GetPositionCoroutine()
    {
        // Se non ho il controller assegno 0 
        if (!controller)
        {
            Debug.Log("Controller non trovato. Posizione 0");
            posizioneGiocatore = 0;
        }
        else
        {
            WWWForm form = new WWWForm();

            form.AddField("nome", controller.nomeGiocatore);
            form.AddField("id", controller.idGiocatore);

            // Controlla se devo controllare un giorno specifico 
            if (!string.IsNullOrEmpty(data) && data != "All")
            {
                form.AddField("dataBestscore", data);
            }

            WWW www = new WWW(urlConcatenato + "/RitiraPosizione.php", form);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("<color='red'>Get Position" + www.error + "</color>");
            }
            // Quando è finito l'invio dei dati faccio le stampe
            else if (www.isDone)
            {
                // An empty reply means the player is not ranked, so posizioneGiocatore keeps -1.
                if (www.text == string.Empty)
                {
                    Debug.Log("♣ Non sei classificato");
                }
                else
                {
                    Debug.Log("♣ Sei in posizione " + www.text);
                    posizioneGiocatore = int.Parse(www.text);
                }

                // Controlla quanti bytes ho scaricato
                DownloadSize(www.bytesDownloaded);
            }
        }
    }


    /// <summary>
    /// Metodo per scaricare i giocatori
    /// </summary>
    /// <param name="primoDaScaricare">Giocatore di partenza per la lista di dati scaricati</param>
    /// <param name="giocatoriDaScaricare">Numero giocatori da scaricare dalla lista</param>
    public void ScaricaPlayers(int primoDaScaricare, int giocatoriDaScaricare, bool scaricaTuttiDati = false)
    {
        //--------------------------------

        // Faccio in modo che non scelga valori più alti del numero giocatori leaderboard
        primoDaScaricare = Mathf.Clamp(primoDaScaricare, 0, numeroGiocatoriLeaderboard);

       


        // Faccio in modo che non superi mai il numero dei giocatori 
        if (primoDaScaricare + giocatoriDaScaricare > numeroGiocatoriLeaderboard)
        {
            // il numero di giocatori di scaricare sarà la rimanenza
            giocatoriDaScaricare = numeroGiocatoriLeaderboard - primoDaScaricare;
        }

        //--------------------------------

        int primaPosizioneVuota = -1;
        // The range shrinks so it never passes the player count. For example, with 50 players, a
        // start of 45 and a request of 10, only 5 rows are considered.
        int ultimaPosizioneCompleta = -1;


        // Trova la prima posizione vuota
        for (int i = primoDaScaricare; i < primoDaScaricare + giocatoriDaScaricare; i++)
        {
            if (leaderboardCompleta[i].posizione < 0)
            {
                primaPosizioneVuota = i;
            }
            // quando trovi la prima posizione esci e vai alla prossima
            if (primaPosizioneVuota != -1)
            {
                break;
            }
        }

        // Se non ci sono posizioni vuote non c'è niente da scaricare
        if (primaPosizioneVuota == -1)
        {
            // Every row in the range is already filled, so no request is made.
            return;
        }

        // Trova la prima posizione con giocatore dopo la prima posizione vuota
        for (int i = primaPosizioneVuota; i < giocatoriDaScaricare - (primaPosizioneVuota - primoDaScaricare); i++)
        {
            if (leaderboardCompleta[i].posizione >= 0)
            {
                ultimaPosizioneCompleta = i;
            }
            if (ultimaPosizioneCompleta != -1)
            {
                break;
            }
        }

        // Se Trovi un'ultima posizione vuota
        if (ultimaPosizioneCompleta == -1)
        {
            // scarica fino alla fine dei giocatori
            ultimaPosizioneCompleta = giocatoriDaScaricare + primoDaScaricare;
        }

        // Calcola giocatori da scaricare
        primoDaScaricare = primaPosizioneVuota;
        // Only the gap from the first empty row up to the next filled row is fetched. For example,
        // with start 10, count 20, the first empty row at 12 and a filled row at 15, rows 12 to 14
        // are requested, giving 3.
        giocatoriDaScaricare = ultimaPosizioneCompleta - primaPosizioneVuota;

        // Se mancano giocatori da scaricare esco dal metodo
        if (giocatoriDaScaricare <= 0)
        {
            return;
        }


        // Scarica i dati e inseriscili nella leaderboardCompleta
        StartCoroutine(ScaricaPlayersCoroutine(primoDaScaricare, giocatoriDaScaricare));
    }


    /// <summary>
    /// Metodo per scaricare i giocatori
    /// </summary>
    /// <param name="primoDaScaricare">Giocatore di partenza per la lista di dati scaricati</param>
    /// <param name="giocatoriDaScaricare">Numero giocatori da scaricare dalla lista</param>
    private IEnumerator ScaricaPlayersCoroutine(int primoDaScaricare, int giocatoriDaScaricare, bool scaricaTuttiDati = false)
    {

        // Stays false while the request is pending and after a network error. It only becomes true
        // once a reply has been parsed.
        haScaricatoGiocatori = false;
        WWWForm form = new WWWForm();
      

        form.AddField("primoDaScaricare", primoDaScaricare);
        form.AddField("giocatoriDaScaricare", giocatoriDaScaricare);


        // Controlla se devo controllare un giorno specifico 
        if (!string.IsNullOrEmpty(data) && data != "All")
        {
            form.AddField("dataBestscore", data);
        }

        WWW www = new WWW(urlConcatenato + "/ScaricaGiocatori.php", form);

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("<color='red'>♣ Non riesco a scaricare i giocatori:" + www.error + "</color>");
        }
        // Metodo da chiamare quando è finito l'invio dei dati
        else if (www.isDone)
        {
            Debug.Log(www.text);

            // prendi i dato scaricati nella lista downloadata
            giocatoriScaricati = Parser.GiocatoriScaricati(www.text);

            // ho scaricato giocatori
            haScaricatoGiocatori = true;

            // Salva i giocatori scaricati in leaderboard completa
            InserisciPlayersInLeaderboardCompleta(giocatoriScaricati, primoDaScaricare);


            // Controlla quanti bytes ho scaricato
            DownloadSize(www.bytesDownloaded);

            Debug.Log("♣ Giocatori scaricati: " + giocatoriDaScaricare);
        }
    }

    // Metodo che assegna i giocatori scaricati a partire da primaPosizione
    private void InserisciPlayersInLeaderboardCompleta(ClasseRigaLeaderboard[] giocatori, int primaPosizione)
    {
        // i = indice di giocatoriScaricati   |   j = indice di leaderboardCompleta
        for (int i = 0, j = primaPosizione; i < giocatori.Length; i++, j++)
        {
            // Assegna i giocatori scaricati a leaderboard a partire la prima posizione
            leaderboardCompleta[j] = giocatoriScaricati[i];
        }
    }


    /// <summary>
    /// Conteggia man mano che il programma scarica i bytes
    /// </summary>
    void DownloadSize(int bytes)
    {
        // Running totals across all requests. For example, 3,145,728 bytes gives 3072 KB and then
        // 3 MB.
        bytesScaricati += bytes;
        kilobytesScaricati = bytesScaricati / 1024f;
        megabytesScaricati = kilobytesScaricati / 1024f;
    }


    /// <summary>
    /// Assegna parametri leadeboard per migliorare la ScaricaPlayers a char generati
    /// </summary>
    public void AssegnaPosizioneLeaderboard(float x, float y, float posX, float posY)
    {
        xLeaderboard = x;
        yLeaderboard = y;
        posXLeaderboard = posX;
        posYLeaderboard = posY;
    }
    #endregion

    // METODI PER SALVATAGGIO/LOGIN CLOUD

    public void Login()
    {
        StartCoroutine(LoginCoroutine());
    }

    IEnumerator LoginCoroutine()
    {
        // The loading activity is shown first, and both reply branches close it before opening a
        // prompt.
        controller.EntraActivity(controller.activity_AsyncLoading);

        WWWForm form = new WWWForm();

        form.AddField("mail", controller.mailGiocatore);
        form.AddField("password", controller.passwordGiocatore);

        WWW www = new WWW(urlConcatenato + "/Login.php", form);

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("<color='red'>♣ Errore Login:" + www.error + "</color>");

            controller.EsciActivity(controller.activity_AsyncLoading);
            controller.EntraPrompt("ConnessioneAssente");
        }
        // Metodo da chiamare quando è finito l'invio dei dati
        else if (www.isDone)
        {
            // Controlla quanti bytes ho scaricato
            DownloadSize(www.bytesDownloaded);

            controller.EsciActivity(controller.activity_AsyncLoading);

            // A reply containing "//" counts as a failed login. Any other text is handed to
            // CaricaDaCloud as the cloud save.
            if (www.text.Contains("//"))
            {
                // Prompt di fallimento
                controller.EntraPrompt("LoginFailure");
            }
            else
            {
                // Prompt di successo
                controller.EntraPrompt("LoginSuccess");

                // Carica il salvataggio cloud 
                controller.CaricaDaCloud(www.text);

                Debug.Log("Login OK");
            }
        }
    }


    public void SignUp()
    {
        StartCoroutine(SignUpCoroutine());
    }

    private IEnumerator SignUpCoroutine()
    {
        controller.EntraActivity(controller.activity_AsyncLoading);

        WWWForm form = new WWWForm();

        form.AddField("mail", controller.mailGiocatore);
        form.AddField("password", controller.passwordGiocatore);
        form.AddField("nomeGiocatore", controller.nomeGiocatore);
        form.AddField("id", controller.idGiocatore);

        WWW www = new WWW(urlConcatenato + "/SignUp.php", form);

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("<color='red'>♣ Errore Sign Up:" + www.error + "</color>");

            controller.EsciActivity(controller.activity_AsyncLoading);
            controller.EntraPrompt("ConnessioneAssente");
            // After a network error, sign-up clears the stored mail and password. Login keeps
            // them.
            controller.CancellaMailPassword();
        }
        // Metodo da chiamare quando è finito l'invio dei dati
        else if (www.isDone)
        {
            // Controlla quanti bytes ho scaricato
            DownloadSize(www.bytesDownloaded);

            controller.EsciActivity(controller.activity_AsyncLoading);

            // As with login, "//" in the reply marks failure. Only on success is controller.SignUp
            // called.
            if (www.text.Contains("//"))
            {
                // Prompt di fallimento
                controller.EntraPrompt("RegistratiFailure");
            }
            else
            {
                // Prompt di successo
                controller.EntraPrompt("RegistratiSuccess");

                // Salva su cloud 
                controller.SignUp();
            }

            Debug.Log("♣" + www.text);
        }
    }


    public void SalvaInCloud()
    {
        // A save requested while one is uploading is dropped, not queued. The flag is cleared
        // after either reply branch.
        if (!isUploadingSavegame)
        {
            StartCoroutine(SalvaInCloudCoroutine());
        }
    }


    private IEnumerator SalvaInCloudCoroutine()
    {
        isUploadingSavegame = true;

        WWWForm form = new WWWForm();

        form.AddField("mail", controller.mailGiocatore);
        form.AddField("password", controller.passwordGiocatore);
        form.AddField("saveGame", controller.saveFileEncoded);
        form.AddField("avatar", controller.skinEquipaggiata);

        WWW www = new WWW(urlConcatenato + "/Salva.php", form);

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("<color='red'>♣ Errore Salvataggio:" + www.error + "</color>");
        }
        // Metodo da chiamare quando è finito l'invio dei dati
        else if (www.isDone)
        {
            // Controlla quanti bytes ho scaricato
            DownloadSize(www.bytesDownloaded);

            Debug.Log(www.text);
        }

        isUploadingSavegame = false;
    }

    public void CanRedeemMoney()
    {
        StartCoroutine(CanRedeemMoneyCoroutine());
    }

    public IEnumerator CanRedeemMoneyCoroutine()
    {
        WWWForm form = new WWWForm();

        form.AddField("nome", controller.nomeGiocatore);
        form.AddField("id", controller.idGiocatore);

        WWW www = new WWW(urlConcatenato + "/WelcomeBack.php", form);
        yield return www;


        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("<color='red'>" + www.error + "</color>");
        }
        // Metodo da chiamare quando è finito l'invio dei dati
        else if (www.isDone)
        {

            // Only the exact text "true" sets canRedeemMoney. Nothing here ever sets it back to
            // false.
            if (www.text == "true")
            {
                Debug.Log("Prendi i soldi!");
                controller.canRedeemMoney = true;
            }
            else if (www.text == "false")
            {
                Debug.Log("Devi aspettare ancora un po");
            }
            else
            {
                Debug.Log(www.text);
            }

            // Controlla quanti bytes ho scaricato
            DownloadSize(www.bytesDownloaded);
        }
    }

    public void GetPendantMoney()
    {
        StartCoroutine(GetPendantMoneyCoroutine());
    }

    public IEnumerator GetPendantMoneyCoroutine()
    {
        WWWForm form = new WWWForm();

        form.AddField("nome", controller.nomeGiocatore);
        form.AddField("id", controller.idGiocatore);

        WWW www = new WWW(urlConcatenato + "/PendantMoney.php", form);
        yield return www;


        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("<color='red'>♣ Non riesco a connettermi:" + www.error + "</color>");
        }
        // Metodo da chiamare quando è finito l'invio dei dati
        else if (www.isDone)
        {

            int risultatoParse;

            // pendantMoney only changes when the reply parses as an integer. Any other text is
            // just logged.
            if (int.TryParse(www.text, out risultatoParse))
            {
                controller.pendantMoney = risultatoParse;
            }
            else
            {
                Debug.Log(www.text);
            }

            // Controlla quanti bytes ho scaricato
            DownloadSize(www.bytesDownloaded);
        }
    }

    public void SubmitSuggestion(string suggestion)
    {
        StartCoroutine(SubmitSuggestionCoroutine(suggestion));
    }


    public IEnumerator SubmitSuggestionCoroutine(string suggestion)
    {
        WWWForm form = new WWWForm();
        form.AddField("Suggestion", suggestion);



        WWW www = new WWW(urlConcatenato + "/Suggerimenti.php", form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("<color='red'>♣ Non riesco a connettermi:" + www.error + "</color>");
        }
        // Metodo da chiamare quando è finito l'invio dei dati
        else if (www.isDone)
        {

            Debug.Log("Feedback Submitted");
        }
    }
}
