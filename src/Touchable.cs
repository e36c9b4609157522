/*
 * Reads the left mouse button, or a touch that Unity reports as one, once per frame. It turns the
 * pointer into a world position and sends one reused Tocco to the press, drag or release
 * listeners. The Tocco is filled on press, then updated on each later frame.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Legge il puntatore e lo passa come Tocco agli ascoltatori: pressione, trascinamento e rilascio.
/// </summary>
public class Touchable : MonoBehaviour
{
	[System.Serializable]
	public class ToccoEvent : UnityEvent<Tocco>
	{}

	[Header("Callback")]
	public ToccoEvent callbackPremuto = new ToccoEvent();
	public ToccoEvent callbackTrascinato = new ToccoEvent();
	public ToccoEvent callbackRilasciato = new ToccoEvent();

	private Tocco tocco = new Tocco();

	void Update()
	{
		// Frames with no press, hold or release return early, with no event fired.
		if (!Input.GetMouseButtonDown(0) && !Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0))
		{
			return;
		}

		Vector2 posizione = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		if (Input.GetMouseButtonDown(0))
		{
			tocco.posizioneWorld = posizione;
			tocco.delta = Vector2.zero;
			// Il tocco è sull'oggetto se cade dentro il suo collider
			Collider collider = GetComponent<Collider>();
			if (collider)
			{
				Bounds bordi = collider.bounds;
				// Only x and y are checked against the 3D collider's bounds; z is ignored.
				tocco.isOnGameObject = posizione.x >= bordi.min.x && posizione.x <= bordi.max.x && posizione.y >= bordi.min.y && posizione.y <= bordi.max.y;
			}
			else
			{
				tocco.isOnGameObject = false;
			}
			callbackPremuto.Invoke(tocco);
		}
		else
		{
			// The delta is measured from the position of the previous event; on the release frame,
			// Rilasciato receives it too.
			tocco.delta = posizione - tocco.posizioneWorld;
			tocco.posizioneWorld = posizione;
			if (Input.GetMouseButton(0))
			{
				callbackTrascinato.Invoke(tocco);
			}
			else
			{
				callbackRilasciato.Invoke(tocco);
			}
		}
	}
}
