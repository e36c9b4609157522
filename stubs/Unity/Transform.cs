// Stand-in for Unity's Transform and RectTransform: parent and child order, local and world values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform genitore;
        internal readonly List<Transform> figli = new List<Transform>();
        internal Vector3 posizioneLocale;
        public virtual Vector3 localPosition { get => posizioneLocale; set => posizioneLocale = value; }
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => genitore; set => SetParent(value, true); }
        public Transform root => genitore == null ? this : genitore.root;
        public int childCount => figli.Count;
        public Transform GetChild(int index) => figli[index];
        /// <summary>
        /// A transform with no parent keeps its place here, whereas Unity moves a root object to
        /// the end of its scene's root list.
        /// </summary>
        public void SetAsLastSibling() { if (genitore != null) { genitore.figli.Remove(this); genitore.figli.Add(this); } }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation;
            bool eraAttivo = gameObject.activeInHierarchy;
            SceneManagement.Scene vecchia = gameObject.scene;
            genitore?.figli.Remove(this);
            genitore = p;
            p?.figli.Add(this);
            if (p == null) gameObject.scena = vecchia;
            if (worldPositionStays) { position = pos; rotation = rot; }
            if (eraAttivo != gameObject.activeInHierarchy)
                foreach (GameObject g in Discendenti())
                    if (eraAttivo) Engine.DisattivaOggetto(g); else if (g.activeInHierarchy) Engine.AttivaOggetto(g);
        }

        internal IEnumerable<GameObject> Discendenti()
        {
            yield return gameObject;
            foreach (Transform f in figli.ToArray()) foreach (GameObject g in f.Discendenti()) yield return g;
        }

        internal bool ScalaNulla() => localScale.x == 0 || localScale.y == 0 || localScale.z == 0 || (genitore != null && genitore.ScalaNulla());

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 locale = localPosition + localRotation * Vector3.Scale(localScale, p);
            return genitore == null ? locale : genitore.TransformPoint(locale);
        }
        public Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 nelGenitore = genitore == null ? w : genitore.InverseTransformPoint(w);
            Vector3 r = Quaternion.Inverse(localRotation) * (nelGenitore - localPosition);
            return new Vector3(r.x / localScale.x, r.y / localScale.y, r.z / localScale.z);
        }

        public Vector3 position
        {
            get => genitore == null ? localPosition : genitore.TransformPoint(localPosition);
            set => localPosition = genitore == null ? value : genitore.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => genitore == null ? localRotation : genitore.rotation * localRotation;
            set => localRotation = genitore == null ? value : Quaternion.Inverse(genitore.rotation) * value;
        }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 eulerAngles => rotation.eulerAngles;
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        internal virtual void CopiaIn(Transform t)
        {
            t.posizioneLocale = posizioneLocale; t.localRotation = localRotation; t.localScale = localScale;
        }

        internal static void DiventaRect(GameObject go)
        {
            Transform vecchio = go.transform;
            RectTransform nuovo = new RectTransform { gameObject = go };
            vecchio.CopiaIn(nuovo);
            nuovo.genitore = vecchio.genitore;
            if (vecchio.genitore != null) vecchio.genitore.figli[vecchio.genitore.figli.IndexOf(vecchio)] = nuovo;
            foreach (Transform f in vecchio.figli) { f.genitore = nuovo; nuovo.figli.Add(f); }
            go.componenti[0] = nuovo;
        }
    }

    /// <summary>anchoredPosition is the pivot's offset from the anchor point (the middle of anchorMin and
    /// anchorMax) in the parent's rect, whose own pivot sets where its rect lies.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);

        Vector3 Scarto()
        {
            if (!(genitore is RectTransform p)) return Vector3.zero;
            Vector2 ancora = (anchorMin + anchorMax) * 0.5f;
            // The parent's size is taken as its sizeDelta alone. In Unity that holds only when the
            // parent's anchors meet, since stretched anchors add part of the grandparent's size.
            return new Vector3((ancora.x - p.pivot.x) * p.sizeDelta.x, (ancora.y - p.pivot.y) * p.sizeDelta.y, 0);
        }
        public override Vector3 localPosition { get => posizioneLocale + Scarto(); set => posizioneLocale = value - Scarto(); }
        public Vector2 anchoredPosition
        {
            get => new Vector2(posizioneLocale.x, posizioneLocale.y);
            set => posizioneLocale = new Vector3(value.x, value.y, posizioneLocale.z);
        }
        internal override void CopiaIn(Transform t)
        {
            base.CopiaIn(t);
            if (t is RectTransform r) (r.sizeDelta, r.anchorMin, r.anchorMax, r.pivot) = (sizeDelta, anchorMin, anchorMax, pivot);
        }
    }
}
