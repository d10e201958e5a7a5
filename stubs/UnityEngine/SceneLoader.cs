// Stand-in for the Unity engine (a host that is not rebuilt): what loading a scene does for the
// references its objects hold. Scenes are not written, so one general rule fills them: a reference
// to a component that an ancestor has points at that ancestor's; one to a shared object (the
// managers the start names) points at it; any other control, object or template is made as a child
// named after the field (templates inactive) and filled in turn; events and lists are created empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class SceneLoader
    {
        /// <param name="shared">the one instance each of these types, for every reference to the type</param>
        /// <param name="templates">the component that a GameObject template of that field name carries</param>
        public static void Fill(GameObject root, IDictionary<Type, Component> shared, IDictionary<string, Type> templates)
        {
            foreach (Component c in root.GetComponentsInChildren<Component>(true))
            {
                fill(c, shared, templates, 0);
            }
        }

        private static void fill(Component owner, IDictionary<Type, Component> shared, IDictionary<string, Type> templates, int depth)
        {
            if (depth > 12 || owner.GetType().Assembly == typeof(SceneLoader).Assembly) return;
            for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsStatic || field.IsInitOnly || field.IsNotSerialized) continue;
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                    object value = field.GetValue(owner);
                    if (value is Object o ? o : value != null) continue;
                    object made = make(owner, field, shared, templates, depth);
                    if (made != null) field.SetValue(owner, made);
                }
            }
        }

        private static object make(Component owner, FieldInfo field, IDictionary<Type, Component> shared, IDictionary<string, Type> templates, int depth)
        {
            Type type = field.FieldType;
            if (typeof(UnityEventBase).IsAssignableFrom(type) && !type.IsAbstract) return Activator.CreateInstance(type);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (!typeof(Object).IsAssignableFrom(type) && !type.IsInterface) return null;

            foreach (KeyValuePair<Type, Component> pair in shared)
            {
                if (type.IsAssignableFrom(pair.Key) && !type.IsInterface && type.Assembly != typeof(SceneLoader).Assembly) return pair.Value;
            }
            if (type != typeof(GameObject) && !typeof(Transform).IsAssignableFrom(type))
            {
                Component ancestor = owner.GetComponentsInParent<Component>(true).FirstOrDefault(type.IsInstanceOfType);
                if (ancestor != null) return ancestor;
            }
            if (type.IsInterface || type.IsAbstract || !(type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))) return null;

            GameObject child = new GameObject(field.Name);
            child.transform.SetParent(owner.transform, false);
            if (field.Name.IndexOf("template", StringComparison.OrdinalIgnoreCase) >= 0) child.SetActive(false);
            Type component = type != typeof(GameObject) ? type : templates.TryGetValue(field.Name, out Type t) ? t : typeof(Transform);
            Component made = typeof(Transform).IsAssignableFrom(component) ? child.transform : child.AddComponent(component);
            foreach (Component c in child.GetComponents<Component>()) fill(c, shared, templates, depth + 1);
            return type == typeof(GameObject) ? child : (object)made;
        }
    }
}
