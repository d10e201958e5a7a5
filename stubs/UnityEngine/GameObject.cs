// Stand-in for the Unity engine (a host that is not rebuilt): GameObject with its components,
// activation (OnEnable/OnDisable as activeInHierarchy changes, Awake once) and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        /// <summary>The objects without a parent: the scene.</summary>
        internal static readonly List<GameObject> roots = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every object gets a RectTransform as its transform, whereas Unity gives a new
            // GameObject a plain Transform unless a RectTransform is asked for. Transform types
            // passed in are skipped below rather than replacing it.
            addComponentRaw(typeof(RectTransform));
            roots.Add(this);
            foreach (Type type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(type);
            }
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) hierarchyActivationChanged(!was);
        }

        /// <summary>Runs Awake/OnEnable or OnDisable on this object and its children as they change state.</summary>
        internal void hierarchyActivationChanged(bool nowActive)
        {
            foreach (Component c in components.ToList())
            {
                if (c is Behaviour b)
                {
                    if (nowActive) b.activate(); else b.deactivate();
                }
            }
            foreach (Transform child in transform.children.ToList())
            {
                // A child inactive itself was not, and does not become, active in the hierarchy.
                if (child.gameObject.active) child.gameObject.hierarchyActivationChanged(nowActive);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// RequireComponent is never consulted, so no required components are added, unlike Unity's
        /// AddComponent, which adds them first.
        /// </summary>
        public Component AddComponent(Type type)
        {
            Component c = addComponentRaw(type);
            if (c is Behaviour b && activeInHierarchy) b.activate();
            return c;
        }

        private Component addComponentRaw(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.attach(this);
            if (c is Transform && components.Count > 0) components[0] = c; else components.Add(c);
            return c;
        }

        internal void removeComponent(Component c)
        {
            if (c is Behaviour b && activeInHierarchy) b.deactivate();
            if (c is MonoBehaviour mb) mb.onDestroyed();
            components.Remove(c);
            c.destroyed = true;
        }

        internal void destroy()
        {
            if (activeInHierarchy) hierarchyActivationChanged(false);
            foreach (GameObject go in allInHierarchy(true).ToList())
            {
                foreach (Component c in go.components.ToList())
                {
                    if (c is MonoBehaviour mb) mb.onDestroyed();
                    c.destroyed = true;
                }
                go.destroyed = true;
            }
            transform.detach();
            roots.Remove(this);
        }

        internal IEnumerable<GameObject> allInHierarchy(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transform.children.ToList())
            {
                foreach (GameObject go in child.gameObject.allInHierarchy(includeInactive)) yield return go;
            }
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();

        internal IEnumerable<Component> GetComponentsInChildren(Type type, bool includeInactive)
        {
            return allInHierarchy(includeInactive).SelectMany(go => go.components.Where(type.IsInstanceOfType)).ToList();
        }

        public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.components.OfType<T>());
            }
            return found.ToArray();
        }

        /// <summary>
        /// Compares the whole name exactly, unlike Unity's Find, which also accepts a
        /// slash-separated path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => FindObjectsOfType<GameObject>().FirstOrDefault(g => g.name == name);

        /// <summary>
        /// An unknown tag just gives null here, unlike Unity, which throws when the tag is not
        /// defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => FindObjectsOfType<GameObject>().FirstOrDefault(g => g.tag == tag);

        // ---- Instantiate: copy the hierarchy, then point references inside it at the copies ----

        internal GameObject cloneHierarchy(Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(name);
            roots.Remove(clone);
            clone.active = active;
            clone.tag = tag;
            clone.layer = layer;
            clone.components.Clear();
            map[this] = clone;
            foreach (Component c in components)
            {
                // Each copy starts from its type's constructor, and a Behaviour's private enabled
                // flag is never copied, so clones come out enabled; Unity's Instantiate keeps each
                // component's enabled state.
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.attach(clone);
                clone.components.Add(copy);
                map[c] = copy;
            }
            transform.copyPlacementTo(clone.transform);
            foreach (Transform child in transform.children)
            {
                GameObject childClone = child.gameObject.cloneHierarchy(map);
                childClone.transform.attachTo(clone.transform);
            }
            return clone;
        }

        internal void afterClone(Dictionary<Object, Object> map)
        {
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component original && !(original is Transform))
                {
                    copySerializedFields(original, pair.Value, original.GetType(), map);
                }
            }
            if (activeInHierarchy) hierarchyActivationChanged(true);
        }

        private static void copySerializedFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!isSerialized(field)) continue;
                    object value = field.GetValue(from);
                    if (isSerializableType(field.FieldType))
                    {
                        field.SetValue(to, copyValue(value, field.FieldType, map));
                    }
                }
            }
        }

        private static bool isSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsNotSerialized) return false;
            return field.IsPublic || field.GetCustomAttribute<SerializeField>() != null;
        }

        private static bool isSerializableType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsArray) return isSerializableType(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return isSerializableType(type.GetGenericArguments()[0]);
            return type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && !type.IsGenericType;
        }

        private static object copyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is string || type.IsPrimitive || type.IsEnum || value.GetType().IsValueType && !hasObjectFields(value.GetType())) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(copyValue(array.GetValue(i), array.GetType().GetElementType(), map), i);
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                Type itemType = value.GetType().GetGenericArguments()[0];
                foreach (object item in list) copy.Add(copyValue(item, itemType, map));
                return copy;
            }
            object result = value.GetType().IsValueType ? value : Activator.CreateInstance(value.GetType(), true);
            copySerializedFields(value, result, value.GetType(), map);
            return result;
        }

        private static bool hasObjectFields(Type type) => type.GetFields(BindingFlags.Instance | BindingFlags.Public).Any(f => typeof(Object).IsAssignableFrom(f.FieldType));
    }
}
