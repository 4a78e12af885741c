// Stands in for Unity's renderers (Renderer, SpriteRenderer, MeshRenderer, SpriteMask, LineRenderer, TrailRenderer), MeshFilter and Mesh: they hold what they would draw.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        static readonly List<string> sortingLayers = new List<string> { "Default" };
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        [SerializeField] Material sharedMaterialValue;
        [NonSerialized] bool materialInstanced;

        // Like Unity, the first read gives this renderer its own copy of the shared material (a blank one if none).
        public Material material
        {
            get
            {
                if (!materialInstanced) { sharedMaterialValue = new Material(sharedMaterialValue); materialInstanced = true; }
                return sharedMaterialValue;
            }
            set { sharedMaterialValue = value; materialInstanced = false; }
        }

        public int sortingLayerID
        {
            get
            {
                if (!sortingLayers.Contains(sortingLayerName)) sortingLayers.Add(sortingLayerName);
                return sortingLayers.IndexOf(sortingLayerName);
            }
            set { sortingLayerName = sortingLayers[value]; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public SpriteMaskInteraction maskInteraction;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        public Color startColor = Color.white, endColor = Color.white;
        [SerializeField] Vector3[] positions = { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f) };

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor = Color.white, endColor = Color.white;
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh sharedMeshValue;
        [NonSerialized] bool meshInstanced;

        // Like Unity, the first read gives this filter its own copy of the shared mesh (a new empty one if none).
        public Mesh mesh
        {
            get
            {
                if (!meshInstanced) { sharedMeshValue = new Mesh(sharedMeshValue); meshInstanced = true; }
                return sharedMeshValue;
            }
            set { sharedMeshValue = value; meshInstanced = false; }
        }
    }

    public sealed class Mesh : Object
    {
        readonly List<Vector3> vertices = new List<Vector3>();

        internal Mesh(Mesh source)
        {
            name = source == null ? "" : source.name + " Instance";
            if (source != null) vertices.AddRange(source.vertices);
        }

        public void GetVertices(List<Vector3> result) { result.Clear(); result.AddRange(vertices); }
        public void SetVertices(List<Vector3> inVertices) { vertices.Clear(); vertices.AddRange(inVertices); }
        // Normals only matter to drawing, and nothing is drawn here.
        public void RecalculateNormals() { }
    }
}
