// Stand-in for the Unity engine's object model: objects, game objects, components, script messages,
// Instantiate's deep copy and the frame loop. Plain, only what the game's scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int prossimoId;
        internal bool destroyed;
        internal readonly int id = ++prossimoId;
        string nome = "";

        public virtual string name { get => nome; set => nome = value; }
        public override string ToString() => name + " (" + GetType().Name + ")";

        static bool Vivo(Object o) => !(o is null) && !o.destroyed;
        public static implicit operator bool(Object o) => Vivo(o);
        public static bool operator ==(Object a, Object b)
        {
            if (!Vivo(a) || !Vivo(b)) return !Vivo(a) && !Vivo(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => Clone.Instantiate(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Clone.Instantiate(original, position, rotation);

        /// <summary>
        /// Unlike Unity, which delays destruction until after the current Update loop, the object
        /// is destroyed at once here. OnDisable and OnDestroy run inside this call, and the object
        /// compares equal to null as soon as it returns. A Transform passed in is marked destroyed
        /// and kept in the component list, whereas Unity refuses to destroy a Transform and logs an
        /// error.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!Vivo(obj)) return;
            if (obj is GameObject go) Engine.DistruggiOggetto(go);
            else if (obj is Component c) Engine.DistruggiComponente(c);
            else obj.destroyed = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.Oggetti())
                if (go.activeInHierarchy)
                    foreach (Component c in go.componenti)
                        if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) return c;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> componenti = new List<Component>();
        [SerializeField] bool attivo = true;
        internal Scene scena;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            componenti.Add(new Transform { gameObject = this });
            scena = Engine.ScenaPerNuoviOggetti();
            Engine.tutti.Add(this);
        }

        public Transform transform => (Transform)componenti[0];
        public GameObject gameObject => this;
        public bool activeSelf => attivo;
        public bool activeInHierarchy => !destroyed && attivo && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public Scene scene => transform.root.gameObject.scena;

        public T GetComponent<T>()
        {
            foreach (Component c in componenti) if (c is T t && !c.destroyed) return t;
            return default;
        }
        public T[] GetComponents<T>() => componenti.Where(c => !c.destroyed).OfType<T>().ToArray();
        /// <summary>
        /// Unity returns a component only from an active GameObject unless includeInactive is set.
        /// This search skips that check, so it can also return a component from an inactive
        /// descendant.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            foreach (GameObject go in transform.Discendenti()) { T t = go.GetComponent<T>(); if (t != null) return t; }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => transform.Discendenti().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(transform is RectTransform)) { Transform.DiventaRect(this); return transform; }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            componenti.Add(c);
            if (Engine.scenaInCostruzione != null) Clone.ValoriEditor(c);
            if (c is MonoBehaviour mb && activeInHierarchy) Engine.Sveglia(mb);
            return c;
        }

        public void SetActive(bool value)
        {
            if (attivo == value) return;
            List<GameObject> prima = transform.Discendenti().Where(g => g.activeInHierarchy).ToList();
            attivo = value;
            if (value) foreach (GameObject g in transform.Discendenti()) { if (g.activeInHierarchy) Engine.AttivaOggetto(g); }
            else foreach (GameObject g in prima) Engine.DisattivaOggetto(g);
        }

        /// <summary>
        /// A tag that is not defined just matches nothing and gives null here, unlike Unity, which
        /// throws a UnityException for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
            => Engine.Oggetti().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        /// <summary>
        /// An undefined tag gives an empty array here, where Unity throws a UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
            => Engine.Oggetti().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        /// <summary>
        /// Only an exact name is matched. Unity's Find also reads a name containing '/' as a path
        /// through the hierarchy, which this stub does not.
        /// </summary>
        public static GameObject Find(string name) => Engine.Oggetti().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool abilitato = true;
        public bool enabled
        {
            get => abilitato;
            set
            {
                if (abilitato == value) return;
                abilitato = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy)
                {
                    if (value) Engine.Abilita(mb); else Engine.Disabilita(mb);
                }
            }
        }
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool svegliato, abilitatoChiamato, avviato;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.AvviaCoroutine(this, routine);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.finita = true; }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> pila = new Stack<IEnumerator>();
        internal object attesa;
        internal int frameAttesa;
        internal float inizioScalato, inizioReale;
        internal bool finita;
    }
    public class WaitForSeconds : YieldInstruction { internal float secondi; public WaitForSeconds(float seconds) { secondi = seconds; } }
    public class WaitForSecondsRealtime : YieldInstruction { internal float secondi; public WaitForSecondsRealtime(float time) { secondi = time; } }

    /// <summary>The engine's loop: script messages, coroutines, physics triggers, tweens. The host runs Frame().</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> tutti = new List<GameObject>();
        internal static readonly List<Coroutine> coroutine = new List<Coroutine>();
        internal static readonly List<MonoBehaviour> startInCoda = new List<MonoBehaviour>();
        internal static readonly HashSet<(Collider, Collider)> contatti = new HashSet<(Collider, Collider)>();
        internal static Scene scenaInCostruzione;
        internal static int frame;
        static float accumuloFisso;

        /// <summary>The stand-in's frame length: 60 frames a second.</summary>
        public const float FrameTime = 1f / 60f;

        internal static Scene ScenaPerNuoviOggetti() => scenaInCostruzione ?? SceneManager.attiva ?? Scene.Asset;
        /// <summary>The root objects of the scenes, in the order they were made.</summary>
        public static GameObject[] Roots() => tutti.Where(g => !g.destroyed && g.transform.parent == null && g.scena != Scene.Asset).ToArray();
        internal static IEnumerable<GameObject> Oggetti() => tutti.Where(g => !g.destroyed && g.scene != Scene.Asset).ToList();

        /// <summary>Objects made inside this call belong to no scene: prefab assets, never woken or updated.</summary>
        public static T AsPrefab<T>(Func<T> build)
        {
            Scene prima = scenaInCostruzione;
            scenaInCostruzione = Scene.Asset;
            try { return build(); } finally { scenaInCostruzione = prima; }
        }

        /// <summary>Destroys every object and restarts time, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in tutti.ToList())
            {
                go.destroyed = true;
                foreach (Component c in go.componenti) c.destroyed = true;
            }
            tutti.Clear(); coroutine.Clear(); startInCoda.Clear(); contatti.Clear();
            LeanTween.tweens.Clear();
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            scenaInCostruzione = null;
            accumuloFisso = 0;
            Application.QuitRequested = false;
        }

        internal static void Costruisci(Scene s, Action costruttore)
        {
            scenaInCostruzione = s;
            int primo = tutti.Count;
            try { costruttore(); } finally { scenaInCostruzione = null; }
            foreach (GameObject go in tutti.Skip(primo).ToList())
                if (go.scene == s && go.activeInHierarchy) AttivaOggetto(go);
        }

        static bool InCostruzione(GameObject go) => scenaInCostruzione != null && go.scene == scenaInCostruzione || go.scene == Scene.Asset;

        internal static void AttivaOggetto(GameObject go)
        {
            if (InCostruzione(go)) return;
            foreach (Component c in go.componenti.ToList())
                if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) Sveglia(mb);
        }

        internal static void Sveglia(MonoBehaviour mb)
        {
            if (InCostruzione(mb.gameObject)) return;
            if (!mb.svegliato) { mb.svegliato = true; Messaggio(mb, "Awake"); }
            if (mb.enabled && mb.gameObject.activeInHierarchy) Abilita(mb);
        }

        internal static void Abilita(MonoBehaviour mb)
        {
            if (!mb.svegliato) { Sveglia(mb); return; }
            if (mb.abilitatoChiamato) return;
            mb.abilitatoChiamato = true;
            Messaggio(mb, "OnEnable");
            if (!mb.avviato && !startInCoda.Contains(mb)) startInCoda.Add(mb);
        }

        internal static void Disabilita(MonoBehaviour mb)
        {
            if (!mb.abilitatoChiamato) return;
            mb.abilitatoChiamato = false;
            Messaggio(mb, "OnDisable");
        }

        internal static void DisattivaOggetto(GameObject go)
        {
            foreach (Component c in go.componenti.ToList())
                if (c is MonoBehaviour mb)
                {
                    Disabilita(mb);
                    foreach (Coroutine co in coroutine) if (co.owner == mb) co.finita = true;
                }
        }

        internal static void DistruggiOggetto(GameObject go)
        {
            List<GameObject> albero = go.transform.Discendenti().ToList();
            foreach (GameObject g in albero) if (g.activeInHierarchy) DisattivaOggetto(g);
            foreach (GameObject g in albero)
            {
                foreach (Component c in g.componenti.ToList()) DistruggiComponente(c);
                g.destroyed = true;
            }
            go.transform.parent?.figli.Remove(go.transform);
        }

        internal static void DistruggiComponente(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Disabilita(mb);
                foreach (Coroutine co in coroutine) if (co.owner == mb) co.finita = true;
                if (mb.svegliato) Messaggio(mb, "OnDestroy");
            }
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.componenti.Remove(c);
        }

        static readonly Dictionary<(Type, string), MethodInfo> metodi = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Metodo(Type t, string nome)
        {
            if (metodi.TryGetValue((t, nome), out MethodInfo m)) return m;
            for (Type b = t; b != null && b != typeof(MonoBehaviour) && m == null; b = b.BaseType)
                m = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == nome && x.GetParameters().Length == (nome == "OnTriggerEnter" ? 1 : 0));
            return metodi[(t, nome)] = m;
        }

        internal static void Messaggio(MonoBehaviour mb, string nome, params object[] argomenti)
        {
            MethodInfo m = Metodo(mb.GetType(), nome);
            if (m == null) return;
            try
            {
                // Any message method that returns an IEnumerator is run as a coroutine here. Unity
                // does this only for some messages, such as Start, and not for Awake.
                object r = m.Invoke(mb, argomenti);
                if (r is IEnumerator ie) mb.StartCoroutine(ie);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static Coroutine AvviaCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = mb };
            c.pila.Push(routine);
            coroutine.Add(c);
            Avanza(c);
            return c;
        }

        static void Avanza(Coroutine c)
        {
            while (!c.finita)
            {
                IEnumerator cima = c.pila.Peek();
                bool continua;
                try { continua = cima.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.finita = true; return; }
                if (!continua)
                {
                    c.pila.Pop();
                    if (c.pila.Count == 0) { c.finita = true; return; }
                    continue;
                }
                if (cima.Current is IEnumerator annidata) { c.pila.Push(annidata); continue; }
                c.attesa = cima.Current;
                c.frameAttesa = frame;
                c.inizioScalato = Time.time;
                c.inizioReale = Time.unscaledTime;
                return;
            }
        }

        static bool Pronta(Coroutine c)
        {
            if (c.frameAttesa >= frame) return false;
            switch (c.attesa)
            {
                case WaitForSeconds w: return Time.time - c.inizioScalato >= w.secondi - 1e-5f;
                case WaitForSecondsRealtime w: return Time.unscaledTime - c.inizioReale >= w.secondi - 1e-5f;
                case Coroutine altra: return altra.finita;
                case WWW w: return w.isDone;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static bool Vivo(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        /// <summary>One frame: scenes, Starts, FixedUpdate and triggers, Update, coroutines, tweens, LateUpdate.</summary>
        public static void Frame()
        {
            frame++;
            Time.Avanza(FrameTime);
            SceneManager.Avanza();

            foreach (MonoBehaviour mb in startInCoda.ToList())
            {
                startInCoda.Remove(mb);
                if (mb.avviato || !Vivo(mb)) continue;
                mb.avviato = true;
                Messaggio(mb, "Start");
            }

            List<MonoBehaviour> attivi = Attivi();
            accumuloFisso += Time.deltaTime;
            while (accumuloFisso >= Time.fixedDeltaTime)
            {
                accumuloFisso -= Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in attivi) if (Vivo(mb)) Messaggio(mb, "FixedUpdate");
                Physics.ControllaTrigger();
            }
            foreach (MonoBehaviour mb in attivi) if (Vivo(mb)) Messaggio(mb, "Update");

            foreach (Coroutine c in coroutine.ToList())
            {
                if (c.finita || !c.owner.gameObject.activeInHierarchy || c.owner.destroyed) { c.finita = true; continue; }
                if (Pronta(c)) Avanza(c);
            }
            coroutine.RemoveAll(c => c.finita);

            LeanTween.Avanza();
            foreach (MonoBehaviour mb in Attivi()) if (Vivo(mb)) Messaggio(mb, "LateUpdate");
            tutti.RemoveAll(g => g.destroyed);
            Input.FineFrame();
        }

        static List<MonoBehaviour> Attivi()
        {
            List<MonoBehaviour> lista = new List<MonoBehaviour>();
            foreach (GameObject go in tutti)
                if (go.scene != Scene.Asset && go.activeInHierarchy)
                    foreach (Component c in go.componenti)
                        if (c is MonoBehaviour mb && mb.avviato && mb.enabled) lista.Add(mb);
            return lista;
        }

        /// <summary>Runs frames for the given seconds of unscaled time.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0, n = Mathf.CeilToInt(seconds / FrameTime - 1e-3f); i < n; i++) Frame();
        }
    }

    /// <summary>Instantiate: a deep copy of the hierarchy; references inside it point to the copies.</summary>
    static class Clone
    {
        internal static T Instantiate<T>(T original, Vector3? posizione, Quaternion? rotazione) where T : Object
        {
            GameObject sorgente = original is Component c ? c.gameObject : original as GameObject;
            if (sorgente == null) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<Object, Object> mappa = new Dictionary<Object, Object>();
            Scene prima = Engine.scenaInCostruzione;
            if (prima == null) Engine.scenaInCostruzione = Scene.Asset;
            GameObject copia;
            try
            {
                copia = CreaOggetti(sorgente, null, mappa);
                foreach (KeyValuePair<Object, Object> kv in mappa.ToList())
                    if (kv.Key is Component comp && !(comp is Transform)) CopiaCampi(comp, (Component)kv.Value, mappa);
            }
            finally { Engine.scenaInCostruzione = prima; }
            copia.scena = Engine.ScenaPerNuoviOggetti();
            if (posizione.HasValue) copia.transform.localPosition = posizione.Value;
            if (rotazione.HasValue) copia.transform.localRotation = rotazione.Value;
            if (prima == null)
                foreach (GameObject go in copia.transform.Discendenti().ToList())
                    if (go.activeInHierarchy) Engine.AttivaOggetto(go);
            return (T)mappa[original];
        }

        static GameObject CreaOggetti(GameObject sorgente, Transform genitore, Dictionary<Object, Object> mappa)
        {
            GameObject copia = new GameObject(sorgente.name + (genitore == null ? "(Clone)" : "")) { tag = sorgente.tag, layer = sorgente.layer };
            if (!sorgente.activeSelf) copia.SetActive(false);
            if (sorgente.transform is RectTransform) copia.AddComponent<RectTransform>();
            sorgente.transform.CopiaIn(copia.transform);
            if (genitore != null) copia.transform.SetParent(genitore, false);
            mappa[sorgente] = copia;
            mappa[sorgente.transform] = copia.transform;
            foreach (Component c in sorgente.componenti.Skip(1))
            {
                Component nuovo = (Component)Activator.CreateInstance(c.GetType(), true);
                nuovo.gameObject = copia;
                copia.componenti.Add(nuovo);
                mappa[c] = nuovo;
            }
            foreach (Transform figlio in sorgente.transform.figli.ToList()) CreaOggetti(figlio.gameObject, copia.transform, mappa);
            return copia;
        }

        static readonly object Salta = new object();

        /// <summary>What the editor gives a component added to a scene: serialized fields never null.</summary>
        internal static void ValoriEditor(Component c)
        {
            foreach (FieldInfo f in CampiSerializzati(c.GetType()))
            {
                if (f.GetValue(c) != null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                if (f.FieldType == typeof(string)) f.SetValue(c, "");
                else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsClass && f.FieldType.IsDefined(typeof(SerializableAttribute)) && !f.FieldType.IsAbstract)
                    f.SetValue(c, Activator.CreateInstance(f.FieldType, true));
            }
        }

        internal static IEnumerable<FieldInfo> CampiSerializzati(Type t)
        {
            for (Type b = t; b != null && b != typeof(Object) && b != typeof(object); b = b.BaseType)
                foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static void CopiaCampi(object da, object a, Dictionary<Object, Object> mappa)
        {
            foreach (FieldInfo f in CampiSerializzati(da.GetType()))
            {
                object v = Copia(f.GetValue(da), mappa);
                if (v != Salta) f.SetValue(a, v);
            }
        }

        static object Copia(object v, Dictionary<Object, Object> mappa)
        {
            if (v == null) return null;
            if (v is Object o) return mappa.TryGetValue(o, out Object n) ? n : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Array arr)
            {
                Array nuovo = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) { object e = Copia(arr.GetValue(i), mappa); if (e != Salta) nuovo.SetValue(e, i); }
                return nuovo;
            }
            if (v is IList lista && t.IsGenericType)
            {
                IList nuova = (IList)Activator.CreateInstance(t);
                foreach (object e in lista) nuova.Add(Copia(e, mappa));
                return nuova;
            }
            if (v is UnityEventBase ev) return ev.Copia(x => (Object)Copia(x, mappa));
            if (!t.IsDefined(typeof(SerializableAttribute))) return Salta;
            object copia = Activator.CreateInstance(t, true);
            CopiaCampi(v, copia, mappa);
            return copia;
        }
    }
}
