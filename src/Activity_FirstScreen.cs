/*
 * After a 0.1-second unscaled wait at startup, moves leanTweenInitializer to the origin over 0.1
 * seconds with LeanTween.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Activity_FirstScreen : MonoBehaviour
{
    public GameObject leanTweenInitializer;

    /// <summary>
    /// Avvia l'animazione all'avvio del gioco
    /// </summary>
    /// <returns></returns>
    IEnumerator Start()
    {
        yield return new WaitForSecondsRealtime(0.1f);
        LeanTween.move(leanTweenInitializer, Vector3.zero, 0.1f);
    }

}
