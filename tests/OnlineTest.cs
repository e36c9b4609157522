/*
 * Runs online features against the fake game server in `server`, whose player list, account map
 * and suggestion list the assertions read directly. ConNomeEId starts at the menu and registers
 * the player so that an id exists. Registrati fills and sends the sign-up form from the options
 * screen. The short waits after each request let the reply arrive before the assertions.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class OnlineTest : Partita
{
    /// <summary>
    /// Returns null when the server has no account for that mail.
    /// </summary>
    ServerGioco.Account Account(string mail) => server.account.TryGetValue(mail, out ServerGioco.Account a) ? a : null;

    void ConNomeEId()
    {
        ConNome();
        C.internetManager.RegistraPlayer("Anna");
        Cmd("wait 0.1");
    }

    void Registrati(string mail, string password)
    {
        Cmd("click Opzioni", "wait 0.3", "click Registrati", "wait 0.3", "type Registrati/Mail " + mail, "type Registrati/Password " + password, "click Registrati/Ok", "wait 0.5");
    }

    [Fact]
    public void LaPrimaVittoriaRegistraIlGiocatoreLeAltreInvianoIlPunteggio()
    {
        Gioca();
        // The first win registers the player on the server with score 0, and the next win sends
        // the score, which must be 3 after it.
        VinciLivello();
        Assert.False(string.IsNullOrEmpty(C.idGiocatore));
        ServerGioco.Giocatore io = server.giocatori.Find(g => g.id == C.idGiocatore);
        Assert.Equal(("Anna", 0), (io.nome, io.punteggio));

        Cmd("click Prossimo", "wait 3");
        VinciLivello();
        Assert.Equal(3, io.punteggio);
        Assert.Contains("<idGiocatore>" + io.id + "</idGiocatore>", C.Decode64(PlayerPrefs.GetString("saveFile").Split('*')[0]));
    }

    [Fact]
    public void RegistrarsiAbilitaOkPoiOgniSalvataggioVaNelCloud()
    {
        ConNomeEId();
        // Cmd's type appends to the field: a two-character password keeps Ok hidden, and adding
        // "c" enables it.
        Cmd("click Opzioni", "wait 0.3", "click Registrati", "wait 0.3", "type Registrati/Mail anna@x.it", "type Registrati/Password ab");
        Assert.DoesNotContain("[Ok", Host.Schermo());
        Cmd("type Registrati/Password c", "click Registrati/Ok", "wait 0.5");
        Assert.Equal("Signed up", C.promptManager.scrittaPrompt.text);
        Assert.True(C.registrato && C.activity_Prompt.activeSelf);
        // Once registered, any save, such as adding coins, uploads the encoded save to the
        // account.
        C.AggiungiSoldi(10);
        Cmd("wait 0.1");
        Assert.Equal(C.saveFileEncoded, Account("anna@x.it").salvataggio);
    }

    [Fact]
    public void UnaMailGiaUsataDaIlPromptDiFallimento()
    {
        ConNomeEId();
        // The mail is already taken, so signing up fails and the player stays unregistered.
        server.account["anna@x.it"] = new ServerGioco.Account { mail = "anna@x.it", password = "altra" };
        Registrati("anna@x.it", "abc");
        Assert.Equal("Mail already in use", C.promptManager.scrittaPrompt.text);
        Assert.False(C.registrato);
        // Dismissing the failure prompt returns to the sign-up form.
        Cmd("click Prompt/Ok", "wait 0.5");
        Assert.True(C.activity_Registrati.activeSelf);
    }

    [Fact]
    public void AccedereCaricaIlSalvataggioCloudEConPasswordErrataFallisce()
    {
        ConNomeEId();
        Registrati("anna@x.it", "segreta");
        C.livello = 5;
        C.AggiungiSoldi(77);
        Cmd("wait 0.1");

        // Clearing PlayerPrefs and restarting removes the local save, so only the cloud copy holds
        // the 77 coins and level 5.
        PlayerPrefs.DeleteAll();
        Riavvia();
        Cmd("type Nome Anna", "click InserisciNome/Ok", "wait 0.5");
        Cmd("click Opzioni", "wait 0.3", "click Login", "wait 0.3", "type Login/Mail anna@x.it", "type Login/Password sbagliata", "click Login/Ok", "wait 0.5");
        Assert.Equal("Wrong mail or password", C.promptManager.scrittaPrompt.text);
        Assert.Equal(0, C.soldi);

        Cmd("click Prompt/Ok", "wait 0.5");
        // The field is emptied first because type appends.
        Trova<TMP_InputField>("Login/Password").text = "";
        Cmd("type Login/Password segreta", "click Login/Ok", "wait 0.5");
        Assert.Equal("Welcome back! Save loaded", C.promptManager.scrittaPrompt.text);
        Assert.Equal((77, 5, true), (C.soldi, C.livello, C.registrato));
        Assert.Equal("77", Trova<UnityEngine.UI.Text>("MainMenu/Soldi").text);
    }

    [Fact]
    public void SenzaConnessioneRegistrarsiDiceConnessioneAssenteESvuotaMailEPassword()
    {
        ConNomeEId();
        // With the server disposed, the request fails, and mail and password are cleared so
        // nothing is left half-set.
        server.Dispose();
        Registrati("anna@x.it", "abc");
        Assert.Equal("No connection, try again later", C.promptManager.scrittaPrompt.text);
        Assert.Equal(("", ""), (C.mailGiocatore, C.passwordGiocatore));
        Assert.False(C.registrato);
    }

    [Fact]
    public void IlSuggerimentoArrivaAlServerPoiTornaAlMenu()
    {
        ConNome();
        // Neither the short text nor the text with a tag appended enables Ok.
        Cmd("click Feedback", "wait 0.3", "type Feedback/Testo ok");
        Assert.DoesNotContain("[Ok", Host.Schermo());
        Cmd("type Feedback/Testo </align>");
        Assert.DoesNotContain("[Ok", Host.Schermo());
        Trova<TMP_InputField>("Feedback/Testo").text = "";
        // The sent text reaches the server once. The field then shows a thank-you and hides Ok,
        // and after 1.5 s the menu returns.
        Cmd("type Feedback/Testo Bel gioco", "click Feedback/Ok");
        Assert.Equal(new[] { "Bel gioco" }, server.suggerimenti);
        Assert.Equal("Grazie! / Thank you!", Trova<TMP_InputField>("Feedback/Testo").text);
        Assert.DoesNotContain("[Ok", Host.Schermo());
        Cmd("wait 1.5");
        Assert.False(C.activity_Feedback.activeSelf);
        Assert.True(C.activity_MainMenu.activeSelf);
    }

    [Fact]
    public void MoneteInAttesaCheNonSonoUnNumeroNonCambianoNulla()
    {
        ConNome();
        // An unknown id makes the server reply with a non-number, so pendantMoney stays 0 and the
        // error is logged.
        C.idGiocatore = "999";
        C.internetManager.GetPendantMoney();
        Cmd("wait 0.1");
        Assert.Equal(0, C.pendantMoney);
        Assert.Contains("Errore: giocatore sconosciuto", log.ToString());
    }

    [Fact]
    public void ScaricaPlayersChiedeSoloLaFinestraMancante()
    {
        ConNome();
        InternetManager rete = C.internetManager;
        // The leaderboard has 10 rows, and the first three are already filled.
        rete.numeroGiocatoriLeaderboard = 10;
        rete.leaderboardCompleta = new ClasseRigaLeaderboard[10];
        for (int i = 0; i < 10; i++) rete.leaderboardCompleta[i] = new ClasseRigaLeaderboard();
        for (int i = 0; i < 3; i++) rete.leaderboardCompleta[i] = new ClasseRigaLeaderboard { posizione = i, nome = "gia" };

        // Asking for 50 rows from 0 fetches only the 7 missing rows, starting at position 3. The
        // three existing rows keep their values, and position 9 lands at index 9.
        rete.ScaricaPlayers(0, 50);
        Cmd("wait 0.1");
        Assert.Equal(7, rete.giocatoriScaricati.Length);
        Assert.Equal(3, rete.giocatoriScaricati[0].posizione);
        Assert.Equal("gia", rete.leaderboardCompleta[2].nome);
        Assert.Equal(9, rete.leaderboardCompleta[9].posizione);

        rete.giocatoriScaricati = null;
        // Rows 4 to 6 are already filled, so no request is made and giocatoriScaricati stays null.
        rete.ScaricaPlayers(4, 3);
        Cmd("wait 0.1");
        Assert.Null(rete.giocatoriScaricati);
    }

    [Fact]
    public void IlParserLeggeRigheEListeDiRighe()
    {
        // Rows are separated by '*' and fields by '_' in the order position, name, best score,
        // avatar. A non-numeric score becomes 0, and a trailing '*' adds no empty row.
        ClasseRigaLeaderboard[] righe = Parser.GiocatoriScaricati("0_Luca_42_1*1_Sara_x_2");
        Assert.Equal((0, "Luca", 42, 1), (righe[0].posizione, righe[0].nome, righe[0].bestScore, righe[0].avatar));
        Assert.Equal((1, "Sara", 0, 2), (righe[1].posizione, righe[1].nome, righe[1].bestScore, righe[1].avatar));
        Assert.Equal(2, Parser.GiocatoriScaricati("0_Luca_42_1*1_Sara_x_2*").Length);
        Assert.Equal(-1, new ClasseRigaLeaderboard().posizione);
    }
}
