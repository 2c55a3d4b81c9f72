// Stand-in for the Unity engine: only the members that src/ and the example call. There is no
// rendering and no art; for raycasts each object is an axis-aligned box of its localScale.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));

        public float this[int i]
        {
            get => i == 0 ? x : i == 1 ? y : z;
            set => this = new Vector3(i == 0 ? value : x, i == 1 ? value : y, i == 2 ? value : z);
        }

        public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
    }

    public struct Quaternion
    {
        public static Quaternion identity;
    }

    public struct Color
    {
        public static Color red;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public Transform transform;
    }

    public static class Mathf
    {
        public static float Round(float f) => (float)Math.Round(f);

        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        // There is no renderer to draw the ray.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Screen
    {
        public static int width = 800, height = 600;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        // Set by the host for one frame.
        public static bool buttonDown, buttonUp;

        /// <summary>
        /// Only button 0 can ever report true in this stub, while Unity also reports the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;

        public static bool GetMouseButtonUp(int button) => button == 0 && buttonUp;
    }

    public static class PlayerPrefs
    {
        static string file => Path.Combine(Application.persistentDataPath, "prefs.txt");

        // One "key value" a line.
        static Dictionary<string, int> Read() => (File.Exists(file) ? File.ReadAllLines(file) : []).Select(line => line.Split(' ')).ToDictionary(p => p[0], p => int.Parse(p[1]));

        public static int GetInt(string key) => Read().GetValueOrDefault(key);

        /// <summary>
        /// Unity keeps prefs in platform storage and writes them at quit or on Save, while this
        /// stub rewrites a text file on every call.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(file, prefs.Select(p => p.Key + " " + p.Value));
        }
    }

    public static class Application
    {
        public static string persistentDataPath = Directory.GetCurrentDirectory();

        public static void LoadLevel(string name)
        {
            if (!Engine.buildSettings.ContainsKey(name))
            {
                Console.Error.WriteLine("Scene '" + name + "' is not in the build settings");
                return;
            }
            // Unity completes the load at the end of the frame, but here the old objects are
            // dropped and the new scene is built immediately, inside the caller's frame.
            Engine.objects.Clear();
            Engine.buildSettings[name]();
        }
    }

    public class Object
    {
        public virtual string name { get; set; }

        // A copy of the original's object with its components and their fields.
        public static Transform Instantiate(Transform original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.components.Clear();
            foreach (Component component in original.gameObject.components)
            {
                copy.Add((Component)component.MemberwiseClone());
            }
            // The rotation argument is ignored here and the copy keeps the original's scale,
            // whereas Unity applies the given rotation to the clone and also copies its children.
            copy.transform.position = position;
            return copy.transform;
        }

        public static void Destroy(GameObject obj)
        {
            // Unity destroys the object only after the current Update loop, but this stub removes
            // it from the scene at once, so later components in the same frame no longer find it.
            Engine.objects.Remove(obj);
        }

        public static T FindObjectOfType<T>() => Engine.objects.SelectMany(o => o.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        // The Transform comes first.
        public List<Component> components = new List<Component>();

        public Transform transform => (Transform)components[0];

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool started;

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
    }

    public class MonoBehaviour : Component
    {
    }

    public class Camera : Component
    {
        /// <summary>
        /// Unity returns the enabled camera tagged MainCamera, while this stub returns the first
        /// Camera component of any object.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();

        // Looks along +z with a vertical field of view of 60 degrees; the result is at depth 1.
        Vector3 Through(Vector3 pixel)
        {
            float tan = (float)Math.Tan(Math.PI / 6);
            return new Vector3((2 * pixel.x / Screen.width - 1) * tan * Screen.width / Screen.height, (2 * pixel.y / Screen.height - 1) * tan, 1);
        }

        public Ray ScreenPointToRay(Vector3 pixel) => new Ray { origin = transform.position, direction = Through(pixel) };

        public Vector3 ScreenToWorldPoint(Vector3 pixel) => transform.position + Through(pixel) * pixel.z;
    }

    public static class Physics
    {
        // The nearest box that the ray enters; a box that holds the origin is not hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float nearest = float.MaxValue;
            Vector3 o = ray.origin, d = ray.direction;
            foreach (GameObject obj in Engine.objects)
            {
                Vector3 c = obj.transform.position, half = obj.transform.localScale * 0.5f;
                float enter = float.MinValue, exit = float.MaxValue;
                int axis = 0;
                // Slabs: a zero direction divides to infinities, which miss or pass as they should.
                for (int i = 0; i < 3; i++)
                {
                    float t1 = (c[i] - half[i] - o[i]) / d[i], t2 = (c[i] + half[i] - o[i]) / d[i];
                    if (Math.Min(t1, t2) > enter)
                    {
                        enter = Math.Min(t1, t2);
                        axis = i;
                    }
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter > 0 && enter <= exit && enter < nearest)
                {
                    nearest = enter;
                    Vector3 p = o + d * enter, n = new Vector3();
                    n[axis] = d[axis] > 0 ? -1 : 1;
                    // The point lies exactly on the face.
                    p[axis] = c[axis] + n[axis] * half[axis];
                    hitInfo = new RaycastHit { point = p, normal = n, transform = obj.transform };
                }
            }
            return nearest < float.MaxValue;
        }
    }

    // The host's part: the scene, the build settings (each scene's maker) and one frame.
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        public static Dictionary<string, Action> buildSettings = new Dictionary<string, Action>();

        // Start on each component not started yet, then Update on all still in the scene; an
        // exception is logged.
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            List<Component> all = objects.SelectMany(o => o.components).ToList();
            foreach (Component component in all.Where(c => !c.started))
            {
                component.started = true;
                Call(component, "Start");
            }
            foreach (Component component in all.Where(c => objects.Contains(c.gameObject)))
            {
                Call(component, "Update");
            }
            Input.buttonDown = Input.buttonUp = false;
        }

        static void Call(Component component, string method)
        {
            try
            {
                component.GetType().GetMethod(method)?.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException.Message);
            }
        }
    }
}
