/*
 * Scales the object between its starting local scale and scalaFinale with a looping AnimationCurve
 * sampled at clock time times velocita.
 */
using UnityEngine;

public class Scala : MonoBehaviour
{

	public float velocita;
	public AnimationCurve curva = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	public bool timeIndipendent = true;

	public Vector3 scalaFinale;
	private Vector3 scalaIniziale;
	




	private float t;
	private Transform trans;
	private float tempo;



	// Use this for initialization
	void Start ()
	{
		trans = GetComponent<Transform>();

		scalaIniziale = trans.localScale;

		// Looping wrap repeats the curve, so with the default curve the scale resets to the start
		// every 1/velocita seconds.
		curva.postWrapMode = WrapMode.Loop;
		curva.preWrapMode = WrapMode.Loop;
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

		t = curva.Evaluate(tempo * velocita);

		// Lerp clamps t, so curve values above 1 or below 0 stop at scalaFinale or the start
		// scale.
		trans.localScale = Vector3.Lerp(scalaIniziale, scalaFinale, t);
	}
}
