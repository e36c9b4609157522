using UnityEngine;

/// <summary>
/// Classe di comportamento della schermata dello shop
/// </summary>
public class Activity_Shop : MonoBehaviour{
    public GameObject pulsanteIAP;

    /// <summary>
    /// Quando esci dallo shop mentre stai giocando riprendi la pausa
    /// </summary>
    public void Riprendi()
    {
        // This acts only while a level controller exists, and calls the same Pausa as the pause
        // screen.
        if (GameObject.FindGameObjectWithTag("ControllerLivello") && GameObject.FindGameObjectWithTag("ControllerLivello").GetComponent<ControllerLivelloManager>())
        {
            GameObject.FindGameObjectWithTag("ControllerLivello").GetComponent<ControllerLivelloManager>().Pausa();
        }
    }

    /// <summary>
    /// Nasconde i pulsanti IAP se il gioco non è connesso (E NON DOVREBBE SERVIRE MAI)
    /// </summary>
    public void HideIAP(){
        // The IAP button is visible only while InternetManager reports a connection.
        pulsanteIAP.SetActive(Singleton<InternetManager>.Instance.connesso);
    }
}
