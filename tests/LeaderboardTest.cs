/*
 * Drives the pooled leaderboard list with commands and with direct moves of its container. It
 * checks which indices the 11 pooled rows show, where the list stops, the scrollbar kept in step
 * with it, and when missing rows are downloaded. Most tests begin with ApriComeGiocatore, which
 * logs in as the server player of a given rank, restarts and opens the leaderboard. Row indices
 * are zero-based, so index 29 shows rank "30", and an entry of leaderboardCompleta that is not
 * downloaded yet has a negative posizione.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LeaderboardTest : Partita
{
    ScrollRectPooling Lista => Object.FindObjectOfType<ScrollRectPooling>();
    LeaderboardManager Manager => Object.FindObjectOfType<LeaderboardManager>();
    InternetManager Rete => C.internetManager;
    RectTransform Container => (RectTransform)Lista.container;
    const float Passo = ScenaLeaderboard.AltezzaRiga + ScenaLeaderboard.Gap;

    /// <summary>The ranks the pooled rows show, top to bottom.</summary>
    int[] Righe() => Lista.GetComponentsInChildren<RigaLeaderboard>().OrderByDescending(r => r.transform.position.y).Select(r => r.posizione).ToArray();

    ServerGioco.Giocatore ApriComeGiocatore(int rango)
    {
        ConNome();
        // Ranks here are by score descending, with ties broken by ascending numeric id, so rank 30
        // is ElementAt(29).
        ServerGioco.Giocatore io = server.giocatori.OrderByDescending(g => g.punteggio).ThenBy(g => int.Parse(g.id)).ElementAt(rango - 1);
        C.idGiocatore = io.id;
        C.Salva();
        Riavvia();
        Cmd("click Classifica", "wait 2");
        return io;
    }

    [Fact]
    public void SiApreCentrataSulGiocatoreESiScorreScaricandoLeRigheMancanti()
    {
        ServerGioco.Giocatore io = ApriComeGiocatore(30);
        Assert.Equal((60, 30), (Rete.numeroGiocatoriLeaderboard, Rete.posizioneGiocatore));
        // At rank 30 the list opens on indices 23 to 33, a window that holds the player's index
        // 29.
        Assert.Equal(Enumerable.Range(23, 11), Righe());
        RigaLeaderboard mia = Lista.GetComponentsInChildren<RigaLeaderboard>().Single(r => r.posizione == 29);
        Assert.Equal(("30", io.nome, io.punteggio.ToString(), "skin" + io.avatar), (mia.scrittaPosizione.text, mia.scrittaNome.text, mia.scrittaPunteggio.text, mia.immagineAvatar.sprite.name));
        Assert.Equal(Manager.coloreNomeGiocatore, mia.sfondo.color);
        Assert.Contains("<you>", Host.Schermo());
        Assert.True(Rete.leaderboardCompleta[55].posizione < 0);

        // A long drag reaches the bottom, and the rows fetched there include index 55, which then
        // carries its own posizione.
        Cmd("drag Leaderboard 3000", "wait 3");
        Assert.True(Lista.posizioneRigaInAlto >= 48);
        Assert.Equal(Enumerable.Range(Lista.posizioneRigaInAlto, 11), Righe());
        Assert.Equal(55, Rete.leaderboardCompleta[55].posizione);
        Assert.Equal(Rete.leaderboardCompleta[55].nome, Lista.GetComponentsInChildren<RigaLeaderboard>().Single(r => r.posizione == 55).scrittaNome.text);

        Cmd("drag Leaderboard -300", "wait 2");
        int[] righe = Righe();
        Assert.True(righe[0] < 51);
        Assert.Equal(Enumerable.Range(righe[0], 11), righe);
    }

    [Fact]
    public void LaScrollbarGuidaLaListaELaListaLaScrollbar()
    {
        ApriComeGiocatore(30);
        // Largest container offset: the span of 60 rows with their 59 gaps, less the viewport
        // height. The scrollbar reads 1 at offset 0 and 0 at this maximum, so an offset of half
        // the maximum gives 0.5.
        float massimo = (59 * Passo - ScenaLeaderboard.Gap) - ScenaLeaderboard.AltezzaViewport + Passo;
        Assert.Equal((massimo - Container.anchoredPosition.y) / massimo, Lista.scrollbar.value, 3);
        Cmd("drag Scrollbar 400", "wait 1");
        // The reverse mapping: dragging the scrollbar must move the container to (1 - value) times
        // the maximum, and the rows must follow it.
        Assert.Equal((1 - Lista.scrollbar.value) * massimo, Container.anchoredPosition.y, 1);
        Assert.Equal(Enumerable.Range(Lista.posizioneRigaInAlto, 11), Righe());
    }

    [Fact]
    public void LeRigheSiRiciclanoInAltoInBassoESaltanoQuandoEsceTuttaLaPool()
    {
        ApriComeGiocatore(30);
        // Moves of 1, 3, -2, 20 and -25 pitches. The moves of 20 and 25 exceed the 11 pooled rows,
        // so the pool must jump instead of recycling one row at a time.
        foreach (float spostamento in new[] { Passo, 3 * Passo, -2 * Passo, 20 * Passo, -25 * Passo })
        {
            Container.anchoredPosition += new Vector2(0, spostamento);
            Cmd("wait 0.05");
            // Expected top index from the offset: 3.5 pitches gives ceil(2.4999) = 3, and exactly
            // 3 pitches gives ceil(1.9999) = 2. One row either way is allowed.
            int alto = Mathf.CeilToInt(Container.anchoredPosition.y / Passo - 1.0001f);
            Assert.Equal(Enumerable.Range(Lista.posizioneRigaInAlto, 11), Righe());
            Assert.InRange(Lista.posizioneRigaInAlto, alto - 1, alto + 1);
        }
    }

    [Fact]
    public void InFondoSiVedeLUltimaRiga()
    {
        ApriComeGiocatore(60);
        RectTransform viewport = Lista.viewportLeaderBoard;
        // Two ways to the bottom: list drags that include a drag back up, and scrollbar drags.
        // After each, the last index, 59, must lie within the viewport's height around its centre.
        foreach (string[] comandi in new[] { new[] { "drag Leaderboard 3000", "drag Leaderboard -300", "drag Leaderboard 3000" }, new[] { "drag Scrollbar 1000", "drag Scrollbar -1000" } })
        {
            foreach (string comando in comandi) Cmd(comando, "wait 3");
            RigaLeaderboard ultima = Lista.GetComponentsInChildren<RigaLeaderboard>().SingleOrDefault(r => r.posizione == 59);
            Assert.NotNull(ultima);
            Assert.InRange(ultima.transform.position.y, viewport.position.y - ScenaLeaderboard.AltezzaViewport / 2, viewport.position.y + ScenaLeaderboard.AltezzaViewport / 2);
        }
    }

    [Fact]
    public void LaListaRestaTraIlPrimoELUltimoGiocatore()
    {
        ApriComeGiocatore(30);
        // An offset above the top snaps back to 0, and one far past the bottom snaps to the same
        // maximum as in the scrollbar test.
        Container.anchoredPosition = new Vector2(0, -500);
        Cmd("wait 0.05");
        Assert.Equal(0, Container.anchoredPosition.y);
        Container.anchoredPosition = new Vector2(0, 99999);
        Cmd("wait 0.05");
        Assert.Equal((59 * Passo - ScenaLeaderboard.Gap) - ScenaLeaderboard.AltezzaViewport + Passo, Container.anchoredPosition.y, 2);
    }

    [Fact]
    public void UnaRigaSenzaDatiMostraSegnapostoESpegneLEvidenziazione()
    {
        ApriComeGiocatore(30);
        RigaLeaderboard riga = Lista.GetComponentsInChildren<RigaLeaderboard>().Single(r => r.posizione == 29);
        // Index -1 shows rank 0 and placeholders. An empty entry at index 40 still shows its rank,
        // 41, with the placeholder name.
        riga.Cambia(-1);
        Assert.Equal(("0", "__", "0"), (riga.scrittaPosizione.text, riga.scrittaNome.text, riga.scrittaPunteggio.text));
        Rete.leaderboardCompleta[40] = new ClasseRigaLeaderboard();
        riga.Cambia(40);
        Assert.Equal(("41", "__"), (riga.scrittaPosizione.text, riga.scrittaNome.text));
        // The highlight follows the index: 29 is the player's own row at rank 30, and 30 belongs
        // to someone else.
        riga.Cambia(29);
        Assert.Equal(Manager.coloreNomeGiocatore, riga.sfondo.color);
        riga.Cambia(30);
        Assert.Equal(Manager.coloreNomiAltriGiocatori, riga.sfondo.color);
    }

    [Fact]
    public void ScaricaSoloSeUnaRigaVisibileMancaENessunDownloadECorso()
    {
        ApriComeGiocatore(30);
        // Blanking a visible row's entry calls for a download, but none starts while isDownloading
        // is set. Once it is cleared, the entry is fetched again and the flag goes back to false.
        Rete.leaderboardCompleta[28] = new ClasseRigaLeaderboard();
        Manager.isDownloading = true;
        Cmd("wait 1");
        Assert.True(Rete.leaderboardCompleta[28].posizione < 0);
        Manager.isDownloading = false;
        Cmd("wait 1");
        Assert.Equal(28, Rete.leaderboardCompleta[28].posizione);
        Assert.False(Manager.isDownloading);
    }

    [Fact]
    public void ChiudereECondividere()
    {
        ApriComeGiocatore(30);
        C.livello = 7;
        Cmd("click Condividi", "wait 0.3");
        Assert.Equal(("7", "Anna"), (C.scrittaLivelloSharing.text, C.scrittaNomeGiocatoreSharing.text));
        Assert.False(C.containerActivities.GetComponent<Canvas>().enabled);
        Cmd("click SharingSet/Chiudi", "click Leaderboard/Contenuto/Chiudi", "wait 1");
        Assert.Null(Object.FindObjectOfType<LeaderboardManager>());
        Assert.True(C.containerActivities.GetComponent<Canvas>().enabled);
    }

    [Fact]
    public void DopoUnaVittoriaSiApreLaClassificaPiccola()
    {
        Gioca();
        C.idGiocatore = server.giocatori[0].id;
        VinciLivello();
        Cmd("wait 2");
        Assert.Equal(new Vector2(500, 560), Lista.viewportLeaderBoard.sizeDelta);
        Assert.Contains("<you>", Host.Schermo());
    }

    [Fact]
    public void SenzaIdIlPulsanteESpentoEOfflineLaPosizioneLoDice()
    {
        ConNome();
        // Without a player id the button reads as disabled and a click opens nothing. With an id
        // and a restart it is enabled, and an offline restart shows "offline" for the position.
        Assert.Contains("[Classifica: Leaderboard disabled]", Host.Schermo());
        Cmd("click Classifica", "wait 1");
        Assert.Null(Object.FindObjectOfType<LeaderboardManager>());

        C.idGiocatore = server.giocatori[0].id;
        C.Salva();
        Riavvia();
        Assert.Contains("[Classifica: Leaderboard]", Host.Schermo());
        Assert.Equal(Rete.posizioneGiocatore.ToString(), Object.FindObjectOfType<ScrittaPosizioneLeaderboard>().scritta.text);
        Riavvia(online: false);
        Assert.Equal("offline", Object.FindObjectOfType<ScrittaPosizioneLeaderboard>().scritta.text);
    }
}
