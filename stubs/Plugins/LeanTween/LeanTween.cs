// Stand-in for the tweening plugin: the calls the scripts make, as real tweens on the frame clock.
// The LeanTween component (made on first use, kept across scenes) advances every tween in its
// Update by the scaled Time.deltaTime, interpolating linearly; a tween starts after its delay,
// ends exactly on its target and then calls its onComplete.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class LeanTween : MonoBehaviour
{
    private static LeanTween _instance;
    private readonly List<LTDescr> _tweens = new List<LTDescr>();

    private static LeanTween Instance
    {
        get
        {
            if (!_instance)
            {
                var driver = new GameObject(nameof(LeanTween));
                DontDestroyOnLoad(driver);
                _instance = driver.AddComponent<LeanTween>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// A timer: nothing moves, onComplete follows after time seconds.
    /// </summary>
    public static LTDescr value(float from, float to, float time)
    {
        return Add(Instance, time, () => from, v => { }, to, Mathf.Lerp);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        var trans = gameObject.transform;
        return Add(trans, time, () => trans.position, v => trans.position = v, to, Vector3.Lerp);
    }

    /// <summary>
    /// Keeps the object's z.
    /// </summary>
    public static LTDescr move(GameObject gameObject, Vector2 to, float time)
    {
        return move(gameObject, new Vector3(to.x, to.y, gameObject.transform.position.z), time);
    }

    public static LTDescr move(RectTransform rectTransform, Vector3 to, float time)
    {
        return Add(rectTransform, time, () => rectTransform.anchoredPosition3D, v => rectTransform.anchoredPosition3D = v, to, Vector3.Lerp);
    }

    /// <summary>
    /// Tweens the SpriteRenderer on the object; without one the tween is dropped.
    /// </summary>
    public static LTDescr color(GameObject gameObject, Color to, float time)
    {
        var sprite = gameObject.GetComponent<SpriteRenderer>();
        return Add(sprite, time, () => sprite.color, c => sprite.color = c, to, Color.Lerp);
    }

    /// <summary>
    /// Drops the tween with that id, without its onComplete; an unknown id does nothing.
    /// </summary>
    public static void cancel(int id)
    {
        if (_instance)
        {
            _instance._tweens.RemoveAll(tween => tween.id == id);
        }
    }

    /// <summary>
    /// The tween reads its start value when it starts, after the delay, and is dropped once owner
    /// is destroyed.
    /// </summary>
    private static LTDescr Add<T>(Object owner, float time, Func<T> get, Action<T> set, T to, Func<T, T, float, T> lerp)
    {
        var tween = new LTDescr(owner, time, () =>
        {
            var from = get();
            return ratio => set(ratio < 1f ? lerp(from, to, ratio) : to);
        });
        Instance._tweens.Add(tween);
        return tween;
    }

    private void Update()
    {
        // A copy, as onComplete may start or cancel tweens; those it starts move from the next frame.
        foreach (var tween in _tweens.ToArray())
        {
            if (_tweens.Contains(tween) && tween.Advance(Time.deltaTime))
            {
                _tweens.Remove(tween);
                tween.Complete();
            }
        }
    }
}

public class LTDescr
{
    private static int _lastId;
    private readonly Object _owner;
    private readonly float _time;
    private readonly Func<Action<float>> _start;
    private Action<float> _update;
    private Action _onComplete;
    private float _delay;
    private float _passed;

    public int id { get; } = ++_lastId;

    internal LTDescr(Object owner, float time, Func<Action<float>> start)
    {
        _owner = owner;
        _time = time;
        _start = start;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        _onComplete = onComplete;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        _delay = delay;
        return this;
    }

    /// <summary>
    /// Moves the tween on by deltaTime; true once it is over, finished or dropped.
    /// </summary>
    internal bool Advance(float deltaTime)
    {
        if (!_owner)
        {
            _onComplete = null;
            return true;
        }

        _delay -= deltaTime;
        if (_delay > 0f)
        {
            return false;
        }

        // What is left of the frame past the delay counts towards the tween.
        _passed -= _delay;
        _delay = 0f;
        _update = _update ?? _start();
        float ratio = _time > 0f ? Mathf.Clamp01(_passed / _time) : 1f;
        _update(ratio);
        return ratio >= 1f;
    }

    internal void Complete()
    {
        _onComplete?.Invoke();
    }
}
