/*
 * Keeps this object at the fixed world offset from target measured in Start, following target's
 * position every frame but not its rotation.
 */
using UnityEngine;

public class OmbraOffset : MonoBehaviour
{

	public Transform target;

	private Transform myTrans;
	private Vector3 offset;

	void Start ()
	{
		myTrans = GetComponent<Transform>();

		offset = myTrans.position - target.position;
	}
		

	void Update ()
	{

		myTrans.position = target.position + offset;
	}
}
