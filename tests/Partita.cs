using System.Linq;
using UnityEngine;

/// <summary>The game started as the host starts it: the server stand-in, the two scenes, frames and commands.</summary>
public abstract class Partita : Ambiente
{
    protected ServerGioco server;
    protected Controller C => Object.FindObjectOfType<Controller>();

    protected void Avvia(bool online = true)
    {
        if (online && server == null)
        {
            server = ServerGioco.Avvia();
            server.log = log;
        }
        ScenaMenu.urlServer = online ? server.Url : "http://127.0.0.1:9/Games/";
        Host.Avvia();
    }

    /// <summary>The player closes the game and opens it again.</summary>
    protected void Riavvia(bool online = true)
    {
        Engine.Reset();
        PlayerPrefs.Reload();
        Avvia(online);
    }

    protected void ConNome(string nome = "Anna", bool online = true)
    {
        Avvia(online);
        Cmd("type Nome " + nome, "click InserisciNome/Ok", "wait 0.5");
    }

    protected GameController G => Object.FindObjectOfType<GameController>();

    protected void Gioca(int livello = 1, int skin = 0)
    {
        ConNome();
        C.livello = livello;
        C.skinEquipaggiata = skin;
        Cmd("click Gioca", "wait 3");
    }

    /// <summary>Plays the level loaded with the rings out of the way, to its end-of-level menu.</summary>
    protected void VinciLivello()
    {
        G.SetAiutoInvincibile(true);
        while (!G.vinto) Cmd("tap", "wait 1.5");
        Cmd("wait 1.5");
    }

    protected string Cmd(params string[] righe) => string.Concat(righe.Select(Host.Esegui));

    protected static T Trova<T>(string nome) where T : Component => Host.Trova<T>(nome).GetComponent<T>();

    public override void Dispose()
    {
        server?.Dispose();
        base.Dispose();
    }
}
