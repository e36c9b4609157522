/*
 * Runs one level of a tap-to-advance runner. Start waits until Inizializza is called, then
 * CreaOstacoli seeds the random generator with the level number, picks colours and spin, and
 * spawns obstacles spaced movimentoInAvanti apart along z. In PickPick mode a tap reaches
 * RotazioneZero, which calls Avanza: the player tweens one step forward, the combo grows and the
 * player shrinks, and a tap made mid-jump is queued in tapQueue. Raycast hits, or regrowing to
 * full size while a combo is active, call Colpito, which resets steps and combo and tweens back to
 * z = 0. Passing the last obstacle calls Vinto, and Time.timeScale is shared by hit stop, bullet
 * time and pause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    

    [Header("Variabili")]
    public int livello = 0;
    /// <summary>
    /// movimentoInAvanti is both the obstacle spacing and the length of one forward step;
    /// tempoMovimento is the duration of the obstacle scale tweens and of the return tween after a
    /// hit.
    /// </summary>
    public float dampingAccelerazione = 5, movimentoInAvanti = 15, tempoMovimento = 0.75f, fovIniziale = 65;
    public int tempoTimer = 3;
    [Range(0, 1)]
    public float difficolta = 0;
    public float velocitaRotazione = 0f;
    public bool invertiRotazioneOgniTap;
    /// <summary>
    /// Sign of the spin, either 1 or -1, flipped at random in CreaOstacoli.
    /// </summary>
    int modificatoreRotazione = 1;
    public Color[] coloriSfondo;
    public AudioCenter audioCenter;
    /// <summary>
    /// GetVolume loops over this many values, so samples must be at least this long.
    /// </summary>
    int qSamples = 1024; // array size
    float refValue = 0.1f; // RMS value for 0 dB

    [Header("Tutto")]

    public TrailRenderer trail;
    public Transform myTrans;
    public Transform playerTrans;
    public LayerMask layerMaskMia;
    public float distanzaRaycast, accelerazione = 0f, modificatoreSlide = 0f;
    public Rotazione[] scriptRotazione;
    public Camera telecamera;
    public TextMesh scrittaTimer;
    /// <summary>
    /// World position of the previous touch in Rotate mode, used to measure the angle swept since
    /// then.
    /// </summary>
    public Vector2 vecchioTocco = Vector2.zero;
    /// <summary>
    /// spartitoCaricato selects an entry of beat; battutaSpartito is the step inside it, which
    /// wraps back to zero at lunghezzaSpartito.
    /// </summary>
    public int spartitoCaricato = 0, lunghezzaSpartito;
    public int battutaSpartito = 0;
    public float scalaGiocatoreIniziale = 1;
    /// <summary>
    /// bpm is used as a duration in seconds: a step lasts bpm * 2, and bullet time waits bpm and
    /// then lasts bpm * 4.
    /// </summary>
    public float bpm, sogliaAccelerazione = 0;
    public float timerBpm = 0;
    public AudioSource speaker, audioSfx, audioCombo, audioComboFallita;
    public AudioClip snare, clap, suonoComboFallita;
    public Transform containerOstacoli;
    public Transform[] oggettiDaScalare;
    public Transform meshPlayer;
    /// <summary>
    /// True while a forward or return tween is running; it blocks new steps and turns on the
    /// raycast checks.
    /// </summary>
    bool isJumping = false;
    public Material materialeOstacoli, materialeSfondo;
    public Image immaginePausa;
    public ClasseBeat[] beat;
    float deltaTime;
    public bool inizializzato = false;
    public enum TipoInput : int { Accelerometro, Slide, Rotate, PickPick }
    public TipoInput tipoInput = TipoInput.Accelerometro;
    /// <summary>
    /// Index of the obstacle at the front of the visible window; Avanza adds one and Colpito resets
    /// it to zero.
    /// </summary>
    public int passiFatti = 0;
    public GameObject[] prefabOstacoli;
    public int numeroOstacoli = 0;

    public GameObject[] ostacoli;
    /// <summary>
    /// Set by Inizializza; Start does nothing until it is true.
    /// </summary>
    bool viaLibera;
    Vector3 oldMousePosition;
    private float rmsValue, dbValue;
    public float smoothVolume;
    float[] samples; // audio samples
    public bool vinto = false;
    public ParticleSystem[] particelleColpito;
    public ParticleSystem particelleMonete;
    public Transform[] puntiRaycast;
    /// <summary>
    /// Set by Colpito and cleared when the return tween ends, so later raycasts in the same frame
    /// or physics step are skipped.
    /// </summary>
    public bool colpito = false;
    public Material materialeTrail;
    public Animation animatorMesh;
    public Animation animatorIndicatoreCombo;
    Coroutine coroutineBulletTime;
    Coroutine coroutineCameraShake;
    /// <summary>
    /// At most one queued tap, which Update turns into a step as soon as the current jump ends.
    /// </summary>
    public bool tapQueue = false;
    public int combo = 0;
    public GameObject bloccoCombo;
    public Text scrittaCombo, scrittaCombo2;
    public AudioClip[] suoni;
    public ControllerLivelloManager controllerLivelloManager;
    public bool pausa = false;

    float previousTimeScale;

    public GameObject[] coseDaDisattivareAllaFine;

    /// <summary>
    /// Growth rate used by Update to bring a shrunk player back toward scalaGiocatoreIniziale.
    /// </summary>
    public float velocitaIngrandimento;
    public float scalaAttuale;
    public AudioSource audioTimer;
    public GameObject corona;
    public AudioSource audioMusica;
    void Awake() {
    }
    // Start is called before the first frame update
    IEnumerator Start()
    {
        bloccoCombo.SetActive(false);
        scriptRotazione[0].enabled = false;
        // One stored position per raycast point, so both sweep checks can measure how far each
        // point moved.
        posizioniRaycastPreviousFrame = new Vector3[puntiRaycast.Length];
        posizioniRaycastPreviousFrameFixed = new Vector3[puntiRaycast.Length];
        // Polls once per frame until Inizializza sets viaLibera.
        while (!viaLibera)
        {
            yield return 0;
        }
        yield return new WaitForSecondsRealtime(0.2f);
        LeanTween.moveX(this.gameObject, 0, 0.1f);
        if(controllerLivelloManager.controller != null && controllerLivelloManager.controller.skinEquipaggiata == 1){
            corona.SetActive(true);
        }
        // Clears any slowed or paused time scale left over from a previous level.
        Time.timeScale = 1;
        Application.targetFrameRate = 60;
        // Seeds the smoothed tilt with the current reading so the first Update does not lerp from
        // zero.
        accelerazione = Input.acceleration.x;
        telecamera.fieldOfView = fovIniziale;
        // Waits for the spawning coroutine, which creates one obstacle per frame.
        yield return StartCoroutine(CreaOstacoli());
        yield return new WaitForSecondsRealtime(0.2f);
        // Allocated before inizializzato is set, because Update calls GetVolume right away.
        samples = new float[qSamples];
        inizializzato = true;
        yield return 0;
        controllerLivelloManager.LivelloPronto();

       
        
        // Runs the full hit reset once at the start: full scale, zero steps and combo, the window
        // of obstacles sized, and a tween to z = 0 whose end clears isJumping.
        Colpito();
 
    }

    IEnumerator CreaOstacoli()
    {
        // Seeding with the level makes the layout, colours and spin the same every time that level
        // is played.
        UnityEngine.Random.InitState(livello);
       
        // For example, level 20 gives 0.4, and every level from 50 up gives 1.
        difficolta = Mathf.Clamp(livello, 0, 50f) / 50f;
        if (Random.value < 0.5f)
        {
            modificatoreRotazione = modificatoreRotazione * -1;
        }
        invertiRotazioneOgniTap = Random.value < 10.2f;
        // Ranges from 250 at difficulty 0 to 350 at difficulty 1.
        velocitaRotazione = 250 + (100 * difficolta);
        scriptRotazione[0].rotazione.z = velocitaRotazione * modificatoreRotazione;
        materialeSfondo.color = coloriSfondo[Random.Range(0, coloriSfondo.Length)];
        // The main modules are accessors, so setting startColor on these copies changes the
        // particle systems themselves.
        ParticleSystem.MainModule[] main = new ParticleSystem.MainModule[particelleColpito.Length];
        // Light theme on a 70 percent chance, and always on level 1; otherwise the dark theme is
        // used.
        if (Random.value < 0.7 || livello == 1)
        {
         
            materialeTrail.SetColor("_EmisColor", Color.white);
            for (int i = 0; i < particelleColpito.Length; i++)
            {
            main[i] = particelleColpito[i].main;
            main[i].startColor = Color.white;
            }
           
            materialeOstacoli.color = Color.white;
            immaginePausa.color = Color.white;
             scrittaCombo.color = Color.white;
             scrittaCombo2.color = Color.white;
             corona.GetComponent<SpriteRenderer>().color = Color.white;
            // Rerolls the background until it differs from the theme colour; coloriSfondo needs at
            // least one non-white entry for this to end.
            while (materialeSfondo.color == Color.white)
            {
                materialeSfondo.color = coloriSfondo[Random.Range(0, coloriSfondo.Length)];
            }
        }
        else{
           
            materialeTrail.SetColor("_EmisColor",Color.black);
           
                      for (int i = 0; i < particelleColpito.Length; i++)
            {
             main[i] = particelleColpito[i].main;
             main[i].startColor = Color.black;
            }
             scrittaCombo2.color = Color.black;
               scrittaCombo.color = Color.black;
            materialeOstacoli.color = Color.black;
            immaginePausa.color = Color.black;
            corona.GetComponent<SpriteRenderer>().color = Color.black;
            while (materialeSfondo.color == Color.black)
            {
                materialeSfondo.color = coloriSfondo[Random.Range(0, coloriSfondo.Length)];
            }
        }
        if(livello == 1){
              // Level 1 always uses the first background colour, whatever the theme.
              materialeSfondo.color = coloriSfondo[0]; 
        }
        






        ostacoli = new GameObject[numeroOstacoli];
        // The first obstacle sits one step ahead of the origin, and obstacle i sits at z = (i + 1)
        // * movimentoInAvanti.
        Vector3 posizioneOstacoli = Vector3.forward * movimentoInAvanti;
        float angolo = 0;
        float variazioneAngolo = 0;
        // Random.Range with ints excludes the upper bound, so at difficulty 0.15 prefabs 0 to 4
        // are used, and above 0.9 only prefabs from index 4 up to the last are used.
        int rangeOstacoli = 4;
        int rangeOstacoliBasso = 0;
        if(difficolta > 0.1)
        rangeOstacoli = 5;
         if(difficolta > 0.2)
        rangeOstacoli = 7;
         if(difficolta > 0.4)
        rangeOstacoli = prefabOstacoli.Length;
         if(difficolta > 0.6)
        rangeOstacoliBasso = 2;
         if(difficolta > 0.8)
        rangeOstacoliBasso = 3;
         if(difficolta > 0.9)
        rangeOstacoliBasso = 4;
        for (int i = 0; i < numeroOstacoli; i++)
        {
            ostacoli[i] = Instantiate(prefabOstacoli[Random.Range(rangeOstacoliBasso, rangeOstacoli)], posizioneOstacoli , Quaternion.Euler(0,0,angolo));
            // Each obstacle starts invisible; SetScalaOstacoliVicini grows only the ones near the
            // player.
            ostacoli[i].transform.localScale = Vector3.zero;
            ostacoli[i].transform.SetParent(containerOstacoli, true);
            posizioneOstacoli.z += movimentoInAvanti;
            angolo += Random.Range(-variazioneAngolo, variazioneAngolo);
            // Each following obstacle is turned either 0 or 180 degrees around z.
            if (Random.value < 0.5f)
            {
                angolo = 0;
            }
            else
            {
                angolo = 180;
            }
            yield return 0;
        }
        // The spin starts only after all obstacles exist.
        scriptRotazione[0].enabled = true;
        // Sizes the first window instantly rather than with tweens.
        SetScalaOstacoliVicini(false);
    }


    /// <summary>
    /// Shows a window of five obstacles from passiFatti: the first two at full size, then 0.65,
    /// 0.325 and 0.12, and every obstacle after the window shrinks to zero. Obstacles before
    /// passiFatti are left as they are.
    /// </summary>
    void SetScalaOstacoliVicini(bool animated = true)
    {
        // Running tweens in the window are cancelled first, so an older tween cannot overwrite the
        // new size.
        for (int i = 0; i <= 4; i++)
        {
            if (passiFatti + i < ostacoli.Length)
            {
                LeanTween.cancel(ostacoli[passiFatti + i]);

            }
        }

        if (animated == false)
        {
            if (passiFatti < ostacoli.Length)
            {
                ostacoli[passiFatti].transform.localScale = Vector3.one;
            }
            if (passiFatti + 1 < ostacoli.Length)
                ostacoli[passiFatti + 1].transform.localScale = Vector3.one;
            if (passiFatti + 2 < ostacoli.Length)
                ostacoli[passiFatti + 2].transform.localScale = Vector3.one * 0.65f;
            if (passiFatti + 3 < ostacoli.Length)
                ostacoli[passiFatti + 3].transform.localScale = Vector3.one * 0.325f;
            if (passiFatti + 4 < ostacoli.Length)
                ostacoli[passiFatti + 4].transform.localScale = Vector3.one * 0.12f;
        }
        else
        {
            if (passiFatti < ostacoli.Length)
            {
               
                LeanTween.scale(ostacoli[passiFatti], Vector3.one, tempoMovimento);
            }
            if (passiFatti + 1 < ostacoli.Length)
                LeanTween.scale(ostacoli[passiFatti + 1], Vector3.one, tempoMovimento);
            if (passiFatti + 2 < ostacoli.Length)
                LeanTween.scale(ostacoli[passiFatti + 2], Vector3.one * 0.65f, tempoMovimento);
            if (passiFatti + 3 < ostacoli.Length)
                LeanTween.scale(ostacoli[passiFatti + 3], Vector3.one * 0.325f, tempoMovimento);
            if (passiFatti + 4 < ostacoli.Length)
                LeanTween.scale(ostacoli[passiFatti + 4], Vector3.one * 0.12f, tempoMovimento);
        }

        // For example, with passiFatti 3 and 10 obstacles, obstacles 8 and 9 are tweened to zero.
        for (int i = passiFatti + 5; i < ostacoli.Length; i++)
        {
            LeanTween.cancel(ostacoli[i]);
            LeanTween.scale(ostacoli[i], Vector3.zero, tempoMovimento);
        }
    }

    /// <summary>
    /// Runs the same hit checks as Update once per physics step, using its own set of stored
    /// positions.
    /// </summary>
    void FixedUpdate()
    {
        if (isJumping)
        {
            if (colpito == false)
                for (int i = 0; i < puntiRaycast.Length; i++)
                {
                    // Sweep check: the distance the first point moved along z since the last
                    // physics step is used for every point, so an obstacle passed between steps is
                    // still found.
                    float distanza = puntiRaycast[0].position.z - posizioniRaycastPreviousFrameFixed[0].z;
                    Debug.DrawRay(posizioniRaycastPreviousFrame[i], Vector3.forward * (distanza), Color.red);
                    if (Physics.Raycast(puntiRaycast[i].position, Vector3.forward, distanza, layerMaskMia))
                    {
                        Colpito();
                    }
                    posizioniRaycastPreviousFrameFixed[i] = puntiRaycast[i].position;
                }
            // A second, fixed-length check distanzaRaycast ahead of each point.
            if (colpito == false)
                for (int i = 0; i < puntiRaycast.Length; i++)
                {
                    Debug.DrawRay(puntiRaycast[i].position, Vector3.forward * (distanzaRaycast), Color.blue);
                    if (Physics.Raycast(puntiRaycast[i].position, Vector3.forward, distanzaRaycast, layerMaskMia))
                    {
                        Colpito();
                    }
                }
        }
    }

    Vector3[] posizioniRaycastPreviousFrame;
    Vector3[] posizioniRaycastPreviousFrameFixed;
     bool bulletTime;
    void Update()
    {

        
        // Nothing runs until Start has finished setting up.
        if (inizializzato == false)
        {
            return;
        }
        deltaTime = Time.deltaTime;
       
        // The z scale is read as the uniform size of the player.
        scalaAttuale = playerTrans.localScale.z;
        // Clamps any overshoot from the growth below and stops the timer sound once the player is
        // full size.
        if(scalaAttuale > scalaGiocatoreIniziale){
            if(audioTimer.isPlaying)
            audioTimer.Stop();
         scalaAttuale = scalaGiocatoreIniziale;
                     playerTrans.localScale = Vector3.one * scalaAttuale;
        }
        // While standing and shrunk the player grows, aiming 0.05 above full size so it actually
        // gets there; for example at size 0.8, initial 1, rate 2 and a 0.016 s frame it grows by
        // 0.016 * 2 * 0.25 = 0.008.
        if(isJumping == false && scalaAttuale < scalaGiocatoreIniziale){
            if(vinto == false && audioTimer.isPlaying == false){
                audioTimer.Play();
            }
            ScalaGiocatore(scalaAttuale + deltaTime * velocitaIngrandimento * (scalaGiocatoreIniziale+0.05f-scalaAttuale));
        }

        // Growing back to full size while a combo is running counts as a hit, so standing still
        // too long ends the run.
        if(vinto == false && combo > 0 && scalaAttuale >= scalaGiocatoreIniziale){

            Colpito();

        }
        switch (tipoInput)
        {
            case TipoInput.Accelerometro:
                // Smooths the tilt with a frame-rate-scaled lerp, then treats small tilts under
                // sogliaAccelerazione as no tilt.
                accelerazione = Mathf.Lerp(accelerazione, Input.acceleration.x, (dampingAccelerazione * deltaTime));
                if (Mathf.Abs(accelerazione) < sogliaAccelerazione)
                {
                    accelerazione = 0;
                }
                for (int i = 0; i < scriptRotazione.Length; i++)
                {
                    scriptRotazione[i].rotazione.z = velocitaRotazione * accelerazione;
                }
                break;

            case TipoInput.Slide:


                break;
            default:

            break;

        }

      
        if (vinto == false)
        {

            // With 10 obstacles and a step of 15 the finish is at z = 150 - 7.5 + 3 = 145.5.
            if (playerTrans.position.z >= numeroOstacoli * movimentoInAvanti - (movimentoInAvanti / 2f) + 3)
            {
                Vinto();
            }
        }

        // Per-frame copy of the physics-step checks, using posizioniRaycastPreviousFrame.
        if (isJumping)
        {
            if (colpito == false)
                for (int i = 0; i < puntiRaycast.Length; i++)
                {
                    float distanza = puntiRaycast[0].position.z - posizioniRaycastPreviousFrame[0].z;
                    Debug.DrawRay(posizioniRaycastPreviousFrame[i], Vector3.forward * (distanza), Color.red);
                    if (Physics.Raycast(puntiRaycast[i].position, Vector3.forward, distanza, layerMaskMia))
                    {
                        Colpito();
                    }
                    posizioniRaycastPreviousFrame[i] = puntiRaycast[i].position;
                }
            if (colpito == false)
                for (int i = 0; i < puntiRaycast.Length; i++)
                {
                    Debug.DrawRay(puntiRaycast[i].position, Vector3.forward * (distanzaRaycast), Color.blue);
                    if (Physics.Raycast(puntiRaycast[i].position, Vector3.forward, distanzaRaycast, layerMaskMia))
                    {
                        Colpito();
                    }
                }
        }

        if (isJumping == false && tapQueue == true && vinto == false)
        {
            Avanza(true);
        }
        GetVolume();
        ScalaOggetti();
        // Counts up and wraps to zero once it passes bpm.
        timerBpm += deltaTime;
        if (timerBpm > bpm)
        {
            timerBpm = 0;
        }

        // After a win the beat speaker fades out at 0.5 volume per second of scaled time.
        if(vinto && speaker.volume > 0){
            speaker.volume -= Time.deltaTime * 0.5f;
        }

    


        

    }

    /// <summary>
    /// Grows each listed object by the smoothed volume, so a value of 0.3 gives a scale of 1.3.
    /// </summary>
    private void ScalaOggetti()
    {
        for (int i = 0; i < oggettiDaScalare.Length; i++)
        {
            oggettiDaScalare[i].localScale = Vector3.one + Vector3.one * smoothVolume;
        }
    }

    /// <summary>
    /// Plays the snare and/or clap marked for the current step, then moves to the next step. If
    /// both are marked, the clap replaces the snare on the same source.
    /// </summary>
    private void Beat()
    {
        if (beat[spartitoCaricato].beat1[battutaSpartito])
        {
            speaker.clip = snare;
            speaker.Play();
        }
        if (beat[spartitoCaricato].beat2[battutaSpartito])
        {
            speaker.clip = clap;
            speaker.Play();
        }
        battutaSpartito++;
        if (battutaSpartito >= lunghezzaSpartito)
        {
            battutaSpartito = 0;
        }
    }

    /// <summary>
    /// One step forward; callers must check that isJumping is false first.
    /// </summary>
    void Avanza(bool fromQueue = false)
    {
        tapQueue = false;
        isJumping = true;
        // Advanced before SetScalaOstacoliVicini so the visible window moves one obstacle forward.
        passiFatti++;
        PlaySfx(suoni[1]);
        if(audioTimer.isPlaying){
            audioTimer.Stop();
        }
        SetScalaOstacoliVicini();
        animatorIndicatoreCombo.Stop();
        // Stopping first restarts the animation even if it is already playing.
        animatorMesh.Stop();
        animatorMesh.Play();
        animatorIndicatoreCombo.Play();
        coroutineBulletTime = StartCoroutine(CoroutineBulletTime());
        Combo();
        if(scalaAttuale == scalaGiocatoreIniziale){
        float scalaGiocatore = scalaAttuale - (scalaGiocatoreIniziale  * 0.1f);
        if(scalaGiocatore <= 0.2f){
            scalaGiocatore = 0.2f;
        }
        ScalaGiocatore(scalaGiocatore);
        }

        // The tween uses scaled time, so bullet time slows the step; when it ends
        // SetIsJumpingToFalse lets the next tap through.
        LeanTween.moveZ(myTrans.gameObject, myTrans.position.z + movimentoInAvanti, bpm*2).setOnComplete(SetIsJumpingToFalse);

    }

    /// <summary>
    /// Shrinks the player by a tenth of full size with a floor of 0.2, so from 0.5 at initial 1 it
    /// goes to 0.4. The pitch rises 0.1 per combo and is capped at 3 from combo 20 on.
    /// </summary>
    void Combo()
    {
        combo++;
        float scalaGiocatore = scalaAttuale - (scalaGiocatoreIniziale  * 0.1f);
        if(scalaGiocatore <= 0.2f){
            scalaGiocatore = 0.2f;
        }
        ScalaGiocatore(scalaGiocatore);
        audioCombo.pitch = 1 + (combo * 0.1f);
        if (audioCombo.pitch >= 3)
        {
            audioCombo.pitch = 3;
        }
        audioCombo.Play();


        bloccoCombo.SetActive(true);
        scrittaCombo.text = combo.ToString();
        LeanTween.cancel(scrittaCombo.gameObject);
        // Ignores the time scale so the pop still plays during bullet time and hit stop, then
        // ScalaScrittaNormale settles the text at half size.
        LeanTween.scale(scrittaCombo.gameObject, Vector3.one, 0.2f).setEase(LeanTweenType.easeInBack).setOnComplete(ScalaScrittaNormale).setIgnoreTimeScale(true);
    }

    void ScalaScrittaNormale(){
          LeanTween.scale(scrittaCombo.gameObject, Vector3.one * 0.5f, 0.2f).setEase(LeanTweenType.easeInBack).setIgnoreTimeScale(true);
    }

    /// <summary>
    /// Only sets the transform and trail; scalaAttuale picks up the new size when Update reads it
    /// on the next frame.
    /// </summary>
    public void ScalaGiocatore(float scala){
        playerTrans.localScale = Vector3.one * scala ;
        trail.widthMultiplier = scala * 0.2f;
    }

    /// <summary>
    /// Squashes the mesh to 1.2 by 0.8 after bpm seconds, then scales it back to one.
    /// </summary>
    IEnumerator ScalaMeshNormale()
    {
        yield return new WaitForSeconds(bpm);
        LeanTween.cancel(meshPlayer.gameObject);
        yield return LeanTween.scale(meshPlayer.gameObject, new Vector3(1.2f, 0.8f, 1), bpm / 2);
        LeanTween.scale(meshPlayer.gameObject, Vector3.one, bpm / 2);
    }

    /// <summary>
    /// Completion callback for both the forward and the return tween. After a clean step it may
    /// reverse the spin and plays the landing particles; after a hit it skips both and clears
    /// colpito.
    /// </summary>
    void SetIsJumpingToFalse()
    {
        isJumping = false;
        if (colpito == false)
        {
            if (invertiRotazioneOgniTap)
            {
                scriptRotazione[0].rotazione.z = scriptRotazione[0].rotazione.z * -1;
            }

            particelleColpito[1].Play();
        }
        colpito = false;
    }

    /// <summary>
    /// Handles the start of a touch according to the input mode. In PickPick a tap is ignored while
    /// the level manager is paused, queued once if the player is mid-jump, and turned into a step
    /// if the player is standing.
    /// </summary>
    public void RotazioneZero(Tocco tocco)
    {
        if (inizializzato == false)
        {
            return;
        }
        if (tipoInput == TipoInput.Slide)
        {
            scriptRotazione[0].rotazione.z = 0;
        }
        else if (tipoInput == TipoInput.Rotate)
        {
            vecchioTocco = tocco.posizioneWorld;
        }
        else if (tipoInput == TipoInput.PickPick)
        {
            if(controllerLivelloManager.pausa){
                    return;
            }
            if (isJumping == true && tapQueue == false)
            {
                tapQueue = true;
            }
            if (isJumping == false && vinto == false)
            {
                Avanza();
            }
        }
    }
    /// <summary>
    /// Handles touch movement: Slide maps horizontal drag to spin speed, and Rotate turns the angle
    /// swept around the world origin into spin, scaled by distance from the origin and frame time
    /// and clamped to plus or minus 1200. For example 2 degrees at distance 3 in a 0.016 s frame
    /// gives 2 * 9000 * 0.016 * 3 = 864.
    /// </summary>
    public void CambiaRotazione(Tocco tocco)
    {
        if (tipoInput == TipoInput.Slide)
        {
            scriptRotazione[0].rotazione.z = -tocco.delta.x * 20000;
        }
        else if (tipoInput == TipoInput.Rotate)
        {
            float distanza = Vector2.SignedAngle(vecchioTocco, tocco.posizioneWorld);
            scriptRotazione[0].rotazione.z = Mathf.Clamp((distanza * 9000) * Time.deltaTime * Vector2.Distance(tocco.posizioneWorld, Vector2.zero), -1200, 1200);
            vecchioTocco = tocco.posizioneWorld;

        }
    }

    /// <summary>
    /// Hides the combo block every time, but on a win it keeps the combo and plays no failure
    /// sound; otherwise the failure sound plays only if a combo of at least 1 was lost.
    /// </summary>
    public void ComboInterrotta(bool vinto = false)
    {
        if(audioTimer.isPlaying)
        audioTimer.Stop();

        bloccoCombo.GetComponent<TransizioniUI>().Scompari(true);
    

        if (vinto == false)
        {
            if (combo >= 1)
            {
                audioComboFallita.Play();
            }
            combo = 0;
        }
    }

    /// <summary>
    /// Sends the player back to the start: full size, steps and combo reset, colpito set so the
    /// return tween counts as a hit.
    /// </summary>
    public void Colpito()
    {
        ScalaGiocatore(scalaGiocatoreIniziale);
        ComboInterrotta();
        passiFatti = 0;
        particelleColpito[0].Play();
        PlaySfx(suoni[0]);
        SetScalaOstacoliVicini();
        isJumping = true;
        colpito = true;
        // Cancels the forward tween so it cannot keep pushing the player while it returns to z =
        // 0.
        LeanTween.cancel(myTrans.gameObject);
        LeanTween.moveZ(myTrans.gameObject, 0, tempoMovimento).setOnComplete(SetIsJumpingToFalse);
 
        CameraShake();
    }


    public void PlaySfx(AudioClip suono)
    {
        audioSfx.clip = suono;
        audioSfx.Play();
    }

    public void SetCombo()
    {
        combo = 0;
    }


    /// <summary>
    /// Takes the RMS of 1024 output samples from the speaker's first channel and turns it into
    /// decibels against refValue, so an RMS of 1 gives 20 dB and then 20 / 7 ≈ 2.86. Silence gives
    /// negative infinity, which the clamp turns into 0, and each frame the value moves halfway
    /// toward the new reading.
    /// </summary>
    void GetVolume()
    {
        speaker.GetOutputData(samples, 0);
        float sum = 0;
        for (int i = 0; i < qSamples; i++)
        {
            sum += samples[i] * samples[i];
        }
        rmsValue = Mathf.Sqrt(sum / qSamples);
        dbValue = 20 * Mathf.Log10(rmsValue / refValue);
        if (dbValue < 0)
        {
            dbValue = 0;
        }
        dbValue = dbValue / 7;
        smoothVolume = Mathf.Lerp(smoothVolume, dbValue, 0.5f);
    }

    /// <summary>
    /// Pays out the current combo before ComboInterrotta runs, replaces the first burst of the coin
    /// particles, and hides the listed objects.
    /// </summary>
    public void Vinto()
    {
        vinto = true;
        if(controllerLivelloManager.controller != null){
             controllerLivelloManager.controller.AggiungiSoldi(combo);
        }
       
        particelleMonete.emission.SetBurst(0, new ParticleSystem.Burst(0, 1, 15, 0.02f));
        particelleMonete.Play();
        ComboInterrotta(true);
        PlaySfx(suoni[3]);
        Debug.Log("Vinto");
        StartCoroutine(CoroutineVinto());
        for(int i = 0; i < coseDaDisattivareAllaFine.Length; i++){
            coseDaDisattivareAllaFine[i].SetActive(false);
        }
    }
    /// <summary>
    /// Real-time wait, so slow motion does not lengthen the pause before the manager is told.
    /// </summary>
    IEnumerator CoroutineVinto(){
        yield return new WaitForSecondsRealtime(1.2f);
        controllerLivelloManager.Vinto();
    }
    /// <summary>
    /// Stops bullet time first so its later timeScale changes do not overlap the hit stop, then
    /// widens the view by one degree and eases it back to fovIniziale over bpm * 5 seconds.
    /// </summary>
    public void CameraShake()
    {
        if(bulletTime){
            StopCoroutine(coroutineBulletTime);
        }
        coroutineCameraShake = StartCoroutine(CoroutineCameraShake());
        telecamera.fieldOfView += 1;
        LeanTween.value(telecamera.gameObject, telecamera.fieldOfView, fovIniziale, bpm * 5).setOnUpdate((float value) => {
            telecamera.fieldOfView = value;
        });
    }

    /// <summary>
    /// Hit stop: 0.07 real seconds at a tenth of normal speed.
    /// </summary>
    IEnumerator CoroutineCameraShake()
    {
        Time.timeScale = 0.1f;
        yield return new WaitForSecondsRealtime(0.07f);
        Time.timeScale = 1;
    }
    /// <summary>
    /// After bpm real seconds, slows time to a tenth for bpm * 4 real seconds, then restores it.
    /// </summary>
    IEnumerator CoroutineBulletTime(){
        bulletTime = true;
        yield return new WaitForSecondsRealtime(bpm);
        Time.timeScale = 0.1f;
        yield return new WaitForSecondsRealtime(bpm * 4);
        Time.timeScale = 1;
        bulletTime = false;
    }

    /// <summary>
    /// Sets the player to 0.3 scale; Update then grows it back over time like any other shrink.
    /// </summary>
    public void AiutoPiccolo()
    {
        playerTrans.localScale = Vector3.one * 0.3f;
        trail.startWidth = 0.07f;
    }
    public void AiutoInvincibile()
    {
        // Reads the first equipped help flag from the shared Controller.
        SetAiutoInvincibile(Singleton<Controller>.Instance.aiutiEquipaggiati[0]);
        
    }

    /// <summary>
    /// Turning the obstacle container off also turns off the obstacle colliders, so the raycasts
    /// and triggers find nothing.
    /// </summary>
    public void SetAiutoInvincibile(bool val)
    {
        if(val){
        containerOstacoli.gameObject.SetActive(false);
        } else{
         containerOstacoli.gameObject.SetActive(true);
        }
        
    }

    public void Pausa(){
        pausa = !pausa;
        if(pausa){
            // Ferma bullet time e hit stop in corso, che altrimenti cambierebbero la scala del tempo durante la pausa.
            if(bulletTime){
                StopCoroutine(coroutineBulletTime);
            }
            if(coroutineCameraShake != null){
                StopCoroutine(coroutineCameraShake);
            }
            Time.timeScale = 0;
        } else{
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Releases Start, takes the level number from the level manager's controller, and mutes the
    /// music when music is turned off.
    /// </summary>
    public void Inizializza(){
        viaLibera = true;
          livello = controllerLivelloManager.controller.livello;
        if(controllerLivelloManager.controller.musica == false){
            audioMusica.mute = true;
        }
    }
}
