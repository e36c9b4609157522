/*
 * Enables the attached Bottone only when Controller holds a non-empty player id, rechecking this
 * on every enable.
 */
using UnityEngine;

public class BottoneLeaderboard : MonoBehaviour
{
	void OnEnable()
	{
		if(string.IsNullOrEmpty(Controller.Instance.idGiocatore))
		{
			this.gameObject.GetComponent<Bottone>().SetAttivo(false);
		}
		else
		{
			this.gameObject.GetComponent<Bottone>().SetAttivo(true);
		}
	}
}
