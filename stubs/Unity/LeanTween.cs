// Replacement for the LeanTween library, written from the game's calls: tweens of position, scale and
// values, advanced each frame (scaled time unless told to ignore it), ending exactly on the target.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps every started tween in one list. Each factory captures the start value and a setter. Each
/// call to Avanza adds scaled or unscaled frame time and applies the eased fraction; once the
/// duration is reached it applies exactly 1, flags the record finished and runs its completion
/// callback. Cancel only flags records, and the next Avanza drops them, as it does tweens whose
/// object is destroyed or whose setter throws.
/// </summary>
public enum LeanTweenType { linear, easeInBack, easeInOutCirc }

public class LTDescr
{
    internal GameObject oggetto;
    internal float durata, trascorso;
    internal bool ignoraTempo, finito;
    internal Action<float> applica;
    internal Action<float> aggiorna;
    internal Action completato;
    internal Func<float, float> ease = p => p;

    public LTDescr setEase(LeanTweenType tipo) { ease = LeanTween.Ease(tipo); return this; }
    public LTDescr setEase(AnimationCurve curva) { ease = curva.Evaluate; return this; }
    public LTDescr setOnComplete(Action onComplete) { completato = onComplete; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { aggiorna = onUpdate; return this; }
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { ignoraTempo = useUnScaledTime; return this; }
}

public static class LeanTween
{
    internal static readonly List<LTDescr> tweens = new List<LTDescr>();

    internal static Func<float, float> Ease(LeanTweenType tipo)
    {
        switch (tipo)
        {
            case LeanTweenType.easeInBack: return p => p * p * (2.70158f * p - 1.70158f);
            case LeanTweenType.easeInOutCirc:
                return p => p < 0.5f ? (1 - (float)Math.Sqrt(1 - 4 * p * p)) / 2 : ((float)Math.Sqrt(1 - Math.Pow(-2 * p + 2, 2)) + 1) / 2;
            default: return p => p;
        }
    }

    static LTDescr Nuovo(GameObject go, float durata, Action<float> applica)
    {
        LTDescr d = new LTDescr { oggetto = go, durata = durata, applica = applica };
        tweens.Add(d);
        return d;
    }

    static LTDescr Vettore(GameObject go, Vector3 da, Vector3 a, float durata, Action<Vector3> imposta)
        => Nuovo(go, durata, p => imposta(Vector3.LerpUnclamped(da, a, p)));

    public static LTDescr move(GameObject go, Vector3 to, float time) => Vettore(go, go.transform.position, to, time, v => go.transform.position = v);
    public static LTDescr moveX(GameObject go, float to, float time) { Vector3 p = go.transform.position; return Vettore(go, p, new Vector3(to, p.y, p.z), time, v => go.transform.position = new Vector3(v.x, go.transform.position.y, go.transform.position.z)); }
    public static LTDescr moveY(GameObject go, float to, float time) { Vector3 p = go.transform.position; return Vettore(go, p, new Vector3(p.x, to, p.z), time, v => go.transform.position = new Vector3(go.transform.position.x, v.y, go.transform.position.z)); }
    public static LTDescr moveZ(GameObject go, float to, float time) { Vector3 p = go.transform.position; return Vettore(go, p, new Vector3(p.x, p.y, to), time, v => go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, v.z)); }
    public static LTDescr moveY(RectTransform rect, float to, float time)
    {
        float da = rect.anchoredPosition.y;
        return Nuovo(rect.gameObject, time, p => rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, da + (to - da) * p));
    }
    public static LTDescr scale(GameObject go, Vector3 to, float time) => Vettore(go, go.transform.localScale, to, time, v => go.transform.localScale = v);
    public static LTDescr value(GameObject go, float from, float to, float time)
    {
        LTDescr d = null;
        d = Nuovo(go, time, p => d.aggiorna?.Invoke(from + (to - from) * p));
        return d;
    }

    public static void cancel(GameObject go) { foreach (LTDescr d in tweens.Where(t => t.oggetto == (object)go)) d.finito = true; }
    public static void cancel(RectTransform rect) => cancel(rect.gameObject);
    public static bool isTweening(GameObject go) => tweens.Any(t => t.oggetto == (object)go && !t.finito);
    public static bool isTweening(RectTransform rect) => isTweening(rect.gameObject);

    internal static void Avanza()
    {
        foreach (LTDescr d in tweens.ToList())
        {
            if (d.finito) continue;
            if (!d.oggetto) { d.finito = true; continue; }
            d.trascorso += d.ignoraTempo ? Time.unscaledDeltaTime : Time.deltaTime;
            bool fine = d.durata <= 0 || d.trascorso >= d.durata;
            try
            {
                d.applica(fine ? 1 : d.ease(d.trascorso / d.durata));
                if (fine) { d.finito = true; d.completato?.Invoke(); }
            }
            catch (Exception e) { d.finito = true; Debug.LogException(e); }
        }
        tweens.RemoveAll(t => t.finito);
    }
}
