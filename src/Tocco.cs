using UnityEngine;

/// <summary>
/// Un tocco sullo schermo, passato da Touchable ai suoi ascoltatori
/// </summary>
public class Tocco
{
	public Vector2 posizioneWorld;
	// Movimento dall'ultimo frame
	public Vector2 delta;
	// Vero se il tocco è partito sul collider dell'oggetto
	public bool isOnGameObject;
}
