// Stand-in for the Unity engine's object model (not Unity): objects, components, transforms and
// Instantiate, with only the members the game's scripts and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, DontSave = 52 }

    public class Object
    {
        internal bool destroyed;
        string _name = "";

        public HideFlags hideFlags;

        public virtual string name { get { return _name; } set { _name = value; } }

        // A destroyed object compares equal to null and reads as false, as in Unity.
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b) { return a ? ReferenceEquals(a, b) : !b; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj, float t = 0f) { if (obj) EngineLoop.ScheduleDestroy(obj, Time.time + t); }

        public static T[] FindObjectsOfType<T>() where T : Object { return EngineLoop.FindObjectsOfType<T>(); }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original, null);
            Transform transform = copy is GameObject g ? g.transform : ((Component)(Object)copy).transform;
            transform.position = position;
            transform.eulerAngles = rotation.eulerAngles;
            return copy;
        }

        /// <summary>
        /// Copies the whole hierarchy with every component and its serialized fields; references that
        /// lead inside the copied hierarchy point at the copies. The copy keeps the active flags.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            // Every copy keeps its source's name. Unity appends (Clone) to the name of the
            // instantiated root.
            GameObject copy = CloneTree(source, map, pairs);
            foreach (var pair in pairs)
                CopyFields(pair.Key, pair.Value, map);
            copy.transform.SetParent(parent);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject { name = source.name, active = source.active, hideFlags = source.hideFlags };
            map[source] = copy;
            foreach (Component component in source.components)
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(clone);
                map[component] = clone;
                pairs.Add(new KeyValuePair<Component, Component>(component, clone));
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map, pairs).transform.Attach(copy.transform);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component) && type != typeof(Object) && type != typeof(object); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsInitOnly && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField))) && Serialized(field.FieldType))
                        field.SetValue(to, CopyValue(field.GetValue(from), map));
        }

        static bool Serialized(Type type)
        {
            return !typeof(Delegate).IsAssignableFrom(type) && (type.IsValueType || type.IsSerializable || typeof(Object).IsAssignableFrom(type));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            // A null reference to a serializable class, list or array stays null in the copy.
            // Unity's serializer cannot hold null for those and gives an empty instance instead.
            if (value == null || value is string || value.GetType().IsValueType)
                return value;
            if (value is Object)
                return map.TryGetValue(value, out object mapped) ? mapped : value;
            if (value is Array array)
            {
                Array result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    result.SetValue(CopyValue(array.GetValue(i), map), i);
                return result;
            }
            object copy = Activator.CreateInstance(value.GetType(), true);
            if (value is IList list)
                foreach (object item in list)
                    ((IList)copy).Add(CopyValue(item, map));
            else
                CopyFields(value, copy, map);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        internal GameObject() { }

        /// <summary>
        /// A RectTransform among the types becomes the transform, as for Unity's UI objects.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            foreach (Type type in components)
                if (type != typeof(RectTransform))
                    AddComponent(type);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            EngineLoop.Refresh(this);
        }

        internal void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
            if (component is Transform t) transform = t;
            if (component is MonoBehaviour behaviour) EngineLoop.Register(behaviour);
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            EngineLoop.Refresh(this);
            return component;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
                if (component is T found) return found;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in components)
                if (type.IsInstanceOfType(component)) return component;
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        static void Collect<T>(GameObject g, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            foreach (Component component in g.components)
                if (component is T found) result.Add(found);
            foreach (Transform child in g.transform.children.ToArray())
                Collect(child.gameObject, includeInactive, result);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>
        /// Runs the routine to its first yield; the loop resumes it once a frame.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.Start(new Coroutine { owner = this, routine = routine });
        }

        public void StopAllCoroutines() { EngineLoop.Stop(this); }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Unlike Unity's CreateInstance, this needs a public parameterless constructor and sends
        /// no Awake or OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool stopped;
    }

    /// <summary>
    /// Yielding this waits until the next Step like any other value. In Unity it resumes at the end
    /// of the current frame.
    /// </summary>
    public sealed class WaitForEndOfFrame { }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Position and angles are plain values not tied to the parent. Moving or turning a parent
        /// leaves its children where they are, and SetParent changes neither, unlike Unity's
        /// hierarchy of local transforms.
        /// </summary>
        public Vector3 position;
        public Vector3 eulerAngles;
        public Vector3 localScale = Vector3.one;

        public Quaternion rotation { get { return Quaternion.Euler(eulerAngles); } }

        public Transform parent { get { return _parent; } set { SetParent(value); } }

        public void SetParent(Transform parent)
        {
            Attach(parent);
            EngineLoop.Refresh(gameObject);
        }

        internal void Attach(Transform parent)
        {
            if (_parent != null) _parent.children.Remove(this);
            _parent = parent;
            if (parent != null) parent.children.Add(this);
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// An object with no parent reports 0 and ignores SetSiblingIndex. Unity orders root
        /// objects within the scene.
        /// </summary>
        public int GetSiblingIndex() { return _parent == null ? 0 : _parent.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            _parent.children.Remove(this);
            _parent.children.Insert(Mathf.Clamp(index, 0, _parent.children.Count), this);
        }

        /// <summary>
        /// Moves along the object's own axes.
        /// </summary>
        public void Translate(float x, float y, float z) { position += rotation * new Vector3(x, y, z); }
    }

    /// <summary>
    /// Keeps Unity's relations between anchors, pivot, anchoredPosition, sizeDelta and the offsets.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition, sizeDelta = new Vector2(100f, 100f);

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = parent is RectTransform p ? Vector2.Scale(p.rect.size, anchorMax - anchorMin) + sizeDelta : sizeDelta;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored here. Adding a component does not also add the required one, as
        /// Unity's AddComponent does.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenu : Attribute { }
}
