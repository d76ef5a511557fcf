// Stand-in for the GridAndLoop looping UI list script: its children are the list's items; a scroll hands
// them on to onInitializeItem with the real indexes that now show, below maxIndex.
using UnityEngine;

public class GridAndLoop : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject item, int wrapIndex, int realIndex);

    public int maxIndex;
    public OnInitializeItem onInitializeItem;

    public void Scroll(int firstIndex)
    {
        firstIndex = System.Math.Max(0, System.Math.Min(firstIndex, maxIndex - transform.childCount));
        for (int i = 0; i < transform.childCount; i++)
        {
            if (onInitializeItem != null)
            {
                onInitializeItem(transform.GetChild(i).gameObject, i, firstIndex + i);
            }
        }
    }
}
