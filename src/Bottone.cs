using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Il pulsante del gioco: un tap esegue callbackTap; un pulsante non attivo ignora i tap e appare scurito.
/// </summary>
public class Bottone : MonoBehaviour, IPointerClickHandler
{
	[Header("Callback")]
	public UnityEvent callbackTap = new UnityEvent();

	[Header("Stato")]
	public bool attivo = true;
	public float alphaDisattivo = 0.5f;

	public void OnPointerClick(PointerEventData eventData)
	{
		if (attivo)
		{
			callbackTap.Invoke();
		}
	}

	public void SetAttivo(bool val)
	{
		attivo = val;
		// Scurisce le grafiche del pulsante quando non è attivo
		foreach (Graphic grafica in GetComponents<Graphic>())
		{
			Color colore = grafica.color;
			colore.a = val ? 1f : alphaDisattivo;
			grafica.color = colore;
		}
	}
}
