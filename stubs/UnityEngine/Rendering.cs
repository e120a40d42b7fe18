// Stand-in for the engine's rendering types (Shader, Material, MaterialPropertyBlock, Mesh, the
// renderers, Camera, Light, Projector, Graphics.Blit) and UnityEngine.Rendering's CommandBuffer:
// they keep the values set on them and compute what the game reads (bounds, screen points, copied
// pixels); nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();

        /// <summary>No shader files exist: every name finds a shader of that name.</summary>
        public static Shader Find(string name) => new Shader { name = name };

        /// <summary>The same id for the same name for as long as the process runs.</summary>
        public static int PropertyToID(string name)
        {
            lock (propertyIds)
            {
                if (!propertyIds.TryGetValue(name, out var id))
                {
                    id = propertyIds.Count + 1;
                    propertyIds[name] = id;
                }
                return id;
            }
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
        private readonly Dictionary<int, Vector4[]> vectorArrays = new Dictionary<int, Vector4[]>();

        /// <summary>For Instantiate's copy, which then takes the source's shader.</summary>
        private Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "" : shader.name;
        }

        [field: SerializeField]
        public Shader shader { get; set; }

        /// <summary>The stand-in's shaders have one pass.</summary>
        public int passCount => 1;

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        public void SetTexture(string name, Texture value) => textures[Shader.PropertyToID(name)] = value;

        public Texture GetTexture(string name) => textures.TryGetValue(Shader.PropertyToID(name), out var value) ? value : null;

        /// <summary>Keeps a copy, as the engine copies the values into the material.</summary>
        public void SetVectorArray(string name, Vector4[] values) => vectorArrays[Shader.PropertyToID(name)] = (Vector4[])values.Clone();

        public Vector4[] GetVectorArray(string name) => vectorArrays.TryGetValue(Shader.PropertyToID(name), out var values) ? (Vector4[])values.Clone() : null;
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();

        public void SetFloat(int nameID, float value) => floats[nameID] = value;

        public void SetColor(int nameID, Color value) => colors[nameID] = value;

        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out var value) ? value : 0f;

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            floats.Clear();
            colors.Clear();
            if (other == null)
                return;
            foreach (var pair in other.floats)
                floats[pair.Key] = pair.Value;
            foreach (var pair in other.colors)
                colors[pair.Key] = pair.Value;
        }
    }

    public sealed class Mesh : Object
    {
        [SerializeField] private Vector3[] meshVertices = Array.Empty<Vector3>();
        [SerializeField] private Vector3[] meshNormals = Array.Empty<Vector3>();

        public Mesh()
        {
            name = "";
        }

        /// <summary>Reads and writes copies, as the engine does.</summary>
        public Vector3[] vertices
        {
            get => (Vector3[])meshVertices.Clone();
            set => meshVertices = value == null ? Array.Empty<Vector3>() : (Vector3[])value.Clone();
        }

        public Vector3[] normals
        {
            get => (Vector3[])meshNormals.Clone();
            set => meshNormals = value == null ? Array.Empty<Vector3>() : (Vector3[])value.Clone();
        }

        public int vertexCount => meshVertices.Length;

        /// <summary>The smallest box around the vertices, in the mesh's own space.</summary>
        public Bounds bounds => BoundsOf(meshVertices);

        internal static Bounds BoundsOf(IEnumerable<Vector3> points)
        {
            bool any = false;
            Vector3 min = default, max = default;
            foreach (var p in points)
            {
                if (!any)
                {
                    min = max = p;
                    any = true;
                    continue;
                }
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
            return any ? new Bounds((min + max) * 0.5f, max - min) : new Bounds();
        }
    }

    public class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;

        public Mesh mesh
        {
            get => m_Mesh;
            set => m_Mesh = value;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material[] m_Materials = Array.Empty<Material>();
        private readonly MaterialPropertyBlock propertyBlock = new MaterialPropertyBlock();

        /// <summary>A copy of the renderer's materials; assigning stores a copy of the array.</summary>
        public Material[] materials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = value == null ? Array.Empty<Material>() : (Material[])value.Clone();
        }

        /// <summary>The renderer's own materials (not copies), in a new array.</summary>
        public Material[] sharedMaterials => (Material[])m_Materials.Clone();

        /// <summary>
        /// The world-space box around the mesh drawn (MeshFilter's mesh, or a SkinnedMeshRenderer's
        /// sharedMesh) through the transform; a zero-size box at the position when there is no mesh.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var mesh = this is SkinnedMeshRenderer skinned ? skinned.sharedMesh : GetComponent<MeshFilter>()?.mesh;
                if (mesh == null || mesh.vertexCount == 0)
                    return new Bounds(transform.position, Vector3.zero);
                var local = mesh.bounds;
                Vector3 min = local.min, max = local.max;
                var corners = new List<Vector3>();
                for (int i = 0; i < 8; i++)
                    corners.Add(transform.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
                return Mesh.BoundsOf(corners);
            }
        }

        /// <summary>Fills the given block with the values last set on this renderer (empty if none).</summary>
        public void GetPropertyBlock(MaterialPropertyBlock properties) => properties.CopyFrom(propertyBlock);

        /// <summary>Keeps a copy of the block's values; later changes to the block do not reach the renderer.</summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties) => propertyBlock.CopyFrom(properties);
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] private Mesh m_Mesh;

        public Mesh sharedMesh
        {
            get => m_Mesh;
            set => m_Mesh = value;
        }

        /// <summary>
        /// Copies the current pose into mesh. The stand-in has no bones, so the pose is sharedMesh's
        /// own vertices and normals, copied as they are.
        /// </summary>
        public void BakeMesh(Mesh mesh)
        {
            mesh.vertices = sharedMesh == null ? Array.Empty<Vector3>() : sharedMesh.vertices;
            mesh.normals = sharedMesh == null ? Array.Empty<Vector3>() : sharedMesh.normals;
        }
    }

    [Flags]
    public enum DepthTextureMode
    {
        Depth = 1
    }

    public class Camera : Behaviour
    {
        /// <summary>The engine picks the first enabled camera tagged MainCamera; with no tags here, the first enabled camera in the scene.</summary>
        public static Camera main => Enabled().FirstOrDefault();

        /// <summary>Enabled cameras on active objects, in scene order.</summary>
        public static Camera[] allCameras => Enabled().ToArray();

        public static int allCamerasCount => Enabled().Count();

        private static IEnumerable<Camera> Enabled() => FindObjectsOfType<Camera>().Where(c => c.enabled);

        /// <summary>Vertical field of view in degrees.</summary>
        [field: SerializeField]
        public float fieldOfView { get; set; } = 60f;

        [field: SerializeField]
        public RenderTexture targetTexture { get; set; }

        public DepthTextureMode depthTextureMode { get; set; }

        /// <summary>
        /// A perspective projection: the camera sits at its transform's position looking along its
        /// forward axis; x and y are pixels from the bottom left of the target texture (or the
        /// screen), z is the distance in front of the camera along forward.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float pixelWidth = targetTexture != null ? targetTexture.width : Screen.width;
            float pixelHeight = targetTexture != null ? targetTexture.height : Screen.height;
            float aspect = pixelHeight == 0f ? 1f : pixelWidth / pixelHeight;
            float focal = (float)(1.0 / Math.Tan(fieldOfView * Math.PI / 360.0));
            float ndcX = local.x * focal / aspect / local.z;
            float ndcY = local.y * focal / local.z;
            return new Vector3((ndcX + 1f) * 0.5f * pixelWidth, (ndcY + 1f) * 0.5f * pixelHeight, local.z);
        }
    }

    public enum LightType
    {
        Directional,
        Point
    }

    public class Light : Behaviour
    {
        private readonly Dictionary<LightEvent, List<CommandBuffer>> commandBuffers = new Dictionary<LightEvent, List<CommandBuffer>>();

        [field: SerializeField]
        public LightType type { get; set; } = LightType.Point;

        public void AddCommandBuffer(LightEvent evt, CommandBuffer buffer)
        {
            if (!commandBuffers.TryGetValue(evt, out var list))
                commandBuffers[evt] = list = new List<CommandBuffer>();
            list.Add(buffer);
        }

        public void RemoveCommandBuffer(LightEvent evt, CommandBuffer buffer)
        {
            if (commandBuffers.TryGetValue(evt, out var list))
                list.Remove(buffer);
        }

        public CommandBuffer[] GetCommandBuffers(LightEvent evt) => commandBuffers.TryGetValue(evt, out var list) ? list.ToArray() : Array.Empty<CommandBuffer>();
    }

    public static class Graphics
    {
        /// <summary>Copies source into dest, stretched to dest's size by the nearest pixel.</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            for (int y = 0; y < dest.height; y++)
                for (int x = 0; x < dest.width; x++)
                    dest.pixels[y * dest.width + x] = source.pixels[y * source.height / dest.height * source.width + x * source.width / dest.width];
        }
    }

    public class Projector : Behaviour
    {
    }
}

namespace UnityEngine.Rendering
{
    public enum BuiltinRenderTextureType
    {
        CurrentActive = 1
    }

    public enum LightEvent
    {
        AfterShadowMap
    }

    public struct RenderTargetIdentifier
    {
        private readonly BuiltinRenderTextureType builtin;

        public RenderTargetIdentifier(BuiltinRenderTextureType type) => builtin = type;
    }

    /// <summary>A list of rendering commands; the stand-in has no renderer to run them, so it only holds them until released.</summary>
    public class CommandBuffer : IDisposable
    {
        private readonly List<(string property, object value)> commands = new List<(string, object)>();

        public string name { get; set; } = "";

        public void SetGlobalTexture(string name, RenderTargetIdentifier value) => commands.Add((name, value));

        public void SetGlobalMatrix(string name, Matrix4x4 value) => commands.Add((name, value));

        public void Release() => commands.Clear();

        public void Dispose() => Release();
    }
}
