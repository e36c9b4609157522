using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// L'avvio: il server sostituto, le scene, i frame e i comandi del giocatore letti dall'input.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		PlayerPrefs.FilePath = Path.Combine(Environment.CurrentDirectory, "PlayerPrefs.txt");
		// "offline": nessun server, il gioco resta sull'indirizzo chiuso di ScenaMenu.urlServer
		if (!args.Contains("offline"))
		{
			ServerGioco server = ServerGioco.Avvia(Path.Combine(Environment.CurrentDirectory, "ServerGioco.txt"));
			ScenaMenu.urlServer = server.Url;
		}
		// Accelerometro, Slide o Rotate: il modo di input del livello
		foreach (string argomento in args)
		{
			if (Enum.TryParse(argomento, out GameController.TipoInput tipo))
			{
				ScenaGioco.tipoInput = tipo;
			}
		}
		Host.Avvia();
		Console.Write(Host.Schermo());
		string riga;
		while (!Application.QuitRequested && (riga = Console.ReadLine()) != null)
		{
			Console.Write(Host.Esegui(riga) is string uscita && uscita.Length > 0 ? uscita.TrimEnd() + Environment.NewLine : "");
		}
	}
}
