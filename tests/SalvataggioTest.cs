/*
 * Checks the save kept in PlayerPrefs under saveFile, a Base64 payload and a hash joined by '*'.
 * One test writes every field and reads them back into a new controller, one alters the payload
 * after start-up and expects the save discarded, and one loads arrays shorter than the
 * controller's.
 */
using UnityEngine;
using Xunit;

public class SalvataggioTest : Partita
{
    /// <summary>
    /// Builds a bare controller with arrays of lengths 3, 2 and 2, which set how far Carica fills a
    /// shorter saved array.
    /// </summary>
    static Controller NuovoController()
    {
        Controller c = new GameObject("Controller").AddComponent<Controller>();
        c.skin = new bool[3];
        c.aiuti = new bool[2];
        c.aiutiEquipaggiati = new bool[2];
        return c;
    }

    [Fact]
    public void SalvaPoiCaricaRipristinaOgniValore()
    {
        Controller c = NuovoController();
        c.idGiocatore = "7"; c.nomeGiocatore = "Anna"; c.mailGiocatore = "a@b"; c.passwordGiocatore = "pwd";
        c.haChiestoDiRegistrarsi = true; c.valutato = true; c.haChiestoDiValutare = true; c.musica = false;
        c.livello = 12; c.soldi = 345; c.skin = new[] { true, false, true }; c.aiuti = new[] { false, true };
        c.aiutiEquipaggiati = new[] { false, true }; c.skinEquipaggiata = 2; c.accensioni = 5; c.partite = 9;
        c.Salva();

        // Clears the engine and reloads prefs, as Riavvia does, so d can read only what Salva
        // persisted.
        Engine.Reset();
        PlayerPrefs.Reload();
        Controller d = NuovoController();
        d.Carica();

        Assert.Equal(("7", "Anna", "a@b", "pwd"), (d.idGiocatore, d.nomeGiocatore, d.mailGiocatore, d.passwordGiocatore));
        // registrato is never set on c and is expected false after loading.
        Assert.Equal((false, true, true, true, false), (d.registrato, d.haChiestoDiRegistrarsi, d.valutato, d.haChiestoDiValutare, d.musica));
        Assert.Equal((12, 345, 2, 5, 9), (d.livello, d.soldi, d.skinEquipaggiata, d.accensioni, d.partite));
        Assert.Equal(new[] { true, false, true }, d.skin);
        Assert.Equal(new[] { false, true }, d.aiuti);
        Assert.Equal(new[] { false, true }, d.aiutiEquipaggiati);
    }

    [Fact]
    public void UnSalvataggioManomessoVieneCancellatoENonCaricato()
    {
        ConNome("Anna");
        string salvato = PlayerPrefs.GetString("saveFile");
        // Changes the money tag in the decoded payload and re-encodes it, keeping the old hash
        // half: a save "P*H" becomes Encode64(changed P) + "*H".
        PlayerPrefs.SetString("saveFile", C.Encode64(C.Decode64(salvato.Split('*')[0]).Replace("<soldi>0</soldi>", "<soldi>99999</soldi>")) + "*" + salvato.Split('*')[1]);
        PlayerPrefs.Save();

        Riavvia();
        Assert.Contains("Hacker noob.", log.ToString());
        Assert.Equal(0, C.soldi);
        Assert.Equal("", C.nomeGiocatore);
        Assert.True(C.activity_InserisciNome.activeSelf);
        Assert.DoesNotContain("99999", C.Decode64(PlayerPrefs.GetString("saveFile").Split('*')[0]));
    }

    [Fact]
    public void UnArraySalvatoPiuCortoSiCompletaConFalse()
    {
        Controller c = NuovoController();
        string corto = c.Encode64("<skin>1_1</skin>\n<aiuti>1</aiuti>\n");
        // The hash is taken over the encoded payload, so the check passes; skin then loads as 1_1
        // padded to three entries and aiuti as 1 padded to two.
        PlayerPrefs.SetString("saveFile", corto + "*" + c.Sha1(corto));
        c.Carica();
        Assert.Equal(new[] { true, true, false }, c.skin);
        Assert.Equal(new[] { true, false }, c.aiuti);
    }
}
