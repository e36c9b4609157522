/*
 * Shows a sliding chat panel in three modes: a tooltip that hides itself after a delay, a text
 * message that stays up, and a question with two answer buttons. Each public entry point first
 * switches which text objects are active, then sets the text, stops any pending animation
 * coroutine and starts Animazione. Animazione shows the canvas and calls Entra, which tweens the
 * panel in from off screen. Esci tweens it back out toward the edge it came from, remembered in
 * posizioneUltimoMessaggio, and hides the canvas when the tween ends. All tweens and waits use
 * real time, so they keep running when the time scale is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LorrariaChat : Singleton<LorrariaChat>
{
    public enum PromptType
    {
        TiPiace,
        Valuta,
        Registrati

    }

    public enum Posizione
    {
        Su,
        Giu,
    };

    public enum Espressione
    {
        Felice,
        Triste,
        Arrabbiato,
    };

    public AnimationCurve curvaEntrata;
    public AnimationCurve curvaUscita;

    [Header("Callback")]
    public UnityEvent callbackValutaNo;
    public UnityEvent callbackValutaSi;
    

    [Header("References")]
    public RectTransform pannello;
    public GameObject canvasLorrariaChat;
    public Text scrittaTesto;
    public Text scrittaDomanda;
    public Text scrittaRisposta1;
    public Text scrittaRisposta2;
    public GameObject objRisposta1;
    public GameObject objRisposta2;


    /// <summary>
    /// Read once in Start from the panel's height; if pannello is unset it stays 0 and both edges
    /// collapse to plus or minus 300.
    /// </summary>
    private float altezzaPannello;
    private bool isAnimating;
    private Posizione posizioneUltimoMessaggio;
    private Coroutine coroutineAnimazione;


    [Header("Estetica")]
    public float velocitaTransizione = 0.2f;



    protected LorrariaChat() { } // guarantee this will be always a singleton only - can't use the constructor!



    private void Start()
    {
        if (pannello)
        {
            altezzaPannello = pannello.sizeDelta.y;
        }
    }

    public void Tooltip(string messaggio, float tempo = 2f, Posizione posizione = Posizione.Su)
    {
        #region MyRegion
        scrittaDomanda.gameObject.SetActive(false);
        objRisposta1.gameObject.SetActive(false);
        objRisposta2.gameObject.SetActive(false);

        scrittaTesto.gameObject.SetActive(true);
        #endregion

        // Must run after the SetActive calls above, because CambiaScritta picks its target by
        // whether scrittaDomanda is active.
        CambiaScritta(messaggio);

        // isAnimating stays true only while a tooltip is waiting, since the other modes finish
        // Animazione in the same frame; stopping it keeps the old tooltip's Esci from hiding this
        // new message.
        if (isAnimating)
        {
            StopCoroutine(coroutineAnimazione);
        }
        coroutineAnimazione = StartCoroutine(Animazione(posizione, tempo, true));
    }

    public void Scritta(string messaggio, Posizione posizione = Posizione.Su)
    {
        #region MyRegion
        scrittaDomanda.gameObject.SetActive(false);

        objRisposta1.gameObject.SetActive(false);
        objRisposta2.gameObject.SetActive(false);

        scrittaTesto.gameObject.SetActive(true);
        #endregion

        CambiaScritta(messaggio);

        if (isAnimating)
        {
            StopCoroutine(coroutineAnimazione);
        }

        coroutineAnimazione = StartCoroutine(Animazione(posizione));
    }

    public void Prompt(string domanda, string risposta1, string risposta2, PromptType richiesta, Posizione posizione = Posizione.Giu)
    {
        #region SettaObjetti
        scrittaDomanda.gameObject.SetActive(true);
        objRisposta1.gameObject.SetActive(true);
        objRisposta2.gameObject.SetActive(true);

        scrittaTesto.gameObject.SetActive(false);
        #endregion


        switch (richiesta)
        {
            case PromptType.Valuta:
                // Only Valuta assigns callbacks; other prompt types leave the buttons with
                // whatever callbackTap they already had.
                objRisposta1.GetComponent<Bottone>().callbackTap = callbackValutaNo;
                objRisposta2.GetComponent<Bottone>().callbackTap = callbackValutaSi;
                break;
            default:
                Debug.Log("Prompt vuoto!");
                break;
        }

        CambiaScritta(domanda);
        CambiaRisposte(risposta1, risposta2);

        if (isAnimating)
        {
            StopCoroutine(coroutineAnimazione);
        }

        coroutineAnimazione = StartCoroutine(Animazione(posizione));
    }

    System.Collections.IEnumerator Animazione(Posizione posizione, float tempo = 0f, bool isTooltip = false)
    {
        canvasLorrariaChat.gameObject.SetActive(true);

        isAnimating = true;
        Entra(posizione);
        if (isTooltip)
        {
            // The wait adds the entry tween's duration, so the message is fully visible for tempo
            // seconds; with tempo 2 and velocitaTransizione 0.2, Esci starts after 2.2 real
            // seconds.
            yield return new WaitForSecondsRealtime(tempo + velocitaTransizione);
            Esci();
        }
        isAnimating = false;
    }

    private void Entra(Posizione posizione)
    {
        posizioneUltimoMessaggio = posizione;

        float partenza = 0;
        float destinazione = 0;
        // Parte dall'alto
        if (posizione == Posizione.Su)
        {
            // With altezzaPannello 100 the panel starts at 350 and slides down to 250.
            partenza = 300 + (altezzaPannello / 2);
            destinazione = 300 - (altezzaPannello / 2);
        }
        else // Parte dal basso
        {
            // Mirror of the top case: with height 100 it starts at -350 and slides up to -250.
            partenza = -300 - (altezzaPannello / 2);
            destinazione = -300 + (altezzaPannello / 2);
        }

        // Posiziona il pannello fuori dall'inquadratura
        pannello.anchoredPosition = new Vector2(0, partenza);

        // cancella eventuali animazioni del LeanTween sul pannello
        if (LeanTween.isTweening(pannello))
        {
            // Cancelling drops a running exit tween together with its Disattiva callback, so the
            // canvas is not hidden under the new message.
            LeanTween.cancel(pannello);
        }

        LeanTween.moveY(pannello, destinazione, velocitaTransizione).setEase(curvaEntrata).setIgnoreTimeScale(true);
    }

    public void Esci()
    {
        float destinazione = 0;
        // Animazione verso l'alto
        if (posizioneUltimoMessaggio == Posizione.Su)
        {
            destinazione = 300 + (altezzaPannello / 2);
        }
        else // Animazione verso il basso
        {
            destinazione = -300 - (altezzaPannello / 2);
        }

        // cancella eventuali animazioni del LeanTween sul pannello
        if (LeanTween.isTweening(pannello))
        {
            LeanTween.cancel(pannello);
        }

        // Disattiva runs only when this exit tween completes, hiding the canvas after the panel is
        // off screen.
        LeanTween.moveY(pannello, destinazione, velocitaTransizione).setEase(curvaUscita).setOnComplete(Disattiva).setIgnoreTimeScale(true);
    }

    private void Disattiva()
    {
        canvasLorrariaChat.gameObject.SetActive(false);
    }

    private void CambiaScritta(string messaggio)
    {
        if (scrittaDomanda.gameObject.activeSelf)
        {
            scrittaDomanda.text = messaggio;
        }
        else
        {
            scrittaTesto.text = messaggio;
        }
    }

    private void CambiaRisposte(string risposta1, string risposta2)
    {
        scrittaRisposta1.text = risposta1;
        scrittaRisposta2.text = risposta2;
    }

    private void CambiaFaccia(Espressione espressione)
    {

    }

    public void TestCancellami()
    {
        Debug.Log("fuizniona");
    }
}
