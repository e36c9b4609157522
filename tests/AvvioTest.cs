/*
 * Checks start-up through the Partita helpers: a first start with no saved name, starts after a
 * save restarted with Riavvia, and an offline start. The asserts read which screens are open and
 * which values survive a restart, such as the start count, the one-time prompts and the coins a
 * server player has waiting.
 */
using UnityEngine;
using Xunit;

public class AvvioTest : Partita
{
    [Fact]
    public void SenzaNomeApreLaSchermataDelNomeESalva()
    {
        Avvia();
        Assert.True(C.activity_InserisciNome.activeSelf);
        Assert.False(C.activity_LoadingGame.activeSelf || C.activity_FirstScreen.activeSelf);
        Assert.True(C.internetManager.connesso);
        Assert.Equal(new[] { true, false, false }, C.skin);
        Assert.Equal(0, C.accensioni);
        Assert.True(PlayerPrefs.HasKey("saveFile"));
        Assert.Null(GameObject.FindGameObjectWithTag("Gioco"));
    }

    [Fact]
    public void ConNomeApreIlMenuEChiedeUnaVoltaRegistrazioneEValutazione()
    {
        ConNome();
        C.idGiocatore = "999";
        C.accensioni = 3;
        C.Salva();

        // The start count saved as 3 reads 4 after this restart, and 5 after the next one below.
        Riavvia();
        Assert.Equal(4, C.accensioni);
        Assert.True(C.activity_MainMenu.activeSelf && C.set3DMainMenu.activeSelf);
        Assert.True(C.activity_VuoiRegistrarti.activeSelf && C.activity_VuoiValutare.activeSelf);
        Assert.True(C.haChiestoDiRegistrarsi && C.haChiestoDiValutare);

        // The prompts do not open again on this start, now that both were asked once.
        Riavvia();
        Assert.Equal(5, C.accensioni);
        Assert.False(C.activity_VuoiRegistrarti.activeSelf || C.activity_VuoiValutare.activeSelf);
    }

    [Fact]
    public void AlRitornoDaPremioDiBentornatoEMoneteInAttesa()
    {
        ConNome("Luca");
        // Tying the save to the server's first player makes that player's waiting coins arrive on
        // the next start.
        C.idGiocatore = server.giocatori[0].id;
        C.Salva();
        int attese = server.giocatori[0].moneteInAttesa;

        Riavvia();
        Assert.True(C.activity_PendantMoney.activeSelf && C.activity_WelcomeBackReward.activeSelf);
        Assert.Equal(attese.ToString(), C.scrittaPendantMoney.text);
        Assert.Equal(attese + C.welcomeBackReward, C.soldi);
        Assert.Equal(0, server.giocatori[0].moneteInAttesa);
        Assert.True(C.internetManager.posizioneGiocatore > 0);

        // A second start adds no money again and opens neither screen.
        Riavvia();
        Assert.Equal(attese + C.welcomeBackReward, C.soldi);
        Assert.False(C.activity_PendantMoney.activeSelf || C.activity_WelcomeBackReward.activeSelf);
    }

    [Fact]
    public void SenzaServerParteOffline()
    {
        ConNome(online: false);
        Assert.False(C.internetManager.connesso);
        Assert.True(C.activity_MainMenu.activeSelf);
        Assert.Equal("Anna", C.nomeGiocatore);
    }
}
