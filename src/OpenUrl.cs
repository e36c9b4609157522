/*
 * Opens url when neither platform URL is set. Otherwise it opens urlIOS on iPhone if that is set,
 * and urlAndroid in every other case.
 */
using UnityEngine;

public class OpenUrl : MonoBehaviour
{
	public string url;

	[Header("Opzionali platform dependent")]
	public string urlAndroid;
	public string urlIOS;

	public void ApriUrl()
	{
		if(string.IsNullOrEmpty(urlAndroid) && string.IsNullOrEmpty(urlIOS))
		{
			Application.OpenURL(url);
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer && !string.IsNullOrEmpty(urlIOS))
		{
			Application.OpenURL(urlIOS);
		}
		else
		{
			// Also reached on non-mobile platforms, and on iPhone when only urlAndroid is set.
			Application.OpenURL(urlAndroid);
		}
	}
	
}
