// Stand-in for Unity's runtime services: Time, Debug, Application, Screen, Input, attributes,
// physics (box colliders, raycasts, triggers), audio, particles, camera and the other plain components.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeSinceLevelLoad => time - caricamento;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
        static float caricamento;
        internal static void Avanza(float dt) { unscaledDeltaTime = dt; deltaTime = dt * timeScale; time += deltaTime; unscaledTime += dt; }
        internal static void LivelloCaricato() => caricamento = time;
        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = caricamento = 0; timeScale = 1; }
    }

    public sealed class Logger { public bool logEnabled = true; }

    public static class Debug
    {
        public static readonly Logger unityLogger = new Logger();
        /// <summary>Where the log goes; the console unless a test points it elsewhere.</summary>
        public static TextWriter Output = Console.Out;
        public static void Log(object message) { if (unityLogger.logEnabled) Output.WriteLine(message); }
        /// <summary>
        /// Writes even when unityLogger.logEnabled is false, while Unity's logger drops exceptions
        /// too in that case.
        /// </summary>
        public static void LogException(Exception exception) => Output.WriteLine("Exception: " + exception);
        /// <summary>
        /// Draws nothing here, unlike Unity, which shows the ray in the editor's scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void Break() { }
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }
    public enum SystemLanguage { English = 10, Italian = 21 }

    public static class Application
    {
        public static int targetFrameRate;
        public static RuntimePlatform platform = RuntimePlatform.Android;
        /// <summary>
        /// Gives only Italian or English, read from the current UI culture, while Unity reports the
        /// device's language from a much longer list.
        /// </summary>
        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "it" ? SystemLanguage.Italian : SystemLanguage.English;
        /// <summary>Set by Quit: the host ends when it sees it.</summary>
        public static bool QuitRequested;
        public static void OpenURL(string url) => Debug.Output.WriteLine("OpenURL: " + url);
        /// <summary>
        /// Logs and raises the flag instead of closing the player as Unity does.
        /// </summary>
        public static void Quit() { Debug.Output.WriteLine("Application.Quit"); QuitRequested = true; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }
    public static class Screen
    {
        public static int width = 720, height = 1280;
        public static int sleepTimeout;
    }

    public enum KeyCode { None = 0, Escape = 27, A = 97, R = 114, S = 115, UpArrow = 273 }

    public static class Input
    {
        static readonly HashSet<KeyCode> premuti = new HashSet<KeyCode>();
        static bool mouse, mousePrima;
        public static Vector3 mousePosition;
        public static Vector3 acceleration;
        public static bool GetKeyDown(KeyCode key) => premuti.Contains(key);
        /// <summary>
        /// Only button 0 exists here, while Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int b) => b == 0 && mouse && !mousePrima;
        public static bool GetMouseButton(int b) => b == 0 && mouse;
        public static bool GetMouseButtonUp(int b) => b == 0 && !mouse && mousePrima;
        /// <summary>Host: the key is down in the next frame.</summary>
        public static void PressKey(KeyCode key) => premuti.Add(key);
        /// <summary>Host: the pointer's state for the next frame.</summary>
        public static void SetMouse(bool down, Vector3 position) { mouse = down; mousePosition = position; }
        internal static void FineFrame() { premuti.Clear(); mousePrima = mouse; }
        internal static void Reset() { premuti.Clear(); mouse = mousePrima = false; mousePosition = acceleration = Vector3.zero; }
    }

    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.All)] public class ExecuteInEditMode : Attribute { }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public class Collider : Component
    {
        [SerializeField] bool abilitato = true;
        public bool enabled { get => abilitato; set => abilitato = value; }
        public bool isTrigger;
        internal virtual Vector3 centroLocale => Vector3.zero;
        internal virtual Vector3 dimensioneLocale => Vector3.zero;
        internal bool Attivo => !destroyed && enabled && gameObject.activeInHierarchy && !transform.ScalaNulla();

        public Bounds bounds
        {
            get
            {
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 angolo = centroLocale + Vector3.Scale(dimensioneLocale * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    Vector3 w = transform.TransformPoint(angolo);
                    min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                    max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 centroLocale => center;
        internal override Vector3 dimensioneLocale => size;
    }

    public static class Physics
    {
        static IEnumerable<Collider> Collider() => Engine.Oggetti().Where(g => g.activeInHierarchy).SelectMany(g => g.componenti.OfType<Collider>()).Where(c => c.Attivo).ToList();

        /// <summary>Tests the segment in each box's own space, so rotation and scale count.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            if (maxDistance <= 0) return false;
            Vector3 fine = origin + direction / direction.magnitude * maxDistance;
            foreach (Collider c in Collider())
            {
                // Triggers are always skipped here, whereas Unity's default query setting lets
                // raycasts hit trigger colliders.
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger) continue;
                Vector3 a = c.transform.InverseTransformPoint(origin) - c.centroLocale, b = c.transform.InverseTransformPoint(fine) - c.centroLocale;
                if (Segmento(a, b, c.dimensioneLocale * 0.5f)) return true;
            }
            return false;
        }

        static bool Segmento(Vector3 a, Vector3 b, Vector3 e)
        {
            float[] pa = { a.x, a.y, a.z }, pb = { b.x, b.y, b.z }, ex = { e.x, e.y, e.z };
            if (Math.Abs(a.x) <= e.x && Math.Abs(a.y) <= e.y && Math.Abs(a.z) <= e.z) return false;
            float t0 = 0, t1 = 1;
            for (int i = 0; i < 3; i++)
            {
                float d = pb[i] - pa[i];
                if (Math.Abs(d) < 1e-9f) { if (Math.Abs(pa[i]) > ex[i]) return false; continue; }
                float u = (-ex[i] - pa[i]) / d, v = (ex[i] - pa[i]) / d;
                if (u > v) (u, v) = (v, u);
                t0 = Math.Max(t0, u); t1 = Math.Min(t1, v);
                if (t0 > t1) return false;
            }
            return true;
        }

        internal static void ControllaTrigger()
        {
            List<Collider> tutti = Collider().ToList();
            HashSet<(Collider, Collider)> ora = new HashSet<(Collider, Collider)>();
            // Only the trigger's own object gets OnTriggerEnter here, no Rigidbody is needed and
            // no Stay or Exit messages are sent, while Unity sends the message to both objects.
            foreach (Collider t in tutti.Where(c => c.isTrigger))
                foreach (Collider altro in tutti)
                    if (altro != t && altro.gameObject != t.gameObject && t.bounds.Intersects(altro.bounds))
                    {
                        ora.Add((t, altro));
                        if (Engine.contatti.Contains((t, altro))) continue;
                        foreach (MonoBehaviour mb in t.gameObject.componenti.OfType<MonoBehaviour>().ToList())
                            if (mb.isActiveAndEnabled) Engine.Messaggio(mb, "OnTriggerEnter", altro);
                    }
            Engine.contatti.Clear();
            Engine.contatti.UnionWith(ora);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1, volume = 1;
        public bool mute;
        float inizio = float.NegativeInfinity;
        public bool isPlaying => clip != null && Time.unscaledTime - inizio < clip.length / Math.Max(Math.Abs(pitch), 0.01f);
        /// <summary>
        /// Only records the start time; no sound is produced, isPlaying just compares elapsed
        /// unscaled time with the clip's length over pitch, and GetOutputData always gives silence.
        /// </summary>
        public void Play() => inizio = Time.unscaledTime;
        public void Stop() => inizio = float.NegativeInfinity;
        public void GetOutputData(float[] samples, int channel) => Array.Clear(samples, 0, samples.Length);
    }

    public class AudioListener : Behaviour { }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public bool isPlaying { get; private set; }
        public Burst[] bursts = new Burst[0];
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public Color startColor { get => ps.startColor; set => ps.startColor = value; }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public void SetBurst(int index, Burst burst)
            {
                if (ps.bursts.Length <= index) Array.Resize(ref ps.bursts, index + 1);
                ps.bursts[index] = burst;
            }
        }
        [Serializable]
        public struct Burst
        {
            public float time, count, repeatInterval;
            public int cycleCount;
            public Burst(float time, float count, int cycleCount, float repeatInterval)
            { this.time = time; this.count = count; this.cycleCount = cycleCount; this.repeatInterval = repeatInterval; }
        }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Always succeeds and stays playing until Stop, while Unity returns false when there is no
        /// default clip and stops at the clip's end.
        /// </summary>
        public bool Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class TrailRenderer : Component { public float widthMultiplier = 1, startWidth = 1; }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, Color> colori = new Dictionary<string, Color>();
        /// <summary>
        /// Kept apart from color, so SetColor("_Color", c) leaves color unchanged, while in Unity
        /// color is that same property.
        /// </summary>
        public void SetColor(string nameID, Color value) => colori[nameID] = value;
    }

    public class CanvasGroup : Component { public float alpha = 1; }
    public class Sprite : Object { }
    public class Mesh : Object { }
    public class MeshFilter : Component { public Mesh mesh; }
    public class SpriteRenderer : Component { public Color color = Color.white; public Sprite sprite; }
    public class TextMesh : Component { public string text = ""; public Color color = Color.white; }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, orthographicSize = 5;
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        /// <summary>Screen pixels to world: the screen's height spans twice orthographicSize around the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Ignores fieldOfView and the camera's rotation, so a perspective camera maps as if it
            // were orthographic, unlike Unity.
            float unita = orthographicSize * 2 / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unita, c.y + (p.y - Screen.height / 2f) * unita, c.z + p.z);
        }
    }

    public class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }
    public static class Resources
    {
        /// <summary>Missing art: a blank placeholder named after the path.</summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            T asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = path;
            return new ResourceRequest { asset = asset, progress = 1, isDone = true };
        }
    }
}
