using TMPro;
using UnityEngine;

public class PromptManager : Singleton<PromptManager>
{
    [Header("References")]
    public TMP_Text scrittaPrompt;
    public Bottone bottonePrompt;
    [Header("Messaggi")]
    public ClasseStringaMessaggio[] messaggi;

    // Controller
    private Controller controller;

    protected PromptManager() { } // guarantee this will be always a singleton only - can't use the constructor!



    /// <summary>
    /// Controller is taken after 0.02 real seconds. A CaricaPrompt call before then finds
    /// controller unset.
    /// </summary>
    private System.Collections.IEnumerator Start()
    {
        yield return new WaitForSecondsRealtime(0.02f);

        scrittaPrompt.richText = true;
        controller = Singleton<Controller>.Instance;
    }

    public void CaricaPrompt(string id)
    {
        int indicePrompt = 0;

        // Trova il prompt corretto
        for (int i = 0; i < messaggi.Length; i++)
        {
            // No break, so with duplicate ids the last one wins. An unknown id falls back to index
            // 0.
            if (messaggi[i].idPrompt == id)
            {
                indicePrompt = i;
            }
        }
        
 
        // Cambia scritta base sulla lingua del giocatore
        if (controller.lingua == SystemLanguage.Italian)
        {
            scrittaPrompt.text = messaggi[indicePrompt].messaggioITA;
        }
        else
        {
            scrittaPrompt.text = messaggi[indicePrompt].messaggioENG;
        }

        // Agiunta la callback al bottone esegui
        bottonePrompt.callbackTap.RemoveAllListeners();
        // The button gets this message's own UnityEvent in place of the previous one.
        bottonePrompt.callbackTap = messaggi[indicePrompt].callback;
    }
}
