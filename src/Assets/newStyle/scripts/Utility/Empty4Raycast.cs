/*
 * A UI graphic that clears its mesh and draws nothing, yet still takes part in raycasts, so an
 * invisible area can receive clicks.
 */
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Empty4Raycast")]
    public class Empty4Raycast : MaskableGraphic
    {
        protected Empty4Raycast()
            : base()
        {
            useLegacyMeshGeneration = false;
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
            return;
        }
    }
}
