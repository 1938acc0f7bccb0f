// Stand-in for the Unity engine, which can't be had here: objects, components and their tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    /// <summary>
    /// == is not overloaded here, so a destroyed object does not compare equal to null as it does
    /// in Unity.
    /// </summary>
    public class Object {
        static int _count;
        internal readonly int id = ++_count;
        public virtual string name { get; set; }

        // Public fields and those marked SerializeField are serialized, as in Unity.
        internal static bool Serialized(FieldInfo p_field) {
            return p_field.IsPublic || p_field.IsDefined(typeof(SerializeField));
        }

        public static Object Instantiate(Object p_original) {
            GameObject root = p_original as GameObject ?? ((Component)p_original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(root, map);
            copy.name = root.name + "(Clone)";
            foreach (var pair in map) {
                for (Type t = pair.Key.GetType(); t != typeof(Object); t = t.BaseType) {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        if (Serialized(f)) f.SetValue(pair.Value, Map(f.GetValue(pair.Key), map));
                    }
                }
            }
            // Awake reaches every copied MonoBehaviour here, on inactive objects too, unlike
            // Unity, which waits until such an object is activated.
            foreach (var c in map.Values.OfType<MonoBehaviour>().ToList()) Engine.Send(c, "Awake");
            return map[p_original];
        }

        static GameObject Copy(GameObject p_original, Dictionary<Object, Object> p_map) {
            var copy = new GameObject(p_original.name);
            copy.activeSelf = p_original.activeSelf;
            p_map[p_original] = copy;
            p_map[p_original.transform] = copy.transform;
            foreach (Component c in p_original.components.Skip(1)) p_map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (Transform child in p_original.transform) Copy(child.gameObject, p_map).transform.SetParent(copy.transform);
            return copy;
        }

        // References into the copied tree point into the copy; lists are copied anew.
        static object Map(object p_value, Dictionary<Object, Object> p_map) {
            if (p_value is Object o && p_map.TryGetValue(o, out Object mapped)) return mapped;
            if (!(p_value is IList list) || !p_value.GetType().IsGenericType) return p_value;
            var copy = (IList)Activator.CreateInstance(p_value.GetType());
            foreach (object item in list) copy.Add(Map(item, p_map));
            return copy;
        }

        // Takes effect at the end of the frame, children included.
        public static void Destroy(Object p_object) {
            // Only a GameObject can be destroyed in this stub: a component throws on the cast,
            // whereas Unity removes just that component.
            Engine.doomed.Add((GameObject)p_object);
        }

        /// <summary>
        /// Passing a component here throws on the cast, whereas Unity keeps the component's
        /// GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object p_object) {
            ((GameObject)p_object).kept = true;
        }
    }

    public class GameObject : Object {
        internal List<Component> components = new List<Component>();
        internal bool kept;
        internal bool destroyed;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public GameObject(string p_name, params Type[] p_components) {
            name = p_name;
            Attach(new Transform());
            Engine.objects.Add(this);
            foreach (Type t in p_components) AddComponent(t);
        }

        internal Component Attach(Component p_component) {
            p_component.gameObject = this;
            components.Add(p_component);
            return p_component;
        }

        public Component AddComponent(Type p_type) {
            var c = Attach((Component)Activator.CreateInstance(p_type));
            // Serialized lists are never null, as when Unity loads them.
            foreach (FieldInfo f in p_type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                if (Serialized(f) && f.GetValue(c) == null && typeof(IList).IsAssignableFrom(f.FieldType)) {
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
            }
            // Awake runs here even when the object is inactive, unlike Unity, which waits until it
            // is activated.
            Engine.Send(c, "Awake");
            return c;
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool p_active) {
            activeSelf = p_active;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component, IEnumerable {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 position { get { return TransformPoint(Vector3.zero); } }

        public Vector3 TransformPoint(Vector3 p_point) {
            p_point = localRotation * Vector3.Scale(localScale, p_point) + localPosition;
            return parent == null ? p_point : parent.TransformPoint(p_point);
        }

        // Keeps the local values, as SetParent(parent, false) does in Unity.
        public void SetParent(Transform p_parent) {
            if (parent != null) parent.children.Remove(this);
            parent = p_parent;
            if (parent != null) parent.children.Add(this);
        }

        public int GetSiblingIndex() {
            return parent == null ? 0 : parent.children.IndexOf(this);
        }

        public IEnumerator GetEnumerator() {
            return children.ToList().GetEnumerator();
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool started;

        // Runs to the first yield at once; a coroutine ends with its object.
        public void StartCoroutine(IEnumerator p_routine) {
            Engine.Resume(new Engine.Routine { owner = this, body = p_routine });
        }
    }
}
