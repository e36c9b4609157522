/*
 * On-screen keyboard for typing a name. Key buttons call InserisciLettera with a letter, or "-"
 * for backspace, and stringaNome grows up to lunghezzaMassima characters. AggiornaTesto mirrors
 * the name to testoOutput and shows the confirm button only when the name reaches lunghezzaMinima
 * and is not all spaces. Maiusc is a one-shot shift cleared after each letter, and BlocMaiusc a
 * caps lock; both relabel the lettere keys. Update blinks a trailing underscore, and Conferma
 * optionally trims spaces before passing the name to callbackConferma.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TastieraInserisciNome : MonoBehaviour
{

	[Header ("Colora")]
	public bool ricolora;
	public Color coloreTasti = Color.white;
	public Color coloreLettere = Color.black;
	public Color coloreSfondo = Color.gray;




	[Range(0, 255)]
	public int lunghezzaMassima = 15;
	public int lunghezzaMinima;
	public bool togliSpazi =  true;
	
	public float velocitaBlink = 0.5f;
	
	public string stringaNome;
	
	public bool blink;
	
	public GameObject bottoneConferma;

	public AudioClip suonoTasto;
	public AudioClip suonoWrong;

	public StringEvent callbackConferma;
	[System.Serializable]
	public class StringEvent : UnityEvent<string>
	{}

	private float timerFloat;
	private string testoOutputString;
	public Text testoOutput;

	
	/// <summary>
	/// Both arrays are in keyboard row order and must line up index by index with lettere, which
	/// may hold at most 26 keys.
	/// </summary>
	private string[] lettereMinuscole = new string[] {"q", "w", "e", "r", "t", "y", "u", "i", "o", "p", "a", "s", "d", "f", "g", "h", "j", "k", "l", "z", "x", "c", "v", "b", "n", "m" };
	private string[] lettereMaiuscole = new string[] {"Q", "W", "E", "R", "T", "Y", "U", "I", "O", "P", "A", "S", "D", "F", "G", "H", "J", "K", "L", "Z", "X", "C", "V", "B", "N", "M" };
			
	public bool blocMaiusc;
	public bool maiusc = true;
	
	public Image sfondoTastiera;
	public Image[] tastiLettere;
	public Text[] lettere;
	public Text[] glifi;

	void Start ()
	{
		if(ricolora)
		{
			sfondoTastiera.color = coloreSfondo;

			// The loop runs over glifi's length, so tastiLettere needs at least as many entries.
			for(int i = 0; i < glifi.Length; i++)
			{
				tastiLettere[i].color = coloreTasti;
				glifi[i].color = coloreLettere;

			}
		}
	}

	void Minuscole()
	{
		for(int i = 0; i < lettere.Length; i++)
		{
			lettere[i].text = lettereMinuscole[i];
		}
	}
	
	void Maiuscole()
	{
		for(int i = 0; i < lettere.Length; i++)
		{
			lettere[i].text = lettereMaiuscole[i];
		}
	}
	
	public void InserisciLettera(string carattere)
	{
		
		
		// "-" acts as backspace; any other string is appended as given.
		if(carattere != "-")
		{
			if(!maiusc && !blocMaiusc)
			{
				// Without shift or caps lock the key is lowercased, so keys can send capitals and
				// still type lowercase.
				carattere = carattere.ToLower();
			}

			// At the maximum length the key only plays suonoWrong and the character is dropped.
			if(stringaNome.Length < lunghezzaMassima)
			{
				Singleton<AudioManager>.Instance.Play(suonoTasto);

				
				stringaNome += carattere;
			}
			else
			{
				Singleton<AudioManager>.Instance.Play(suonoWrong);
			}
			
			
			// Shift is cleared even after a rejected key; keys return to lowercase unless caps
			// lock is on.
			if(maiusc)
			{
				Maiusc();
			}
		}
		else if(stringaNome.Length > 0)
		{
			stringaNome = stringaNome.Substring(0, stringaNome.Length - 1);
			Singleton<AudioManager>.Instance.Play(suonoTasto);
		}
		else
		{
			Singleton<AudioManager>.Instance.Play(suonoWrong);
		}
		
		// Resetting the display text drops any blinking underscore, so the cursor cycle restarts
		// after each key.
		testoOutputString = stringaNome;

		AggiornaTesto();
	}

	public void CancellaTutto()
	{
		stringaNome = string.Empty;
		testoOutputString = stringaNome;

		AggiornaTesto();
	}
	
	
	
	void AggiornaTesto ()
	{
		testoOutput.text = testoOutputString;
		
		// When the name becomes empty or all spaces while the button is showing, the button hides
		// and shift is turned back on. Setting false and then toggling leaves maiusc true, so the
		// next letter starts as a capital.
		if(string.IsNullOrEmpty(stringaNome) || ConsistsOfWhiteSpace(stringaNome))
		{
			if(bottoneConferma.activeSelf)
			{
				bottoneConferma.SetActive(false);
				maiusc = false;
				
				Maiusc();
			}
		}
		else if(stringaNome.Length >= lunghezzaMinima)
		{
			if(!bottoneConferma.activeSelf)
			{
				bottoneConferma.SetActive(true);
			}
		}
		else if(bottoneConferma.activeSelf)
		{
			bottoneConferma.SetActive(false);
		}
	}
	
	
	/// <summary>
	/// Only the space character counts; an empty string returns true.
	/// </summary>
	public bool ConsistsOfWhiteSpace( string s ) 
	{
		foreach( char c in s ) 
		{
			if( c != ' ' )
			{
				return false;
			}
		}
		
		return true;
	}
	
	void Update ()
	{
		// Uses scaled deltaTime, so the cursor stops blinking while timeScale is 0.
		if(blink && stringaNome.Length > 0)
		{
			timerFloat += Time.deltaTime;
			
			if(timerFloat > velocitaBlink)
			{

				// Each period toggles the underscore: "ANA" becomes "ANA_" and then "ANA" again
				// after velocitaBlink seconds.
				if(testoOutputString[testoOutputString.Length - 1] == '_')
				{
					testoOutputString = stringaNome;
				}
				else
				{
					testoOutputString += '_';
				}


				// AggiornaTesto tests stringaNome, not the display text, so blinking never changes
				// the confirm button.
				AggiornaTesto();

				timerFloat = 0;
			}
		}
	}
	
	
	public void Conferma()
	{
		if(togliSpazi)
		{
			// Removes only leading and trailing spaces; inner spaces stay.
			stringaNome = stringaNome.Trim(' '); 
		}

		Debug.Log(stringaNome);
		callbackConferma.Invoke(stringaNome);
	}
	
	/// <summary>
	/// Toggles caps lock, always clears one-shot shift, and relabels the keys to match the new lock
	/// state.
	/// </summary>
	public void BlocMaiusc()
	{
		blocMaiusc = !blocMaiusc;
		maiusc = false;
		
		if(!blocMaiusc)
		{
			Minuscole();
		}
		else
		{
			Maiuscole();	
		}
	}
	
	/// <summary>
	/// Toggles shift; keys show capitals if either shift or caps lock is on.
	/// </summary>
	public void Maiusc()
	{
		maiusc = !maiusc;
		
		if(!maiusc && !blocMaiusc)
		{
			Minuscole();
		}
		else
		{
			Maiuscole();
		}
	}
	
	
}
