/*
 * Drives the message windows in a started game with a name entered: the prompt screen for a keyed
 * message and its Ok button, the chat overlay's timed and lasting text, and its two-answer rating
 * question. Each test calls the chat or controller directly, then lets time pass with wait
 * commands before reading the UI state.
 */
using UnityEngine;
using Xunit;

public class PromptTest : Partita
{
    [Fact]
    public void IlPromptMostraIlMessaggioEIlSuoPulsanteNeEsegueLaCallback()
    {
        ConNome();
        // The key LoginFailure must map to the text checked below; Ok then hides the prompt and
        // shows the login screen.
        C.EntraPrompt("LoginFailure");
        Cmd("wait 0.3");
        Assert.Equal("Wrong mail or password", C.promptManager.scrittaPrompt.text);
        Cmd("click Prompt/Ok", "wait 0.5");
        Assert.False(C.activity_Prompt.activeSelf);
        Assert.True(C.activity_Login.activeSelf);
    }

    [Fact]
    public void LaChatEntraEdEsceDopoIlTempo()
    {
        ConNome();
        LorrariaChat chat = LorrariaChat.Instance;
        // Shown for 1 second: the checks at 0.3 and at 0.3 + 1.2 = 1.5 seconds fall on either side
        // of that time.
        chat.Tooltip("Ciao", 1);
        Cmd("wait 0.3");
        Assert.True(chat.canvasLorrariaChat.activeSelf);
        Assert.Equal("Ciao", chat.scrittaTesto.text);
        // The panel's vertical anchored position must be 300 minus half its own height, compared
        // to 3 decimal places.
        Assert.Equal(300 - chat.pannello.sizeDelta.y / 2, chat.pannello.anchoredPosition.y, 3);
        Cmd("wait 1.2");
        Assert.False(chat.canvasLorrariaChat.activeSelf);

        // Unlike Tooltip, this text has no time limit and is still up after 3 seconds, until Esci
        // is called.
        chat.Scritta("Resto qui");
        Cmd("wait 3");
        Assert.True(chat.canvasLorrariaChat.activeSelf);
        chat.Esci();
        Cmd("wait 0.3");
        Assert.False(chat.canvasLorrariaChat.activeSelf);
    }

    [Fact]
    public void LeRisposteDiValutaEseguonoCallbackValutaNoECallbackValutaSi()
    {
        ConNome();
        LorrariaChat chat = LorrariaChat.Instance;
        chat.Prompt("Ti piace?", "No", "Sì", LorrariaChat.PromptType.Valuta);
        Cmd("wait 0.3");
        Assert.Equal(("Ti piace?", "No", "Sì"), (chat.scrittaDomanda.text, chat.scrittaRisposta1.text, chat.scrittaRisposta2.text));
        Assert.False(chat.scrittaTesto.gameObject.activeSelf);
        // The first answer closes the chat and leaves valutato false; the second, on a new prompt,
        // sets it.
        Cmd("click Risposta1", "wait 0.3");
        Assert.False(chat.canvasLorrariaChat.activeSelf);
        Assert.False(C.valutato);

        chat.Prompt("Ti piace?", "No", "Sì", LorrariaChat.PromptType.Valuta);
        Cmd("wait 0.3", "click Risposta2", "wait 0.3");
        Assert.False(chat.canvasLorrariaChat.activeSelf);
        Assert.True(C.valutato);
    }
}
