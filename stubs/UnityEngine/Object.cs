// Stand-in for Unity's scene objects (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and the inspector attributes): only the members the game's scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.All)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed or missing object tests false, as in Unity.
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.destroyAt.Add((obj, Time.time + t));
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            var copies = new Dictionary<Object, Object>();
            // Only a GameObject can be copied here: a component fails this cast. Unity's
            // Instantiate instead clones the component's whole object and returns the copy's
            // matching component.
            GameObject copy = Engine.Copy((GameObject)(Object)original, null, copies);
            copy.name = original.name + "(Clone)";
            // Fields that pointed into the original now point at the matching copy.
            foreach (Object c in copies.Values.Where(v => v is Component && !(v is Transform)))
            {
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(Engine.All | System.Reflection.BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(c) is Object o && copies.ContainsKey(o))
                        {
                            f.SetValue(c, copies[o]);
                        }
                    }
                }
            }
            Engine.Wake(copy, true);
            return (T)(Object)copy;
        }

        internal Object Clone()
        {
            return (Object)MemberwiseClone();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy)
            {
                Engine.Wake(this, true);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            Engine.Wake(this, false);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        // Components of this object and its children, on active objects only.
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            if (activeInHierarchy)
            {
                found.AddRange(components.OfType<T>());
                foreach (Transform child in transform)
                {
                    found.AddRange(child.gameObject.GetComponentsInChildren<T>());
                }
            }
            return found.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren<Component>().Where(type.IsInstanceOfType).ToArray();
        }

        /// <summary>
        /// The options argument is ignored here. Unity reports an error under RequireReceiver when
        /// no component has the method.
        /// </summary>
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
            {
                Engine.Call(b, methodName);
            }
        }

        // Active objects only. A path's first part names a root; a plain name is searched everywhere.
        public static GameObject Find(string name)
        {
            int slash = name.IndexOf('/');
            foreach (GameObject g in Engine.objects.ToArray())
            {
                if (slash < 0 && g.name == name && g.activeInHierarchy)
                {
                    return g;
                }
                if (slash > 0 && g.transform.parent == null && g.name == name.Substring(0, slash))
                {
                    Transform t = g.transform.Find(name.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        /// <summary>
        /// An undefined tag just gives an empty array here, and null from FindGameObjectWithTag.
        /// Unity throws instead.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        // Runs the routine to its first yield now; Engine.Frame resumes it once a frame.
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Engine.coroutines.Add((this, routine));
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        Transform _parent;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return _parent; }
            // Here localPosition is kept, so the world position moves with the new parent. Unity
            // keeps the world position and changes the local one.
            set
            {
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
            }
        }

        // No rotation or scale: the world position is the parent's plus the local one.
        public Vector3 position => _parent == null ? localPosition : _parent.position + localPosition;

        /// <summary>
        /// Returns the direction unturned, while Unity rotates it by the transform's rotation.
        /// </summary>
        public Vector3 TransformDirection(Vector3 direction)
        {
            return direction;
        }

        // Children by name, path part by part, inactive ones too.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }
}
