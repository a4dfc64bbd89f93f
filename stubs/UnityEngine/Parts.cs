// Stand-in for the Unity engine: the plain parts that src/ calls (debug output, input that the host
// fills, application, resources, cameras, renderers, text, assets) and the unused imported
// namespaces UnityEngine.Windows and TMPro.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class WaitForSeconds
    {
        public WaitForSeconds(float seconds) { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Console.WriteLine(message);
        // Nothing is drawn.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public enum KeyCode { Space, Tab }

    /// <summary>The host presses buttons and keys for one frame and holds axes.</summary>
    public static class Input
    {
        static HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void Press(string name) => down.Add(name);
        public static void SetAxis(string name, float value) => axes[name] = value;

        public static bool GetButtonDown(string name) => down.Contains(name);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetKey(KeyCode key) => GetKeyDown(key);
        // A key pressed in one frame is released in the next.
        public static bool GetKeyUp(KeyCode key) => up.Contains(key.ToString());
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;

        internal static void EndFrame()
        {
            up = down;
            down = new HashSet<string>();
        }
    }

    public static class Application
    {
        public static bool hasQuit;
        public static void Quit() => hasQuit = true;
    }

    /// <summary>
    /// Assets the host registered (prefabs, the font), else a text file under Resources/ beside the
    /// program.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Add(string path, Object asset) => assets[path] = asset;

        public static T Load<T>(string path) where T : Object
        {
            if (assets.TryGetValue(path, out var asset))
                return asset as T;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return typeof(T) == typeof(TextAsset) && File.Exists(file) ? new TextAsset(File.ReadAllText(file)) as T : null;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Sprite : Object { }
    public class Font : Object { }
    public class Camera : Behaviour { }
    public class RectTransform : Component { }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class TextMesh : Component
    {
        public string text;
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Dropdown : MonoBehaviour
    {
        public Text captionText;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Scenes are built by the host's registered builders; a load happens at the next frame.</summary>
    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string loadedScene { get; private set; }
        static string pending;

        public static void LoadScene(string name)
        {
            if (scenes.ContainsKey(name))
                pending = name;
            else
                Debug.Log("Scene '" + name + "' couldn't be loaded: it is not in the build");
        }

        internal static void Apply()
        {
            if (pending == null) return;
            foreach (var g in Engine.objects.FindAll(g => g.transform.parent is null && !g.isAsset))
                Engine.Remove(g);
            loadedScene = pending;
            pending = null;
            Engine.Build(scenes[loadedScene]);
        }
    }
}

namespace UnityEngine.Windows { }
namespace TMPro { }
