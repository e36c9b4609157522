// Stand-in for the game's online server: every path InternetManager calls, over HTTP on 127.0.0.1 on a
// free port, answering from its own data in memory, seeded from a plain text file of players; given a data
// file, it starts from that file when present and writes its data there after each request that changes them.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

public class ServerGioco : IDisposable
{
    public class Giocatore
    {
        public string id, nome;
        public int punteggio, avatar, moneteInAttesa;
        public DateTime ultimaVisita, dataPunteggio;
    }

    public class Account { public string mail, password, nome, id, salvataggio = ""; public int avatar; }

    public readonly List<Giocatore> giocatori = new List<Giocatore>();
    public readonly Dictionary<string, Account> account = new Dictionary<string, Account>();
    public readonly List<string> suggerimenti = new List<string>();
    public TextWriter log = Console.Out;
    readonly HttpListener listener = new HttpListener();
    readonly object blocco = new object();
    int prossimoId = 1;
    readonly string fileDati;
    string datiScritti;

    /// <summary>The address the game's urlSitoObvalix points at.</summary>
    public string Url { get; }

    public ServerGioco(string fileGiocatori, string fileDati = null)
    {
        this.fileDati = fileDati;
        if (fileDati != null && File.Exists(fileDati)) Leggi();
        else foreach (string riga in File.ReadAllLines(fileGiocatori).Where(r => r.Length > 0 && !r.StartsWith("#")))
        {
            string[] c = riga.Split('|');
            DateTime visita = DateTime.ParseExact(c[4], "yyyy-MM-dd", CultureInfo.InvariantCulture);
            giocatori.Add(new Giocatore { id = (prossimoId++).ToString(), nome = c[0], punteggio = int.Parse(c[1]), avatar = int.Parse(c[2]), moneteInAttesa = int.Parse(c[3]), ultimaVisita = visita, dataPunteggio = visita });
        }
        datiScritti = Dati();
        TcpListener sonda = new TcpListener(IPAddress.Loopback, 0);
        sonda.Start();
        int porta = ((IPEndPoint)sonda.LocalEndpoint).Port;
        sonda.Stop();
        listener.Prefixes.Add($"http://127.0.0.1:{porta}/");
        listener.Start();
        Url = $"http://127.0.0.1:{porta}/Games/";
        new Thread(Ascolta) { IsBackground = true }.Start();
    }

    /// <summary>Starts it with the seed file shipped beside the program, or with the data file when there is one.</summary>
    public static ServerGioco Avvia(string fileDati = null) => new ServerGioco(Path.Combine(AppContext.BaseDirectory, "giocatori.txt"), fileDati);

    static string Riga(params object[] valori) => string.Join("\t", valori.Select(v => Uri.EscapeDataString(Convert.ToString(v, CultureInfo.InvariantCulture) ?? "")));

    /// <summary>One line for the next id, then one per player, account and suggestion, tab-separated and escaped.</summary>
    string Dati() => string.Join("\n", new[] { Riga("prossimoId", prossimoId) }
        .Concat(giocatori.Select(g => Riga("giocatore", g.id, g.nome, g.punteggio, g.avatar, g.moneteInAttesa, g.ultimaVisita.ToString("o"), g.dataPunteggio.ToString("o"))))
        .Concat(account.Values.Select(a => Riga("account", a.mail, a.password, a.nome, a.id, a.salvataggio, a.avatar)))
        .Concat(suggerimenti.Select(s => Riga("suggerimento", s))));

    void Leggi()
    {
        foreach (string[] c in File.ReadAllText(fileDati).Split('\n').Where(r => r.Length > 0).Select(r => r.Split('\t').Select(Uri.UnescapeDataString).ToArray()))
        {
            switch (c[0])
            {
                case "prossimoId": prossimoId = int.Parse(c[1]); break;
                case "giocatore": giocatori.Add(new Giocatore { id = c[1], nome = c[2], punteggio = int.Parse(c[3]), avatar = int.Parse(c[4]), moneteInAttesa = int.Parse(c[5]), ultimaVisita = Data(c[6]), dataPunteggio = Data(c[7]) }); break;
                case "account": account[c[1]] = new Account { mail = c[1], password = c[2], nome = c[3], id = c[4], salvataggio = c[5], avatar = int.Parse(c[6]) }; break;
                case "suggerimento": suggerimenti.Add(c[1]); break;
            }
        }
    }

    static DateTime Data(string testo) => DateTime.Parse(testo, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);

    public void Dispose() { try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { } }

    void Ascolta()
    {
        while (listener.IsListening)
        {
            HttpListenerContext contesto;
            try { contesto = listener.GetContext(); } catch (Exception) { return; }
            string corpo = new StreamReader(contesto.Request.InputStream, Encoding.UTF8).ReadToEnd();
            NameValueCollection campi = HttpUtility.ParseQueryString(corpo);
            string risposta;
            int stato = 200;
            lock (blocco)
            {
                risposta = Rispondi(contesto.Request.Url.AbsolutePath.Split('/').Last(), campi);
                if (fileDati != null && Dati() is string nuovi && nuovi != datiScritti)
                {
                    File.WriteAllText(fileDati, nuovi);
                    datiScritti = nuovi;
                }
            }
            if (risposta == null) { stato = 404; risposta = "Not Found"; }
            byte[] dati = Encoding.UTF8.GetBytes(risposta);
            contesto.Response.StatusCode = stato;
            contesto.Response.OutputStream.Write(dati, 0, dati.Length);
            contesto.Response.Close();
        }
    }

    IEnumerable<Giocatore> Classifica(string data)
    {
        IEnumerable<Giocatore> lista = giocatori;
        if (!string.IsNullOrEmpty(data)) lista = lista.Where(g => g.dataPunteggio.ToString("yyyy-MM-dd") == data);
        return lista.OrderByDescending(g => g.punteggio).ThenBy(g => int.Parse(g.id));
    }

    Giocatore Trova(string id) => giocatori.FirstOrDefault(g => g.id == id);

    string Rispondi(string pagina, NameValueCollection f)
    {
        switch (pagina)
        {
            case "ConnectionTest.txt":
                return "ok";
            case "InserisciGiocatore.php":
            {
                Giocatore g = new Giocatore { id = (prossimoId++).ToString(), nome = f["nome"], ultimaVisita = DateTime.Now, dataPunteggio = DateTime.Now };
                giocatori.Add(g);
                return g.id;
            }
            case "SubmitScore.php":
            {
                Giocatore g = Trova(f["idGiocatore"]);
                if (g == null)
                {
                    g = new Giocatore { id = f["idGiocatore"], nome = f["nome"], ultimaVisita = DateTime.Now };
                    giocatori.Add(g);
                }
                int punteggio = int.Parse(f["score"]);
                if (punteggio > g.punteggio) { g.punteggio = punteggio; g.dataPunteggio = DateTime.Now; }
                return "Punteggio di " + g.nome + ": " + g.punteggio;
            }
            case "ScaricaNumeroGiocatori.php":
                return Classifica(f["dataBestscore"]).Count().ToString();
            case "RitiraPosizione.php":
            {
                int indice = Classifica(f["dataBestscore"]).ToList().FindIndex(g => g.id == f["id"]);
                return indice < 0 ? "" : (indice + 1).ToString();
            }
            case "ScaricaGiocatori.php":
            {
                int primo = int.Parse(f["primoDaScaricare"]), quanti = int.Parse(f["giocatoriDaScaricare"]);
                return string.Join("*", Classifica(f["dataBestscore"]).Skip(primo).Take(quanti).Select((g, i) => $"{primo + i}_{g.nome}_{g.punteggio}_{g.avatar}"));
            }
            case "SignUp.php":
                if (account.ContainsKey(f["mail"])) return "Errore//mail già registrata";
                account[f["mail"]] = new Account { mail = f["mail"], password = f["password"], nome = f["nomeGiocatore"], id = f["id"] };
                return "Registrato " + f["mail"];
            case "Login.php":
                return account.TryGetValue(f["mail"], out Account a) && a.password == f["password"] ? a.salvataggio : "Errore//mail o password errate";
            case "Salva.php":
                if (!account.TryGetValue(f["mail"], out Account s) || s.password != f["password"]) return "Errore//account sconosciuto";
                s.salvataggio = f["saveGame"];
                s.avatar = int.Parse(f["avatar"]);
                if (Trova(s.id) is Giocatore proprietario) proprietario.avatar = s.avatar;
                return "Salvato";
            case "WelcomeBack.php":
            {
                Giocatore g = Trova(f["id"]);
                if (g == null) return "false";
                bool bentornato = DateTime.Now - g.ultimaVisita >= TimeSpan.FromDays(1);
                g.ultimaVisita = DateTime.Now;
                return bentornato ? "true" : "false";
            }
            case "PendantMoney.php":
            {
                Giocatore g = Trova(f["id"]);
                if (g == null) return "Errore: giocatore sconosciuto";
                int monete = g.moneteInAttesa;
                g.moneteInAttesa = 0;
                return monete.ToString();
            }
            case "Suggerimenti.php":
                suggerimenti.Add(f["Suggestion"]);
                log.WriteLine("Server: suggestion received: " + f["Suggestion"]);
                return "ok";
            default:
                return null;
        }
    }
}
