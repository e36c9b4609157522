using UnityEngine;
using UnityEngine.UI;

public class Activity_Opzioni : MonoBehaviour
{
	public Toggle toggleMusica;
	public GameObject gruppoRegistraLogin;
	public GameObject registrati;
	public GameObject valuta;

    /// <summary>
    /// The screen is refreshed each time it opens, so it matches the current controller state.
    /// </summary>
    private void OnEnable()
    {
        AggiornaOpzioni();
    }

	/// <summary>
	/// Aggiorna le opzioni
	/// </summary>
    public void AggiornaOpzioni(){
		toggleMusica.isOn = Singleton<Controller>.Instance.musica;
		if (Singleton<Controller>.Instance.registrato)
		{
			gruppoRegistraLogin.SetActive(false);
		}
		else
		{
			gruppoRegistraLogin.SetActive(true);
		}
		// se id non è sbagliato (e io so che è sbagliato o vuoto quando non si scarica nulla)
		if (string.IsNullOrEmpty(Singleton<Controller>.Instance.idGiocatore))
		{
			registrati.SetActive(false);
		}
		else
		{
			registrati.SetActive(true);
		}
		if (Singleton<Controller>.Instance.valutato)
		{
			valuta.SetActive(false);
		}
		else
		{
			valuta.SetActive(true);
		}
    }

}
