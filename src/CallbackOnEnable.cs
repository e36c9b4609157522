/*
 * Fires the UnityEvent set in the inspector each time this component becomes enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class CallbackOnEnable : MonoBehaviour
{

	public UnityEvent callbackOnEnable;


	void OnEnable()
	{
		callbackOnEnable.Invoke();
	}
}
