/*
 * Tests the name screen that Avvia shows at first launch. A name typed into the input field or
 * built on the on-screen keyboard is stored in nomeGiocatore and saved, and confirming it opens
 * the main menu. The field removes forbidden characters, and the keyboard handles capitals,
 * deletion and a minimum and maximum length, showing the confirm button only for a valid length.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class NomeTest : Partita
{
    [Fact]
    public void IlCampoNomeSalvaEApreIlMenu()
    {
        Avvia();
        Cmd("type Nome Anna", "click InserisciNome/Ok", "wait 0.5");
        Assert.Equal("Anna", C.nomeGiocatore);
        Assert.True(C.activity_MainMenu.activeSelf);
        Assert.False(C.activity_InserisciNome.activeSelf);
        // The save's first '*' segment is base64-decoded to find the name tag.
        Assert.Contains("<nomeGiocatore>Anna</nomeGiocatore>", C.Decode64(PlayerPrefs.GetString("saveFile").Split('*')[0]));
    }

    [Fact]
    public void CaratteriVietatiTolteEOkNascostoConSoliSpazi()
    {
        Avvia();
        GameObject ok = C.activity_InserisciNome.GetComponent<Activity_InserisciNome>().pulsanteOk;
        // A name made only of spaces keeps Ok hidden.
        Cmd("type Nome    ");
        Assert.False(ok.activeSelf);
        TMP_InputField campo = Trova<TMP_InputField>("Nome");
        campo.text = "Ab";
        // Each forbidden character appended to the field is removed again, so the text stays "Ab".
        // Ok shows once real letters are present.
        foreach (char vietato in "_*\0\n\r\\'\"\t%")
        {
            campo.text += vietato;
            Assert.Equal("Ab", campo.text);
        }
        Assert.True(ok.activeSelf);
    }

    [Fact]
    public void LaTastieraConfermaPassaIlNomeSenzaSpazi()
    {
        Avvia();
        // The trailing space typed before confirming is dropped from the stored name.
        Cmd("click TastoA", "click TastoN", "click TastoN", "click TastoA", "click TastoSpazio", "click TastoConferma", "wait 0.5");
        Assert.Equal("Anna", C.nomeGiocatore);
        Assert.True(C.activity_MainMenu.activeSelf);
    }

    [Fact]
    public void TastieraMaiuscoleCancellaELunghezzaMassima()
    {
        Avvia();
        TastieraInserisciNome tastiera = Object.FindObjectOfType<TastieraInserisciNome>();
        Cmd("click TastoA", "click TastoB");
        Assert.Equal("Ab", tastiera.stringaNome);
        // After the first letter, the keys switch to lowercase, so key 21 shows "c".
        Assert.Equal("c", tastiera.lettere[21].text);
        Cmd("click TastoBlocMaiusc", "click TastoC", "click TastoD");
        Assert.Equal("AbCD", tastiera.stringaNome);
        Cmd("click TastoCancella");
        Assert.Equal("AbC", tastiera.stringaNome);
        Cmd("click TastoCancellaTutto");
        Assert.Equal("", tastiera.stringaNome);
        Assert.False(tastiera.bottoneConferma.activeSelf);
        // Clearing the name capitalises the first letter again. With caps lock on, the keys stay
        // uppercase after it.
        Cmd("click TastoB", "click TastoC");
        Assert.Equal(("BC", "C"), (tastiera.stringaNome, tastiera.lettere[21].text));
        Cmd("click TastoCancellaTutto");
        // With a minimum of 3, confirm appears at three letters and disappears again at two.
        tastiera.lunghezzaMinima = 3;
        Cmd("click TastoA", "click TastoB", "click TastoC");
        Assert.True(tastiera.bottoneConferma.activeSelf);
        Cmd("click TastoCancella");
        Assert.False(tastiera.bottoneConferma.activeSelf);
        Cmd("click TastoCancellaTutto");

        for (int i = 0; i < tastiera.lunghezzaMassima; i++)
        {
            Cmd("click TastoQ");
        }
        // At the maximum length, one more key is rejected, the name stays unchanged and suonoWrong
        // plays on audio channel 0.
        Cmd("wait 0.1", "click TastoW");
        Assert.Equal(new string('Q', tastiera.lunghezzaMassima), tastiera.stringaNome);
        Assert.Same(tastiera.suonoWrong, Object.FindObjectOfType<AudioManager>().canali[0].clip);
    }
}
