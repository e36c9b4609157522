/*
 * Reports any trigger contact to the game controller as a hit.
 */
using UnityEngine;

public class Palla : MonoBehaviour
{
    public GameController gameController;
    void OnTriggerEnter(Collider other){
        gameController.Colpito();
        Debug.Log("Colpito");
    }
}
