// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform). Not the engine: a plain stand-in holding the members the game's scripts call, run
// frame by frame by PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>Set at the end of the frame Destroy was called in; from then on the object equals null.</summary>
        internal bool destroyed;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj) PlayerLoop.ScheduleDestroy(obj, t);
        }

        /// <summary>
        /// The original is cast to GameObject, so passing a component throws here, unlike Unity,
        /// which copies the component's game object and returns the copy's matching component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null);

        /// <summary>
        /// Unlike Unity, the rotation is ignored.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, position);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        /// <summary>A prefab is kept out of the scene: not found, not updated.</summary>
        internal bool isPrefab;

        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            PlayerLoop.objects.Add(this);
            foreach (Type t in types)
            {
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            }
        }

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy =>
            activeSelfFlag && !destroyed &&
            (transform.parent == null ? !isPrefab : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            // Only Awake is caught up here; no OnEnable or OnDisable is sent, unlike Unity.
            if (value) PlayerLoop.AwakePending();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            PlayerLoop.components.Add(c);
            // Unity also sends OnEnable to a new active behaviour; this stub sends only Awake.
            PlayerLoop.Awake(c);
            return c;
        }

        /// <summary>As in Unity, a destroyed object's components can no longer be reached.</summary>
        public T GetComponent<T>() => Alive().components.OfType<T>().FirstOrDefault();

        public Component GetComponent(string type) => Alive().components.FirstOrDefault(c => c.GetType().Name == type);

        /// <summary>
        /// Unity throws MissingReferenceException here; this stub throws InvalidOperationException.
        /// </summary>
        GameObject Alive() => destroyed ? throw new InvalidOperationException("The object of type 'GameObject' has been destroyed but you are still trying to access it.") : this;

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeSelfFlag) return;
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, found);
        }

        /// <summary>Calls the method of that name on every MonoBehaviour of the object, as iTween's callbacks need.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no script has is passed over silently, unlike Unity, whose default
            // logs an error when a message finds no receiver.
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
            {
                PlayerLoop.Call(mb, methodName, value);
            }
        }

        public static GameObject Find(string name) =>
            PlayerLoop.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(string type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;
        /// <summary>
        /// Setting this only stores the flag; Unity sends OnEnable or OnDisable when it changes.
        /// </summary>
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }

    public sealed class Coroutine
    {
        internal readonly PlayerLoop.Routine routine;
        internal Coroutine(PlayerLoop.Routine routine) { this.routine = routine; }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.StartRoutine(this, routine);

        public void StopAllCoroutines() => PlayerLoop.StopRoutines(this);
    }

    /// <summary>Positions add up along the parents; parent rotation and scale do not move children.</summary>
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScale;
                for (Transform p = parentTransform; p != null; p = p.parentTransform)
                    s = new Vector3(s.x * p.localScale.x, s.y * p.localScale.y, s.z * p.localScale.z);
                return s;
            }
        }

        public Transform parent { get => parentTransform; set => SetParent(value); }

        /// <summary>Keeps the world position, as Unity's default does.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            Attach(newParent);
            position = world;
        }

        internal void Attach(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (newParent != null && gameObject.activeInHierarchy) PlayerLoop.AwakePending();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// A plain field that does not move the transform, unlike Unity's anchoredPosition.
        /// </summary>
        public Vector2 anchoredPosition;
    }
}
