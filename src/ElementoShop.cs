/*
 * Shop tile that, by tipoItem, takes its ClasseItemShop from ShopManager's itemAiuti or itemSkin
 * list at idItem, then shows its localized title and its icon. For ItemAiuto it also mirrors
 * Controller's bought and equipped flags and toggles the equipped halo. OnEnable runs before
 * Start, so on first activation the halo is set there and Popola then reapplies it. Skin tiles get
 * no bought or equipped handling here.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class ElementoShop : MonoBehaviour
{

	public enum TipoItem {ItemAiuto, ItemSkin}

	public TipoItem tipoItem;
	public int idItem;
	[Header("Non toccare")]
	public bool comprato;
	public bool equipaggiato;

	[Header ("Reference")]
	public TMP_Text scrittaNomeArticolo;
	public GameObject aloneEquipaggiamento;
	public Image iconaArticolo;
	[HideInInspector]
	public ClasseItemShop item;

	
	void Start ()
	{
		Popola();

	}

	/// <summary>
	/// Shows or hides the halo without touching equipaggiato, unlike Equipaggia.
	/// </summary>
	public void SetInUse(bool val)
	{
		aloneEquipaggiamento.SetActive(val);
	}


	public void Popola()
	{
		if(tipoItem == TipoItem.ItemAiuto)
		{
			item = ShopManager.Instance.itemAiuti[idItem];

			// Only ItemAiuto takes its equipped state from Controller; skins leave equipaggiato
			// unchanged.
			Equipaggia(Controller.Instance.aiutiEquipaggiati[idItem]);
		}
		else if(tipoItem == TipoItem.ItemSkin)
		{
			item = ShopManager.Instance.itemSkin[idItem];
		}
		
		// Any language other than English or Italian falls back to the English title.
		switch (Controller.Instance.lingua)
		{
			case SystemLanguage.English :
				scrittaNomeArticolo.text = item.titoloENG;
				break;
			
			case SystemLanguage.Italian :
				scrittaNomeArticolo.text = item.titoloITA;
				break;
			
			default :
				scrittaNomeArticolo.text = item.titoloENG;
				break;
		}

		iconaArticolo.sprite = item.icona;
		
	}

	public void Equipaggia(bool val)
	{
		equipaggiato = val;
		aloneEquipaggiamento.SetActive(val);
	}

	void OnEnable()
	{
		if(tipoItem == TipoItem.ItemAiuto)
		{
			if(Controller.Instance.aiuti[idItem])
			{
				comprato = true;
			
				// Equipaggia is called here only with true, so re-enabling never hides a halo
				// already shown.
				if(Controller.Instance.aiutiEquipaggiati[idItem])
				{
					Equipaggia(Controller.Instance.aiutiEquipaggiati[idItem]);
				}
			}
		}

	}


}
