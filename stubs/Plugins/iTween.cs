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
    object onCompleteParams;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        if (args == null)
        {
            return table;
        }
        if (args.Length % 2 != 0)
        {
            Console.WriteLine("iTween.Hash: odd number of arguments, the last one is ignored");
        }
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
        if (target == null)
        {
            return;
        }
        Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        if (args != null)
        {
            foreach (DictionaryEntry entry in args)
            {
                if (entry.Key != null)
                {
                    values[entry.Key.ToString()] = entry.Value;
                }
            }
        }

        Vector3 amount = values.TryGetValue("amount", out object a) && a is Vector3 v ? v : Vector3.zero;
        amount = new Vector3(Number(values, "x", amount.x), Number(values, "y", amount.y), Number(values, "z", amount.z));

        float duration;
        if (values.ContainsKey("time"))
        {
            duration = Number(values, "time", 1f);
        }
        else if (values.ContainsKey("speed"))
        {
            float speed = Number(values, "speed", 0f);
            duration = speed > 0f ? amount.magnitude / speed : 0f;
        }
        else
        {
            duration = 1f;
        }

        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.amount = amount;
        tween.duration = Math.Max(0f, duration);
        tween.delayLeft = Math.Max(0f, Number(values, "delay", 0f));
        tween.onComplete = values.TryGetValue("oncomplete", out object name) && name != null ? name.ToString() : null;
        tween.onCompleteTarget = target;
        if (values.TryGetValue("oncompletetarget", out object t) && t != null)
        {
            if (t is GameObject go)
            {
                tween.onCompleteTarget = go;
            }
            else if (t is Component c)
            {
                tween.onCompleteTarget = c.gameObject;
            }
        }
        values.TryGetValue("oncompleteparams", out tween.onCompleteParams);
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
                onCompleteTarget.SendMessage(onComplete, onCompleteParams);
            }
        }
    }
}
