// Stand-in for the Unity player's frame loop: Awake, Start, FixedUpdate, Update, coroutines, Destroy, scene loads
// and the application messages, found by name through reflection as Unity does; and Instantiate's copying of an
// object tree. Not the engine: a plain stand-in that the host program drives frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly HashSet<Component> awoken = new HashSet<Component>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int holdAwake;
        static float fixedTime;

        /// <summary>Set by Application.LoadLevel; the scene is built at the end of the frame.</summary>
        internal static string pendingLevel;
        /// <summary>The host's scene builder: makes the objects of the named scene.</summary>
        internal static Action<string> sceneBuilder;
        /// <summary>Exceptions thrown by the game's code, logged and passed over as the Unity player does.</summary>
        internal static readonly List<Exception> exceptions = new List<Exception>();

        internal static void Log(string line) => Console.WriteLine(line);

        /// <summary>Builds a scene: the objects get their fields before any Awake, as a loaded scene does.</summary>
        internal static void LoadScene(string name)
        {
            // Old objects are only marked destroyed; Unity would also send OnDestroy to their
            // scripts.
            foreach (GameObject go in objects) go.destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            objects.Clear(); components.Clear(); awoken.Clear(); started.Clear(); routines.Clear(); pendingDestroy.Clear();
            Time.timeSinceLevelLoad = 0f;
            Application.loadedLevelName = name;
            holdAwake++;
            try { sceneBuilder(name); }
            finally { holdAwake--; }
            AwakePending();
        }

        /// <summary>Calls Awake on every component that has become active in the scene and has not had it.</summary>
        internal static void AwakePending()
        {
            if (holdAwake > 0) return;
            foreach (Component c in components.ToList()) Awake(c);
        }

        /// <summary>Calls Awake on the component if it is active in the scene and has not had it.</summary>
        internal static void Awake(Component c)
        {
            if (holdAwake == 0 && !c.destroyed && c.gameObject.activeInHierarchy && awoken.Add(c)) Call(c, "Awake");
        }

        internal static bool Runs(Component c) => !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        internal static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            List<Component> all = components.ToList();
            foreach (Component c in all)
            {
                if (c is MonoBehaviour && Runs(c) && started.Add(c)) Call(c, "Start");
            }
            while (fixedTime + 0.02f <= Time.time)
            {
                fixedTime += 0.02f;
                foreach (Component c in all) if (started.Contains(c) && Runs(c)) Call(c, "FixedUpdate");
            }
            // No LateUpdate is sent after Update, unlike Unity.
            foreach (Component c in all) if (started.Contains(c) && Runs(c)) Call(c, "Update");
            foreach (Routine r in routines.ToList())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) r.done = true;
                else if (r.Ready()) r.Step();
            }
            routines.RemoveAll(r => r.done);
            foreach (var pending in pendingDestroy.Where(p => p.Value <= Time.time).ToList())
            {
                pendingDestroy.Remove(pending);
                DestroyNow(pending.Key);
            }
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadScene(level);
            }
        }

        /// <summary>Sends an application message (OnApplicationPause, OnApplicationQuit) to every running script.</summary>
        internal static void Broadcast(string message, object value = null)
        {
            foreach (Component c in components.ToList()) if (c is MonoBehaviour && Runs(c)) Call(c, message, value);
        }

        /// <summary>Calls the most derived declaration of the method, private ones too; does nothing if there is none.</summary>
        internal static void Call(Component c, string name, object value = null)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static void Report(Exception e)
        {
            exceptions.Add(e);
            Log("Exception: " + e);
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null) break;
            }
            return methods[(type, name)] = found;
        }

        internal static void ScheduleDestroy(Object obj, float t) =>
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));

        /// <summary>
        /// No OnDestroy message is sent, unlike Unity, which calls it on each destroyed script that
        /// had been active.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                go.transform.Attach(null);
                foreach (Component c in go.components) { c.destroyed = true; components.Remove(c); }
                objects.Remove(go);
                go.destroyed = true;
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                components.Remove(c);
                c.destroyed = true;
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(body);
            r.Step();
            if (!r.done) routines.Add(r);
            return new Coroutine(r);
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            foreach (Routine r in routines.Where(r => r.owner == owner)) r.done = true;
        }

        internal sealed class Routine
        {
            internal MonoBehaviour owner;
            internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            internal bool done;
            object wait;
            int yieldFrame;
            float resumeAt;

            /// <summary>Whatever was yielded resumes no sooner than the next frame.</summary>
            internal bool Ready()
            {
                if (Time.frameCount <= yieldFrame) return false;
                switch (wait)
                {
                    case WaitForSeconds _: return resumeAt <= Time.time;
                    case WWW www: return www.isDone;
                    case Coroutine c: return c.routine.done;
                    default: return true;
                }
            }

            internal void Step()
            {
                while (!done)
                {
                    IEnumerator top = stack.Peek();
                    bool more;
                    try { more = top.MoveNext(); }
                    catch (Exception e) { Report(e); done = true; return; }
                    if (!more)
                    {
                        stack.Pop();
                        done = stack.Count == 0;
                        continue;
                    }
                    if (top.Current is IEnumerator nested)
                    {
                        stack.Push(nested);
                        continue;
                    }
                    wait = top.Current;
                    yieldFrame = Time.frameCount;
                    if (wait is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                    return;
                }
            }
        }
    }

    /// <summary>Instantiate: copies an object tree, its components and their serialized fields; references to
    /// objects inside the tree point at the copies.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position)
        {
            var source = (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject root;
            PlayerLoop.holdAwake++;
            try
            {
                root = CopyTree(source, null, map);
                foreach (var pair in map)
                {
                    if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
                }
            }
            finally { PlayerLoop.holdAwake--; }
            root.name = source.name + "(Clone)";
            // With no position given, the parentless copy takes the original's local position;
            // Unity gives it the original's world position, which differs when the original has a
            // parent.
            root.transform.localPosition = position ?? source.transform.localPosition;
            PlayerLoop.AwakePending();
            return root;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            copy.activeSelfFlag = source.activeSelfFlag;
            copy.tag = source.tag;
            copy.transform.Attach(parent);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform)) map[c] = copy.AddComponent(c.GetType());
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    // Unity also skips fields of types it cannot serialize, such as dictionaries;
                    // here any public or marked field is copied.
                    if (serialized && !f.IsInitOnly && !f.IsNotSerialized) f.SetValue(copy, Remap(f.GetValue(source), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < array.Length; i++) array.SetValue(Remap(a.GetValue(i), map), i);
                    return array;
                // Lists and other reference-typed values reach the copy shared with the original;
                // Unity's serialization gives the copy its own List and serializable class
                // instances.
                default: return value;
            }
        }
    }
}
