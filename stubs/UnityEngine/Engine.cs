// Stand-in for Unity's runtime (UnityEngine): the frame loop, scenes, Instantiate, coroutines, Application, Time, Screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    // Driven by the player and tests only: Unity's own loop has no such class.
    public static class Engine
    {
        public static float FrameTime = 0.02f;
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static Action<string> UnknownScene = name => Console.WriteLine("scene " + name + " is not built");
        public static string SceneName { get; private set; }
        public static bool QuitRequested { get; internal set; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static string pendingScene;
        static bool loading;
        static long counter;
        static double nextFrameAt;

        internal static void Register(GameObject go)
        {
            go.order = counter++;
            objects.Add(go);
        }

        public static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && !go.prefab)
                {
                    yield return go;
                }
            }
        }

        // Takes a built object out of the scene so that it serves as a prefab.
        public static void MakePrefab(GameObject go)
        {
            go.prefab = true;
            foreach (Transform child in go.transform.Children())
            {
                MakePrefab(child.gameObject);
            }
        }

        public static void LoadScene(string name)
        {
            if (!Scenes.ContainsKey(name))
            {
                UnknownScene(name);
                return;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (!Persistent(go))
                {
                    MarkDestroyed(go);
                }
            }
            objects.RemoveAll(go => go.destroyed);
            routines.RemoveAll(r => r.owner.gameObject.destroyed);
            SceneName = name;
            Console.WriteLine("scene " + name);
            loading = true;
            try
            {
                Scenes[name]();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in SceneObjects())
            {
                AwakeObject(go);
            }
        }

        static bool Persistent(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t.gameObject.persistent)
                {
                    return true;
                }
            }
            return false;
        }

        internal static void RequestLoad(string name)
        {
            pendingScene = name;
        }

        internal static void AwakeObject(GameObject go)
        {
            if (loading || go.prefab || go.destroyed || !go.active || !objects.Contains(go))
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!c.awoken)
                {
                    c.awoken = true;
                    Call(c, "Awake", null);
                }
            }
        }

        // One frame: Start, Update, coroutines, destruction, then a requested scene switch; paced in real time.
        public static void Frame()
        {
            double now = clock.Elapsed.TotalSeconds;
            if (nextFrameAt > now)
            {
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(nextFrameAt - now));
            }
            nextFrameAt = Math.Max(nextFrameAt, now) + FrameTime;
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            Time.frameCount++;

            List<Behaviour> behaviours = ActiveBehaviours();
            foreach (Behaviour b in behaviours)
            {
                if (!b.started && Live(b))
                {
                    b.started = true;
                    Guard(() => Call(b, "Start", null));
                }
            }
            foreach (Behaviour b in behaviours)
            {
                if (b.started && Live(b))
                {
                    Guard(() => Call(b, "Update", null));
                }
            }
            foreach (Coroutine r in routines.ToArray())
            {
                if (r.done || r.resumeAt > Time.time)
                {
                    continue;
                }
                if (!Live(r.owner))
                {
                    r.done = true;
                    continue;
                }
                r.resumeAt = 0;
                if (!Guard(() => r.Step()))
                {
                    r.done = true;
                }
            }
            routines.RemoveAll(r => r.done);
            foreach (Object o in toDestroy.ToArray())
            {
                if (o is GameObject go)
                {
                    MarkDestroyed(go);
                }
                else
                {
                    o.destroyed = true;
                }
            }
            toDestroy.Clear();
            objects.RemoveAll(go => go.destroyed);
            Input.EndFrame();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        // As in Unity, a script's exception is logged and the frame goes on.
        static bool Guard(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("exception: " + e);
                return false;
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Frame();
            }
        }

        public static void Pause(bool pause)
        {
            foreach (Behaviour b in ActiveBehaviours())
            {
                Call(b, "OnApplicationPause", pause);
            }
        }

        static bool Live(Component c)
        {
            return !c.destroyed && !c.gameObject.destroyed && c.gameObject.active && !c.gameObject.prefab;
        }

        static List<Behaviour> ActiveBehaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in SceneObjects())
            {
                if (!go.active)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour b && b.enabled && !b.destroyed)
                    {
                        list.Add(b);
                    }
                }
            }
            return list;
        }

        internal static Coroutine StartRoutine(Coroutine routine)
        {
            routine.owner.routines.RemoveAll(r => r.done);
            routine.owner.routines.Add(routine);
            if (routine.Step())
            {
                routines.Add(routine);
            }
            return routine;
        }

        // Calls a method by name, as Unity's messages do; null when the object has none.
        internal static object Call(object target, string methodName, object value)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0)
                    {
                        return Invoke(m, target, new object[0]);
                    }
                    if (ps.Length == 1 && (value == null || ps[0].ParameterType.IsInstanceOfType(value)))
                    {
                        return Invoke(m, target, new object[] { value });
                    }
                }
            }
            return null;
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static void Destroy(Object o)
        {
            if (o != null)
            {
                toDestroy.Add(o);
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.Children())
            {
                MarkDestroyed(child.gameObject);
            }
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            if (go.transform.parent != null && !go.transform.parent.gameObject.destroyed)
            {
                go.transform.SetParentKeepLocal(null);
            }
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject clone;
            try
            {
                clone = CloneTree(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component c && !(c is Transform))
                    {
                        CopyFields(c, (Component)pair.Value, map);
                    }
                }
            }
            finally
            {
                loading = wasLoading;
            }
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }
            foreach (Object o in map.Values)
            {
                if (o is GameObject go)
                {
                    AwakeObject(go);
                }
            }
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.active = source.active;
            map[source] = go;
            Transform t = go.transform;
            map[source.transform] = t;
            t.SetParentKeepLocal(parent);
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    map[c] = go.AddComponent(c.GetType());
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, t, map);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly)
                    {
                        continue;
                    }
                    // Every instance field that is not readonly or NonSerialized is copied,
                    // private ones included. Unity's Instantiate copies only serialized fields, so
                    // fields that a Unity clone would get as defaults carry over here.
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            // Only generic lists get a new copy. Arrays, non-generic lists and other reference
            // values that are not Unity objects are shared with the original, whereas Unity gives
            // a clone its own copy of serialized arrays.
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            return value;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Frame always sets this to FrameTime, 0.02, even when a frame runs late; Unity measures
        /// the real time since the last frame.
        /// </summary>
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 800 by 480 here, unlike Unity, which reports the size of the actual
        /// screen or window.
        /// </summary>
        public static int width { get { return 800; } }
        public static int height { get { return 480; } }
    }

    public enum RuntimePlatform
    {
        WindowsPlayer,
        IPhonePlayer,
        Android
    }

    public static class Application
    {
        /// <summary>
        /// The platform is settable here and Android by default; in Unity it is read-only and names
        /// the platform the player runs on.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(name);
        }

        public static void OpenURL(string url)
        {
            // This only prints the URL; Unity opens it in the browser.
            Console.WriteLine("url " + url);
        }

        public static void Quit()
        {
            // This sets QuitRequested, which stops Run's loop, instead of closing the application
            // as Unity does outside the editor.
            Console.WriteLine("quit");
            Engine.QuitRequested = true;
        }
    }
}
