using UnityEngine;

public class Activity_Pausa : MonoBehaviour{

    /// <summary>
    /// Mette in pausa il gioco quando esci da questa activity
    /// </summary>
    public void Pausa(){
        // A GameObject tagged "ControllerLivello" with a ControllerLivelloManager must exist in
        // the scene.
        GameObject.FindGameObjectWithTag("ControllerLivello").GetComponent<ControllerLivelloManager>().Pausa();
    }

}
