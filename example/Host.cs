/*
 * Drives the game without a screen, from text commands. Avvia registers the menu and level scene
 * builders, loads the menu and runs frames. Esegui then parses each command line, feeds in
 * pointer, key, tilt or text input, and advances frames so the input takes effect. Objects are
 * found by hierarchy path among the active ones, and the last match wins unless an index is given.
 * Schermo turns the Controller state, each enabled canvas's panels and the running level into
 * lines of text. The last pointer position is kept between commands, so a release lifts at the
 * spot of the last touch or move.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// La parte del motore e del giocatore: registra le scene, carica MenuHome, fa girare i frame ed esegue i comandi.
/// </summary>
public static class Host
{
	/// <summary>
	/// This is computed once, from the screen size at the moment Host is first used; tap, click and
	/// drag all act at this point.
	/// </summary>
	public static readonly Vector3 CentroSchermo = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
	static Vector3 ultimoTocco = CentroSchermo;

	/// <summary>Registra le due scene, carica MenuHome e lascia partire il gioco</summary>
	public static void Avvia(float secondi = 3)
	{
		SceneManager.RegisterScene(ScenaMenu.Nome, ScenaMenu.Costruisci);
		SceneManager.RegisterScene(ScenaGioco.Nome, ScenaGioco.Costruisci);
		SceneManager.LoadScene(ScenaMenu.Nome);
		Engine.Run(secondi);
	}

	/// <summary>Esegue un comando del giocatore e restituisce quello che stampa</summary>
	public static string Esegui(string riga)
	{
		// The line splits into at most three parts, so for type the text keeps its spaces: "type
		// Nome hello world" gives parti[2] = "hello world".
		string[] parti = riga.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (parti.Length == 0)
		{
			return "";
		}
		switch (parti[0])
		{
			case "tap":
				// A tap is a press and then a release at the centre, and each of the two runs one
				// frame.
				Puntatore(true, CentroSchermo);
				Puntatore(false, CentroSchermo);
				return "";
			case "touch":
			case "move":
				// touch and move behave the same way: the pointer is held down at the given x and
				// y and one frame runs.
				Puntatore(true, new Vector3(Numero(parti[1]), Numero(parti[2]), 0));
				return "";
			case "release":
				Puntatore(false, ultimoTocco);
				return "";
			case "click":
				return Click(parti[1]);
			case "type":
				return Scrivi(parti[1], parti.Length > 2 ? parti[2] : "");
			case "drag":
				return Trascina(parti[1], Numero(parti[2]));
			case "key":
				// Key names are matched ignoring case, so "key space" gives KeyCode.Space.
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parti[1], true));
				Engine.Frame();
				return "";
			case "tilt":
				// Only x is set; y and z are reset to 0 on every tilt.
				Input.acceleration = new Vector3(Numero(parti[1]), 0, 0);
				Engine.Frame();
				return "";
			case "wait":
				Engine.Run(Numero(parti[1]));
				return "";
			case "screen":
				return Schermo();
			case "quit":
				Application.Quit();
				return "";
			default:
				return "unknown command: " + parti[0];
		}
	}

	static float Numero(string testo)
	{
		// The invariant culture means decimals use a dot whatever the system locale.
		return float.Parse(testo, CultureInfo.InvariantCulture);
	}

	static void Puntatore(bool premuto, Vector3 posizione)
	{
		// The position is stored before the frame, so a later release lifts at this same spot.
		ultimoTocco = posizione;
		Input.SetMouse(premuto, posizione);
		Engine.Frame();
	}

	static string Nome(GameObject oggetto)
	{
		// Instantiated copies carry the "(Clone)" suffix; stripping it lets paths match the names
		// given at build time.
		return oggetto.name.Replace("(Clone)", "");
	}

	static string Percorso(GameObject oggetto)
	{
		// The path is built from the root down: Contenuto under Leaderboard gives
		// "Leaderboard/Contenuto".
		return oggetto.transform.parent == null ? Nome(oggetto) : Percorso(oggetto.transform.parent.gameObject) + "/" + Nome(oggetto);
	}

	static IEnumerable<GameObject> Attivi(GameObject radice)
	{
		// An inactive object cuts off its whole subtree. Otherwise the walk is depth-first, with
		// each parent before its children and the children in child order.
		if (!radice.activeInHierarchy)
		{
			yield break;
		}
		yield return radice;
		for (int i = 0; i < radice.transform.childCount; i++)
		{
			foreach (GameObject figlio in Attivi(radice.transform.GetChild(i).gameObject))
			{
				yield return figlio;
			}
		}
	}

	/// <summary>L'oggetto attivo con quel nome o percorso che sta più in alto (l'ultimo disegnato), o l'n-esimo con NOME#n</summary>
	public static GameObject Trova<T>(string nome)
	{
		string[] parti = nome.Split('#');
		// A path matches if it equals the name or ends with "/" plus the name, so both "Viewport"
		// and "Contenuto/Viewport" match "Leaderboard/Contenuto/Viewport". Only objects that have
		// a T component are counted.
		List<GameObject> trovati = Engine.Roots().SelectMany(Attivi).Where(o => (Percorso(o) == parti[0] || Percorso(o).EndsWith("/" + parti[0])) && o.GetComponent<T>() != null).ToList();
		// NOME#n counts from one in walk order, so "#1" is the first match; without "#" the last
		// match is taken. An index out of range, or no match at all, gives null.
		int indice = parti.Length > 1 ? int.Parse(parti[1]) - 1 : trovati.Count - 1;
		return indice >= 0 && indice < trovati.Count ? trovati[indice] : null;
	}

	static string Click(string nome)
	{
		GameObject oggetto = Trova<IPointerClickHandler>(nome);
		// The click goes straight to the found object without a raycast, and Execute reports false
		// when no handler received it.
		bool cliccato = ExecuteEvents.Execute<IPointerClickHandler>(oggetto, new PointerEventData { position = CentroSchermo }, (h, d) => h.OnPointerClick(d));
		Engine.Frame();
		return cliccato ? "" : "nothing to click: " + nome;
	}

	static string Scrivi(string nome, string testo)
	{
		GameObject oggetto = Trova<TMP_InputField>(nome);
		if (oggetto == null)
		{
			return "no field: " + nome;
		}
		// The literal escapes \n and \t in the command become a real newline and tab. Each
		// character is then appended with one frame after it, as if it were typed one at a time.
		foreach (char carattere in testo.Replace("\\n", "\n").Replace("\\t", "\t"))
		{
			TMP_InputField campo = oggetto.GetComponent<TMP_InputField>();
			campo.text += carattere;
			Engine.Frame();
		}
		return "";
	}

	/// <summary>Premi, tieni oltre la soglia, trascina in dieci passi e rilascia col movimento dell'ultimo</summary>
	static string Trascina(string nome, float dy)
	{
		GameObject oggetto = Trova<IDragHandler>(nome);
		if (oggetto == null)
		{
			return "nothing to drag: " + nome;
		}
		PointerEventData dati = new PointerEventData { position = CentroSchermo };
		ExecuteEvents.Execute<IPointerDownHandler>(oggetto, dati, (h, d) => h.OnPointerDown(d));
		// 0.15 s of frames run between the press and the first drag event.
		Engine.Run(0.15f);
		for (int i = 0; i < 10; i++)
		{
			// The move is split into ten equal steps: dy 200 gives a delta of 20 each time, ending
			// 200 units above the centre.
			dati.delta = new Vector2(0, dy / 10);
			dati.position += dati.delta;
			ExecuteEvents.Execute<IDragHandler>(oggetto, dati, (h, d) => h.OnDrag(d));
			Engine.Frame();
		}
		// Pointer up comes before end drag, and both carry the delta of the last step.
		ExecuteEvents.Execute<IPointerUpHandler>(oggetto, dati, (h, d) => h.OnPointerUp(d));
		ExecuteEvents.Execute<IEndDragHandler>(oggetto, dati, (h, d) => h.OnEndDrag(d));
		Engine.Frame();
		return "";
	}

	/// <summary>Quello che vedrebbe il giocatore: le activities aperte e i loro testi, soldi e livello, e il livello in corso</summary>
	public static string Schermo()
	{
		StringBuilder testo = new StringBuilder();
		// FindObjectOfType gives the first Controller it finds, or null when there is none, and in
		// that case the status line is skipped.
		Controller controller = UnityEngine.Object.FindObjectOfType<Controller>();
		if (controller)
		{
			testo.AppendLine($"coins {controller.soldi}  level {controller.livello}  name '{controller.nomeGiocatore}'  games {controller.partite}  launches {controller.accensioni}");
		}
		// Ogni canvas acceso, a qualunque profondità
		foreach (Canvas canvas in Engine.Roots().SelectMany(Attivi).Select(o => o.GetComponent<Canvas>()).Where(c => c != null && c.enabled))
		{
			foreach (GameObject pannello in Pannelli(canvas.gameObject))
			{
				string contenuto = string.Join(" | ", Elementi(pannello, true));
				testo.AppendLine($"[{Nome(pannello)}] {contenuto}");
			}
		}
		GameController gioco = UnityEngine.Object.FindObjectOfType<GameController>();
		// The inizializzato check keeps fields that initialization fills from being read before it
		// has run.
		if (gioco && gioco.inizializzato)
		{
			// The distance is shown against the full length of the level, numeroOstacoli times
			// movimentoInAvanti.
			testo.AppendLine($"level {gioco.livello}: distance {gioco.playerTrans.position.z:F1} of {gioco.numeroOstacoli * gioco.movimentoInAvanti}, scale {gioco.playerTrans.localScale.z:F2}, combo {gioco.combo}, steps {gioco.passiFatti}, next ring's gap at {AngoloVarco(gioco):F0} deg from you, spin {gioco.scriptRotazione[0].rotazione.z:F0}{(gioco.vinto ? ", won" : "")}{(gioco.controllerLivelloManager.pausa ? ", paused" : "")}");
		}
		return testo.ToString();
	}

	/// <summary>Di quanto il varco del prossimo anello è girato rispetto al giocatore, da -180 a 180</summary>
	public static float AngoloVarco(GameController gioco)
	{
		// The result is 0 when there is no next ring: no array, every ring already passed, or the
		// slot destroyed.
		if (gioco.ostacoli == null || gioco.passiFatti >= gioco.ostacoli.Length || !gioco.ostacoli[gioco.passiFatti])
		{
			return 0;
		}
		float angolo = gioco.ostacoli[gioco.passiFatti].transform.eulerAngles.z;
		// Euler z runs from 0 to 360; values over 180 fold to negative, so 300 becomes -60.
		return angolo > 180 ? angolo - 360 : angolo;
	}

	static IEnumerable<GameObject> Pannelli(GameObject radice)
	{
		// A LeaderboardManager root, or the canvas under a LorrariaChat, counts as a single panel
		// named after itself. Any other canvas lists each of its active direct children as a
		// panel.
		if (radice.GetComponent<LeaderboardManager>() || radice.transform.parent && radice.transform.parent.GetComponent<LorrariaChat>())
		{
			return Attivi(radice).Take(1);
		}
		return Enumerable.Range(0, radice.transform.childCount).Select(i => radice.transform.GetChild(i).gameObject).Where(o => o.activeInHierarchy);
	}

	static IEnumerable<string> Elementi(GameObject oggetto, bool pannello = false)
	{
		// The panel itself is not printed as an element; only its contents are.
		string elemento = pannello ? null : Elemento(oggetto);
		if (elemento != null)
		{
			yield return elemento;
		}
		// Buttons (printed in brackets), leaderboard rows and the name keyboard are printed whole,
		// so their children are not listed again.
		if (elemento != null && elemento.StartsWith("[") || oggetto.GetComponent<RigaLeaderboard>() || oggetto.GetComponent<TastieraInserisciNome>())
		{
			yield break;
		}
		// The check looks two levels up, which matches Leaderboard/Contenuto/Viewport as it is
		// built in ScenaLeaderboard.
		if (oggetto.name == "Viewport" && oggetto.transform.parent.parent.GetComponent<ScrollRectPooling>() is ScrollRectPooling lista)
		{
			// Come la maschera della viewport: le righe dentro, dall'alto in basso
			RectTransform vista = (RectTransform)oggetto.transform;
			// Rows whose position text is empty are skipped. A row counts as visible when its
			// centre is within half the viewport height of the viewport centre, for example within
			// 400 for a height of 800.
			foreach (RigaLeaderboard riga in oggetto.GetComponentsInChildren<RigaLeaderboard>().Where(r => r.scrittaPosizione.text.Length > 0 && System.Math.Abs(r.transform.position.y - vista.position.y) < vista.sizeDelta.y / 2).OrderByDescending(r => r.transform.position.y))
			{
				yield return Elemento(riga.gameObject);
			}
			yield break;
		}
		for (int i = 0; i < oggetto.transform.childCount; i++)
		{
			GameObject figlio = oggetto.transform.GetChild(i).gameObject;
			if (figlio.activeInHierarchy)
			{
				foreach (string e in Elementi(figlio))
				{
					yield return e;
				}
			}
		}
	}

	static string Elemento(GameObject oggetto)
	{
		if (oggetto.GetComponent<TastieraInserisciNome>() is TastieraInserisciNome tastiera)
		{
			// The texts of the letter keys are joined together, and the confirm key is listed only
			// while it is active.
			return "keyboard '" + tastiera.testoOutput.text + "' keys " + string.Concat(tastiera.lettere.Select(l => l.text)) + (tastiera.bottoneConferma.activeSelf ? " [TastoConferma]" : "");
		}
		if (oggetto.GetComponent<TMP_InputField>() is TMP_InputField campo)
		{
			return "{" + Nome(oggetto) + ": " + campo.text + "}";
		}
		if (oggetto.GetComponent<Toggle>() is Toggle toggle)
		{
			return "(" + Nome(oggetto) + (toggle.isOn ? " on)" : " off)");
		}
		if (oggetto.GetComponent<Bottone>() is Bottone bottone)
		{
			// A button's label is the non-empty texts of its active descendants, joined with
			// spaces; Skip(1) leaves out the button itself.
			string etichetta = string.Join(" ", Attivi(oggetto).Skip(1).Select(o => o.GetComponent<Text>() ? o.GetComponent<Text>().text : o.GetComponent<TMP_Text>() ? o.GetComponent<TMP_Text>().text : "").Where(t => t.Length > 0));
			etichetta = etichetta.Length > 0 ? ": " + etichetta : "";
			// The result looks like "[Chiudi: Close]", with " disabled" added when attivo is false
			// and " equipped" added for an equipped shop item.
			return "[" + Nome(oggetto) + etichetta + (bottone.attivo ? "" : " disabled") + (oggetto.GetComponent<ElementoShop>() is ElementoShop elemento && elemento.equipaggiato ? " equipped" : "") + "]";
		}
		if (oggetto.GetComponent<RigaLeaderboard>() is RigaLeaderboard riga)
		{
			// The player's own row is recognised because its background has the leaderboard's
			// player colour.
			return "#" + riga.scrittaPosizione.text + " " + riga.scrittaNome.text + " " + riga.scrittaPunteggio.text + " " + (riga.immagineAvatar.sprite ? riga.immagineAvatar.sprite.name : "-") + (riga.sfondo.color == riga.leaderboardManager.coloreNomeGiocatore ? " <you>" : "");
		}
		string scritta = oggetto.GetComponent<Text>() ? oggetto.GetComponent<Text>().text : oggetto.GetComponent<TMP_Text>() ? oggetto.GetComponent<TMP_Text>().text : null;
		// Objects with no text, or with empty text, give null and are left out of the output.
		return string.IsNullOrEmpty(scritta) ? null : scritta;
	}
}
