// Stand-in for the Unity engine's player loop, for the host (the example and the tests) to drive:
// it registers the scene builder, loads scenes and runs frames in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the stubbed objects in the manner of Unity's player loop. LoadScene kills every object,
    /// calls sceneBuilder with _building set so nothing wakes during the build, then wakes the new
    /// objects. Each Frame runs, in order: Start, Update, coroutines, LateUpdate, OnGUI, triggers,
    /// timed destroys and any pending load.
    /// </summary>
    public static class Engine
    {
        // Builds the objects of a scene by its build index; Unity reads them from scene files.
        public static Action<int> sceneBuilder;
        public static bool quitCalled;

        internal const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(Object obj, float at)> destroyAt = new List<(Object, float)>();
        internal static List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        internal static AsyncOperation loading;
        internal static int sceneIndex;
        internal static float clock;
        static bool _building;
        static HashSet<(Collider, Collider)> _overlaps = new HashSet<(Collider, Collider)>();
        static Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        // Destroys the old scene, builds the new one, then wakes its objects in creation order.
        public static void LoadScene(int index)
        {
            foreach (GameObject g in objects.ToArray())
            {
                Kill(g);
            }
            destroyAt.Clear();
            coroutines.Clear();
            _overlaps.Clear();
            loading = null;
            sceneIndex = index;
            _building = true;
            sceneBuilder(index);
            _building = false;
            for (int i = 0; i < objects.Count; i++)
            {
                Wake(objects[i], false);
            }
        }

        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            clock += seconds;
            foreach (MonoBehaviour b in Live().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            Each("Update");
            foreach (var c in coroutines.ToArray())
            {
                if (!c.owner || !c.routine.MoveNext())
                {
                    coroutines.Remove(c);
                }
            }
            Each("LateUpdate");
            Each("OnGUI");
            Triggers();
            foreach (var d in destroyAt.Where(d => d.at <= Time.time).ToArray())
            {
                destroyAt.Remove(d);
                Kill(d.obj);
            }
            // Unlike in Unity, a load advances 0.3 per frame, capped at 0.9. The scene is swapped
            // in during the first frame that finds the cap already reached.
            if (loading != null && loading.progress >= 0.9f)
            {
                AsyncOperation done = loading;
                LoadScene(done.index);
                done.isDone = true;
            }
            else if (loading != null)
            {
                loading.progress = Math.Min(loading.progress + 0.3f, 0.9f);
            }
        }

        // Awake on the object's behaviours not yet awake (and its children's when deep), unless the
        // host is still building the scene or the object is inactive.
        internal static void Wake(GameObject g, bool deep)
        {
            if (_building || !g.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour b in g.GetComponents<MonoBehaviour>().Where(b => !b.awoken))
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (!deep)
            {
                return;
            }
            foreach (Transform child in g.transform)
            {
                Wake(child.gameObject, true);
            }
        }

        // Calls the method of that name, any access, declared on the behaviour's class or a base.
        internal static void Call(MonoBehaviour b, string name, params object[] args)
        {
            if (!_methods.TryGetValue((b.GetType(), name), out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(name, All | BindingFlags.DeclaredOnly);
                }
                _methods[(b.GetType(), name)] = m;
            }
            m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            var g = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
            copies[original] = g;
            copies[original.transform] = g.transform;
            g.transform.parent = parent;
            g.transform.localPosition = original.transform.localPosition;
            g.transform.localScale = original.transform.localScale;
            g.transform.localEulerAngles = original.transform.localEulerAngles;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)c.Clone();
                if (copy is MonoBehaviour b)
                {
                    b.awoken = b.started = false;
                }
                g.components.Add(copy);
                copies[c] = copy;
            }
            foreach (Transform child in original.transform)
            {
                Copy(child.gameObject, g.transform, copies);
            }
            return g;
        }

        static void Kill(Object o)
        {
            if (o is GameObject g)
            {
                g.transform.parent = null;
                objects.Remove(g);
                foreach (Transform child in g.transform)
                {
                    Kill(child.gameObject);
                }
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                }
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        static MonoBehaviour[] Live()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(b => b.enabled && b.awoken).ToArray();
        }

        static void Each(string name)
        {
            foreach (MonoBehaviour b in Live())
            {
                if (b && b.enabled && b.gameObject.activeInHierarchy && b.started)
                {
                    Call(b, name);
                }
            }
        }

        // Each trigger that a collider of another object newly overlaps gets OnTriggerEnter.
        static void Triggers()
        {
            Collider[] all = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in all.Where(c => c.isTrigger))
            {
                foreach (Collider other in all.Where(c => c.gameObject != trigger.gameObject))
                {
                    // Unlike Unity, overlap here is a distance test against the sum of both radii,
                    // and only the trigger's own behaviours get OnTriggerEnter. Unity also sends
                    // it to the other object, and sends OnTriggerStay and OnTriggerExit as well.
                    if (Vector3.Distance(trigger.transform.position, other.transform.position) < trigger.radius + other.radius && now.Add((trigger, other)) && !_overlaps.Contains((trigger, other)))
                    {
                        foreach (MonoBehaviour b in trigger.gameObject.GetComponents<MonoBehaviour>())
                        {
                            Call(b, "OnTriggerEnter", other);
                        }
                    }
                }
            }
            _overlaps = now;
        }
    }
}
