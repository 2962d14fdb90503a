/*
 * Tweens run as per-frame coroutines through one shared loop: tweenTo and scaleTo return the
 * iterator for the caller to start, while moveToLocal starts it on this object and runs onDone
 * once the end is set.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Tweens its object. manipulate bends the path: the object passes manipulate away from the straight
/// line halfway through; zero gives a straight line.
/// </summary>
public class MovingQueue : MonoBehaviour
{
    public IEnumerator tweenTo(Vector3 destination, float duration, Vector3 manipulate = default(Vector3))
    {
        return Tween(transform.position, destination, duration, manipulate, p => transform.position = p);
    }

    public IEnumerator scaleTo(Vector3 scale, float duration)
    {
        return Tween(transform.localScale, scale, duration, default(Vector3), s => transform.localScale = s);
    }

    public void moveToLocal(Vector3 destination, float duration, Vector3 manipulate, Action onDone)
    {
        StartCoroutine(Tween(transform.localPosition, destination, duration, manipulate, p => transform.localPosition = p, onDone));
    }

    static IEnumerator Tween(Vector3 start, Vector3 destination, float duration, Vector3 manipulate, Action<Vector3> set, Action onDone = null)
    {
        // The bend weight 4s(1-s), with s = t / duration, is 0 at both ends and 0.75 at s = 0.25;
        // a duration of zero or less skips the loop and sets the destination at once.
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            set(Vector3.Lerp(start, destination, t / duration) + manipulate * (4 * t / duration * (1 - t / duration)));
            yield return null;
        }
        set(destination);
        if (onDone != null)
            onDone();
    }
}
