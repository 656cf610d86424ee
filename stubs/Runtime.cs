// Stand-in for the Unity engine's runtime services (UnityEngine): Time, Screen, Input, Debug,
// PlayerPrefs kept in a file, and the Animator, Renderer/Material and AudioSource components, which
// keep what the scripts set and give it back with Unity's getters. Nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Space, A, X }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    /// <summary>A frame is a fixed step of 0.02 s times timeScale.</summary>
    public static class Time
    {
        public static float timeScale = 1;

        public static float deltaTime => 0.02f * timeScale;
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static int sleepTimeout { get; set; }

        /// <summary>
        /// The new size shows at once in this stub, while Unity applies a resolution change only
        /// when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Input
    {
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>
        /// Only the button name Jump is known here, mapped to Space, and any other name gives
        /// false. Unity raises an error for a button not set up in its input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttonName == "Jump" && down.Contains(KeyCode.Space);
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    /// <summary>Integers kept in a text file of key=value lines; Save and DeleteAll write it.</summary>
    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, int> values = new Dictionary<string, int>();

        internal static void Open(string file)
        {
            path = file;
            values = File.Exists(file)
                ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                : new Dictionary<string, int>();
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int v) ? v : defaultValue;

        /// <summary>
        /// Values reach the file only through Save or DeleteAll in this stub, while Unity also
        /// writes preferences when the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value; }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        public static void Save()
        {
            if (path != null) File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>What an Animator or a Material keeps, by kind and name.</summary>
    class Kept : Dictionary<string, object>
    {
        public Kept() { }

        public Kept(Kept source) : base(source) { }

        internal T Get<T>(string key) => TryGetValue(key, out var v) ? (T)v : default;
    }

    public class Animator : Behaviour
    {
        Kept kept = new Kept();

        /// <summary>
        /// Any parameter name is kept here, while Unity's Animator only knows its controller's
        /// parameters and warns about others.
        /// </summary>
        public void SetBool(string name, bool value) { kept["bool " + name] = value; }
        public bool GetBool(string name) => kept.Get<bool>("bool " + name);
        public void SetFloat(string name, float value) { kept["float " + name] = value; }
        public float GetFloat(string name) => kept.Get<float>("float " + name);
        public void SetLayerWeight(int layerIndex, float weight) { kept["layer " + layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex) => kept.Get<float>("layer " + layerIndex);
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { kept["ikPosition " + goal] = goalPosition; }
        public Vector3 GetIKPosition(AvatarIKGoal goal) => kept.Get<Vector3>("ikPosition " + goal);
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { kept["ikRotation " + goal] = goalRotation; }
        public Quaternion GetIKRotation(AvatarIKGoal goal) => kept.Get<Quaternion>("ikRotation " + goal);
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { kept["ikPositionWeight " + goal] = value; }
        public float GetIKPositionWeight(AvatarIKGoal goal) => kept.Get<float>("ikPositionWeight " + goal);
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { kept["ikRotationWeight " + goal] = value; }
        public float GetIKRotationWeight(AvatarIKGoal goal) => kept.Get<float>("ikRotationWeight " + goal);
    }

    /// <summary>A material with the property names its shader has; it keeps the values set on it.</summary>
    public class Material : Object
    {
        HashSet<string> properties;
        Kept kept = new Kept();

        public Material(string name, params string[] shaderProperties)
        {
            this.name = name;
            properties = new HashSet<string>(shaderProperties);
        }

        internal Material(Material source)
        {
            name = source.name + " (Instance)";
            properties = source.properties;
            kept = new Kept(source.kept);
        }

        public bool HasProperty(string name) => properties.Contains(name);
        public void SetColor(string name, Color value) { kept["color " + name] = value; }
        public Color GetColor(string name) => kept.Get<Color>("color " + name);
        public void SetFloat(string name, float value) { kept["float " + name] = value; }
        public float GetFloat(string name) => kept.Get<float>("float " + name);
        public void SetTextureOffset(string name, Vector2 value) { kept["offset " + name] = value; }
        public Vector2 GetTextureOffset(string name) => kept.Get<Vector2>("offset " + name);
        public void SetMatrix(string name, Matrix4x4 value) { kept["matrix " + name] = value; }
        public Matrix4x4 GetMatrix(string name) => kept.Get<Matrix4x4>("matrix " + name);
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
        public int lightmapIndex = -1;
        public Vector4 lightmapScaleOffset;
        bool instanced;

        public Material sharedMaterial { get => sharedMaterials.FirstOrDefault(); set => sharedMaterials = new[] { value }; }

        /// <summary>The first use gives this renderer its own copies, which it keeps from then on.</summary>
        public Material[] materials
        {
            // This stub has no setter, while Unity's materials can also be assigned.
            get
            {
                if (!instanced) sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m)).ToArray();
                instanced = true;
                return (Material[])sharedMaterials.Clone();
            }
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true from the first Play on, while in Unity it turns false once the clip
        /// has finished.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }

        public void Invoke() { foreach (var call in calls.ToList()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}
