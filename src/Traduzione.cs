/*
 * Sets a legacy Text and/or TMP_Text on this object to ITA when Controller's language is Italian
 * and to ENG otherwise, with an optional font size per language. The components are looked up once
 * in Start, and Traduci can be run again from the context menu or by other code after the language
 * changes.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Traduzione : MonoBehaviour
{
	[TextArea]
	public string ENG;
	public int resizeENG;
	[TextArea]
	public string ITA;
	public int resizeITA;

	private TMP_Text scrittaTMP;
	private Text scritta;


	void Start ()
	{	
		// Either component may be missing; a missing one stays null and Traduci skips it.
		if(GetComponent<Text>())
		{
			scritta = GetComponent<Text>();
		}
		
		if(GetComponent<TMP_Text>())
		{
			scrittaTMP = GetComponent<TMP_Text>();
		}
		
		
		Traduci();
	}
	
	[ContextMenu ("Traduci")]
	public void Traduci ()
	{
		switch (Controller.Instance.lingua)
		{
			case SystemLanguage.English :
				if(scritta)
				{
					scritta.text = ENG;
					// A size of 0 keeps the component's current font size.
					if(resizeENG != 0)
						scritta.fontSize = resizeENG;
				}
				if(scrittaTMP)
				{
					scrittaTMP.text = ENG;
					if(resizeENG != 0)
						scrittaTMP.fontSize = resizeENG;
				}
				break;
			
			case SystemLanguage.Italian :
				if(scritta)
				{
					scritta.text = ITA;
					if(resizeITA != 0)
						scritta.fontSize = resizeITA;
				}
				if(scrittaTMP)
				{
					scrittaTMP.text = ITA;
					if(resizeITA != 0)
						scrittaTMP.fontSize = resizeITA;
				}
				break;
			
			// Every language other than English and Italian gets the English text and size.
			default :
				if(scritta)
				{
					scritta.text = ENG;
					if(resizeENG != 0)
						scritta.fontSize = resizeENG;
				}
				if(scrittaTMP)
				{
					scrittaTMP.text = ENG;
					if(resizeENG != 0)
						scrittaTMP.fontSize = resizeENG;
				}
				break;
		}
	}
}
