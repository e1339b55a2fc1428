// Stand-in for Unity's player loop, Time, Input, Debug and Random (not Unity). The host (the example
// or a test) drives frames with EngineLoop.Step and hands the player's input to Input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();

        /// <summary>
        /// Forgets every object of the loaded scene, as loading a new scene does.
        /// </summary>
        public static void Unload()
        {
            behaviours.Clear();
            coroutines.Clear();
            destroys.Clear();
            Input.Clear();
        }

        /// <summary>
        /// One frame: Start for behaviours not started yet, Update, the coroutines, then the
        /// destructions that are due.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
                if (Live(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
                if (Live(behaviour) && behaviour.started)
                    Call(behaviour, "Update");
            // Whatever the routine yields, null, WaitForSeconds, WaitForEndOfFrame or a nested
            // routine, it resumes at the next Step. Unity honours each yield instruction instead,
            // so a timed wait here lasts only one frame.
            foreach (Coroutine coroutine in coroutines.ToArray())
                if (!coroutine.stopped && !Resume(coroutine))
                    coroutines.Remove(coroutine);
            foreach (var destroy in destroys.ToArray())
                if (destroy.Value <= Time.time)
                {
                    destroys.Remove(destroy);
                    DestroyNow(destroy.Key);
                }
            Input.EndFrame();
        }

        /// <summary>
        /// Runs frames of a fixed step until the game time has passed.
        /// </summary>
        public static void Play(float seconds, float deltaTime = 1f / 60f)
        {
            for (float elapsed = 0f; elapsed < seconds - 1e-4f; elapsed += deltaTime)
                Step(deltaTime);
        }

        static bool Live(MonoBehaviour behaviour)
        {
            return behaviour && behaviour.awoken && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        internal static void Register(MonoBehaviour behaviour) { behaviours.Add(behaviour); }

        internal static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only live MonoBehaviours are searched, so a Transform, Renderer or GameObject is
            // never found. Unity's FindObjectsOfType returns active objects of those types too.
            return behaviours.Where(Live).OfType<T>().ToArray();
        }

        /// <summary>
        /// Wakes the behaviours that became active and stops the coroutines of those that did not.
        /// </summary>
        internal static void Refresh(GameObject root)
        {
            // Only Awake is sent here. Unity also sends OnEnable when an object becomes active and
            // OnDisable when it goes inactive, and this stub calls neither.
            foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
                if (!behaviour.gameObject.activeInHierarchy)
                    Stop(behaviour);
                else if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Call(behaviour, "Awake");
                }
        }

        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        static void Call(MonoBehaviour behaviour, string message)
        {
            var key = new KeyValuePair<Type, string>(behaviour.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo method))
                methods[key] = method = key.Key.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                if (method != null) method.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Coroutine Start(Coroutine coroutine)
        {
            if (Resume(coroutine))
                coroutines.Add(coroutine);
            return coroutine;
        }

        static bool Resume(Coroutine coroutine)
        {
            try
            {
                if (coroutine.routine.MoveNext() && !coroutine.stopped)
                    return true;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            coroutine.stopped = true;
            return false;
        }

        internal static void Stop(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
                if (ReferenceEquals(coroutine.owner, owner))
                {
                    coroutine.stopped = true;
                    coroutines.Remove(coroutine);
                }
        }

        internal static void ScheduleDestroy(Object obj, float time)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, time));
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                foreach (Component component in g.components)
                    DestroyNow(component);
                g.transform.Attach(null);
            }
            else if (obj is MonoBehaviour behaviour)
            {
                Stop(behaviour);
                behaviours.Remove(behaviour);
            }
            // No OnDestroy is sent, unlike Unity.
            obj.destroyed = true;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    /// <summary>
    /// These numeric values are not Unity's (Unity's A is 97), so casting between int and KeyCode
    /// gives different keys.
    /// </summary>
    public enum KeyCode { A, C, D, N, S, U, V, W, LeftShift, UpArrow, DownArrow, LeftArrow, RightArrow }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    /// <summary>
    /// Reads what the host set. A key is down only in the frame it went down.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly HashSet<int> buttons = new HashSet<int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static DeviceOrientation deviceOrientation { get; set; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static bool GetMouseButton(int button) { return buttons.Contains(button); }

        public static float GetAxis(string axisName)
        {
            if (axisName == "Horizontal")
                return Pressed(KeyCode.D, KeyCode.RightArrow) - Pressed(KeyCode.A, KeyCode.LeftArrow);
            if (axisName == "Vertical")
                return Pressed(KeyCode.W, KeyCode.UpArrow) - Pressed(KeyCode.S, KeyCode.DownArrow);
            // An axis name that was never set gives 0 here. Unity throws an ArgumentException for
            // an axis that is not set up.
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        static float Pressed(KeyCode key, KeyCode arrow) { return GetKey(key) || GetKey(arrow) ? 1f : 0f; }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (!pressed) held.Remove(key);
            else if (held.Add(key)) down.Add(key);
        }

        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed) buttons.Add(button);
            else buttons.Remove(button);
        }

        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        internal static void EndFrame() { down.Clear(); }

        internal static void Clear()
        {
            held.Clear();
            down.Clear();
            buttons.Clear();
            axes.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogError(object message) { Console.WriteLine("Error: " + message); }

        /// <summary>
        /// Unlike Unity, no stack trace is printed.
        /// </summary>
        public static void LogException(Exception exception) { Console.WriteLine(exception.GetType().Name + ": " + exception.Message); }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>
        /// The maximum is exclusive; an empty range gives min.
        /// </summary>
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
    }
}
