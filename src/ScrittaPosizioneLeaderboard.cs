/*
 * Shows the player's leaderboard position from InternetManager, refreshed on every enable. It
 * shows "offline" when there is no player id, no connection, or a negative position.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrittaPosizioneLeaderboard : MonoBehaviour
{

	public Controller controller;
	public InternetManager internetManager;
	
	public Text scritta;
	
    public void AggiornaScritta ()
    {
        if(!string.IsNullOrEmpty(controller.idGiocatore) && internetManager.connesso && internetManager.posizioneGiocatore >= 0)
        {
            // Concatenating with string.Empty turns the int into its decimal text, so 7 becomes
            // "7".
            scritta.text = string.Empty + internetManager.posizioneGiocatore;
        }
        else
        {
        	 scritta.text = "offline";	
        }
    }

    void OnEnable()
    {
        AggiornaScritta();
    }
}
