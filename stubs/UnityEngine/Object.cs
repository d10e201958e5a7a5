// Stand-in for the Unity engine (a host that is not rebuilt): the base of every engine object.
// Destroyed objects compare equal to null, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; } = "";

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj)
        {
            // Destruction takes effect at once in this stub, unlike Unity, which destroys the
            // object at the end of the current frame.
            if (!obj) return;
            if (obj is GameObject go) go.destroy();
            else if (obj is Component c) c.gameObject.removeComponent(c);
            else obj.destroyed = true;
        }

        /// <summary>
        /// The delay is ignored and the object goes at once, unlike Unity, which waits the given
        /// seconds first.
        /// </summary>
        public static void Destroy(Object obj, float delay) => Destroy(obj);

        public static void DestroyImmediate(Object obj) => Destroy(obj);

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            if (source == null) throw new ArgumentException("Instantiate needs a GameObject or a Component");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = source.cloneHierarchy(map);
            clone.name = source.name + "(Clone)";
            clone.transform.SetParent(parent, worldPositionStays);
            clone.afterClone(map);
            return (T)map[original];
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            T clone = Instantiate(original, parent, false);
            Transform t = clone is Component c ? c.transform : (clone as GameObject).transform;
            t.position = position;
            t.rotation = rotation;
            return clone;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType<T>(includeInactive).FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject root in GameObject.roots.ToList())
            {
                if (typeof(T) == typeof(GameObject))
                {
                    found.AddRange(root.allInHierarchy(includeInactive).OfType<T>());
                }
                else
                {
                    found.AddRange(root.GetComponentsInChildren(typeof(T), includeInactive).Cast<T>());
                }
            }
            return found.ToArray();
        }
    }
}
