/*
 * Declares AudioCenter, a MonoBehaviour with no fields or methods.
 */
using UnityEngine;

public class AudioCenter : MonoBehaviour
{
}
