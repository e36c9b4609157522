using UnityEngine;

/// <summary>
/// Base dei manager: Instance restituisce il T vivo nella scena, e se non c'è crea un GameObject con un T.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T istanza;

	public static T Instance
	{
		get
		{
			if (istanza == null)
			{
				istanza = (T) FindObjectOfType(typeof(T));

				if (istanza == null)
				{
					GameObject oggetto = new GameObject();
					istanza = oggetto.AddComponent<T>();
					oggetto.name = typeof(T).ToString();
				}
			}
			return istanza;
		}
	}
}
