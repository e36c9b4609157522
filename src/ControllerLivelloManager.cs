/*
 * Per-level companion to the global Controller. On Start it creates the Controller from a prefab
 * if none tagged "Controller" exists, applies each equipped help through callbackAiuti and raises
 * callbackInizializza. It toggles pause from Escape or buttons, keeps the score alongside a salted
 * shadow copy to spot tampering, and on a win raises callbackFinalizza before calling
 * Controller.Vinto.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class ControllerLivelloManager : MonoBehaviour {


	[HideInInspector]
	public Controller controller;
	public UnityEvent callbackRewardedAd, callbackPausa, callbackInizializza, callbackFinalizza;
	public UnityEvent[] callbackAiuti;
	public bool pausa;
	[SerializeField]
	private int punteggio;
	[SerializeField]
	private float salt;
	[SerializeField]
	private double punteggioFalso;

	[Header("References")]
	public GameObject pulsantePausa;
	public GameObject controllerPrefab;
	public bool noControllerOnStart;
	[Header("DevelopMode")]
	[Tooltip("Se stai costruendo il gioco")]
	public bool developMode;

	void Start()
	{
		// In develop mode controller stays null, and the methods that check controller skip their
		// work.
		if (developMode)
		{
			return;
		}

		if (GameObject.FindGameObjectWithTag("Controller") == null)
		{
			Instantiate(controllerPrefab, Vector3.zero, Quaternion.identity);
			noControllerOnStart = true;
		}
		else
		{
			noControllerOnStart = false;
		}

		// A new random salt for each level; AumentaPunteggio adds salt times each increment to
		// punteggioFalso, so salt 0.5 with points 10 and then 4 gives 14 and 7.0.
		salt = Random.value;
		controller = Controller.Instance;

		for (int i = 0; i < controller.aiutiEquipaggiati.Length; i++)
		{
			if (controller.aiutiEquipaggiati[i])
			{
				SetAiuto(i);
			}
		}

		callbackInizializza.Invoke();
	}

	public void LivelloPronto()
	{
		if (controller)
		{
			controller.EsciActivity(controller.activity_LoadingGame);
		}

	}

	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape) && controller)
		{
			if (!controller.activity_Shop.activeSelf && !controller.activity_DettaglioShop.activeSelf
			    && !controller.activity_Pausa.activeSelf)
			{
				Pausa();
			}
		}	
	}

	public void AumentaPunteggio (int punti)
	{
		punteggio += punti;
		punteggioFalso += (double) salt * punti;
	}

	public bool PunteggioCraccato ()
	{
		// Compares punteggio × salt with the shadow value within float tolerance; a score changed
		// without AumentaPunteggio no longer matches.
		if (!Mathf.Approximately(punteggio * salt, (float) punteggioFalso))
		{
			return true;
		}
		return false;
	}

	public void Pausa()
	{
		Pausa(false);
	}

	/// <summary>
	/// Ignored while the loading, end-of-level or purchase screens are open. callbackPausa fires
	/// both on entering and on leaving pause, so listeners get the same event in both directions.
	/// </summary>
	public void Pausa (bool senzaMenu = false)
	{
		if (controller.activity_LoadingGame.activeSelf || controller.activity_MenuFineLivello.activeSelf ||
		    controller.activity_IAP.activeSelf)
		{
			return;
		}
		pausa = !pausa;

		if (pausa)
		{
			callbackPausa.Invoke();
			if (!senzaMenu)
			{
				controller.EntraActivity(controller.activity_Pausa);
			}
			pulsantePausa.SetActive(false);
		}
		else
		{
			if (!senzaMenu)
			{
				controller.EsciActivity(controller.activity_Pausa);
			}
			callbackPausa.Invoke();
			pulsantePausa.SetActive(true);
		}
	}

	public void NeedHelp()
	{
		// Pauses without opening the pause menu, then opens the shop on its help section.
		Pausa(true);
		controller.SetShop("Aiuti");
		controller.EntraActivity(controller.activity_Shop);
	}

	public void SetAiuto(int idAiuto)
	{
		callbackAiuti[idAiuto].Invoke();
	}

	public void Vinto()
	{
		callbackFinalizza.Invoke();
		if (controller)
		{
			controller.Vinto();
		}
	}
}
