// Stand-in for the game engine (UnityEngine): meshes, materials, textures, lights, camera, sound and
// animator as plain values. Nothing is rendered or played. Not the engine itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Mesh keeps its arrays behind properties that copy, Renderer creates a Diffuse material the
    /// first time it is read, and Camera.main and ScreenPointToRay read the host's scene and screen
    /// size.
    /// </summary>
    public enum TextureWrapMode { Repeat }

    public class Mesh : Object
    {
        internal Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        internal int[] tris = new int[0];
        Vector2[] uvs = new Vector2[0];
        Color[] cols = new Color[0];

        // Each array is handed out and taken as a copy, as the engine does.
        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
        public Vector3[] normals { get => (Vector3[])norms.Clone(); set => norms = (Vector3[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])uvs.Clone(); set => uvs = (Vector2[])value.Clone(); }
        public Color[] colors { get => (Color[])cols.Clone(); set => cols = (Color[])value.Clone(); }
        public int[] triangles { get => (int[])tris.Clone(); set => tris = (int[])value.Clone(); }

        public void Clear()
        {
            verts = new Vector3[0]; norms = new Vector3[0]; tris = new int[0]; uvs = new Vector2[0]; cols = new Color[0];
        }

        /// <summary>Each vertex gets the normalised sum of its triangles' face normals.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 face = Vector3.Cross(verts[tris[i + 1]] - verts[tris[i]], verts[tris[i + 2]] - verts[tris[i]]);
                for (int k = 0; k < 3; k++) n[tris[i + k]] += face;
            }
            norms = n.Select(v => v.normalized).ToArray();
        }

        /// <summary>
        /// These three do nothing in this stub, so bounds are never recomputed. In Unity,
        /// RecalculateBounds rebuilds the bounding box from the vertices.
        /// </summary>
        public void RecalculateBounds() { }
        public void MarkDynamic() { }
        public void Optimize() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader in this stub, unlike Unity, which gives null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material(Shader shader) { this.shader = shader; }
        public void SetColor(string propertyName, Color color) => colors[propertyName] = color;
    }

    public class Renderer : Component
    {
        Material mat;
        public bool castShadows = true, receiveShadows = true;
        public Material material { get => mat ??= new Material(Shader.Find("Diffuse")); set => mat = value; }
    }

    public class MeshRenderer : Renderer { }

    public class Texture : Object
    {
        public int width, height;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public static class RenderSettings
    {
        public static Material skybox = new Material(Shader.Find("Skybox"));
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>The scene's camera tagged MainCamera.</summary>
        public static Camera main => Host.scene.Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>A perspective ray from the camera through a screen point (pixels, origin bottom left).</summary>
        public Ray ScreenPointToRay(Vector3 screenPoint)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), aspect = (float)Screen.width / Screen.height;
            var local = new Vector3((2 * screenPoint.x / Screen.width - 1) * tan * aspect, (2 * screenPoint.y / Screen.height - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, int> ints = new Dictionary<string, int>();
        internal override void Cloned() => ints = new Dictionary<string, int>(ints);
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
        public void SetInteger(string name, int value) => ints[name] = value;
    }
}
