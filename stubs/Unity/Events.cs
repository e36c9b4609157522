// Stand-in for UnityEngine.Events (persistent calls first, then runtime listeners) and for the
// editor's UnityEventTools, with which the host wires the scenes as the editor does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal class Chiamata
        {
            public Object bersaglio;
            public MethodInfo metodo;
            public object argomento;
            public bool conArgomento;
        }
        internal List<Chiamata> persistenti = new List<Chiamata>();

        internal void Aggiungi(Delegate d, bool conArgomento, object argomento)
        {
            if (!(d.Target is Object bersaglio)) throw new ArgumentException("A persistent listener needs a UnityEngine.Object target.");
            persistenti.Add(new Chiamata { bersaglio = bersaglio, metodo = d.Method, conArgomento = conArgomento, argomento = argomento });
        }

        protected void InvocaPersistenti(object[] dinamici)
        {
            foreach (Chiamata c in persistenti.ToList())
            {
                if (!c.bersaglio) continue;
                object[] argomenti = c.conArgomento ? new[] { c.argomento } : c.metodo.GetParameters().Length == 0 ? new object[0] : dinamici;
                try { c.metodo.Invoke(c.bersaglio, argomenti); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        internal UnityEventBase Copia(Func<Object, Object> rimappa)
        {
            UnityEventBase copia = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copia.persistenti = persistenti.Select(c => new Chiamata
            {
                bersaglio = rimappa(c.bersaglio), metodo = c.metodo, conArgomento = c.conArgomento,
                argomento = c.argomento is Object o ? rimappa(o) : c.argomento
            }).ToList();
            return copia;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> ascoltatori = new List<UnityAction>();
        /// <summary>
        /// Runtime listeners can only be added or cleared all at once. There is no RemoveListener,
        /// unlike Unity's UnityEvent, which has one.
        /// </summary>
        public void AddListener(UnityAction call) => ascoltatori.Add(call);
        public void RemoveAllListeners() => ascoltatori.Clear();
        public void Invoke()
        {
            InvocaPersistenti(new object[0]);
            foreach (UnityAction a in ascoltatori.ToList()) a();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> ascoltatori = new List<UnityAction<T0>>();
        /// <summary>
        /// As in the untyped event, there is no RemoveListener, which Unity's UnityEvent&lt;T0&gt;
        /// provides.
        /// </summary>
        public void AddListener(UnityAction<T0> call) => ascoltatori.Add(call);
        public void RemoveAllListeners() => ascoltatori.Clear();
        public void Invoke(T0 arg0)
        {
            InvocaPersistenti(new object[] { arg0 });
            foreach (UnityAction<T0> a in ascoltatori.ToList()) a(arg0);
        }
    }
}

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => unityEvent.Aggiungi(call, false, null);
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) => unityEvent.Aggiungi(call, false, null);
        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call) => unityEvent.Aggiungi(call, false, null);
        public static void AddObjectPersistentListener<T>(UnityEventBase unityEvent, UnityAction<T> call, T argument) where T : UnityEngine.Object
            => unityEvent.Aggiungi(call, true, argument);
        public static void AddStringPersistentListener(UnityEventBase unityEvent, UnityAction<string> call, string argument) => unityEvent.Aggiungi(call, true, argument);
        public static void AddBoolPersistentListener(UnityEventBase unityEvent, UnityAction<bool> call, bool argument) => unityEvent.Aggiungi(call, true, argument);
    }
}
