/*
 * On enable, hides every object in skinsObj and then activates only the one at Controller's
 * equipped skin index.
 */
using UnityEngine;

public class SkinSetter : MonoBehaviour
{
	
	public GameObject[] skinsObj;
	
	void OnEnable ()
	{
		DisattivaSkin();

		// skinEquipaggiata must be a valid index into skinsObj.
		skinsObj[Controller.Instance.skinEquipaggiata].SetActive(true);
	}
	
	
	void DisattivaSkin()
	{
		for(int i = 0; i < skinsObj.Length; i++)
		{
			skinsObj[i].SetActive(false);
		}
	}
}
