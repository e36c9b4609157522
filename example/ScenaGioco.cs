/*
 * Builds the level scene in code. A root holds the level manager and a GameController whose fields
 * are filled with the player, camera, sounds, particles, ring container and ring prefabs. A
 * full-screen touch area and the level canvas complete the scene. Rotation input reaches the
 * GameController through the touch area's persistent listeners, and the manager's initialize,
 * pause and help events call the GameController in turn. Each ring prefab has twelve segments with
 * a gap at the bottom, and the gap's width depends on the prefab index.
 */
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;
using static Costruttore;

/// <summary>
/// La scena del livello costruita in codice: manager del livello, GameController, giocatore, anelli, tocco e interfaccia.
/// </summary>
public static class ScenaGioco
{
	public const string Nome = "Gioco";
	/// <summary>
	/// Segments are put on this layer and the GameController raycast mask is built from it, so the
	/// two change together.
	/// </summary>
	public const int LayerOstacoli = 8;
	public const float RaggioAnello = 3;
	/// <summary>Il corpo di un anello sta così avanti rispetto al suo punto, così chi ci atterra è già passato.</summary>
	public const float OffsetCorpoAnello = -2;
	/// <summary>Spicchi di un anello e, per ogni prefab, quanti ne mancano (il varco) a partire dal basso.</summary>
	public const int Spicchi = 12;
	/// <summary>
	/// These are gap sizes in segments per prefab index, narrowing from 6 of 12 down to 3 of 12;
	/// the length of the array sets how many ring prefabs exist.
	/// </summary>
	public static readonly int[] VarchiPrefab = { 6, 6, 5, 5, 4, 4, 3, 3 };

	/// <summary>Il modo di input del livello, scelto all'avvio</summary>
	public static GameController.TipoInput tipoInput = GameController.TipoInput.PickPick;

	public static void Costruisci()
	{
		GameObject radice = Oggetto("Gioco");
		radice.tag = "Gioco";

		GameObject oggettoManager = Oggetto("ControllerLivello", radice.transform);
		oggettoManager.tag = "ControllerLivello";
		ControllerLivelloManager manager = oggettoManager.Con<ControllerLivelloManager>();

		GameController gioco = Oggetto("GameController", radice.transform).Con<GameController>();
		// The value is copied at build time, so tipoInput has to be set before the scene is built.
		gioco.tipoInput = tipoInput;
		gioco.controllerLivelloManager = manager;
		gioco.numeroOstacoli = 8;
		gioco.bpm = 0.25f;
		gioco.velocitaIngrandimento = 1;
		gioco.distanzaRaycast = 1;
		// The mask has only bit 8 set, which is 256.
		gioco.layerMaskMia = 1 << LayerOstacoli;
		gioco.coloriSfondo = new[] { new Color(0.1f, 0.3f, 0.6f), Color.white, new Color(0.8f, 0.2f, 0.3f), Color.black, new Color(0.2f, 0.6f, 0.3f) };
		gioco.materialeOstacoli = new Material { name = "Ostacoli" };
		gioco.materialeSfondo = new Material { name = "Sfondo" };
		gioco.materialeTrail = new Material { name = "Trail" };
		gioco.audioCenter = Oggetto("AudioCenter", radice.transform).Con<AudioCenter>();
		gioco.beat = new[] { new ClasseBeat { beat1 = new bool[8], beat2 = new bool[8] } };
		gioco.lunghezzaSpartito = 8;
		gioco.oggettiDaScalare = new Transform[0];

		// Giocatore: myTrans avanza, playerTrans si rimpicciolisce con la combo
		GameObject giocatore = Oggetto("Giocatore", radice.transform);
		gioco.myTrans = giocatore.transform;
		GameObject corpo = Oggetto("Corpo", giocatore.transform);
		// The body sits one ring radius below the axis, at the bottom of the ring where the gap is
		// centred.
		corpo.transform.localPosition = new Vector3(0, -RaggioAnello, 0);
		gioco.playerTrans = corpo.transform;
		gioco.trail = corpo.Con<TrailRenderer>();
		gioco.puntiRaycast = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject punto = Oggetto("PuntoRaycast" + i, corpo.transform);
			// Four points sit at ±0.4 on x and y: indices 0 and 2 are on the left, and indices 0
			// and 1 are at the bottom.
			punto.transform.localPosition = new Vector3(i % 2 == 0 ? -0.4f : 0.4f, i < 2 ? -0.4f : 0.4f, 0);
			gioco.puntiRaycast[i] = punto.transform;
		}
		GameObject mesh = Oggetto("Mesh", corpo.transform);
		gioco.meshPlayer = mesh.transform;
		gioco.animatorMesh = mesh.Con<Animation>();
		BoxCollider trigger = corpo.Con<BoxCollider>();
		trigger.isTrigger = true;
		trigger.size = Vector3.one * 0.8f;
		corpo.Con<Palla>().gameController = gioco;
		GameObject corona = Oggetto("Corona", corpo.transform, false);
		corona.Con<SpriteRenderer>();
		gioco.corona = corona;
		GameObject telecamera = Oggetto("Telecamera", giocatore.transform);
		telecamera.tag = "MainCamera";
		// As a child of the moving player, 8 units behind it, the camera follows the forward
		// motion.
		telecamera.transform.localPosition = new Vector3(0, 0, -8);
		gioco.telecamera = telecamera.Con<Camera>();
		gioco.scrittaTimer = Oggetto("Timer", giocatore.transform).Con<TextMesh>();

		// Suoni e particelle
		GameObject audio = Oggetto("Audio", radice.transform);
		gioco.snare = Suono("snare");
		gioco.clap = Suono("clap");
		gioco.suonoComboFallita = Suono("comboFallita");
		gioco.suoni = new[] { Suono("colpito"), Suono("salto"), Suono("combo"), Suono("vinto") };
		gioco.speaker = Sorgente(audio);
		gioco.audioSfx = Sorgente(audio);
		gioco.audioCombo = Sorgente(audio, Suono("combo"));
		gioco.audioComboFallita = Sorgente(audio, gioco.suonoComboFallita);
		// These clips are 2 s and 60 s long, made the same way as the short effects.
		gioco.audioTimer = Sorgente(audio, Suono("timer", 2));
		gioco.audioMusica = Sorgente(audio, Suono("musica", 60));
		gioco.particelleColpito = new[] { Oggetto("ParticelleColpito", radice.transform).Con<ParticleSystem>(), Oggetto("ParticellePassato", radice.transform).Con<ParticleSystem>() };
		gioco.particelleMonete = Oggetto("ParticelleMonete", radice.transform).Con<ParticleSystem>();

		// Anelli: il contenitore gira, i prefab hanno un varco da passare
		GameObject contenitore = Oggetto("ContenitoreOstacoli", radice.transform);
		gioco.containerOstacoli = contenitore.transform;
		gioco.scriptRotazione = new[] { contenitore.Con<Rotazione>() };
		gioco.prefabOstacoli = new GameObject[VarchiPrefab.Length];
		for (int i = 0; i < VarchiPrefab.Length; i++)
		{
			// Each lambda gets its own copy of the loop index; capturing i directly would share
			// one variable across all the prefabs.
			int indice = i;
			gioco.prefabOstacoli[i] = Engine.AsPrefab(() => Anello(indice));
		}

		// Tocco su tutto lo schermo, lontano dagli anelli
		GameObject schermo = Oggetto("Touchable", radice.transform);
		schermo.transform.position = new Vector3(0, 0, -50);
		schermo.Con<BoxCollider>().size = new Vector3(100, 100, 0.1f);
		Touchable touchable = schermo.Con<Touchable>();
		// Both press and drag on this single collider drive the ring rotation through the
		// GameController.
		UnityEventTools.AddPersistentListener(touchable.callbackPremuto, gioco.RotazioneZero);
		UnityEventTools.AddPersistentListener(touchable.callbackTrascinato, gioco.CambiaRotazione);

		// Interfaccia del livello
		GameObject canvas = Ui("CanvasLivello", radice.transform, 720, 1280);
		canvas.Con<Canvas>();
		canvas.Con<GraphicRaycaster>();
		Bottone pausa = Pulsante("PulsantePausa", canvas.transform, "Pausa", "Pause", manager.Pausa);
		gioco.immaginePausa = pausa.GetComponent<Image>();
		manager.pulsantePausa = pausa.gameObject;
		// Because it is a child of the pause button, the help button is also switched off with
		// pausa through coseDaDisattivareAllaFine.
		Pulsante("Aiuto", pausa.transform, "Aiuto", "Help", manager.NeedHelp);
		gioco.coseDaDisattivareAllaFine = new[] { pausa.gameObject };
		GameObject combo = Ui("BloccoCombo", canvas.transform, 300, 150);
		combo.Con<TransizioniUI>();
		gioco.bloccoCombo = combo;
		gioco.scrittaCombo = Scritta("Combo", combo.transform);
		gioco.scrittaCombo2 = Scritta("ComboX", combo.transform, "x");
		gioco.animatorIndicatoreCombo = combo.Con<Animation>();

		UnityEventTools.AddPersistentListener(manager.callbackInizializza, gioco.Inizializza);
		UnityEventTools.AddPersistentListener(manager.callbackPausa, gioco.Pausa);
		// Index 0 is the invincible help and index 1 the small one, the same order as itemAiuti in
		// ScenaMenu.
		manager.callbackAiuti = new[] { new UnityEngine.Events.UnityEvent(), new UnityEngine.Events.UnityEvent() };
		UnityEventTools.AddPersistentListener(manager.callbackAiuti[0], gioco.AiutoInvincibile);
		UnityEventTools.AddPersistentListener(manager.callbackAiuti[1], gioco.AiutoPiccolo);
	}

	/// <summary>Un anello di spicchi attorno all'asse, senza quelli del varco in basso</summary>
	static GameObject Anello(int indice)
	{
		GameObject anello = Oggetto("Anello" + indice);
		int varco = VarchiPrefab[indice];
		for (int i = 0; i < Spicchi; i++)
		{
			// Lo spicchio 0 è in basso (270 gradi); il varco è centrato lì
			if (SpicchioNelVarco(i, varco))
			{
				continue;
			}
			// Segment i sits at 270 + 30·i degrees: segment 3 is at 360, on the right, and segment
			// 6 is at 450, at the top.
			float angolo = 270 + i * 360f / Spicchi;
			float radianti = angolo * Mathf.PI / 180;
			GameObject spicchio = Oggetto("Spicchio" + i, anello.transform);
			spicchio.layer = LayerOstacoli;
			// Each segment lies on the circle of radius RaggioAnello and is shifted by
			// OffsetCorpoAnello on z, so segment 0 lands at about (0, -3, -2).
			spicchio.transform.localPosition = new Vector3(RaggioAnello * (float)System.Math.Cos(radianti), RaggioAnello * Mathf.Sin(radianti), OffsetCorpoAnello);
			spicchio.transform.localRotation = Quaternion.Euler(0, 0, angolo);
			// The box's local y length is one twelfth of the circumference, 2π·3/12 ≈ 1.57, and
			// the rotation turns it along the circle.
			spicchio.Con<BoxCollider>().size = new Vector3(1.2f, 2 * Mathf.PI * RaggioAnello / Spicchi, 0.5f);
		}
		return anello;
	}

	/// <summary>Gli spicchi del varco sono quelli più vicini al basso, alternando i due lati</summary>
	public static bool SpicchioNelVarco(int spicchio, int varco)
	{
		// Segments are ranked by distance from the bottom, alternating sides: 0→0, 1→1, 11→2, 2→3,
		// 10→4, 3→5, 9→6. A gap of 5 therefore removes segments 0, 1, 11, 2 and 10.
		int ordine = spicchio == 0 ? 0 : spicchio <= Spicchi / 2 ? spicchio * 2 - 1 : (Spicchi - spicchio) * 2;
		return ordine < varco;
	}
}
