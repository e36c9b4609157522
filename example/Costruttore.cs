/*
 * Builds scene objects in code with editor-side helpers. Oggetto creates and parents a GameObject,
 * and Ui adds a sized and positioned RectTransform on top of it. The text, input field and button
 * helpers then stack their components on a Ui object. A label gets a Traduzione only when an
 * Italian string is given. Button actions and activity links are stored as persistent listeners
 * through UnityEventTools, so the calls are saved on the events themselves.
 */
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Gli attrezzi dell'editor per costruire le scene in codice: oggetti, scritte, pulsanti e collegamenti persistenti.
/// </summary>
public static class Costruttore
{
	public static GameObject Oggetto(string nome, Transform genitore = null, bool attivo = true)
	{
		GameObject oggetto = new GameObject(nome);
		// Without a parent the object stays at the scene root; passing false to SetParent keeps
		// the local values, so a new object sits at its parent's origin.
		if (genitore)
		{
			oggetto.transform.SetParent(genitore, false);
		}
		oggetto.SetActive(attivo);
		return oggetto;
	}

	/// <summary>
	/// Each call adds a new component and returns it, so calling it twice for the same type gives
	/// two components wherever the type allows that.
	/// </summary>
	public static T Con<T>(this GameObject oggetto) where T : Component
	{
		return oggetto.AddComponent<T>();
	}

	public static GameObject Ui(string nome, Transform genitore, float larghezza = 100, float altezza = 100, float x = 0, float y = 0, bool attivo = true)
	{
		GameObject oggetto = Oggetto(nome, genitore, attivo);
		// Adding a RectTransform to a plain GameObject replaces its Transform, and the parent set
		// by Oggetto carries over.
		RectTransform rect = oggetto.Con<RectTransform>();
		rect.sizeDelta = new Vector2(larghezza, altezza);
		rect.anchoredPosition = new Vector2(x, y);
		return oggetto;
	}

	public static Text Scritta(string nome, Transform genitore, string testo = "", string ita = null, string eng = null)
	{
		Text scritta = Ui(nome, genitore, 300, 40).Con<Text>();
		scritta.text = testo;
		Traduci(scritta.gameObject, ita, eng);
		return scritta;
	}

	public static TMP_Text ScrittaTMP(string nome, Transform genitore, string testo = "", string ita = null, string eng = null)
	{
		TMP_Text scritta = Ui(nome, genitore, 300, 40).Con<TextMeshProUGUI>();
		scritta.text = testo;
		Traduci(scritta.gameObject, ita, eng);
		return scritta;
	}

	public static void Traduci(GameObject oggetto, string ita, string eng)
	{
		// With no Italian text nothing is added, even if English is given, and the object keeps
		// only the text already set.
		if (ita == null)
		{
			return;
		}
		Traduzione traduzione = oggetto.Con<Traduzione>();
		traduzione.ITA = ita;
		traduzione.ENG = eng;
	}

	public static TMP_InputField Campo(string nome, Transform genitore)
	{
		return Ui(nome, genitore, 400, 60).Con<TMP_InputField>();
	}

	/// <summary>
	/// Un pulsante con la sua etichetta; le azioni diventano chiamate persistenti di callbackTap
	/// </summary>
	public static Bottone Pulsante(string nome, Transform genitore, string ita, string eng, params UnityAction[] azioni)
	{
		GameObject oggetto = Ui(nome, genitore, 200, 80);
		oggetto.Con<Image>();
		Bottone bottone = oggetto.Con<Bottone>();
		// The label starts out showing the English text, and both languages go to its Traduzione.
		Scritta("Etichetta", oggetto.transform, eng, ita, eng);
		foreach (UnityAction azione in azioni)
		{
			// Actions are stored in params order, and that is the order in which they run on
			// callbackTap.
			UnityEventTools.AddPersistentListener(bottone.callbackTap, azione);
		}
		return bottone;
	}

	public static void Entra(UnityEventBase evento, Controller controller, GameObject activity)
	{
		// The activity is stored as the persistent argument, so every invocation of the event
		// calls EntraActivity with that same GameObject.
		UnityEventTools.AddObjectPersistentListener<GameObject>(evento, controller.EntraActivity, activity);
	}

	public static void Esci(UnityEventBase evento, Controller controller, GameObject activity)
	{
		UnityEventTools.AddObjectPersistentListener<GameObject>(evento, controller.EsciActivity, activity);
	}

	public static Sprite Immagine(string nome)
	{
		// This is an empty sprite that carries only a name, which is what Host reads when it
		// prints a leaderboard avatar.
		return new Sprite { name = nome };
	}

	public static AudioClip Suono(string nome, float secondi = 0.3f)
	{
		// The sample count is 44100 per second times secondi, truncated: the default 0.3 s gives
		// 13230 mono samples, not streamed.
		return AudioClip.Create(nome, (int)(44100 * secondi), 1, 44100, false);
	}

	public static AudioSource Sorgente(GameObject oggetto, AudioClip clip = null)
	{
		AudioSource sorgente = oggetto.Con<AudioSource>();
		sorgente.clip = clip;
		return sorgente;
	}
}
