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
        Vector3 start = transform.position;
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            transform.position = Path(start, destination, manipulate, t / duration);
            yield return null;
        }
        transform.position = destination;
    }

    public IEnumerator scaleTo(Vector3 scale, float duration)
    {
        Vector3 start = transform.localScale;
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            transform.localScale = Vector3.Lerp(start, scale, t / duration);
            yield return null;
        }
        transform.localScale = scale;
    }

    public void moveToLocal(Vector3 destination, float duration, Vector3 manipulate, Action onDone)
    {
        StartCoroutine(tweenLocal(destination, duration, manipulate, onDone));
    }

    IEnumerator tweenLocal(Vector3 destination, float duration, Vector3 manipulate, Action onDone)
    {
        Vector3 start = transform.localPosition;
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            transform.localPosition = Path(start, destination, manipulate, t / duration);
            yield return null;
        }
        transform.localPosition = destination;
        if (onDone != null)
            onDone();
    }

    static Vector3 Path(Vector3 start, Vector3 destination, Vector3 manipulate, float t)
    {
        return Vector3.Lerp(start, destination, t) + manipulate * (4 * t * (1 - t));
    }
}
