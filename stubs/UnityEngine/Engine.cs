// Stand-in for the Unity engine, which can't be had here: the frame loop, coroutines, time, input,
// scenes and 2D triggers. Engine is its own surface for the host program and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    public static class Engine {
        internal class Routine {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wait;
            public int frame;
        }

        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string scene;
        internal static string pendingScene;
        public static bool quit;
        public static double time;
        internal static int frame;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static HashSet<GameObject> doomed = new HashSet<GameObject>();
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
        static List<Routine> _routines = new List<Routine>();
        static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();
        static Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        // Destroys all that DontDestroyOnLoad doesn't keep and builds the named scene.
        public static void Load(string p_scene) {
            foreach (GameObject o in objects.Where(o => !Root(o).kept).ToList()) Remove(o);
            scene = p_scene;
            scenes[p_scene]();
        }

        // Takes a tree out of the running scene, as a prefab asset is.
        public static GameObject Prefab(GameObject p_object) {
            objects.Remove(p_object);
            foreach (Transform child in p_object.transform) Prefab(child.gameObject);
            return p_object;
        }

        public static void Step(float p_seconds, params KeyCode[] p_keys) {
            frame++;
            time += p_seconds;
            heldBefore = held;
            held = new HashSet<KeyCode>(p_keys);
            Time.deltaTime = p_seconds * Time.timeScale;
            Triggers();
            List<MonoBehaviour> live = Live().ToList();
            foreach (MonoBehaviour b in live.Where(b => !b.started)) {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in live.Where(b => b.enabled && b.gameObject.activeInHierarchy)) Send(b, "Update");
            // A coroutine keeps running here while its object is inactive, unlike Unity, which
            // stops coroutines when their GameObject is deactivated.
            foreach (Routine r in _routines.ToList()) {
                if (r.frame == frame) continue;
                r.wait -= Time.deltaTime;
                if (r.wait <= 0) Resume(r);
            }
            foreach (GameObject o in doomed.ToList()) Remove(o);
            doomed.Clear();
            if (pendingScene != null) {
                Load(pendingScene);
                pendingScene = null;
            }
        }

        static IEnumerable<MonoBehaviour> Live() {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled);
        }

        internal static void Resume(Routine p_routine) {
            _routines.Remove(p_routine);
            if (!p_routine.body.MoveNext()) return;
            p_routine.frame = frame;
            p_routine.wait = p_routine.body.Current is WaitForSeconds w ? w.seconds : 0f;
            _routines.Add(p_routine);
        }

        // OnTriggerEnter2D goes once to both objects when two enabled circles start to overlap.
        static void Triggers() {
            // Any two enabled circles on active objects trigger here, with no Rigidbody2D or
            // isTrigger needed, unlike Unity, which sends OnTriggerEnter2D only when a collider is
            // a trigger and a Rigidbody2D is involved.
            List<CircleCollider2D> colliders = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<CircleCollider2D>()).Where(c => c.enabled).ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = 0; j < colliders.Count; j++) {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    if (a.id >= b.id || Vector3.Magnitude(a.transform.position - b.transform.position) >= a.WorldRadius() + b.WorldRadius()) continue;
                    touching.Add((a, b));
                    if (!_touching.Contains((a, b))) entered.Add((a, b));
                }
            }
            _touching = touching;
            foreach (var (a, b) in entered) {
                foreach (MonoBehaviour m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(m, "OnTriggerEnter2D", b);
                foreach (MonoBehaviour m in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(m, "OnTriggerEnter2D", a);
            }
        }

        static GameObject Root(GameObject p_object) {
            Transform parent = p_object.transform.parent;
            return parent == null ? p_object : Root(parent.gameObject);
        }

        static void Remove(GameObject p_object) {
            p_object.destroyed = true;
            objects.Remove(p_object);
            p_object.transform.SetParent(null);
            foreach (Transform child in p_object.transform) Remove(child.gameObject);
            _routines.RemoveAll(r => r.owner.gameObject == p_object);
        }

        // Calls a message such as Update by name, private too, when the component has it.
        internal static void Send(Component p_target, string p_message, params object[] p_args) {
            var key = (p_target.GetType(), p_message);
            if (!_methods.TryGetValue(key, out MethodInfo method)) {
                method = _methods[key] = key.Item1.GetMethod(p_message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            if (method != null) method.Invoke(p_target, BindingFlags.DoNotWrapExceptions, null, p_args, null);
        }
    }

    public static class Time {
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    /// <summary>
    /// Only these keys exist in this stub, unlike Unity's KeyCode, which has many more.
    /// </summary>
    public enum KeyCode {
        A, D, E, Q, S, Space, Escape, Keypad4, Keypad5, Keypad6, Keypad7, Keypad9, KeypadEnter
    }

    public static class Input {
        public static bool GetKey(KeyCode p_key) {
            return Engine.held.Contains(p_key);
        }

        public static bool GetKeyDown(KeyCode p_key) {
            return Engine.held.Contains(p_key) && !Engine.heldBefore.Contains(p_key);
        }
    }

    public static class Application {
        public static void Quit() {
            Engine.quit = true;
        }

        public static void LoadLevel(string p_scene) {
            SceneManagement.SceneManager.LoadScene(p_scene);
        }
    }

    public class WaitForSeconds {
        internal float seconds;

        public WaitForSeconds(float p_seconds) {
            seconds = p_seconds;
        }
    }

    public class SerializeField : Attribute {
    }
}

namespace UnityEngine.SceneManagement {

    public static class SceneManager {
        // The scene is loaded at the end of the frame.
        public static void LoadScene(string p_scene) {
            Engine.pendingScene = p_scene;
        }
    }
}
