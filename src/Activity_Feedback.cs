/*
 * Gates and sends a player suggestion. ValidateField shows the OK button only for text of at least
 * three characters that has no "</align>" tag. SubmitSuggestion hands the text to InternetManager,
 * shows the thanks text in the same field, and after one unscaled second leaves this activity for
 * the main menu. OnEnable clears the field each time the screen opens.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class Activity_Feedback : MonoBehaviour{
    
    public string testoRingraziamento;
    public TMP_InputField inputFieldFeedback;
    public GameObject pulsanteOk;

    /// <summary>
    /// Valida il campo, controllando che sia un feedback valido
    /// </summary>
    public void ValidateField(){
        // Text containing "</align>" is refused, and a two-character entry such as "ok" also hides
        // the button.
        if(inputFieldFeedback.text.Length >= 3 && !string.IsNullOrEmpty(inputFieldFeedback.text) && !inputFieldFeedback.text.Contains("</align>")){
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
    /// Invia il feedback
    /// </summary>
    public void SubmitSuggestion(){
        StartCoroutine(SubmitSuggestionCoroutine());
    }

    private IEnumerator SubmitSuggestionCoroutine(){
        Singleton<InternetManager>.Instance.SubmitSuggestion(inputFieldFeedback.text);
        // The field is reused to show testoRingraziamento, so the text must be sent before this
        // overwrite.
        inputFieldFeedback.text = testoRingraziamento;
        pulsanteOk.SetActive(false);
        // A realtime wait keeps the one-second delay running even when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(1f);
        Singleton<Controller>.Instance.EsciActivity(Singleton<Controller>.Instance.activity_Feedback);
        Singleton<Controller>.Instance.EntraActivity(Singleton<Controller>.Instance.activity_MainMenu);
    }

    void OnEnable() {
        inputFieldFeedback.text = string.Empty;
        inputFieldFeedback.richText = true;
    }
    
}
