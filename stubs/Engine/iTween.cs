// Stand-in for the iTween animation library: Hash and the ScaleTo, RotateTo, ShakePosition and
// ShakeRotation calls the scripts make. They run as tweens on the same engine as the DOTween stand-in
// (DOTween.cs). Keys read: scale, rotation, time, delay, amount, x, speed, islocal, easetype (ease
// is accepted, motion is linear).
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class iTween
{
    public enum EaseType { linear, easeInSine, easeOutCirc, easeOutBack, easeOutBounce }

    /// <summary>Pairs of key and value as a table.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        var scale = (Vector3)args["scale"];
        Run(args, TweenEngine.Vec(null, target, () => t.localScale, v => t.localScale = v, scale,
            Seconds(args, (scale - t.localScale).magnitude)));
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        bool local = IsLocal(args);
        var rotation = (Vector3)args["rotation"];
        Run(args, TweenEngine.Vec(null, target, () => Euler(t, local), v => SetEuler(t, local, v), rotation,
            Seconds(args, (rotation - Euler(t, local)).magnitude)));
    }

    /// <summary>Shakes the position by amount (or "x"), fading out and ending where it started.</summary>
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        bool local = IsLocal(args);
        Vector3 amount = args.ContainsKey("amount") ? (Vector3)args["amount"] : new Vector3(Number(args, "x", 0f), 0f, 0f);
        Run(args, TweenEngine.Wave(null, target, () => local ? t.localPosition : t.position,
            v => { if (local) t.localPosition = v; else t.position = v; }, amount, Seconds(args, amount.magnitude), 10));
    }

    public static void ShakeRotation(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        bool local = IsLocal(args);
        var amount = (Vector3)args["amount"];
        Run(args, TweenEngine.Wave(null, target, () => Euler(t, local), v => SetEuler(t, local, v), amount,
            Seconds(args, amount.magnitude), 10));
    }

    static void Run(Hashtable args, Tweener tween) { tween.SetDelay(Number(args, "delay", 0f)); }

    /// <summary>"time", else distance / "speed", else one second.</summary>
    static float Seconds(Hashtable args, float distance)
    {
        if (args.ContainsKey("time")) return Number(args, "time", 1f);
        if (args.ContainsKey("speed")) return distance / Number(args, "speed", 1f);
        return 1f;
    }

    static float Number(Hashtable args, string key, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    static bool IsLocal(Hashtable args) { return args.ContainsKey("islocal") && (bool)args["islocal"]; }

    static Vector3 Euler(Transform t, bool local) { return local ? t.localEulerAngles : t.eulerAngles; }

    static void SetEuler(Transform t, bool local, Vector3 v)
    {
        if (local) t.localEulerAngles = v;
        else t.eulerAngles = v;
    }
}
