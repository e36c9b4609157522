/*
 * Virtualized vertical list. A fixed pool of row objects, enough to cover the viewport plus one
 * row above and one below, moves inside a container sized for every row. Each row is recycled with
 * new content as it crosses the upper or lower border. Inizializza must finish first: it measures
 * rows and viewport, sizes the container, builds the pool and sets pronta. Pointer drags move the
 * container directly, a release starts a LeanTween inertia tween, and Update clamps the container
 * to its range. LateUpdate, whenever the container has moved, rebalances the pool through
 * ControllaBound and syncs the scrollbar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollRectPooling : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Data index shown by the topmost pooled row; it can go negative, which is why the normalized
    /// copy is clamped to 0.
    /// </summary>
    public int posizioneRigaInAlto;
    public int posizioneRigaInAltoNormalizzata;

    public int quantitaRighe = 10;
    public GameObject rigaBase;
    public float gapRighe;

    public Transform container;

    public RectTransform viewportLeaderBoard;

    public RectTransform bordoSuperiore;
    public RectTransform bordoInferiore;
    public RectTransform bordoSuperioreAnchored;
    public RectTransform bordoInferioreAnchored;
    public RectTransform fondoContainer;

    public float modificatoreInerzia = 1f;
    public float tempoRallentamento = .5f;

    private RectTransform containerRect;

    private GameObject[] oggettiPool;
    private RectTransform[] rectPool;

    private RigaLeaderboard[] scriptPool;

    /// <summary>
    /// The pool works as a ring: objects are not kept in array order, so these two indices mark
    /// which slots are currently topmost and bottommost.
    /// </summary>
    private int indiceElementoPiuInAlto;
    private int indiceElementoPiuInBasso;


    private float altezzaRiga;
    private float altezzaViewport;

    private bool started;

    private float altezzaContainer;

    [Range(0, 1)]
    public float percentualeScrollview = 1;

    public Transform particellaInerzia;
    public AnimationCurve curvaInerzia;

    public Scrollbar scrollbar;

    private float velocita;

    private float tempoRallentamentoNormalizzato;

    private float deltaParticella;

    private float altezzaRigaConGap;
    private float oldPosYcontainer;

    /// <summary>
    /// Starts true, so the hold timer in Update runs from the first frame until a release clears
    /// it.
    /// </summary>
    private bool premuto = true;

    /// <summary>
    /// Set only after the pointer has been held for sogliaPointerDown seconds; drag deltas before
    /// then do not move the container.
    /// </summary>
    private bool canDrag;
    public float sogliaPointerDown = .1f;
    private float timerPointerDown;
    private bool isDragging;
    private Vector2 lastFrameDelta;

    private bool scrollbarPremuta;
    private float oldValueScrollbar;
    private Vector2 containerRectAnchoredPosition;
    private Vector2 containerPosition;
    [HideInInspector]
    public int numeroRighePool;

    [HideInInspector]
    public bool pronta;

    public LeaderboardManager leaderboardManager;

    public IEnumerator Inizializza()
    {
        yield return new WaitForSecondsRealtime(.1f);
        leaderboardManager = GetComponent<LeaderboardManager>();

        altezzaRiga = rigaBase.GetComponent<RectTransform>().sizeDelta.y;
        altezzaRigaConGap = altezzaRiga + gapRighe;
        // Copying border world positions into the anchored markers lets the later tests compare
        // anchoredPosition values on both sides.
        bordoInferioreAnchored.position = bordoInferiore.position;
        bordoSuperioreAnchored.position = bordoSuperiore.position;

        altezzaViewport = (bordoSuperioreAnchored.anchoredPosition.y - bordoInferioreAnchored.anchoredPosition.y);
        // The upper border is raised by one row after the viewport height is measured, so the
        // measurement is unaffected but rows cross that border one row later.
        bordoSuperiore.anchoredPosition += new Vector2(0, altezzaRiga);

        // Example: 100 rows 80 high with a gap of 10 give (99 × 90) − 10 = 8900.
        altezzaContainer = ((quantitaRighe - 1) * altezzaRigaConGap) - gapRighe;
        containerRect = container.GetComponent<RectTransform>();
        containerRect.sizeDelta = new Vector2(containerRect.sizeDelta.x, altezzaContainer);
        oldPosYcontainer = container.position.y;



        //Popolo la pool (è lo stesso numero di oggetti che si vedono nella scroll view, una riga in alto e una in basso) (attento al gap anche qui)
        PopolaPool();
        started = true;
        AggiornaPercentualeScrollview();

        oldValueScrollbar = percentualeScrollview;

        pronta = true;

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            container.position += new Vector3(0, 0);
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            Debug.Break();
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
            UsefulShortcuts.ClearConsole();
        }


        if (Input.GetKeyDown(KeyCode.A))
        {
            GoToPosition(30);
        }

        if (pronta)
        {
            containerRectAnchoredPosition = containerRect.anchoredPosition;
            containerPosition = container.position;
        }


        if (velocita != 0)
        {
            if (LeanTween.isTweening(container.gameObject))
            {
                LeanTween.cancel(container.gameObject);
            }

            // The tween lengthens with release speed relative to a tenth of the viewport and is
            // capped at three times tempoRallentamento. Example: 0.5 s, a viewport of 400 and
            // velocita 80 give 0.5 + 0.5 × 80 / 40 = 1.5, exactly the cap.
            tempoRallentamentoNormalizzato = tempoRallentamento + tempoRallentamento * Mathf.Abs(velocita / (altezzaViewport / 10));
            if (tempoRallentamentoNormalizzato >= tempoRallentamento * 3) tempoRallentamentoNormalizzato = tempoRallentamento * 3;
            // Inertia runs only when the container has left its start and its bottom marker is
            // still below the lower border; otherwise the velocity is dropped.
            if (containerRectAnchoredPosition.y > 0)
            {
                if (fondoContainer.position.y < bordoInferiore.position.y)
                {

                    LeanTween.moveY(container.gameObject, containerPosition.y + (velocita * modificatoreInerzia), tempoRallentamentoNormalizzato).setEase(curvaInerzia).setIgnoreTimeScale(true);
                }
            }
            // The velocity is consumed here, so each release starts at most one tween.
            velocita = 0;
        }

        if (premuto)
        {
            if (!canDrag)
            {
                timerPointerDown += Time.deltaTime;
                if (timerPointerDown > sogliaPointerDown)
                {
                    canDrag = true;
                }
            }

            if (canDrag)
            {
                // Holding the pointer still past the threshold halts any running inertia, while an
                // active drag keeps moving the container.
                if (!isDragging) Stop();
            }
        }

        Clampa();
    }

    void LateUpdate()
    {
        if (pronta)
        {
            // Work happens only when the container's y, as copied in Update this frame, differs
            // from the last one handled.
            if (oldPosYcontainer != containerPosition.y)
            {
                oldPosYcontainer = containerPosition.y;
                ControllaBound();
                AggiornaPercentualeScrollview();
            }
        }
    }

    public void AggiornaContenutoRighe()
    {
        // Walks the ring from the topmost slot and gives each row the next data index: with 7
        // slots and the top at 5, the order is 5, 6, 0, 1, 2, 3, 4.
        int indice = indiceElementoPiuInAlto;
        for (int i = 0; i < numeroRighePool; i++)
        {
            scriptPool[indice].Cambia(posizioneRigaInAlto + i);
            indice++;
            if (indice >= numeroRighePool) indice = 0;
        }
    }

    private void PopolaPool()
    {
        float altezzaPool = viewportLeaderBoard.sizeDelta.y;

        // The visible rows plus one above and one below: e.g. a 400 high viewport and 90 per row gives 7 pooled rows.
        numeroRighePool = Mathf.CeilToInt(altezzaPool / (altezzaRigaConGap)) + 2;

        oggettiPool = new GameObject[numeroRighePool];
        scriptPool = new RigaLeaderboard[numeroRighePool];
        rectPool = new RectTransform[numeroRighePool];
        for (int i = 0; i < numeroRighePool; i++)
        {
            oggettiPool[i] = Instantiate(rigaBase, Vector3.zero, Quaternion.identity);
            oggettiPool[i].transform.SetParent(container, false);
            scriptPool[i] = oggettiPool[i].GetComponent<RigaLeaderboard>();
            // Each copy shows its index blanked until AggiornaContenutoRighe fills it with data.
            scriptPool[i].Resetta(i);
            rectPool[i] = oggettiPool[i].GetComponent<RectTransform>();
            // Rows are stacked downward from the container top, one altezzaRigaConGap apart.
            rectPool[i].anchoredPosition = new Vector2(0, -i * (altezzaRigaConGap));
        }


        indiceElementoPiuInAlto = 0;
        indiceElementoPiuInBasso = numeroRighePool - 1;

        // The template is hidden so that only pooled copies are visible.
        rigaBase.SetActive(false);
    }

    public void Resize(float x, float y, float posX, float posY)
    {
        viewportLeaderBoard.sizeDelta = new Vector2(x, y);
        viewportLeaderBoard.anchoredPosition = new Vector2(posX, posY);
        if (leaderboardManager.indicatoreLoading != null)
        {
            leaderboardManager.indicatoreLoading.sizeDelta = new Vector2(x, y);
            leaderboardManager.indicatoreLoading.anchoredPosition = new Vector2(posX, posY);

        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        lastFrameDelta = data.delta;
        particellaInerzia.position = new Vector3(particellaInerzia.position.x, data.position.y, particellaInerzia.position.z);
        premuto = true;
        timerPointerDown = 0;
    }

    public void OnDrag(PointerEventData data)
    {
        lastFrameDelta = data.delta;

        if (canDrag)
        {
            if (!isDragging)
            {
                isDragging = true;
            }

            // The container follows the pointer's y delta one to one.
            container.position += new Vector3(0, data.delta.y, 0);

        }
    }

    public void OnEndDrag(PointerEventData data)
    {
        premuto = false;

        if (isDragging) isDragging = false;
        if (canDrag) canDrag = false;
    }

    public void OnPointerUp(PointerEventData data)
    {
        if (data.delta.y != 0)
        {
            // The larger of this event's delta and the previous one becomes the release speed, so
            // a slow last frame does not cancel a fling.
            if (Mathf.Abs((data.delta.y)) > Mathf.Abs(lastFrameDelta.y))
            {
                velocita = data.delta.y;
            }
            else
            {
                velocita = lastFrameDelta.y;
            }

            particellaInerzia.position += new Vector3(0, velocita);
        }
        premuto = false;
        if (canDrag) canDrag = false;
        if (isDragging) isDragging = false;
    }

    void Stop()
    {
        velocita = 0;
        if (LeanTween.isTweening(container.gameObject)) LeanTween.cancel(container.gameObject);
    }

    public void ControllaBound()
    {
        if (!started || !pronta) return;
        ControllaBoundAlto();
        ControllaBoundBasso();
    }

    private void ControllaBoundBasso()
    {
        // Counts rows below the lower border; the bottommost ones are moved above the top with
        // descending data indices.
        int contatore = 0;

        bordoInferioreAnchored.position = bordoInferiore.position;

        for (int i = 0; i < oggettiPool.Length; i++)
        {
            if (rectPool[i].anchoredPosition.y < (bordoInferioreAnchored.anchoredPosition.y))
            {
                contatore++;

            }
        }
        if (contatore == 1)
        {

            // The bottom row takes the top row's y plus one step and the data index just above the
            // current top.
            rectPool[indiceElementoPiuInBasso].anchoredPosition = new Vector2(rectPool[indiceElementoPiuInBasso].anchoredPosition.x, rectPool[indiceElementoPiuInAlto].anchoredPosition.y + altezzaRigaConGap);

            posizioneRigaInAlto--;
            scriptPool[indiceElementoPiuInBasso].Cambia(posizioneRigaInAlto);

            indiceElementoPiuInAlto = indiceElementoPiuInBasso;
            // Moving backwards around the ring: the new bottom is the previous slot, wrapping from
            // 0 to the last.
            if (indiceElementoPiuInAlto > 0) indiceElementoPiuInBasso--;
            else indiceElementoPiuInBasso = oggettiPool.Length - 1;

        }
        else if (contatore > 1 && contatore < oggettiPool.Length)
        {
            // Several rows crossed in one frame, so the same move repeats for each, walking
            // backwards from the bottom.
            int indice = indiceElementoPiuInBasso;
            for (int i = 0; i < contatore; i++)
            {

                rectPool[indice].anchoredPosition = new Vector2(rectPool[indice].anchoredPosition.x, rectPool[indiceElementoPiuInAlto].anchoredPosition.y + altezzaRigaConGap);
                indiceElementoPiuInAlto = indice;

                posizioneRigaInAlto--;
                scriptPool[indice].Cambia(posizioneRigaInAlto);

                indice--;
                if (indice < 0) indice = oggettiPool.Length - 1;

            }
            indiceElementoPiuInBasso = indice;
        }
        else if (contatore == oggettiPool.Length)
        {
            //Se uno esce dal basso (contatore == numeroRighe) lo metto in alto nello stesso punto in cui sta l'elemento più in alto 
            // - ottengo il delta y rispetto all'oggetto più in alto e ottengo le righe di distanza con il bordo in cui voglio spostare l'elemento superiore
            // Ne calcolo l'indice e faccio un -- alla posizione delle righe + calcolo il delta spostando l'oggetto più in alto e ripopolando in basso in successione


            float delta = Mathf.Abs(rectPool[0].anchoredPosition.y - bordoSuperioreAnchored.anchoredPosition.y);

            // The distance is rounded down to whole steps: with a step of 90, 470 becomes 450,
            // which is 5 rows, so row 0 moves up 450 and shows its index minus 5.
            if (delta % altezzaRigaConGap != 0) delta -= (delta % altezzaRigaConGap);

            int numeroRigheDistanza = Mathf.CeilToInt(delta / (altezzaRigaConGap));

            //Calcolo ce indice devo mettere in alto

            int indiceRigaInAlto = scriptPool[0].posizione - numeroRigheDistanza;

            //Aggiorno posizione e indice riga in alto
            rectPool[0].anchoredPosition += new Vector2(0, delta);

            // After a full reset the ring starts again at slot 0, and the other rows are laid out
            // below it with consecutive indices.
            indiceElementoPiuInAlto = 0;

            scriptPool[0].Cambia(indiceRigaInAlto);


            //Aggiorno la posizione in alto
            posizioneRigaInAlto = scriptPool[0].posizione;

            for (int i = 1; i < oggettiPool.Length; i++)
            {
                rectPool[i].anchoredPosition = new Vector2(rectPool[i].anchoredPosition.x, rectPool[0].anchoredPosition.y - (i * altezzaRigaConGap));
                scriptPool[i].Cambia(scriptPool[0].posizione + i);
            }


            indiceElementoPiuInBasso = oggettiPool.Length - 1;
        }
    }
    private void ControllaBoundAlto()
    {
        // Mirror of ControllaBoundBasso: rows above the upper border are moved below the bottom
        // with ascending data indices.
        int contatore = 0;

        bordoSuperioreAnchored.position = bordoSuperiore.position;

        for (int i = 0; i < oggettiPool.Length; i++)
        {
            if (rectPool[i].anchoredPosition.y > (bordoSuperioreAnchored.anchoredPosition.y))
            {
                contatore++;

            }
        }
        if (contatore == 1)
        {

            rectPool[indiceElementoPiuInAlto].anchoredPosition = new Vector2(rectPool[indiceElementoPiuInAlto].anchoredPosition.x, rectPool[indiceElementoPiuInBasso].anchoredPosition.y - altezzaRigaConGap);

            // The data index is the current top plus the pool size, the first one past the bottom
            // row.
            scriptPool[indiceElementoPiuInAlto].Cambia(posizioneRigaInAlto + oggettiPool.Length);

            posizioneRigaInAlto++;

            indiceElementoPiuInBasso = indiceElementoPiuInAlto;
            // The next slot around the ring becomes the top, wrapping from the last slot to 0.
            if (indiceElementoPiuInAlto < (oggettiPool.Length - 1)) indiceElementoPiuInAlto++;
            else indiceElementoPiuInAlto = 0;

        }
        else if (contatore > 1 && contatore < oggettiPool.Length)
        {
            int indice = indiceElementoPiuInAlto;
            for (int i = 0; i < contatore; i++)
            {

                rectPool[indice].anchoredPosition = new Vector2(rectPool[indice].anchoredPosition.x, rectPool[indiceElementoPiuInBasso].anchoredPosition.y - altezzaRigaConGap);
                indiceElementoPiuInBasso = indice;

                scriptPool[indice].Cambia(posizioneRigaInAlto + oggettiPool.Length);
                posizioneRigaInAlto++;

                indice++;
                if (indice > (oggettiPool.Length - 1)) indice = 0;

            }
            indiceElementoPiuInAlto = indice;
        }
        else if (contatore == oggettiPool.Length)
        {
            //Se uno esce dal alto (contatore == numeroRighe) lo metto in alto nello stesso punto in cui sta l'elemento più in basso 
            // - ottengo il delta y rispetto all'oggetto più in basso e ottengo le righe di distanza con il bordo in cui voglio spostare l'elemento inferiore
            // Ne calcolo l'indice e faccio un -- alla posizione delle righe + calcolo il delta spostando l'oggetto più in basso e ripopolando in basso in successione


            float delta = Mathf.Abs(rectPool[0].anchoredPosition.y - bordoSuperioreAnchored.anchoredPosition.y);


            // Here the distance is rounded up: with a step of 90, 470 becomes 540, or 6 rows, so
            // row 0 moves down 540 and shows its index plus 6.
            if (delta % altezzaRigaConGap != 0) delta += altezzaRigaConGap - (delta % altezzaRigaConGap);

            int numeroRigheDistanza = Mathf.CeilToInt(delta / (altezzaRigaConGap));


            //Calcolo ce indice devo mettere in alto

            int indiceRigaInAlto = scriptPool[0].posizione + numeroRigheDistanza;

            //Aggiorno posizione e indice riga in alto
            rectPool[0].anchoredPosition += new Vector2(0, -delta);

            indiceElementoPiuInAlto = 0;

            scriptPool[0].Cambia(indiceRigaInAlto);


            //Aggiorno la posizione in alto
            posizioneRigaInAlto = scriptPool[0].posizione;

            for (int i = 1; i < oggettiPool.Length; i++)
            {
                rectPool[i].anchoredPosition = new Vector2(rectPool[i].anchoredPosition.x, rectPool[0].anchoredPosition.y - (i * altezzaRigaConGap));
                scriptPool[i].Cambia(scriptPool[0].posizione + i);
            }



            indiceElementoPiuInBasso = oggettiPool.Length - 1;
        }
    }

    /// <summary>
    /// The container may range from 0 to (altezzaContainer − altezzaViewport) plus one step, which
    /// is 8900 − 400 + 90 = 8590 in the earlier example; crossing either end also stops any motion.
    /// </summary>
    private void Clampa()
    {
        if (!started) return;
        if (containerRectAnchoredPosition.y < 0)
        {
            Stop();
            containerRect.anchoredPosition = new Vector2(containerRectAnchoredPosition.x, 0);
        }
        else if (containerRectAnchoredPosition.y > ((altezzaContainer - altezzaViewport) + altezzaRigaConGap))
        {
            Stop();
            containerRect.anchoredPosition = new Vector2(containerRectAnchoredPosition.x, (altezzaContainer - altezzaViewport) + altezzaRigaConGap);
        }
    }

    private void AggiornaPercentualeScrollview()
    {
        if (!started) return;
        // While the scrollbar is held, its value is the source and is not overwritten here.
        if (scrollbarPremuta) return;
        posizioneRigaInAltoNormalizzata = posizioneRigaInAlto;
        if (posizioneRigaInAltoNormalizzata < 0)
        {
            posizioneRigaInAltoNormalizzata = 0;
        }

        // Inverted so that y 0 gives 1 and the maximum gives 0; with a maximum of 8590, y 4295
        // gives 0.5.
        percentualeScrollview = ((altezzaContainer - altezzaViewport) + altezzaRigaConGap - (containerRectAnchoredPosition.y)) / ((altezzaContainer - altezzaViewport) + altezzaRigaConGap);
        percentualeScrollview = Mathf.Clamp(percentualeScrollview, 0, 1);
        scrollbar.value = percentualeScrollview;
        oldValueScrollbar = percentualeScrollview;
    }

    public void AggiornaScrollviewDaPercentuale()
    {
        if (!started) return;
        // Runs in the opposite direction to AggiornaPercentualeScrollview and only while the bar
        // is held; the two share oldValueScrollbar, so a value each one wrote is not applied
        // again.
        if (!scrollbarPremuta) return;
        float delta = scrollbar.value - oldValueScrollbar;
        if (delta != 0)
        {
            Stop();
            oldValueScrollbar = scrollbar.value;
            // Inverse of the percentage formula: a value of 0.25 with a maximum of 8590 puts y at
            // 6442.5.
            containerRect.anchoredPosition = new Vector2(containerRectAnchoredPosition.x, (1 - scrollbar.value) * ((altezzaContainer - altezzaViewport) + altezzaRigaConGap));
        }
    }

    public void SetScrollbarPremuta(bool premuta)
    {
        // Both sync directions depend on this flag; while it is false, changes made to the
        // scrollbar are ignored.
        scrollbarPremuta = premuta;
    }

    public void GoToPosition(int posizione, float tempo = .5f)
    {
        premuto = false;
        Stop();
        // The target y is the row index times the step, so index 0 is the container's top limit; a
        // target beyond the maximum is caught by Clampa, which stops the tween.
        LeanTween.moveY(containerRect, (posizione * altezzaRigaConGap), tempo).setEase(LeanTweenType.easeInOutCirc).setIgnoreTimeScale(true);
    }
}
