// Stand-in for Unity's scene loading, WWW (loopback only) and PlayerPrefs (a plain text file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal Action attivazione;
        bool consenti = true;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get => consenti; set => consenti = value; }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string text { get; } = "";
        public string error { get; }
        public bool isDone { get; } = true;
        public int bytesDownloaded { get; }

        public WWW(string url) : this(url, null) { }
        /// <summary>Sent at once; only loopback hosts are reached, any other host fails without a lookup.</summary>
        public WWW(string url, WWWForm form)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || !uri.IsLoopback) { error = "Cannot resolve destination host"; return; }
            try
            {
                HttpResponseMessage r = form == null ? client.GetAsync(uri).Result
                    : client.PostAsync(uri, new FormUrlEncodedContent(form.campi)).Result;
                byte[] dati = r.Content.ReadAsByteArrayAsync().Result;
                text = Encoding.UTF8.GetString(dati);
                bytesDownloaded = dati.Length;
                if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e) { error = (e.InnerException ?? e).Message; text = ""; }
        }
        public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
        public void Dispose() { }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> campi = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => campi.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    public static class PlayerPrefs
    {
        /// <summary>The file that holds them; the host and tests choose it.</summary>
        public static string FilePath = "PlayerPrefs.txt";
        static Dictionary<string, string> valori;
        static string caricato;

        static Dictionary<string, string> Valori()
        {
            if (valori != null && caricato == FilePath) return valori;
            caricato = FilePath;
            valori = new Dictionary<string, string>();
            if (File.Exists(FilePath))
                foreach (string riga in File.ReadAllLines(FilePath))
                {
                    int i = riga.IndexOf('=');
                    if (i > 0) valori[riga.Substring(0, i)] = riga.Substring(i + 1).Replace("\\n", "\n");
                }
            return valori;
        }
        public static bool HasKey(string key) => Valori().ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => Valori().TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) => Valori()[key] = value;
        public static void DeleteAll() { Valori().Clear(); if (File.Exists(FilePath)) File.Delete(FilePath); }
        /// <summary>
        /// Values reach the file only when Save is called, while Unity's PlayerPrefs also writes
        /// them when the application quits. Here anything set after the last Save is lost by
        /// Reload.
        /// </summary>
        public static void Save() => File.WriteAllLines(FilePath, Valori().Select(kv => kv.Key + "=" + kv.Value.Replace("\n", "\\n")));
        /// <summary>Forgets what is held in memory, as a restarted player does.</summary>
        public static void Reload() => valori = null;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>
    /// A class compared by reference with only a name, unlike Unity's Scene struct, which also has
    /// buildIndex and isLoaded.
    /// </summary>
    public class Scene
    {
        internal static readonly Scene Asset = new Scene("<asset>");
        public string name { get; }
        internal Scene(string name) { this.name = name; }
    }

    public static class SceneManager
    {
        static readonly List<(string nome, Action costruisci)> registrate = new List<(string, Action)>();
        internal static readonly List<Scene> caricate = new List<Scene>();
        static readonly List<AsyncOperation> inCorso = new List<AsyncOperation>();
        static readonly Scene vuota = new Scene("");
        internal static Scene attiva = vuota;

        /// <summary>Host: a scene by name, its build index the order of registration, built in code.</summary>
        public static void RegisterScene(string name, Action build) { registrate.RemoveAll(s => s.nome == name); registrate.Add((name, build)); }
        public static Scene GetActiveScene() => attiva;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Carica(sceneName, mode).allowSceneActivation = true;
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(registrate[sceneBuildIndex].nome, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Carica(sceneName, mode);

        static AsyncOperation Carica(string nome, LoadSceneMode mode)
        {
            // A name that was never registered throws InvalidOperationException from First, where
            // Unity logs an error and loads nothing.
            Action costruisci = registrate.First(s => s.nome == nome).costruisci;
            AsyncOperation op = new AsyncOperation();
            op.attivazione = () =>
            {
                if (mode == LoadSceneMode.Single)
                {
                    foreach (Scene s in caricate.ToList()) Scarica(s);
                    attiva = vuota;
                }
                Scene scena = new Scene(nome);
                caricate.Add(scena);
                if (attiva == vuota) { attiva = scena; Time.LivelloCaricato(); }
                Engine.Costruisci(scena, costruisci);
            };
            inCorso.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Scene s = caricate.FirstOrDefault(x => x.name == sceneName);
            if (s != null) Scarica(s);
            // Unloading happens at once and the operation returned is already done, whereas
            // Unity's unload runs over later frames.
            return new AsyncOperation { progress = 1, isDone = true };
        }

        static void Scarica(Scene s)
        {
            caricate.Remove(s);
            foreach (GameObject go in Engine.tutti.Where(g => !g.destroyed && g.transform.parent == null && g.scena == s).ToList()) Object.Destroy(go);
        }

        internal static void Avanza()
        {
            foreach (AsyncOperation op in inCorso.ToList())
            {
                if (op.progress < 0.9f) op.progress = 0.9f;
                if (!op.allowSceneActivation) continue;
                inCorso.Remove(op);
                op.attivazione();
                op.progress = 1;
                op.isDone = true;
            }
        }

        internal static void Reset() { caricate.Clear(); inCorso.Clear(); attiva = vuota; }
    }
}
