// Stand-in for Unity's cameras, colliders, raycasts, renderers, audio and touch input (UnityEngine); nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// A new camera is orthographic in this stub, unlike Unity, where a new camera is
        /// perspective.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float depth;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                {
                    if (go.active && go.tag == "MainCamera" && go.GetComponent<Camera>() != null)
                    {
                        return go.GetComponent<Camera>();
                    }
                }
                return null;
            }
        }

        float Aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        float TanHalfFov
        {
            get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f); }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            // Maps across the whole screen and has no viewport rect, unlike Unity, which maps
            // through the camera's pixel rect.
            float nx = position.x / Screen.width * 2f - 1f;
            float ny = position.y / Screen.height * 2f - 1f;
            Vector3 origin;
            Vector3 direction;
            if (orthographic)
            {
                origin = new Vector3(nx * orthographicSize * Aspect, ny * orthographicSize, nearClipPlane);
                direction = Vector3.forward;
            }
            else
            {
                direction = new Vector3(nx * TanHalfFov * Aspect, ny * TanHalfFov, 1f);
                origin = direction * nearClipPlane;
            }
            Quaternion r = transform.rotation;
            return new Ray(transform.position + r * origin, r * direction);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = orthographic ? orthographicSize : p.z * TanHalfFov;
            float x = (p.x / (halfHeight * Aspect) + 1f) / 2f * Screen.width;
            float y = (p.y / halfHeight + 1f) / 2f * Screen.height;
            return new Vector3(x, y, p.z);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        /// <summary>
        /// Any collider other than BoxCollider never meets a ray here, unlike Unity, where sphere,
        /// capsule and mesh colliders are hit too.
        /// </summary>
        internal virtual bool Intersect(Ray ray, out float distance)
        {
            distance = 0;
            return false;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        // Slab test in the box's own space; the ray's parameter stays in world units.
        internal override bool Intersect(Ray ray, out float distance)
        {
            distance = 0;
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float half = Math.Abs(size[i]) / 2f;
                if (float.IsNaN(o[i]) || float.IsInfinity(o[i]))
                {
                    return false;
                }
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < -half || o[i] > half)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-half - o[i]) / d[i];
                float t2 = (half - o[i]) / d[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
            }
            if (tMax < tMin || tMax < 0)
            {
                return false;
            }
            // A ray that starts inside the box hits it at distance 0, unlike Unity, whose raycasts
            // do not detect a collider the ray starts inside.
            distance = Math.Max(tMin, 0);
            return true;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.active)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is Collider col && col.enabled && col.Intersect(ray, out float d) && d <= distance && d < best)
                    {
                        best = d;
                        hitInfo = new RaycastHit { collider = col, distance = d, point = ray.GetPoint(d) };
                    }
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Material : Object
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [NonSerialized] Material materialValue;

        public Material material
        {
            get { return materialValue ?? (materialValue = new Material()); }
            set { materialValue = value; }
        }
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Nothing ends playback here: isPlaying stays true until Stop, unlike Unity, where a clip
        /// that does not loop stops when it ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public struct AccelerationEvent
    {
    }

    public enum KeyCode
    {
        None,
        Escape,
        Menu
    }

    public static class Input
    {
        static Touch[] current = new Touch[0];
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static int touchCount
        {
            get { return current.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])current.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            return current[index];
        }

        public static AccelerationEvent[] accelerationEvents
        {
            get { return new AccelerationEvent[0]; }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static bool GetKeyDown(string name)
        {
            return Enum.TryParse(name, true, out KeyCode key) && down.Contains(key);
        }

        // Driven by the player and tests only: the touches of the next frame.
        public static void SetTouches(params Touch[] touches)
        {
            current = touches;
        }

        // Driven by the player and tests only: a key goes down for one frame and comes up the next.
        public static void PressKey(KeyCode key)
        {
            down.Add(key);
        }

        internal static void EndFrame()
        {
            up.Clear();
            foreach (KeyCode key in down)
            {
                up.Add(key);
            }
            down.Clear();
            // Touches are dropped after every frame, so a held finger must be set again each
            // frame, unlike Unity, which keeps reporting a held touch as Stationary.
            current = new Touch[0];
        }
    }
}
