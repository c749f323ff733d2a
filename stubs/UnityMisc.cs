// Stand-in for the rest of the Unity engine (UnityEngine and its sub-namespaces) that the game uses:
// time, logging, saved data, JSON, scenes, remote settings, rendering and physics data, audio, animation,
// UI widgets and the networking base class. Nothing is drawn, heard or solved: values are kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.Events;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            unscaledDeltaTime = dt;
        }

        internal static void Reset()
        {
            timeScale = 1;
            deltaTime = time = unscaledTime = unscaledDeltaTime = 0;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
    }

    public static class Application
    {
        /// <summary>From UNITY_PERSISTENT_DATA_PATH when set, else a folder under the user's local data.</summary>
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CatchCash");
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Always 0 here; Unity returns the index of the current quality level.
        /// </summary>
        public static int GetQualityLevel() => 0;
    }

    public static class PlayerPrefs
    {
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, int> Load() =>
            System.IO.File.Exists(File) ? JsonConvert.DeserializeObject<Dictionary<string, int>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Load().TryGetValue(key, out var v) ? v : defaultValue;

        /// <summary>
        /// Each call rereads and rewrites the whole JSON file at once; Unity keeps changes in
        /// memory until Save or quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            var prefs = Load();
            prefs[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(prefs));
        }
    }

    public static class JsonUtility
    {
        // Public and [SerializeField] fields, no properties, no references to engine objects.
        class Fields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                Engine.SerializedFields(t).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType) && !(f.FieldType.IsArray && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new Fields() };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);
        public static void FromJsonOverwrite(string json, object obj) => JsonConvert.PopulateObject(json, obj, settings);
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        internal event Action completed;

        internal void Complete()
        {
            isDone = true;
            completed?.Invoke();
        }
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.assets.OfType<T>().ToArray();

        /// <summary>
        /// Nothing is unloaded here; the operation just completes on the next engine frame.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            Engine.NextFrame(op.Complete);
            return op;
        }
    }

    /// <summary>The remote settings service; the host sends a value with Set.</summary>
    public static class RemoteSettings
    {
        static readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public static event Action Updated;

        public static float GetFloat(string key, float defaultValue) => values.TryGetValue(key, out var v) ? v : defaultValue;

        public static void Set(string key, float value)
        {
            values[key] = value;
            Updated?.Invoke();
        }

        internal static void Reset()
        {
            values.Clear();
            Updated = null;
        }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default" };
        public int value;
        /// <summary>
        /// An unknown name is added as a new layer here, numbered after Default at 0, so the first
        /// new name gets 1; Unity returns -1 for a name that is not defined.
        /// </summary>
        public static int NameToLayer(string name)
        {
            if (!names.Contains(name)) names.Add(name);
            return names.IndexOf(name);
        }
    }

    public static class Shader
    {
        static readonly List<string> ids = new List<string>();
        public static int PropertyToID(string name)
        {
            if (!ids.Contains(name)) ids.Add(name);
            return ids.IndexOf(name);
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        public Color color;
        public void SetFloat(int id, float v) => floats[id] = v;
        public void SetFloat(string name, float v) => SetFloat(Shader.PropertyToID(name), v);
        public float GetFloat(string name) => floats.TryGetValue(Shader.PropertyToID(name), out var v) ? v : 0;
        public void SetColor(string name, Color c) => colors[Shader.PropertyToID(name)] = c;
        public Color GetColor(string name) => colors.TryGetValue(Shader.PropertyToID(name), out var c) ? c : default;
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public void SetFloat(int id, float v) => floats[id] = v;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        readonly MaterialPropertyBlock block = new MaterialPropertyBlock();
        public void GetPropertyBlock(MaterialPropertyBlock b) { foreach (var p in block.floats) b.floats[p.Key] = p.Value; }
        /// <summary>
        /// Entries are merged into the renderer's block here; in Unity SetPropertyBlock replaces
        /// the renderer's overrides with the given block.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock b) { foreach (var p in b.floats) block.floats[p.Key] = p.Value; }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Any camera found counts here; Unity's Camera.main is the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
    }

    public enum ForceMode2D { Force, Impulse }

    // No solver: the body keeps its velocity, moves by it each fixed step and slows by its drag.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;

        /// <summary>
        /// There is no mass here: Force mode adds force times Time.deltaTime, and Impulse adds
        /// force unchanged, so an impulse of 2 adds exactly 2. Unity divides both by the body's
        /// mass.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += force * (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime);

        internal void Step(float dt)
        {
            transform.position += (Vector3)(velocity * dt);
            velocity = velocity * Math.Max(0, 1 - drag * dt);
        }
    }

    public class Collider2D : Behaviour { }

    public struct ContactPoint2D
    {
        public Vector2 point, normal;
    }

    public struct ContactFilter2D { }

    public class Collision2D
    {
        public GameObject gameObject;
        public Collider2D collider;
        public ContactPoint2D[] contacts;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        /// <summary>Every clip played, in order (nothing is heard).</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();
        public void Play() => played.Add(clip);
        public void PlayOneShot(AudioClip c) => played.Add(c);
    }

    public struct AnimatorStateInfo { }

    // No animation is played.
    public class Animator : Behaviour
    {
        public void SetFloat(string name, float v) { }
        public void SetTrigger(string name) { }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg) { foreach (var c in calls.ToArray()) c(arg); }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable = true;
        public readonly UnityEvent onClick = new UnityEvent();

        /// <summary>A click or tap by the player: nothing happens on a button that is not interactable or not active.</summary>
        public bool Click()
        {
            if (!interactable || !isActiveAndEnabled) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1;
        public Color color = Color.white;
    }

    public class Toggle : Behaviour
    {
        bool on = true;
        public readonly UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        public bool isOn
        {
            get => on;
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Only names set before are found here; Unity reads any exposed parameter, set or not.
        /// </summary>
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
    }

    public class AudioMixerSnapshot : Object
    {
        /// <summary>
        /// No blending happens here; in Unity the mixer moves to this snapshot over the given
        /// seconds.
        /// </summary>
        public void TransitionTo(float seconds) { }
    }
}

namespace UnityEngine.Playables
{
    public class PlayableAsset : ScriptableObject { }

    public class PlayableDirector : Behaviour
    {
        /// <summary>
        /// Nothing plays here; Unity's PlayableDirector plays the given asset.
        /// </summary>
        public void Play(PlayableAsset asset) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Unloads the scene (all but DontDestroyOnLoad objects) and builds the one the host registered under that name.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.LoadScene(sceneName, op);
            return op;
        }
    }
}

namespace UnityEngine.Networking
{
    public class NetworkConnection { }
    public class NetworkClient { }

    // The networking base class with the callbacks the game overrides; nothing is sent.
    public class NetworkManager : MonoBehaviour
    {
        public virtual void OnStartHost() { }
        public virtual void OnStartServer() { }
        public virtual void OnServerConnect(NetworkConnection conn) { }
        public virtual void OnStartClient(NetworkClient client) { }
        public virtual void OnClientConnect(NetworkConnection conn) { }
        public virtual void OnServerSceneChanged(string sceneName) { }
        public virtual void OnServerReady(NetworkConnection conn) { }
        /// <summary>
        /// Every callback here is empty, while several of Unity's NetworkManager callbacks do work
        /// of their own, such as OnServerAddPlayer spawning the player prefab.
        /// </summary>
        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId) { }
        public virtual void OnClientSceneChanged(NetworkConnection conn) { }
        public virtual void OnServerDisconnect(NetworkConnection conn) { }
        public virtual void OnStopHost() { }
        public virtual void OnStopServer() { }
        public virtual void OnStopClient() { }
    }
}

namespace UnityEngine.Rendering { internal class Placeholder { } }
namespace UnityEngine.EventSystems { internal class Placeholder { } }
