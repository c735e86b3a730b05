// Stand-in for UnityEngine's built-in components and assets (no rendering, physics or sound), plus
// Application, QualitySettings, Resources, WWW and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main =>
            (Camera)EngineLoop.behaviours.Find(b => b is Camera && b.enableCalled && b.gameObject.tag == "MainCamera");
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        readonly HashSet<Material> _ownMaterials = new HashSet<Material>();

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isVisible => m_Enabled && gameObject.IsLive;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])(value ?? new Material[0]).Clone(); }
        }

        // As in Unity, the first get gives the renderer its own copy of the material; set stores it as own.
        public Material material
        {
            get { return m_Materials.Length > 0 ? OwnCopy(0) : null; }
            set { sharedMaterial = value; if (value != null) _ownMaterials.Add(value); }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) OwnCopy(i);
                return sharedMaterials;
            }
            set
            {
                sharedMaterials = value;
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
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        // Takes a snapshot of the posed mesh: there is no posed mesh here, so only a missing target fails.
        public void BakeMesh(Mesh mesh) { if (mesh == null) throw new ArgumentNullException(nameof(mesh)); }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
        Mesh _ownMesh;

        // As in Unity, the first get gives the filter its own copy (a new mesh if there was none).
        public Mesh mesh
        {
            get
            {
                if (_ownMesh == null || sharedMesh != _ownMesh)
                    sharedMesh = _ownMesh = sharedMesh != null ? new Mesh { name = sharedMesh.name + " Instance" } : new Mesh();
                return _ownMesh;
            }
            set { sharedMesh = _ownMesh = value; }
        }
    }

    public sealed class Mesh : Object { }

    public class Shader : Object { }
    public sealed class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public Material(Shader shader) { }

        public Material(Material source)
        {
            m_Name = source.m_Name;
            foreach (var pair in source._colors) _colors[pair.Key] = pair.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string name, Color value) { _colors[name] = value; }
        public Color GetColor(string name) => _colors.TryGetValue(name, out var c) ? c : default;

        internal override Object CloneAsset() => new Material(this) { name = m_Name + "(Clone)" };
    }

    public class Collider : Component { public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero); }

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
                return new Bounds(transform.TransformPoint(center), (Abs(ax) + Abs(ay) + Abs(az)) * 2f);
            }
        }

        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public class WheelCollider : Collider { }

    public enum AudioRolloffMode { Logarithmic }

    public sealed class AudioClip : Object { }

    // Settings only; no sound is made.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f, dopplerLevel = 1f, minDistance = 1f, maxDistance = 500f, spatialBlend;
        public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;

        public void Play() { }
        public void Stop() { }
    }

    public sealed class ParticleSystem : Component { }

    public static class QualitySettings
    {
        static int _level = 3;
        public static int GetQualityLevel() => _level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { _level = index; }
    }

    public static class Application
    {
        // The Assets folder beside the program.
        static string _dataPath;

        // The host may point it elsewhere; null gives the default beside the program back.
        public static string dataPath
        {
            get { return _dataPath ?? Path.Combine(AppContext.BaseDirectory, "Assets"); }
            set { _dataPath = value; }
        }
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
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
    }

    // Only local files: file:// URLs or plain paths. Sound files are blank placeholders.
    public sealed class WWW
    {
        readonly string _path;

        public WWW(string url)
        {
            _path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
            if (!File.Exists(_path)) error = "Cannot open file " + _path;
        }

        public string error { get; }

        public AudioClip GetAudioClip() => error == null ? new AudioClip { name = Path.GetFileNameWithoutExtension(_path) } : null;
    }
}

// Imported by the scripts, which use none of it.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
