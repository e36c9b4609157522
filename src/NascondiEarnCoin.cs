using UnityEngine;

public class NascondiEarnCoin : MonoBehaviour
{
	// lo script viene chiamato on enable
	// controlla se ci sono item che l'utente non ha ancora comprato (vuol dire che può comprarne uno)
	// Se è così torna true, il che vuol dire che c'è almeno un item in più da comprare (lanciando miniGame se non ha coins, lanciando shop se ne ha) 
	// Se non li ha comprati tutti lascia figlio (miniGame ti prende coins) e shop (lancia shop )

	private Controller controller;
	public GameObject compraMonete;

	public void Check ()
	{
		bool addOption = false;
		
		if(!controller)
		{
			// The stored reference is reused once set.
			controller = Controller.Instance; //utilizzo la controller instance direttamente perchè lo script attivo saranno altri (il personaggio)
			//quindi non c'è garanzia che l'ultimo script ad essere stato istanziato sia controller
		}
		
		// cicla tutto, se trova un item non comprato ne conclude che l'utente può comprare qualcosa
		if(controller.tipoShop == "Skin")
		{
			for(int i = 0; i < controller.skin.Length; i++)
			{
				if(!controller.skin[i])
				{
					// One unbought entry is enough to show the option; the loop keeps scanning but
					// the result cannot change.
					addOption = true;
				}
				
			}
		}
		else if(controller.tipoShop == "Aiuti")
		{
			for(int i = 0; i < controller.aiuti.Length; i++)
			{
				if(!controller.aiuti[i])
				{
					addOption = true;
				}
			}
		}
		
		//se ci sono opzioni di acquisto scrivo la scritta altrimenti niente
		
		compraMonete.SetActive(addOption);
	}
}
