/*
 * Deactivates its own GameObject at Start when running on the platform disattivaSe.
 */
using UnityEngine;

public class PlatformDependentObject : MonoBehaviour
{

	public RuntimePlatform disattivaSe;

	void Start ()
	{
		if(Application.platform == disattivaSe)
		{
			this.gameObject.SetActive(false);
		}
	}

}
