/*
 * Builds the leaderboard prefab for the Controller. Its canvas root holds the LeaderboardManager
 * and a ScrollRectPooling. A content group holds a fixed-height viewport, the anchor rectangles
 * the pooling reads, a template row, a scrollbar, and close and share buttons. The pooling and the
 * manager get references to each other's pieces here. The scrollbar drives the list both through
 * its value event and through press and release triggers.
 */
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Costruttore;

/// <summary>
/// Il prefab della leaderboard e la sua riga: viewport, container, bordi, scrollbar, pulsanti.
/// </summary>
public static class ScenaLeaderboard
{
	/// <summary>
	/// These heights in UI units are shared by the viewport, the template row and the row gap
	/// handed to the pooling.
	/// </summary>
	public const float AltezzaViewport = 800, AltezzaRiga = 80, Gap = 10;

	public static void Costruisci(Controller controller)
	{
		// The builder is passed as a delegate, and its Controller parameter lets the close and
		// share buttons be bound inside the prefab.
		controller.leaderboardPrefab = Engine.AsPrefab(() => Prefab(controller));
	}

	/// <summary>Un rettangolo ancorato all'altezza ancoraY del genitore (0 in basso, 1 in alto)</summary>
	static RectTransform Ancorato(string nome, Transform genitore, float ancoraY, float y)
	{
		// With a width of 500 and zero height, each rectangle marks a horizontal line at its
		// anchor.
		RectTransform rect = Ui(nome, genitore, 500, 0).GetComponent<RectTransform>();
		// With both anchors at the same point, anchoredPosition is measured from the parent's
		// horizontal centre at height ancoraY; ancoraY 1 with y 0 puts the rectangle on the
		// parent's top edge.
		rect.anchorMin = rect.anchorMax = new Vector2(0.5f, ancoraY);
		rect.anchoredPosition = new Vector2(0, y);
		return rect;
	}

	static GameObject Prefab(Controller controller)
	{
		GameObject radice = Ui("Leaderboard", null, 720, 1280);
		radice.Con<Canvas>();
		radice.Con<GraphicRaycaster>();
		radice.Con<TransizioniUI>();
		LeaderboardManager manager = radice.Con<LeaderboardManager>();
		ScrollRectPooling pooling = radice.Con<ScrollRectPooling>();
		pooling.leaderboardManager = manager;
		manager.appariDopoInizializzazione = true;
		manager.tempoPrimaDiCentrareSuGiocatore = 0.3f;
		manager.coloreNomeGiocatore = new Color(1, 0.85f, 0.2f);

		GameObject contenuto = Ui("Contenuto", radice.transform, 720, 1280);
		contenuto.Con<CanvasGroup>();
		contenuto.Con<TransizioniUI>();
		manager.leaderboardRoot = contenuto;
		manager.canvasLeaderboard = radice;
		manager.indicatoreLoading = Ui("Caricamento", radice.transform, 500, AltezzaViewport).GetComponent<RectTransform>();
		Scritta("Testo", manager.indicatoreLoading, "Loading...", "Caricamento...", "Loading...");

		// La viewport; bordi ancorati in alto e in basso, il container appeso al bordo superiore
		RectTransform viewport = Ui("Viewport", contenuto.transform, 500, AltezzaViewport).GetComponent<RectTransform>();
		pooling.viewportLeaderBoard = viewport;
		pooling.bordoSuperiore = Ancorato("BordoSuperiore", viewport, 1, 0);
		pooling.bordoInferiore = Ancorato("BordoInferiore", viewport, 0, 0);
		// The container hangs from an anchor half a row below the viewport top, at y -40. With its
		// pivot at the top, it grows downward.
		RectTransform container = Ancorato("Container", Ancorato("Ancora", viewport, 1, -AltezzaRiga / 2), 1, 0);
		container.pivot = new Vector2(0.5f, 1);
		pooling.container = container;
		pooling.bordoSuperioreAnchored = Ancorato("BordoSuperioreAnchored", container, 1, 0);
		pooling.bordoInferioreAnchored = Ancorato("BordoInferioreAnchored", container, 1, 0);
		pooling.fondoContainer = Ancorato("FondoContainer", container, 0, 0);
		pooling.gapRighe = Gap;
		pooling.particellaInerzia = Oggetto("ParticellaInerzia", contenuto.transform).transform;
		pooling.curvaInerzia = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.3f, 0.7f), new Keyframe(1, 1));

		// La riga base, copiata per la pool
		GameObject riga = Ancorato("Riga", container, 1, 0).gameObject;
		// At 480 wide, the row is narrower than the 500-wide viewport.
		riga.GetComponent<RectTransform>().sizeDelta = new Vector2(480, AltezzaRiga);
		RigaLeaderboard scriptRiga = riga.Con<RigaLeaderboard>();
		scriptRiga.sfondo = riga.Con<Image>();
		scriptRiga.sfondo.color = new Color(0.2f, 0.2f, 0.3f);
		scriptRiga.scrittaPosizione = Scritta("Posizione", riga.transform);
		scriptRiga.scrittaNome = Scritta("Nome", riga.transform);
		scriptRiga.scrittaPunteggio = Scritta("Punteggio", riga.transform);
		scriptRiga.immagineAvatar = Ui("Avatar", riga.transform, 60, 60).Con<Image>();
		scriptRiga.leaderboardManager = manager;
		pooling.rigaBase = riga;
		// The same row object is both the pool's base row and the manager's row prefab.
		manager.rigaLeaderboardPrefab = scriptRiga;

		// Scrollbar: premuta guida la lista
		Scrollbar scrollbar = Ui("Scrollbar", contenuto.transform, 20, AltezzaViewport, 260, 0).Con<Scrollbar>();
		pooling.scrollbar = scrollbar;
		// This is a void listener, so the scrollbar's value is not forwarded and the method is
		// called with no argument.
		UnityEventTools.AddVoidPersistentListener(scrollbar.onValueChanged, pooling.AggiornaScrollviewDaPercentuale);
		EventTrigger trigger = scrollbar.gameObject.Con<EventTrigger>();
		// There is one trigger entry per event type, each storing its bool as the persistent
		// argument: press sends true and release sends false.
		foreach ((EventTriggerType tipo, bool premuta) in new[] { (EventTriggerType.PointerDown, true), (EventTriggerType.PointerUp, false) })
		{
			EventTrigger.Entry voce = new EventTrigger.Entry { eventID = tipo };
			UnityEventTools.AddBoolPersistentListener(voce.callback, pooling.SetScrollbarPremuta, premuta);
			trigger.triggers.Add(voce);
		}

		Pulsante("Chiudi", contenuto.transform, "Chiudi", "Close", controller.EsciLeaderboard);
		Pulsante("Condividi", contenuto.transform, "Condividi", "Share", controller.EntraSharingSet);
		// The root is returned inactive, so every copy made from it starts hidden.
		radice.SetActive(false);
		return radice;
	}
}
