// Working replacement for DOTween (Asset Store): the tweens, ease, callbacks, loops and sequences this game uses,
// advanced every frame by Time.deltaTime from an updater behaviour that the library makes for itself.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening;

/// <summary>
/// Only two of DOTween's eases exist here; a tween left without SetEase gets OutQuad, which is also
/// DOTween's default.
/// </summary>
public enum Ease { OutQuad, OutBack }

public class Tween
{
    readonly Func<float> get;
    readonly Action<float> set;
    readonly float end, duration;
    float start, elapsed;
    bool begun;
    Ease ease;
    internal Action onComplete;

    internal Tween(Func<float> get, Action<float> set, float end, float duration)
    {
        this.get = get;
        this.set = set;
        this.end = end;
        this.duration = duration;
        DOTween.Play(this);
    }

    public Tween SetEase(Ease ease)
    {
        this.ease = ease;
        return this;
    }

    public Tween OnComplete(Action action)
    {
        onComplete = action;
        return this;
    }

    internal void Rewind() => elapsed = 0;

    // Takes its start value at its first step; true once it has reached its end.
    internal virtual bool Step(float deltaTime)
    {
        if (!begun)
            start = get();
        begun = true;
        elapsed += deltaTime;
        float t = duration > 0 ? Math.Min(elapsed / duration, 1f) : 1f, u = t - 1;
        set(start + (end - start) * (ease == Ease.OutBack ? 1 + 2.70158f * u * u * u + 1.70158f * u * u : 1 - u * u));
        if (t < 1)
            return false;
        onComplete?.Invoke();
        return true;
    }
}

public class Sequence : Tween
{
    readonly List<Tween> parts = new List<Tween>();
    int current, loops = 1;

    internal Sequence() : base(() => 0, v => { }, 0, 0)
    {
    }

    public Sequence Append(Tween tween)
    {
        DOTween.tweens.Remove(tween);
        parts.Add(tween);
        return this;
    }

    public Sequence AppendInterval(float interval) => Append(new Tween(() => 0, v => { }, 0, interval));

    public Sequence SetLoops(int loops)
    {
        this.loops = loops;
        return this;
    }

    internal override bool Step(float deltaTime)
    {
        // A part that finishes passes no leftover time to the next, which starts with a step of 0,
        // whereas DOTween carries the remainder over along the sequence's timeline.
        for (; current < parts.Count; current++, deltaTime = 0)
            if (!parts[current].Step(deltaTime))
                return false;
        if (--loops != 0)
        {
            current = 0;
            parts.ForEach(p => p.Rewind());
            return false;
        }
        onComplete?.Invoke();
        return true;
    }
}

public static class DOTween
{
    static List<Tween> playing;
    internal static List<Tween> tweens => playing ??= new List<Tween>();
    static GameObject updater;

    public static Sequence Sequence() => new Sequence();

    internal static void Play(Tween tween)
    {
        if (updater == null)
        {
            updater = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(updater);
            updater.AddComponent<DOTweenComponent>();
        }
        tweens.Add(tween);
    }
}

public class DOTweenComponent : MonoBehaviour
{
    void Update()
    {
        foreach (var tween in DOTween.tweens.ToArray())
            if (tween.Step(Time.deltaTime))
                DOTween.tweens.Remove(tween);
    }
}

public static class ShortcutExtensions
{
    public static Tween DOAnchorPosX(this RectTransform target, float x, float duration) =>
        new Tween(() => target.anchoredPosition.x, v => target.anchoredPosition = new Vector2(v, target.anchoredPosition.y), x, duration);

    public static Tween DOAnchorPosY(this RectTransform target, float y, float duration) =>
        new Tween(() => target.anchoredPosition.y, v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v), y, duration);

    public static Tween DOScale(this Transform target, float scale, float duration) =>
        new Tween(() => target.localScale.x, v => target.localScale = new Vector3(v, v, v), scale, duration);

    public static Tween DOFade(this SpriteRenderer target, float alpha, float duration) =>
        new Tween(() => target.color.a, v => target.color.a = v, alpha, duration);

    public static Tween DOFillAmount(this Image target, float amount, float duration) =>
        new Tween(() => target.fillAmount, v => target.fillAmount = v, amount, duration);
}
