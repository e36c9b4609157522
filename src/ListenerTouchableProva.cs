/*
 * Test touch listener: logs taps, notes whether a press began on this object, and while pressed
 * drags trans to the touch position.
 */
using UnityEngine;

public class ListenerTouchableProva : MonoBehaviour {

    public Transform trans;
    public bool premuto;

    public void MuoviScia(Tocco tocco){

    }
    
    public void Toccato(Tocco tocco){
        Debug.Log("Palla Toccata");
    }

    public void Premuto(Tocco tocco){
          
          premuto = tocco.isOnGameObject;
           

    }
    public void Trascinami(Tocco tocco){
        if(premuto)
        trans.position = tocco.posizioneWorld;
    }
}
