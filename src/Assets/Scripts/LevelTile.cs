/*
 * Holds a road tile's chaining rules and computes its length at Awake as the larger of the ground
 * mesh's scaled z and x extents, minus 0.1, so consecutive placed tiles overlap slightly.
 */
using UnityEngine;

public class LevelTile : MonoBehaviour
{
    public float tileLength;
    public MeshFilter tileGround;
    public int tileType;
    public int[] nextTileTypes;
    public int minRepeat;
    public int maxRepeat;
    public float lightProbeZOffset = 0;

    private void Awake()
    {
        if (tileGround != null)
        {
            tileLength = Mathf.Max(tileGround.sharedMesh.bounds.size.z * tileGround.transform.localScale.z * transform.localScale.z, tileGround.sharedMesh.bounds.size.x * tileGround.transform.localScale.x * transform.localScale.x) - 0.1f;
        }
    }
}
