// Stand-in for the Unity engine (UnityEngine): objects, the hierarchy, assets, input and the screen,
// with only the members the game's scripts call. There is no renderer: nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied here, and the copy keeps its name; Unity also copies
            // from a component and appends "(Clone)" to the name.
            return (T)(Object)((GameObject)(Object)original).Clone();
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            GameObject copy = ((GameObject)(Object)original).Clone();
            // The rotation is ignored here; Unity applies it.
            copy.transform.SetParent(parent, false);
            copy.transform.position = position;
            return (T)(Object)copy;
        }

        // The object leaves its parent at the end of the frame.
        public static void Destroy(Object obj)
        {
            // Only a GameObject can be passed here; Unity can also destroy a single component.
            PlayerLoop.destroyed.Add((GameObject)obj);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        /// <summary>
        /// A parentless object counts as active only if it is a scene root, so a copy made with no
        /// parent stays inactive; in Unity it joins the scene active.
        /// </summary>
        public bool activeInHierarchy => activeSelf && (transform.parent == null ? PlayerLoop.roots.Contains(this) : transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
        }

        /// <summary>
        /// Only the flag changes here; Unity would also call OnEnable or OnDisable, and Awake on
        /// first activation.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Unity calls Awake at once on a component added to an active object; here Awake runs only
        /// from PlayerLoop.Load.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour b) PlayerLoop.behaviours.Add(b);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // Itself first, then its children depth first, active or not.
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        // An active object of the scene; "A/B" names B, a child of A.
        public static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            return PlayerLoop.AllObjects().FirstOrDefault(o => o.activeInHierarchy && PathEndsWith(o, names));
        }

        static bool PathEndsWith(GameObject o, string[] names)
        {
            Transform t = o.transform;
            for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null || t.gameObject.name != names[i]) return false;
            }
            return true;
        }

        internal GameObject Clone()
        {
            GameObject copy = new GameObject(name) { activeSelf = activeSelf };
            copy.transform.localScale = transform.localScale;
            copy.transform.position = transform.position;
            foreach (Component component in components)
            {
                copy.components.Add(component.CloneFor(copy));
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Clone().transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal virtual Component CloneFor(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            if (copy is MonoBehaviour b) PlayerLoop.behaviours.Add(b);
            return copy;
        }

        // What runs on with time (sound, movies), once a frame.
        internal virtual void Tick(float deltaTime)
        {
        }
    }

    public sealed class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Vector3 position { get; set; }
        public int childCount => children.Count;

        /// <summary>
        /// worldPositionStays is ignored here, so position keeps its value either way.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => parent == null ? 0 : parent.children.IndexOf(this);
        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs at once up to the first yield; the frame loop resumes it when its wait is over.
        public void StartCoroutine(IEnumerator routine)
        {
            PlayerLoop.Resume(new PlayerLoop.Timer { routine = routine });
        }

        // Calls the method of that name, whatever its access, after the delay.
        public void Invoke(string methodName, float time)
        {
            PlayerLoop.timers.Add(new PlayerLoop.Timer { target = this, method = methodName, due = PlayerLoop.time + time });
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1, 0, 0, 1);
        public static Color black => new Color(0, 0, 0, 1);
        public static Color white => new Color(1, 1, 1, 1);
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        // As in the editor: Assets under the current directory; the host may point it elsewhere.
        public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public static class Resources
    {
        // The file path.* under dataPath/Resources; a sprite or clip is named by its path.
        public static T Load<T>(string path) where T : Object, new()
        {
            string folder = Path.GetDirectoryName(Path.Combine(Application.dataPath, "Resources", path));
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            T asset = new T { name = path };
            if (asset is TextAsset text) text.text = File.ReadAllText(file);
            return asset;
        }
    }

    public enum KeyCode
    {
        LeftControl,
    }

    public static class Input
    {
        // Set by the host for one frame.
        public static bool leftClick, rightClick, leftControl;
        public static float wheel;

        /// <summary>
        /// A click gives both down and up in the same frame here; in Unity the release comes in a
        /// later frame.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 ? leftClick : button == 1 && rightClick;
        public static bool GetMouseButtonUp(int button) => button == 0 && leftClick;
        public static bool GetKey(KeyCode key) => key == KeyCode.LeftControl && leftControl;
        public static Vector2 mouseScrollDelta => new Vector2(0, wheel);
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        Windowed,
    }

    public struct RefreshRate
    {
        public uint numerator;
        public uint denominator;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static FullScreenMode fullScreenMode { get; private set; } = FullScreenMode.Windowed;

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, RefreshRate preferredRefreshRate)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = fullscreenMode;
        }
    }

    public static class ScreenCapture
    {
        // No renderer: a blank PNG of the screen's size.
        public static void CaptureScreenshot(string filename, int superSize)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filename)));
            File.WriteAllBytes(filename, Png.Blank(Screen.width * superSize, Screen.height * superSize));
        }
    }
}
