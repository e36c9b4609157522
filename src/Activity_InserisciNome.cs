/*
 * Validates and commits the player's name. ValidateName shows the OK button only when the field
 * holds a non-whitespace character, and it strips a forbidden last character. SetName stores the
 * text through Controller and swaps this activity for the main menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Activity_InserisciNome : MonoBehaviour
{
    public TMP_InputField inputField;
    public GameObject pulsanteOk;

    /// <summary>
    /// Valida il nome inserito dall'utente
    /// </summary>
    public void ValidateName()
    {
        // A field of only spaces, such as "   ", counts as empty and hides the button.
        if (string.IsNullOrEmpty(inputField.text) || inputField.text.Trim().Length == 0)
        {
            if (pulsanteOk.activeSelf)
            {
                SetActivePulsanteOk(false);
            }
        }
        else
        {
            if (!pulsanteOk.activeSelf)
            {
                SetActivePulsanteOk(true);
            }
        }
        // caratteri speciali vietati
        if (inputField.text.Length > 0)
        {
            if (inputField.text[inputField.text.Length - 1] == '_' || 
                inputField.text[inputField.text.Length - 1] == '*' ||
                inputField.text[inputField.text.Length - 1] == '\0' || 
                inputField.text[inputField.text.Length - 1] == '\n' || 
                inputField.text[inputField.text.Length - 1] == '\r' || 
                inputField.text[inputField.text.Length - 1] == '\\' ||
                inputField.text[inputField.text.Length - 1] == '\'' || 
                inputField.text[inputField.text.Length - 1] == '"' || 
                inputField.text[inputField.text.Length - 1] == '\t' || 
                inputField.text[inputField.text.Length - 1] == '%'
            )
            {
                inputField.text = inputField.text.Substring(0, inputField.text.Length - 1);
            }
        }
    }

    /// <summary>
    /// Attiva o disattiva il pulsante OK per la scelta naming
    /// </summary>
    /// <param name="val"></param>
    public void SetActivePulsanteOk(bool val)
    {
        pulsanteOk.SetActive(val);
    }

    /// <summary>
    /// Imposta il nuovo nome inserito
    /// </summary>
    public void SetName()
    {
        // The name is passed without trimming, so leading or trailing spaces are kept.
        Singleton<Controller>.Instance.SetNomeGiocatore(inputField.text);
        Singleton<Controller>.Instance.EsciActivity(Singleton<Controller>.Instance.activity_InserisciNome);
        Singleton<Controller>.Instance.EntraActivity(Singleton<Controller>.Instance.activity_MainMenu);
    }
}
