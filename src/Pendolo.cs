/*
 * Swings the object's local Z rotation sinusoidally around its starting angle. angolo is the
 * amplitude in degrees and velocita the frequency in radians per second.
 */
using UnityEngine;

public class Pendolo : MonoBehaviour
{

	public float velocita;
	public float angolo;
	private float angoloIniziale;

	private Transform trans;
	private float tempo;
	public bool timeIndipendent = true;
	

	void Start()
	{
		trans = GetComponent<Transform>();
		angoloIniziale = trans.localEulerAngles.z;

	}
		
	void Update ()
	{
		if(timeIndipendent)
		{
			tempo = Time.unscaledTime;
		}
		else
		{
			tempo = Time.time;
		}
		
		// With angolo 30 and velocita 2, Z swings between start−30 and start+30, and a full cycle
		// takes about 3.14 seconds.
		trans.localEulerAngles = new Vector3(trans.localEulerAngles.x, trans.localEulerAngles.y, angoloIniziale + (Mathf.Sin(tempo * velocita) * angolo));
	}
}
