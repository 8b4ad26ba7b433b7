// Stand-in for Unity's rendering, plain: materials keep their shader name and properties,
// renderers their materials, TextMesh its text, Camera its values. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here, even a name no shader has, unlike Unity, whose
        /// Shader.Find returns null when it cannot find the shader.
        /// </summary>
        public static Shader Find(string name) => new Shader { objectName = name };
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>A 1x1 transparent PNG.</summary>
        internal static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
    }

    public class Cubemap : Texture { }

    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            objectName = source.objectName;
            foreach (var p in source.colors) colors[p.Key] = p.Value;
            foreach (var p in source.floats) floats[p.Key] = p.Value;
            foreach (var p in source.textures) textures[p.Key] = p.Value;
        }
        internal Material() { shader = new Shader(); }

        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;
        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture t) ? t : null;

        internal override Object CloneAsset() => new Material(this);
    }

    public class Renderer : Component
    {
        Material[] shared = { new Material() { objectName = "Default-Material" } };
        public bool enabled { get; set; } = true;
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; }
        public Material sharedMaterial { get => shared.Length > 0 ? shared[0] : null; set => shared = new[] { value }; }
        public Material[] sharedMaterials { get => (Material[])shared.Clone(); set => shared = (Material[])value.Clone(); }

        /// <summary>As in Unity, the first read of material gives the renderer its own copy.</summary>
        public Material material
        {
            get { if (shared.Length > 0 && !instanced[0]) Instance(0); return shared.Length > 0 ? shared[0] : null; }
            set => sharedMaterial = value;
        }

        bool[] instancedFlags;
        bool[] instanced
        {
            get
            {
                if (instancedFlags == null || instancedFlags.Length != shared.Length) instancedFlags = new bool[shared.Length];
                return instancedFlags;
            }
        }

        void Instance(int i)
        {
            shared[i] = shared[i] == null ? new Material() : new Material(shared[i]) { objectName = shared[i].name + " (Instance)" };
            instanced[i] = true;
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Bounds localBounds { get; set; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5;
        public float startWidth { get; set; } = 1;
        public float endWidth { get; set; } = 1;
    }

    public class LineRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Nothing is emitted in this stub, whereas Unity's Emit adds count particles to the system
        /// at once.
        /// </summary>
        public void Emit(int count) { }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float velocityScale { get; set; }
    }

    public class Projector : Behaviour
    {
    }

    public class Cloth : Component
    {
        public bool enabled { get; set; } = true;
        public Vector3 randomAcceleration { get; set; }
        public float stretchingStiffness { get; set; } = 1;
        public float bendingStiffness { get; set; } = 1;
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; }
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        public float fieldOfView { get; set; } = 60;
        public float orthographicSize { get; set; } = 5;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        /// <summary>
        /// The setter drops its value, so aspect stays Screen.width / Screen.height (1920 by 1080
        /// reads as 1.777...); in Unity, setting aspect overrides the screen's ratio until
        /// ResetAspect is called.
        /// </summary>
        public float aspect { get => (float)Screen.width / Screen.height; set { } }

        /// <summary>A plain pinhole projection of the camera's view.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = transform.InverseTransformPoint(p);
            float z = local.z;
            if (Math.Abs(z) < 1e-5f) z = 1e-5f;
            float f = pixelHeight / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3(pixelWidth / 2f + local.x * f / z, pixelHeight / 2f + local.y * f / z, local.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            float f = pixelHeight / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            Vector3 dir = new Vector3((p.x - pixelWidth / 2f) / f, (p.y - pixelHeight / 2f) / f, 1);
            return new Ray(transform.position, transform.TransformDirection(dir));
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}

namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize { get; set; }
    }

    public class GUISkin
    {
        public GUIStyle label { get; } = new GUIStyle();
    }

    /// <summary>The immediate-mode GUI draws nothing here.</summary>
    public static class GUI
    {
        public static GUISkin skin { get; } = new GUISkin();
        public static void Label(Rect position, string text) { }
    }
}
