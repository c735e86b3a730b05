// Stand-in for the Unity engine (UnityEngine): the built-in components and assets the game uses
// (camera, renderers, meshes, materials, colliders, rigidbody, audio, particles), with no rendering,
// physics or sound output; plus Application, QualitySettings, SceneManager, Resources and WWW.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var b in EngineLoop.behaviours)
                    if (b is Camera c && c.enableCalled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        [NonSerialized] readonly HashSet<Material> _ownMaterials = new HashSet<Material>();
        public Vector3 localBoundsSize = Vector3.one; // the stand-in has no mesh: bounds are this box

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isVisible => m_Enabled && gameObject.IsLive;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }

        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])(value ?? new Material[0]).Clone(); } }

        // The first get gives the renderer its own copy of the material, as in Unity.
        public Material material
        {
            get { return m_Materials.Length > 0 ? OwnCopy(0) : null; }
            set { sharedMaterial = value; if (value != null) _ownMaterials.Add(value); }
        }

        // A new array of the renderer's own copies (made on first get); set stores the given ones.
        public Material[] materials
        {
            get
            {
                var result = new Material[m_Materials.Length];
                for (int i = 0; i < result.Length; i++) result[i] = OwnCopy(i);
                return result;
            }
            set
            {
                m_Materials = (Material[])(value ?? new Material[0]).Clone();
                foreach (var m in m_Materials) if (m != null) _ownMaterials.Add(m);
            }
        }

        Material OwnCopy(int i)
        {
            var m = m_Materials[i];
            if (m == null || _ownMaterials.Contains(m)) return m;
            var copy = new Material(m) { name = m.name + " (Instance)" };
            _ownMaterials.Add(copy);
            return m_Materials[i] = copy;
        }

        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(transform.lossyScale, localBoundsSize));
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;

        // Takes a snapshot of the posed mesh: here only counted on the target mesh.
        public void BakeMesh(Mesh mesh)
        {
            if (mesh == null) throw new ArgumentNullException(nameof(mesh));
            mesh.bakeCount++;
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
        [NonSerialized] Mesh _ownMesh;

        // Like Unity: the first get gives the filter its own copy (a new mesh if there was none).
        public Mesh mesh
        {
            get
            {
                if (_ownMesh == null || sharedMesh != _ownMesh)
                {
                    _ownMesh = sharedMesh != null ? new Mesh { name = sharedMesh.name + " Instance" } : new Mesh();
                    sharedMesh = _ownMesh;
                }
                return _ownMesh;
            }
            set { sharedMesh = _ownMesh = value; }
        }
    }

    public sealed class Mesh : Object
    {
        public int bakeCount; // how many times SkinnedMeshRenderer.BakeMesh filled this mesh
    }

    public class Shader : Object { }
    public class Texture : Object { }
    public sealed class Sprite : Object { }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        [NonSerialized] readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            m_Name = source.m_Name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            foreach (var pair in source._colors) _colors[pair.Key] = pair.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string name, Color value) { _colors[name] = value; }
        public Color GetColor(string name) => _colors.TryGetValue(name, out var c) ? c : new Color(0, 0, 0, 0);
        public bool HasProperty(string name) => _colors.ContainsKey(name);

        internal override Object CloneAsset() => new Material(this) { name = m_Name + "(Clone)" };
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // World-space axis-aligned box around the (scaled, rotated) collider box.
        public override Bounds bounds
        {
            get
            {
                Vector3 e = Vector3.Scale(size, transform.lossyScale) * 0.5f;
                Quaternion r = transform.rotation;
                Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
                var extents = new Vector3(
                    Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                    Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(transform.TransformPoint(center), extents * 2f);
            }
        }
    }

    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
        public float motorTorque, brakeTorque, steerAngle;
    }

    public sealed class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 centerOfMass;
        public bool isKinematic, useGravity = true;
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public sealed class AudioClip : Object
    {
        public int samples, channels = 1, frequency = 44100;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    // Keeps the playing state only; no sound is made.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        public float volume = 1f, pitch = 1f, dopplerLevel = 1f, minDistance = 1f, maxDistance = 500f, spatialBlend;
        public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
        [NonSerialized] bool _playing;
        [NonSerialized] double _playStart;
        [NonSerialized] public AudioClip lastOneShot;

        // A clip that does not loop stops once its length of game time has passed.
        public bool isPlaying => _playing && clip != null && (loop || EngineLoop.timeD - _playStart < clip.length);

        public void Play() { _playing = clip != null; _playStart = EngineLoop.timeD; }
        public void Stop() { _playing = false; }
        public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }

        void Awake() { if (playOnAwake && clip != null && enabled) Play(); }
    }

    public sealed class ParticleSystem : Component
    {
        [NonSerialized] bool _playing;
        public bool isPlaying => _playing;
        public void Play() { _playing = true; }
        public void Stop() { _playing = false; }
    }

    public static class QualitySettings
    {
        static int _level = 3;
        public static int GetQualityLevel() => _level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { _level = index; }
    }

    public static class Application
    {
        static string _dataPath;
        static string _persistentDataPath;

        // Settable by the host; by default the Assets folder beside the program.
        public static string dataPath
        {
            get { return _dataPath ?? Path.Combine(AppContext.BaseDirectory, "Assets"); }
            set { _dataPath = value; }
        }

        public static string streamingAssetsPath => dataPath + "/StreamingAssets";

        public static string persistentDataPath
        {
            get { return _persistentDataPath ?? Path.Combine(AppContext.BaseDirectory, "PersistentData"); }
            set { _persistentDataPath = value; }
        }

        public static bool isPlaying => true;
    }

    // Loads files under <Application.dataPath>/Resources.
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

        // A <path>.prefab file gives a blank prefab GameObject named after the file (art is missing,
        // so the file may be empty); the prefab is not in the scene and gets no Awake.
        public static Object Load(string path)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path + ".prefab");
            if (_prefabs.TryGetValue(file, out var cached) && cached != null) return cached;
            if (!File.Exists(file)) return null;
            var prefab = new GameObject(Path.GetFileNameWithoutExtension(file)) { isAsset = true };
            _prefabs[file] = prefab;
            return prefab;
        }

        public static T Load<T>(string path) where T : Object
        {
            var prefab = Load(path) as GameObject;
            if (prefab == null) return null;
            if (prefab is T t) return t;
            return typeof(Component).IsAssignableFrom(typeof(T)) ? (T)(Object)prefab.GetComponent(typeof(T)) : null;
        }

    }

    // Only local files: file:// URLs or plain paths. Sound files are blank placeholders.
    public sealed class WWW : IDisposable
    {
        readonly string _path;

        public WWW(string url)
        {
            this.url = url;
            _path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
            if (!File.Exists(_path)) error = "Cannot open file " + _path;
        }

        public string url { get; }
        public bool isDone => true;
        public string error { get; }

        public AudioClip GetAudioClip() => GetAudioClip(true, false);
        public AudioClip GetAudioClip(bool threeD) => GetAudioClip(threeD, false);
        public AudioClip GetAudioClip(bool threeD, bool stream) =>
            error == null ? new AudioClip { name = Path.GetFileNameWithoutExtension(_path) } : null;

        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = "Main" };
    }
}
