// Stand-in for the Unity engine: only the members that src/ calls and that the host (the example
// and the tests, playing Unity's part) needs. It keeps one scene, the live GameObjects, and no
// frames: the host sends Awake, Start, Update and the input and physics messages itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be cloned here; Unity also clones components and other assets.
            return ((GameObject)original).Clone(null, original.name + "(Clone)");
        }

        // Takes the object and its children out of the scene and off its parent.
        public static void Destroy(Object obj)
        {
            // Unity delays the actual destruction to the end of the frame; here the object leaves
            // the scene at once.
            GameObject go = (GameObject)obj;
            go.transform.parent = null;
            GameObject.scene.RemoveAll(g => g.IsUnder(go));
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return GameObject.scene.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).keptOnLoad = true;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal bool keptOnLoad;
        readonly List<Component> components = new List<Component>();

        public Transform transform { get; private set; }
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name) : this(name, true)
        {
        }

        // A prefab asset is kept out of the scene until it is instantiated.
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (inScene)
            {
                scene.Add(this);
            }
        }

        internal bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool IsUnder(GameObject root)
        {
            return this == root || (transform.parent != null && transform.parent.gameObject.IsUnder(root));
        }

        internal GameObject Clone(Transform parent, string cloneName)
        {
            GameObject clone = new GameObject(cloneName) { tag = tag, activeSelf = activeSelf };
            clone.transform.parent = parent;
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localScale = transform.localScale;
            foreach (Component component in components.Where(c => !(c is Transform)))
            {
                clone.components.Add(component.CopyTo(clone));
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Clone(clone.transform, child.gameObject.name);
            }
            return clone;
        }

        /// <summary>
        /// Only the flag changes: unlike Unity, no OnEnable or OnDisable is sent.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unlike Unity, adding a MonoBehaviour here calls no Awake; the host sends it.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        // Active objects only: the object itself and all its parents must be active.
        public static GameObject Find(string name)
        {
            // Matches the name only; Unity also accepts a slash-separated path.
            return scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // Any tag is accepted here, while Unity throws for a tag not defined in the project.
            return scene.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        // Calls the method, public or not, on each MonoBehaviour of this object; the value is
        // passed when the method takes one.
        public void SendMessage(string methodName, object value = null)
        {
            // A message that nothing handles is passed over silently; Unity by default logs an
            // error.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null)
                {
                    object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
                    method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        // A shallow copy, re-pointed to the clone.
        internal Component CopyTo(GameObject clone)
        {
            // Unlike Unity's Instantiate, references to objects inside the copied hierarchy still
            // point at the originals, not at their clones.
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = clone;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        // There are no frames: the coroutine runs to its end at once.
        public void StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
            }
        }

        // By the method's name, public or not, as Unity finds it.
        public void StartCoroutine(string methodName)
        {
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null));
        }

        // Every coroutine has already ended, so there is nothing to stop.
        public void StopCoroutine(string methodName)
        {
        }

        public static void print(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentTransform; }
            // Only the local position is kept, so the world position moves with the new parent;
            // Unity's parent setter keeps the world position instead.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Adds positions only; Unity also applies the parents' rotation and scale.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        // The stand-in draws nothing, so no rotation is kept.
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
        }

        public Transform Find(string name)
        {
            return children.FirstOrDefault(c => c.gameObject.name == name);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // Over a copy, so that destroying children inside the loop is safe.
        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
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

    public struct Bounds
    {
        public Vector3 size;
    }

    public class Sprite : Object
    {
        public Bounds bounds;
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        public Sprite sprite;
    }

    public class TrailRenderer : Component
    {
        public int sortingOrder;

        // The stand-in draws no trail, so there are no points to clear.
        public void Clear()
        {
        }
    }

    public class AudioClip : Object
    {
    }

    // The stand-in for the speaker: a clip played is written as a line.
    public class AudioSource : Behaviour
    {
        public bool mute;

        public void PlayOneShot(AudioClip clip)
        {
            if (!mute)
            {
                Console.WriteLine(clip.name);
            }
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class Collider2D : Behaviour
    {
    }

    public class WaitForSeconds
    {
        public WaitForSeconds(float seconds)
        {
        }
    }

    public class WaitForEndOfFrame
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            // Any active camera counts here; Unity returns the first enabled camera tagged
            // MainCamera.
            get { return Object.FindObjectOfType<Camera>(); }
        }

        // The orthographic mapping: the screen spans the camera's view, centred on its position.
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            Vector3 camera = transform.position;
            return new Vector3(camera.x + (screen.x / Screen.width * 2 - 1) * halfWidth,
                camera.y + (screen.y / Screen.height * 2 - 1) * orthographicSize, camera.z + screen.z);
        }
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 seconds for every frame, where Unity measures each frame.
        /// </summary>
        public static float deltaTime = 0.02f;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static readonly bool[] heldButtons = new bool[3];

        public static bool GetMouseButton(int button)
        {
            return heldButtons[button];
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        IPhonePlayer,
        OSXPlayer
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");

        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }

        // Stand-in for the browser.
        public static void OpenURL(string url)
        {
            Console.WriteLine("open url: " + url);
        }
    }

    // Stand-in for the platform's game service.
    public static class Social
    {
        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("show leaderboard");
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values are kept in memory only and are lost when the process ends, unlike Unity, which
        /// stores them between runs.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }

        public static int GetInt(string key, int defaultValue)
        {
            return ints.TryGetValue(key, out int value) ? value : defaultValue;
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    // Reads the Resources folder beside the running program: a .json file is a TextAsset, any
    // other file a prefab placeholder named as the file.
    public static class Resources
    {
        static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string path)
        {
            string folder = Path.GetDirectoryName(Path.Combine(Root, path));
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : Asset(file);
        }

        public static Object[] LoadAll(string folder)
        {
            string path = Path.Combine(Root, folder);
            if (!Directory.Exists(path))
            {
                return new Object[0];
            }
            return Directory.GetFiles(path).OrderBy(f => f, StringComparer.Ordinal).Select(Asset).ToArray();
        }

        static Object Asset(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (Path.GetExtension(file) == ".json")
            {
                return new TextAsset { name = name, text = File.ReadAllText(file) };
            }
            return new GameObject(name, false);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // A fresh scene: all but the objects kept by DontDestroyOnLoad are gone.
        public static void LoadScene(string sceneName)
        {
            // Unity loads a scene in the next frame and brings in its objects; here only the
            // removal happens, and at once.
            GameObject.scene.RemoveAll(g => !Kept(g));
        }

        static bool Kept(GameObject go)
        {
            return go.keptOnLoad || (go.transform.parent != null && Kept(go.transform.parent.gameObject));
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }
}
