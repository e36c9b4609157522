/*
 * Moves the object between its start position and a target, using an AnimationCurve sampled at
 * clock time times velocita. The target is captured once in Start: posizioneFinale's position if
 * set, otherwise the start plus vettoreMovimento. Later moves of posizioneFinale are not followed.
 */
using UnityEngine;

public class Muovi : MonoBehaviour {

	public float velocita;
	public AnimationCurve curva = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	public bool timeIndipendent = true;

	[Header ("Opzionale")]
	public Transform posizioneFinale;
	public Vector3 vettoreMovimento;
	private float tempo;

	private Transform trans;
	private Vector3 posizioneIniziale;
	private Vector3 posizioneFinaleVettore;
	private float t;
	private float tempoPausa;


	// Use this for initialization
	void Start ()
	{
		trans = GetComponent<Transform>();
		posizioneIniziale = trans.position;

		// Looping wrap makes the motion repeat forever. With the default 0 to 1 curve and velocita
		// 0.5, t rises from 0 to 1 over 2 seconds and then snaps back to 0.
		curva.postWrapMode = WrapMode.Loop;
		curva.preWrapMode = WrapMode.Loop;

		//o uso la posizione finale, o la posizione di partenza + un vettore

		if(posizioneFinale)
		{
			posizioneFinaleVettore = posizioneFinale.position;
		}
		else
		{
			posizioneFinaleVettore = posizioneIniziale + vettoreMovimento;
		}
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


		// Uses time since startup, so the phase does not restart when this object starts.
		t = curva.Evaluate(tempo * velocita);

		// Lerp clamps t to 0..1, so curve keys outside that range never move past either endpoint.
		trans.position = Vector3.Lerp(posizioneIniziale, posizioneFinaleVettore, t);
	}
}
