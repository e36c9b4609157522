using System;
using System.IO;
using UnityEngine;

/// <summary>
/// L'avvio: il server sostituto, le scene, i frame e i comandi del giocatore letti dall'input.
/// </summary>
public static class Program
{
	public static void Main()
	{
		PlayerPrefs.FilePath = Path.Combine(Environment.CurrentDirectory, "PlayerPrefs.txt");
		ServerGioco server = ServerGioco.Avvia();
		ScenaMenu.urlServer = server.Url;
		Host.Avvia();
		Console.Write(Host.Schermo());
		string riga;
		while (!Application.QuitRequested && (riga = Console.ReadLine()) != null)
		{
			Console.Write(Host.Esegui(riga) is string uscita && uscita.Length > 0 ? uscita.TrimEnd() + Environment.NewLine : "");
		}
	}
}
