using UnityEngine;

/// <summary>
/// Transizioni di entrata e uscita di un pannello, con LeanTween e senza tenere conto del timeScale.
/// </summary>
public class TransizioniUI : MonoBehaviour
{
	[Header("Animazione")]
	public bool animazioneInUscita = true;
	public float tempoTransizione = 0.2f;

	void OnEnable()
	{
		Entrata();
	}

	// Mostra il pannello, anche se nascosto con l'alpha del CanvasGroup
	public void Appari()
	{
		if (GetComponent<CanvasGroup>())
		{
			GetComponent<CanvasGroup>().alpha = 1;
		}
		Entrata();
	}

	private void Entrata()
	{
		LeanTween.cancel(gameObject);
		transform.localScale = Vector3.zero;
		LeanTween.scale(gameObject, Vector3.one, tempoTransizione).setEase(LeanTweenType.easeInOutCirc).setIgnoreTimeScale(true);
	}

	public void Scompari(bool disattiva)
	{
		if (!animazioneInUscita)
		{
			return;
		}
		LeanTween.cancel(gameObject);
		LeanTween.scale(gameObject, Vector3.zero, tempoTransizione).setEase(LeanTweenType.easeInOutCirc).setIgnoreTimeScale(true).setOnComplete(() => {
			if (disattiva)
			{
				gameObject.SetActive(false);
			}
		});
	}
}
