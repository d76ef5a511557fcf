// Stand-in for the Unity engine's UI and event system (UnityEngine.UI, UnityEngine.EventSystems): graphics
// that hold their values and the mesh they populate when enabled, without drawing them.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        private readonly List<Vector3> positions = new List<Vector3>();

        public int currentVertCount { get { return positions.Count; } }

        public void Clear()
        {
            positions.Clear();
        }

        /// <summary>
        /// Only the position is kept; color and uv0 are dropped. Unity's VertexHelper stores them
        /// for the mesh.
        /// </summary>
        public void AddVert(Vector3 position, Color color, Vector2 uv0)
        {
            positions.Add(position);
        }
    }

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public readonly VertexHelper mesh = new VertexHelper();

        protected bool useLegacyMeshGeneration { get; set; }

        protected virtual void OnEnable()
        {
            mesh.Clear();
            OnPopulateMesh(mesh);
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            vh.AddVert(new Vector3(0f, 0f, 0f), color, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(0f, 1f, 0f), color, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(1f, 1f, 0f), color, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(1f, 0f, 0f), color, new Vector2(1f, 0f));
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public float fillAmount = 1f;
    }

    public class Text : MaskableGraphic
    {
        public string text;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 delta;
    }
}
