// Stand-in for Unity's services and value types (time, settings storage, physics, sound, animation,
// lights, GUI, screen, application, resources): only the members the game's scripts and the host call.
// The speaker and the animation player print a line for each clip they start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
        public static float time;
        public static int frameCount;
    }

    // Kept in playerprefs.txt in the working folder, a line per key: kind, key and value by tabs.
    public static class PlayerPrefs
    {
        const string FileName = "playerprefs.txt";
        static Dictionary<string, object> _values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, object>();
                    foreach (string[] p in File.Exists(FileName) ? File.ReadAllLines(FileName).Select(l => l.Split('\t', 3)) : new string[0][])
                    {
                        _values[p[1]] = p[0] == "i" ? int.Parse(p[2]) : p[0] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
                    }
                }
                return _values;
            }
        }

        public static int GetInt(string key)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : 0;
        }

        public static float GetFloat(string key)
        {
            return Values.TryGetValue(key, out object v) && v is float f ? f : 0f;
        }

        public static string GetString(string key)
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : "";
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(FileName, Values.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + p.Key + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 forward => new Vector3(0f, 0f, 1f);

        public float sqrMagnitude => x * x + y * y + z * z;

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (float)Math.Sqrt((a - b).sqrMagnitude);
        }

        internal static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public static float Sin(float f) => (float)Math.Sin(f);

        public static float Abs(float f) => Math.Abs(f);

        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);

        // Halves round to the even number, as in Unity.
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        static System.Random _random = new System.Random();

        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }

        // The max is excluded.
        public static int Range(int min, int max) => _random.Next(min, max);
    }

    public struct LayerMask
    {
        public int value;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;

        public Transform transform => collider.transform;
    }

    // Every collider is a sphere of radius around its object's position.
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public float radius = 0.5f;
    }

    public class CharacterController : Collider { }

    public static class Physics
    {
        // The nearest enabled collider on an active object of a layer in the mask; a collider that
        // holds the origin is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction * (1f / (float)Math.Sqrt(direction.sqrMagnitude));
            foreach (GameObject g in Engine.objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0))
            {
                foreach (Collider c in g.GetComponents<Collider>().Where(c => c.enabled))
                {
                    Vector3 toCenter = c.transform.position - origin;
                    float along = Vector3.Dot(toCenter, d);
                    float outside = toCenter.sqrMagnitude - c.radius * c.radius;
                    float disc = along * along - outside;
                    float distance = along - (float)Math.Sqrt(Math.Max(disc, 0f));
                    if (outside > 0 && disc >= 0 && distance >= 0 && distance <= maxDistance && (!hitInfo.collider || distance < hitInfo.distance))
                    {
                        hitInfo = new RaycastHit { collider = c, distance = distance };
                    }
                }
            }
            return hitInfo.collider;
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    // Plays by printing "sound <clip> <object>"; isPlaying holds until the clip's length has passed.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public float spatialBlend;
        public int priority = 128;
        float _end;

        /// <summary>
        /// Here the sound ends after clip.length whatever pitch is, and volume changes nothing. In
        /// Unity pitch alters playback speed and so how long the clip plays.
        /// </summary>
        public bool isPlaying => Engine.clock < _end;

        public void Play()
        {
            PlayOneShot(clip);
            _end = Engine.clock + clip.length;
        }

        public void Stop()
        {
            _end = 0f;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            _end = Math.Max(_end, Engine.clock + clip.length);
            Console.WriteLine("sound " + clip.name + " " + gameObject.name);
        }

        /// <summary>
        /// No object is made here. Unity spawns a temporary object named One shot audio that plays
        /// the clip and then removes itself.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Console.WriteLine("sound " + clip.name + " One shot audio");
        }
    }

    // Plays by printing "animation <clip> <object>".
    public class Animation : Behaviour
    {
        public void Play(string animation)
        {
            Console.WriteLine("animation " + animation + " " + gameObject.name);
        }

        /// <summary>
        /// There is no blend here: this is the same as Play. Unity fades into the clip over time.
        /// </summary>
        public void CrossFade(string animation)
        {
            Play(animation);
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, int> _values = new Dictionary<string, int>();

        public void SetBool(string name, bool value) => _values[name] = value ? 1 : 0;

        public bool GetBool(string name) => GetInteger(name) != 0;

        public void SetInteger(string name, int value) => _values[name] = value;

        public int GetInteger(string name) => _values.TryGetValue(name, out int v) ? v : 0;
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Material : Object
    {
        Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color color) => _colors[name] = color;

        public Color GetColor(string name) => _colors.TryGetValue(name, out Color c) ? c : new Color();
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// The same array and materials come back on each read here. Unity's getter returns a new
        /// array of per-renderer material copies.
        /// </summary>
        public Material[] materials = { new Material() };
    }

    public class Texture : Object { }

    public class GUISkin : Object { }

    // There is no screen to draw on: DrawTexture leaves GUI.color as it was set.
    public static class GUI
    {
        public static GUISkin skin;
        public static Color color;

        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class Screen
    {
        /// <summary>
        /// These sizes are fixed here, while Unity reports the actual window.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class QualitySettings
    {
        static int _level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => _level = index;

        public static int GetQualityLevel() => _level;
    }

    public static class Application
    {
        public static bool isEditor => false;

        /// <summary>
        /// This only prints and sets a flag, so the program keeps running. A Unity player shuts
        /// down.
        /// </summary>
        public static void Quit()
        {
            Console.WriteLine("quit");
            Engine.quitCalled = true;
        }

        // Stands in for the browser.
        public static void OpenURL(string url)
        {
            Console.WriteLine("open " + url);
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        // Reads Resources/<path>.xml beside the program.
        public static T Load<T>(string path) where T : Object
        {
            // Only text assets load here: any other T gets null from the cast, and a missing file
            // throws. Unity's Load returns null for a missing asset.
            return new TextAsset { name = path, text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml")) } as T;
        }
    }
}
