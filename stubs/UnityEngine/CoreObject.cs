// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour and MonoBehaviour with their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        private readonly int _id = ++_nextId;
        private string _name = string.Empty;
        internal bool _destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return _id;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o._destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object ? this == (Object)other : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return _id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>
        /// Destroys at the end of the frame, or after t seconds.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj != null)
            {
                Engine.ScheduleDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null)
            {
                Engine.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component).gameObject;
            // Marks the root of the target's hierarchy even when the target sits under a parent,
            // while Unity applies DontDestroyOnLoad only to root objects and logs a warning for
            // others.
            go.transform.root.gameObject._dontDestroyOnLoad = true;
        }

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null, false);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            GameObject go = original as GameObject;
            Component component = original as Component;
            if (go == null && component == null)
            {
                // A null original reaches MemberwiseClone and fails with a NullReferenceException,
                // while Unity's Instantiate throws an ArgumentException for a null object.
                Object copy = (Object)original.MemberwiseClone();
                copy._destroyed = false;
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = GameObject.Clone(go ?? component.gameObject, map);
            clone.name = clone.name + "(Clone)";
            if (parent != null)
            {
                clone.transform.SetParent(parent, instantiateInWorldSpace);
            }
            clone.Register();
            return go != null ? clone : map[component];
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.AllObjects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go._components.Where(type.IsInstanceOfType).Cast<Object>().Prepend(go).Where(type.IsInstanceOfType))
                .ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _asset;
        internal bool _dontDestroyOnLoad;
        private bool _activeSelf = true;

        public GameObject(string name) : this(name, false)
        {
            Register();
        }

        /// <summary>
        /// An asset object (a prefab) lives outside the scene and gets no lifecycle calls.
        /// </summary>
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            _asset = asset;
            var transform = new Transform();
            transform._gameObject = this;
            _components.Add(transform);
        }

        public Transform transform { get { return (Transform)_components[0]; } }

        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and reports an error for
        /// others.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return !_asset && !_destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            OnHierarchyActiveChanged(wasActive);
        }

        /// <summary>
        /// Wakes or disables the subtree when its activeInHierarchy changed.
        /// </summary>
        internal void OnHierarchyActiveChanged(bool wasActive)
        {
            if (activeInHierarchy == wasActive)
            {
                return;
            }
            foreach (GameObject go in Subtree().Where(g => g.activeInHierarchy == !wasActive).ToList())
            {
                foreach (Component c in go._components.ToList())
                {
                    if (!wasActive)
                    {
                        Engine.Activate(c);
                    }
                    else
                    {
                        Engine.Deactivate(c);
                    }
                }
            }
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (Transform child in transform._children.ToList())
            {
                foreach (GameObject go in child.gameObject.Subtree())
                {
                    yield return go;
                }
            }
        }

        /// <summary>
        /// Puts the object and its children into the scene and wakes the active ones.
        /// </summary>
        internal void Register()
        {
            foreach (GameObject go in Subtree())
            {
                go._asset = false;
                Engine.AllObjects.Add(go);
            }
            OnHierarchyActiveChanged(false);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = CreateComponent(type, true);
            if (activeInHierarchy)
            {
                Engine.Activate(component);
            }
            return component;
        }

        private Component CreateComponent(Type type, bool addRequired)
        {
            if (type == typeof(Transform))
            {
                return transform;
            }
            if (type == typeof(RectTransform) || IsUi(type))
            {
                RectTransform rect = ToRectTransform();
                if (type == typeof(RectTransform))
                {
                    return rect;
                }
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (addRequired && GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component._gameObject = this;
            _components.Add(component);
            return component;
        }

        private static bool IsUi(Type type)
        {
            for (; type != null; type = type.BaseType)
            {
                if (type.Namespace == "UnityEngine.UI" || type.FullName == "UnityEngine.EventSystems.UIBehaviour")
                {
                    return true;
                }
            }
            return false;
        }

        private RectTransform ToRectTransform()
        {
            Transform old = transform;
            if (old is RectTransform)
            {
                return (RectTransform)old;
            }
            var rect = new RectTransform { _gameObject = this };
            rect.CopyFrom(old);
            rect._parent = old._parent;
            if (old._parent != null)
            {
                old._parent._children[old._parent._children.IndexOf(old)] = rect;
            }
            rect._children.AddRange(old._children);
            foreach (Transform child in old._children)
            {
                child._parent = rect;
            }
            _components[0] = rect;
            return rect;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return _components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return _components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Subtree().Where(go => includeInactive || go.activeInHierarchy).SelectMany(go => go._components.OfType<T>()).ToArray();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in _components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo method = Engine.FindMethod(behaviour.GetType(), methodName);
                ParameterInfo[] parameters = method == null ? null : method.GetParameters();
                if (method != null && (parameters.Length == 0 || value == null || parameters[0].ParameterType.IsInstanceOfType(value)))
                {
                    received = true;
                    Engine.Call(behaviour, method, method.GetParameters().Length == 0 ? null : new[] { value });
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// A name, or a path "A/B" from a root object; only active objects are found.
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in Engine.AllObjects.Where(g => g.activeInHierarchy).ToList())
            {
                if (parts.Length == 1 && go.name == name)
                {
                    return go;
                }
                if (parts.Length == 2 && go.transform.parent == null && go.name == parts[0])
                {
                    Transform found = go.transform.Find(parts[1]);
                    if (found != null && found.gameObject.activeInHierarchy)
                    {
                        return found.gameObject;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A copy of the hierarchy as an inactive-in-lifecycle asset: components recreated by type and
        /// their serialized fields copied, references inside the hierarchy pointed at the copies.
        /// </summary>
        internal static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject root = CloneTree(original, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            return root;
        }

        private static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name, true) { layer = original.layer, tag = original.tag, _activeSelf = original._activeSelf };
            map[original] = clone;
            foreach (Component component in original._components)
            {
                Component copy = clone.CreateComponent(component.GetType(), false);
                if (component is Transform)
                {
                    clone.transform.CopyFrom((Transform)component);
                }
                else if (copy is Behaviour)
                {
                    ((Behaviour)copy)._enabled = ((Behaviour)component)._enabled;
                }
                map[component] = copy;
            }
            foreach (Transform child in original.transform._children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform._parent = clone.transform;
                clone.transform._children.Add(childClone.transform);
            }
            return clone;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                    if (field.IsInitOnly || field.IsNotSerialized || !(serialized || engineType))
                    {
                        continue;
                    }
                    field.SetValue(to, CopyValue(field.GetValue(from), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            Object unityObject = value as Object;
            if (!ReferenceEquals(unityObject, null))
            {
                Object mapped;
                return map.TryGetValue(unityObject, out mapped) ? mapped : value;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                var list = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map));
                }
                return list;
            }
            if (value is Array)
            {
                var array = (Array)((Array)value).Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return array;
            }
            // Any other reference value, such as an instance of a [Serializable] class, ends up
            // shared between the original and the copy, while Unity's serializer gives the copy
            // its own instance.
            return value;
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }

        public Transform transform { get { return _gameObject.transform; } }

        public override string name
        {
            get { return _gameObject.name; }
            set { _gameObject.name = value; }
        }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return _gameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return _gameObject.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        internal bool _awoken;
        internal bool _started;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (_awoken && gameObject.activeInHierarchy)
                {
                    Engine.CallLifecycle(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        /// <summary>
        /// By name: the most derived method of that name, whatever its access.
        /// </summary>
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName);
            // An unknown method name leaves method null and fails here with a
            // NullReferenceException, while Unity logs that the coroutine couldn't be started.
            var routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(c => c.Owner == this && c.MethodName == methodName);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.CancelInvokes(this, methodName);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        /// <summary>
        /// Only the one-type form exists here, while Unity's RequireComponent also takes two or
        /// three types.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [Flags]
    public enum HideFlags
    {
        HideAndDontSave = 61
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
