/*
 * Streams the road as a conveyor of pooled LevelTile objects laid end to end along z ahead of the
 * car. Start collects the child tiles, clones each max(maxRepeat, 2) times into usableTiles, and
 * parks them all through resetLevel. While the game is starting or running, Update takes tiles
 * from the pool until the newest tile starts 250 units past the car, and returns tiles that end
 * behind the camera's near limit. getNextTile repeats a tile type a random number of times and
 * then picks among the last tile's allowed next types, cloning more tiles when the pool lacks one.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelController : MonoBehaviour
{
    public Texture2D skyboxTexture;
    public Color SkyColor;
    public float BloomFactor = 0.5f;
    public float Brightness = 1f;
    public float Contrast = 1f;
    public float Saturation = 1f;
    public Vector3 SkyBoxPosion = Vector3.one;
    public Vector3 SkyBoxScale = Vector3.one;
    public Vector3 SkyBoxRotation = Vector3.one;

    public Color fogColor;
    public float FogDensity;
    public LightProbes lightprobes;
    public HSVSettings hsvSettings;
    public Transform lightZoneTransform;
    public Transform darkZoneTransform;

    /// <summary>
    /// Tiles move between these lists: activeTiles holds placed tiles in order of z with the oldest
    /// first, and usableTiles is the pool.
    /// </summary>
    public List<LevelTile> activeTiles;
    public List<LevelTile> usableTiles;

    private Transform _carTransform;
    private static LevelController _instance;
    /// <summary>
    /// The current type is placed until currentRepeatCount reaches the randomly chosen
    /// totalRepeatCount. resetLevel does not clear either counter.
    /// </summary>
    private int currentRepeatCount;
    /// <summary>
    /// Holds the start z of the newest placed tile, not its end.
    /// </summary>
    private float currentZEnd = -20;
    private int totalRepeatCount;

    public Color adjustedColor(Color originalColor)
    {
        return originalColor;
    }

    /// <summary>
    /// Throws on an empty activeTiles list; getNextTile checks for that first.
    /// </summary>
    private LevelTile getLastTile()
    {
        return activeTiles[activeTiles.Count - 1];
    }

    private LevelTile getNextTile()
    {
        // The first tile after a reset is simply the first pooled tile, and the repeat counters
        // are left untouched.
        if (activeTiles.Count == 0)
            return usableTiles[0];

        LevelTile lastTile = getLastTile();
        // Keeps the same type while the repeat count is not yet reached.
        if (currentRepeatCount < totalRepeatCount)
        {
            return getUsableTileWithType(lastTile.tileType);
        }

        LevelTile nextTile = getNextTilewithTypes(lastTile.nextTileTypes);

        // Falls back to the last tile's own type when none of the listed types exists in either
        // list.
        if (nextTile == null)
        {
            nextTile = getUsableTileWithType(lastTile.tileType);
        }

        // Integer Random.Range excludes the max, so min 2 and max 4 gives 2 or 3. prepareNewTile
        // counts the tile returned here as the first of the run, so the type appears
        // totalRepeatCount times in a row, and at least once.
        totalRepeatCount = Random.Range(nextTile.minRepeat, nextTile.maxRepeat);
        currentRepeatCount = 0;

        return nextTile;
    }

    /// <summary>
    /// Shuffles the last tile's own nextTileTypes array in place (Fisher–Yates), then returns the
    /// first pooled tile of the first type that has one. Only when none of the types is pooled is
    /// an active tile of a listed type cloned. That fallback walks active tiles first, so
    /// active-list order, not the shuffle, decides the type.
    /// </summary>
    private LevelTile getNextTilewithTypes(int[] tileTypes)
    {
        for (int i = 0; i < tileTypes.Length; i++)
        {
            int temp = tileTypes[i];
            int randomIndex = Random.Range(i, tileTypes.Length);
            tileTypes[i] = tileTypes[randomIndex];
            tileTypes[randomIndex] = temp;
        }

        foreach (int tileType in tileTypes)
        {
            foreach (LevelTile tile in usableTiles)
            {
                if (tile.tileType == tileType)
                {
                    return tile;
                }
            }
        }

        foreach (LevelTile tile in activeTiles)
        {
            foreach (int tileType in tileTypes)
            {
                if (tile.tileType == tileType)
                {
                    // The clone keeps its local transform under this object and joins the pool, so
                    // the pool grows when demand exceeds the copies made at Start. prepareNewTile
                    // then removes it from the pool again.
                    GameObject nextTile = Instantiate(tile.gameObject);
                    nextTile.name = tile.name;
                    nextTile.transform.SetParent(this.transform, false);
                    usableTiles.Add(nextTile.GetComponent<LevelTile>());
                    return nextTile.GetComponent<LevelTile>();
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Prefers a pooled tile and otherwise clones an active tile of the type. Returns null if the
    /// type exists in neither list.
    /// </summary>
    private LevelTile getUsableTileWithType(int tileType)
    {
        foreach (LevelTile tile in usableTiles)
        {
            if (tile.tileType == tileType)
            {
                return tile;
            }
        }

        foreach (LevelTile tile in activeTiles)
        {
            if (tile.tileType == tileType)
            {
                GameObject nextTile = Instantiate(tile.gameObject);
                nextTile.name = tile.name;
                nextTile.transform.SetParent(this.transform, false);
                usableTiles.Add(nextTile.GetComponent<LevelTile>());
                return nextTile.GetComponent<LevelTile>();
            }
        }

        return null;
    }

    /// <summary>
    /// The new tile starts where the newest one ends: a tile at 30 with length 50 puts the next at
    /// 80. The first tile after a reset always starts at -20.
    /// </summary>
    private void prepareNewTile()
    {
        LevelTile nextTile = getNextTile();
        currentRepeatCount++;
        usableTiles.Remove(nextTile);

        float tempZEnd;

        if (activeTiles.Count > 0)
        {
            tempZEnd = activeTiles[activeTiles.Count - 1].tileLength + currentZEnd;
        }
        else
        {
            tempZEnd = -20;
        }

        currentZEnd = tempZEnd;
        activeTiles.Add(nextTile);
        nextTile.transform.position = new Vector3(0, -.01f, tempZEnd);
    }

    /// <summary>
    /// Returns every active tile to the pool and parks all pooled tiles at z -2000. The currentZEnd
    /// of 0 still lets Update refill, because the next placement resets it to -20.
    /// </summary>
    public void resetLevel()
    {
        foreach (LevelTile tile in activeTiles)
        {
            usableTiles.Add(tile);
        }

        activeTiles.Clear();

        foreach (LevelTile tile in usableTiles)
        {
            tile.transform.position = new Vector3(0, -.01f, -2000);
        }

        currentZEnd = 0;
    }

    private void Start()
    {
        RenderSettings.fogMode = FogMode.ExponentialSquared;
        RenderSettings.fogColor = fogColor;
        RenderSettings.fogDensity = FogDensity;

        _carTransform = CarController.instance.transform;

        // Clones are gathered in a separate list, because adding to usableTiles while looping over
        // it would throw.
        List<LevelTile> tempTiles = new List<LevelTile>();

        foreach (LevelTile tile in this.GetComponentsInChildren<LevelTile>())
        {
            usableTiles.Add(tile);
        }

        foreach (LevelTile tile in usableTiles)
        {
            // Each source tile gets max(maxRepeat, 2) clones: maxRepeat 3 gives the original plus
            // 3 copies.
            for (int i = 0; i < Mathf.Max(tile.maxRepeat, 2); i++)
            {
                GameObject nextTile = Instantiate(tile.gameObject);
                nextTile.name = tile.name;
                nextTile.transform.SetParent(this.transform, false);
                tempTiles.Add(nextTile.GetComponent<LevelTile>());
                Debug.Log("obj2NGUI_pos=" + nextTile.transform.localPosition);
            }
        }

        foreach (LevelTile tile in tempTiles)
        {
            usableTiles.Add(tile);
        }

        resetLevel();
    }

    private void Update()
    {
        if (GameController.gameStatus == GameStatus.INGAME || GameController.gameStatus == GameStatus.STARTING)
        {
            if (CarController.instance != null)
            {
                // Keeps placing tiles until the newest one starts 250 units past the car.
                while (currentZEnd < (_carTransform.position.z + 250))
                {
                    prepareNewTile();
                }

                // Recycles from the back while the oldest tile ends before the camera near limit.
                // At least one tile always stays active for getLastTile.
                while (activeTiles.Count > 1 && (activeTiles[0].transform.position.z + activeTiles[0].tileLength) < (CameraController.instance.cameraNearLimit))
                {
                    usableTiles.Add(activeTiles[0]);
                    activeTiles.RemoveAt(0);
                }
            }
        }
    }

    /// <summary>
    /// Found with FindObjectOfType on first access and cached.
    /// </summary>
    public static LevelController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LevelController>();
            }

            return _instance;
        }
    }
}
