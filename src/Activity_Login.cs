/*
 * Collects login details. ValidateField shows the OK button once the password has at least three
 * characters and the mail contains "@". Login copies both fields into Controller and then asks
 * InternetManager to log in.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Activity_Login : MonoBehaviour{

    public TMP_InputField inputFieldMail;
    public TMP_InputField inputFieldPassword;
    public GameObject pulsanteOk;

    public void ValidateField(){
        if(inputFieldPassword.text.Length >= 3 && inputFieldMail.text.Contains("@")){
            if (!pulsanteOk.activeSelf){
                SetActivePulsanteOk(true);
            }
        }
        else{
            if (pulsanteOk.activeSelf){
                SetActivePulsanteOk(false);
            }
        }
    }

    /// <summary>
    /// Attiva/disattiva il pulsanteOk
    /// </summary>
    /// <param name="val">'val' bool per attivare disattivare il pulsante</param>
    public void SetActivePulsanteOk(bool val){
        pulsanteOk.SetActive(val);
    }

    /// <summary>
    /// Invia i dati di Login
    /// </summary>
    public void Login(){
        // InternetManager.Login is called with no arguments, so the credentials are stored on
        // Controller before the call.
        Singleton<Controller>.Instance.mailGiocatore = inputFieldMail.text;
        Singleton<Controller>.Instance.passwordGiocatore = inputFieldPassword.text;
        Singleton<InternetManager>.Instance.Login();
    }
    
}
