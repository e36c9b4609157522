/*
 * Invokes a UnityEvent when the chosen key goes down and Controller allows input. It skips the
 * platform named by disattivaSe if platformDependent is set, and can require this object to be
 * Controller's lastActivity.
 */
using UnityEngine;
using UnityEngine.Events;

public class ChiamaFunzioneDaTasto : MonoBehaviour
{

	public KeyCode tasto;
	public UnityEvent callback;

	public bool soloSeActivityHaFocus;

	public bool platformDependent;
	public RuntimePlatform disattivaSe;


	void Update ()
	{
		if(Input.GetKeyDown(tasto) && Controller.Instance.canInput)
		{
			// With platformDependent false the platform test is skipped; otherwise the key does
			// nothing only on the one platform disattivaSe.
			if(!platformDependent || (platformDependent && Application.platform != disattivaSe))
			{
				if(!soloSeActivityHaFocus)
				{
					callback.Invoke();
				}
				else
				{
					if(Controller.Instance.lastActivity == this.gameObject)
					{
						callback.Invoke();
					}
				}
			}
		}
	}
}
