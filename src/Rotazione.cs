using UnityEngine;

public class Rotazione : MonoBehaviour
{
	/// <summary>
	/// Rotazione corpo
	/// </summary>
	/// 
	
	public Vector3 rotazione;
	public bool timeIndipendent;
	
	private Transform trans;
	
	
	// Use this for initialization
	void Start ()
	{
		trans = GetComponent<Transform>();
	}
	
	
	// Update is called once per frame
	void Update ()
	{
		float delta;
		
		if(timeIndipendent)
		{
			delta = Time.unscaledDeltaTime;
		}
		else
		{
			delta = Time.deltaTime;
		}
		
		// rotazione is in degrees per second around each axis; unscaled time keeps it turning
		// while timeScale is 0.
		trans.Rotate(rotazione * delta);
	}
}
