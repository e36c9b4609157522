// Stand-in for Unity's Transform and RectTransform: parent and child order, local and world values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform genitore;
        internal readonly List<Transform> figli = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => genitore; set => SetParent(value, true); }
        public Transform root => genitore == null ? this : genitore.root;
        public int childCount => figli.Count;
        public Transform GetChild(int index) => figli[index];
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
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        internal virtual void CopiaIn(Transform t)
        {
            t.localPosition = localPosition; t.localRotation = localRotation; t.localScale = localScale;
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

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        internal override void CopiaIn(Transform t)
        {
            base.CopiaIn(t);
            if (t is RectTransform r) r.sizeDelta = sizeDelta;
        }
    }
}
