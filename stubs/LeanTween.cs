// Stand-in for the LeanTween tween library: tweens run in game time, driven by the frame loop,
// which calls LeanTween.Update once per frame after the MonoBehaviour updates. The value moves
// linearly (eases are only recorded) from its value at the tween's start to the target, ends
// exactly on the target, then onComplete runs. Ping-pong loops run until cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    internal enum Kind
    {
        DelayedCall,
        Move,
        MoveLocal,
        Scale,
        ScaleX,
        Alpha,
        AlphaImage,
        Color
    }

    public int uniqueId;

    internal Kind kind;
    internal GameObject gameObject;
    internal UnityEngine.Object target;
    internal float time;
    internal float delay;
    internal float elapsed;
    internal bool started;
    internal bool cancelled;
    internal int loops; // 0: no loop; -1: ping-pong forever; n: n round trips
    internal string ease = "linear";
    internal Action onComplete;

    internal Vector3 toVector;
    internal float toFloat;
    internal Color toColor;
    internal Vector3 fromVector;
    internal float fromFloat;
    internal List<SpriteRenderer> renderers;
    internal List<Color> fromColors;
    internal List<Color> fromMaterialColors;
    internal UnityEngine.UI.Image image;
    internal Color fromImageColor;

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setLoopPingPong()
    {
        return setLoopPingPong(-1);
    }

    public LTDescr setLoopPingPong(int loops)
    {
        this.loops = loops > 0 ? loops : -1;
        return this;
    }

    public LTDescr setEaseInBack()
    {
        ease = "easeInBack";
        return this;
    }

    public LTDescr setEaseOutBack()
    {
        ease = "easeOutBack";
        return this;
    }

    public LTDescr setEaseInCirc()
    {
        ease = "easeInCirc";
        return this;
    }

    public LTDescr setEaseOutCirc()
    {
        ease = "easeOutCirc";
        return this;
    }

    public LTDescr setEaseLinear()
    {
        ease = "linear";
        return this;
    }

    public LTDescr setEaseOutBounce()
    {
        ease = "easeOutBounce";
        return this;
    }

    internal bool IsTargetGone()
    {
        if (kind == Kind.DelayedCall)
        {
            return false;
        }
        return gameObject == null || target == null;
    }

    internal void Begin()
    {
        started = true;
        Transform transform = gameObject != null ? gameObject.transform : null;
        switch (kind)
        {
            case Kind.Move:
                fromVector = transform.position;
                break;
            case Kind.MoveLocal:
                fromVector = transform.localPosition;
                break;
            case Kind.Scale:
                fromVector = transform.localScale;
                break;
            case Kind.ScaleX:
                fromFloat = transform.localScale.x;
                break;
            case Kind.Alpha:
            case Kind.Color:
                renderers = new List<SpriteRenderer>(gameObject.GetComponentsInChildren<SpriteRenderer>());
                fromColors = new List<Color>();
                fromMaterialColors = new List<Color>();
                foreach (SpriteRenderer renderer in renderers)
                {
                    fromColors.Add(renderer.color);
                    Material material = renderer.material;
                    fromMaterialColors.Add(material != null ? material.color : renderer.color);
                }
                break;
            case Kind.AlphaImage:
                image = gameObject.GetComponent<UnityEngine.UI.Image>();
                if (image != null)
                {
                    fromImageColor = image.color;
                }
                break;
        }
    }

    internal void Apply(float t)
    {
        Transform transform = gameObject != null ? gameObject.transform : null;
        switch (kind)
        {
            case Kind.Move:
                transform.position = LerpVector(fromVector, toVector, t);
                break;
            case Kind.MoveLocal:
                transform.localPosition = LerpVector(fromVector, toVector, t);
                break;
            case Kind.Scale:
                transform.localScale = LerpVector(fromVector, toVector, t);
                break;
            case Kind.ScaleX:
                Vector3 scale = transform.localScale;
                scale.x = LerpFloat(fromFloat, toFloat, t);
                transform.localScale = scale;
                break;
            case Kind.Alpha:
                for (int i = 0; i < renderers.Count; i++)
                {
                    SpriteRenderer renderer = renderers[i];
                    if (renderer == null)
                    {
                        continue;
                    }
                    Color color = renderer.color;
                    color.a = LerpFloat(fromColors[i].a, toFloat, t);
                    renderer.color = color;
                    Material material = renderer.material;
                    if (material != null)
                    {
                        Color materialColor = material.color;
                        materialColor.a = LerpFloat(fromMaterialColors[i].a, toFloat, t);
                        material.color = materialColor;
                    }
                }
                break;
            case Kind.Color:
                for (int i = 0; i < renderers.Count; i++)
                {
                    if (renderers[i] != null)
                    {
                        renderers[i].color = LerpColor(fromColors[i], toColor, t);
                    }
                }
                break;
            case Kind.AlphaImage:
                if (image != null)
                {
                    Color color = image.color;
                    color.a = LerpFloat(fromImageColor.a, toFloat, t);
                    image.color = color;
                }
                break;
        }
    }

    private static float LerpFloat(float from, float to, float t)
    {
        return t >= 1f ? to : from + (to - from) * t;
    }

    private static Vector3 LerpVector(Vector3 from, Vector3 to, float t)
    {
        return t >= 1f ? to : from + (to - from) * t;
    }

    private static Color LerpColor(Color from, Color to, float t)
    {
        if (t >= 1f)
        {
            return to;
        }
        Color color = from;
        color.r = from.r + (to.r - from.r) * t;
        color.g = from.g + (to.g - from.g) * t;
        color.b = from.b + (to.b - from.b) * t;
        color.a = from.a + (to.a - from.a) * t;
        return color;
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> s_Tweens = new List<LTDescr>();
    private static int s_NextId = 1;
    // Game time adds up frame lengths in floats: a tween of 1 s ends on the 50th frame of 0.02 s.
    private const float Epsilon = 0.0001f;

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        LTDescr tween = Add(LTDescr.Kind.DelayedCall, null, null, delayTime);
        tween.onComplete = callback;
        return tween;
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr tween = Add(LTDescr.Kind.Move, gameObject, gameObject, time);
        tween.toVector = to;
        return Snap(tween);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr tween = Add(LTDescr.Kind.MoveLocal, gameObject, gameObject, time);
        tween.toVector = to;
        return Snap(tween);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr tween = Add(LTDescr.Kind.Scale, gameObject, gameObject, time);
        tween.toVector = to;
        return Snap(tween);
    }

    public static LTDescr scaleX(GameObject gameObject, float to, float time)
    {
        LTDescr tween = Add(LTDescr.Kind.ScaleX, gameObject, gameObject, time);
        tween.toFloat = to;
        return Snap(tween);
    }

    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        LTDescr tween = Add(LTDescr.Kind.Alpha, gameObject, gameObject, time);
        tween.toFloat = to;
        return Snap(tween);
    }

    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        GameObject gameObject = rectTransform != null ? rectTransform.gameObject : null;
        LTDescr tween = Add(LTDescr.Kind.AlphaImage, gameObject, rectTransform, time);
        tween.toFloat = to;
        return Snap(tween);
    }

    public static LTDescr color(GameObject gameObject, Color to, float time)
    {
        LTDescr tween = Add(LTDescr.Kind.Color, gameObject, gameObject, time);
        tween.toColor = to;
        return Snap(tween);
    }

    public static void cancel(GameObject gameObject)
    {
        if (ReferenceEquals(gameObject, null))
        {
            return;
        }
        foreach (LTDescr tween in s_Tweens)
        {
            if (ReferenceEquals(tween.gameObject, gameObject))
            {
                tween.cancelled = true;
            }
        }
        s_Tweens.RemoveAll(tween => tween.cancelled);
    }

    public static void cancel(int uniqueId)
    {
        foreach (LTDescr tween in s_Tweens)
        {
            if (tween.uniqueId == uniqueId)
            {
                tween.cancelled = true;
            }
        }
        s_Tweens.RemoveAll(tween => tween.cancelled);
    }

    public static void cancelAll()
    {
        foreach (LTDescr tween in s_Tweens)
        {
            tween.cancelled = true;
        }
        s_Tweens.Clear();
    }

    /// <summary>
    /// Called by the frame loop once per frame, after every MonoBehaviour update.
    /// </summary>
    public static void Update()
    {
        float deltaTime = Time.deltaTime;
        LTDescr[] snapshot = s_Tweens.ToArray();
        foreach (LTDescr tween in snapshot)
        {
            if (tween.cancelled)
            {
                continue;
            }
            if (tween.IsTargetGone())
            {
                Remove(tween);
                continue;
            }

            tween.elapsed += deltaTime;
            if (tween.kind == LTDescr.Kind.DelayedCall)
            {
                if (tween.elapsed + Epsilon >= tween.delay + tween.time)
                {
                    Finish(tween);
                }
                continue;
            }
            if (tween.elapsed + Epsilon < tween.delay)
            {
                continue;
            }
            if (!tween.started)
            {
                tween.Begin();
            }

            float progress = tween.time > 0f ? (tween.elapsed + Epsilon - tween.delay) / tween.time : float.MaxValue;
            if (tween.loops != 0)
            {
                if (tween.loops > 0 && progress >= 2f * tween.loops)
                {
                    tween.Apply(0f);
                    Finish(tween);
                    continue;
                }
                float phase = tween.time > 0f ? progress % 2f : (tween.elapsed > 0f ? 1f : 0f);
                tween.Apply(phase <= 1f ? phase : 2f - phase);
                continue;
            }
            if (progress >= 1f)
            {
                tween.Apply(1f);
                Finish(tween);
                continue;
            }
            tween.Apply(progress);
        }
    }

    private static LTDescr Add(LTDescr.Kind kind, GameObject gameObject, UnityEngine.Object target, float time)
    {
        LTDescr tween = new LTDescr();
        tween.uniqueId = s_NextId++;
        tween.kind = kind;
        tween.gameObject = gameObject;
        tween.target = target;
        tween.time = time;
        s_Tweens.Add(tween);
        return tween;
    }

    // A zero-length tween puts its value on the target at once; it still completes on the next
    // Update, after any delay set on it.
    private static LTDescr Snap(LTDescr tween)
    {
        if (tween.time <= 0f && !tween.IsTargetGone())
        {
            tween.Begin();
            tween.Apply(1f);
        }
        return tween;
    }

    private static void Finish(LTDescr tween)
    {
        Remove(tween);
        if (tween.onComplete != null)
        {
            tween.onComplete();
        }
    }

    private static void Remove(LTDescr tween)
    {
        tween.cancelled = true;
        s_Tweens.Remove(tween);
    }
}
