// Stand-in for the engine's rendering, plain and recording: nothing is drawn; renderers, materials,
// property blocks, sprites, textures, cameras, particles and animators keep what they are given so
// it can be read back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Sprite : Object { }
    public class Shader : Object
    {
        static readonly Dictionary<string, int> Ids = new();
        static readonly Dictionary<int, string> Names = new();

        /// <summary>
        /// Ids count up from 1 in the order names are first asked for, so they differ from Unity's
        /// ids; as in Unity, the same name gives the same id for the whole run.
        /// </summary>
        public static int PropertyToID(string name)
        {
            if (!Ids.TryGetValue(name, out var id))
            {
                id = Ids.Count + 1;
                Ids[name] = id;
                Names[id] = name;
            }
            return id;
        }

        internal static string NameOf(int id) => Names.TryGetValue(id, out var n) ? n : id.ToString();
    }

    /// <summary>Keeps the colours, floats and texture set on it.</summary>
    public class Material : Object
    {
        readonly Dictionary<int, Color> _colors = new();
        readonly Dictionary<int, float> _floats = new();

        public Material() { name = "Material"; }
        public Material(Material source)
        {
            name = source.name;
            _colors = new Dictionary<int, Color>(source._colors);
            _floats = new Dictionary<int, float>(source._floats);
            mainTexture = source.mainTexture;
        }

        public Texture mainTexture { get; set; }
        public Color color { get => GetColor(Shader.PropertyToID("_Color")); set => SetColor(Shader.PropertyToID("_Color"), value); }
        public void SetColor(int id, Color c) => _colors[id] = c;
        public Color GetColor(int id) => _colors.TryGetValue(id, out var c) ? c : Color.white;
        public void SetFloat(int id, float f) => _floats[id] = f;
        public float GetFloat(int id) => _floats.TryGetValue(id, out var f) ? f : 0f;

        public override string ToString() =>
            $"{name} {{{string.Join(", ", _colors.Select(p => $"{Shader.NameOf(p.Key)}={p.Value}").Concat(_floats.Select(p => $"{Shader.NameOf(p.Key)}={p.Value}")))}}}";
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<int, object> _values = new();
        public void SetColor(int id, Color c) => _values[id] = c;
        public void SetFloat(int id, float f) => _values[id] = f;
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] List<Material> m_Materials = new();
        MaterialPropertyBlock _block;
        bool _instanced;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        public Material sharedMaterial
        {
            get => m_Materials.FirstOrDefault();
            set { if (m_Materials.Count == 0) m_Materials.Add(value); else m_Materials[0] = value; }
        }

        /// <summary>The renderer's own copies, made on first use, as the engine does.</summary>
        public Material material
        {
            get
            {
                if (!_instanced && m_Materials.Count > 0)
                {
                    _instanced = true;
                    for (var i = 0; i < m_Materials.Count; i++)
                        if (m_Materials[i]) m_Materials[i] = new Material(m_Materials[i]);
                }
                return m_Materials.FirstOrDefault();
            }
            set => sharedMaterial = value;
        }

        /// <summary>
        /// Returns the list as it stands and copies no materials, unlike Unity, where reading
        /// materials gives the renderer its own instances; copies exist here only after material
        /// has been read.
        /// </summary>
        public Material[] materials => m_Materials.ToArray();
        public void SetMaterials(List<Material> materials) => m_Materials = new List<Material>(materials);
        /// <summary>
        /// The block is only kept, and nothing here reads it back or draws with it.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock block) => _block = block;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main =>
            StandIn.Engine.SceneObjects().Where(o => o.activeInHierarchy && o.CompareTag("MainCamera"))
                .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public int playCount { get; private set; }
        /// <summary>
        /// Nothing here ever sets isPlaying back to false, while in Unity it turns false once the
        /// system stops.
        /// </summary>
        public void Play() { isPlaying = true; playCount++; }
    }

    /// <summary>Keeps its parameters and the state last played.</summary>
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> Names = new();
        readonly Dictionary<int, object> _parameters = new();
        readonly HashSet<int> _triggers = new();

        public string playedState { get; private set; }

        public static int StringToHash(string name)
        {
            // A simple hash of the characters (start 17, then times 31 plus each char), not
            // Unity's own hash, so values differ from Unity's; the same name still gives the same
            // number.
            var h = name.Aggregate(17, (a, ch) => a * 31 + ch);
            Names[h] = name;
            return h;
        }

        public void SetFloat(int id, float value) => _parameters[id] = value;
        public void SetBool(int id, bool value) => _parameters[id] = value;
        public void SetTrigger(int id) => _triggers.Add(id);
        public void ResetTrigger(int id) => _triggers.Remove(id);
        /// <summary>Whether the trigger is set and not reset since.</summary>
        public bool IsTriggerSet(int id) => _triggers.Contains(id);
        public void Play(string stateName) => playedState = stateName;

        public override string ToString() =>
            $"state={playedState} {string.Join(" ", _parameters.Select(p => $"{Names.GetValueOrDefault(p.Key)}={p.Value}"))} triggers=[{string.Join(",", _triggers.Select(t => Names.GetValueOrDefault(t)))}]";
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        internal static void Reset() { visible = true; lockState = CursorLockMode.None; }
    }

    /// <summary>Editor drawing: nothing happens.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}
