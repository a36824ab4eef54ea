// Stand-in for the iTween plugin: MoveAdd and RotateAdd over time, then the oncomplete message.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// One component per running tween, added to the moved object; it removes itself when the tween ends.
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInQuad,
        easeOutQuad,
        easeInOutQuad,
        spring
    }

    enum Kind
    {
        Move,
        Rotate
    }

    Kind kind;
    Vector3 amount;
    Vector3 applied;
    float duration;
    float delayLeft;
    float elapsed;
    bool finished;
    string onComplete;
    GameObject onCompleteTarget;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveAdd(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move);
    }

    public static void RotateAdd(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Rotate);
    }

    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry entry in args)
        {
            values[entry.Key.ToString()] = entry.Value;
        }

        Vector3 amount = new Vector3(Number(values, "x", 0f), Number(values, "y", 0f), Number(values, "z", 0f));
        float duration = values.ContainsKey("time") ? Number(values, "time", 1f) : amount.magnitude / Number(values, "speed", 1f);

        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.amount = amount;
        tween.duration = Math.Max(0f, duration);
        tween.delayLeft = Math.Max(0f, Number(values, "delay", 0f));
        tween.onComplete = values.TryGetValue("oncomplete", out object name) && name != null ? name.ToString() : null;
        tween.onCompleteTarget = values.TryGetValue("oncompletetarget", out object t) ? (GameObject)t : target;
    }

    static float Number(Dictionary<string, object> values, string key, float fallback)
    {
        if (values.TryGetValue(key, out object value) && value != null)
        {
            return Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
        }
        return fallback;
    }

    private void Update()
    {
        if (finished)
        {
            return;
        }
        float dt = Time.deltaTime;
        if (delayLeft > 0f)
        {
            delayLeft -= dt;
            if (delayLeft > 0f)
            {
                return;
            }
            dt = -delayLeft;
            delayLeft = 0f;
        }
        elapsed += dt;

        Vector3 step;
        if (duration <= 0f || elapsed >= duration)
        {
            finished = true;
            step = amount - applied;
        }
        else
        {
            // Progress here is always linear in elapsed/duration and any easetype in the hash is
            // ignored, unlike iTween, which shapes the motion by that curve.
            step = amount * (elapsed / duration) - applied;
        }
        applied += step;
        if (kind == Kind.Move)
        {
            transform.Translate(step, Space.Self);
        }
        else
        {
            transform.Rotate(step, Space.Self);
        }

        if (finished)
        {
            Destroy(this);
            if (onComplete != null && onCompleteTarget != null)
            {
                // The message is sent with no argument; an oncompleteparams entry is ignored here,
                // while iTween passes it to the method.
                onCompleteTarget.SendMessage(onComplete);
            }
        }
    }
}
