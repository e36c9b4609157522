/*
 * Adds GetOrAddComponent, which returns the component's existing T or attaches a new one to its
 * GameObject.
 */
using UnityEngine;
 
static public class MethodExtensionForMonoBehaviourTransform
{
    public static T GetOrAddComponent<T>(this Component child) where T : Component
    {
        T result = child.GetComponent<T>();
        if (result == null)
        {
            result = child.gameObject.AddComponent<T>();
        }
        return result;
    }
}
