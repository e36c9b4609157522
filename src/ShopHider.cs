using UnityEngine;

public class ShopHider : MonoBehaviour
{
	/// <summary>
	/// Se lo shop su cui sto appoggiato è sbagliato mi disattivo
	/// </summary>

	[Header ("'Aiuti' o 'Skin'")]
	public string compariSe;
	public GameObject oggettoDaMostrare;
	
	

	
	void OnEnable ()
	{
		// This compares against exact strings, so compariSe must match tipoShop exactly, including
		// case.
		if(Controller.Instance.tipoShop != compariSe)
		{
			oggettoDaMostrare.SetActive(false);
		}
		else
		{
			oggettoDaMostrare.SetActive(true);
		}
	}

}
