/*
 * Keeps a square grid of background tiles, activeBackgroundTilesCount on each side, around the
 * camera and recycles whole columns or rows as the camera moves. Init clears the old container,
 * derives the tile step, allocates the grid and calls SpawnStartBackground, which lays the tiles
 * out centred on the origin and records the outer tile centres in backgroundBorder. The
 * UpdateBackgroundRuntime coroutine then compares the camera position with those borders each
 * frame, destroys the far column or row, shifts the array and builds a new one on the near side.
 * Game start events re-run Init and game over events stop the coroutine.
 */
using UnityEngine;
using System.Collections;
using MILETEC;

public class BackgroundManager : Singleton<BackgroundManager>
{
    /// <summary>
    /// Centre coordinates of the outermost tile column and row; each shift moves them by tileWidth,
    /// and new tiles are placed relative to them.
    /// </summary>
    [SerializeField]
    private BackgroundBorder backgroundBorder;

    [SerializeField]
    private GameObject backgroundTemplate;

    [SerializeField]
    private int activeBackgroundTilesCount;

    /// <summary>
    /// Indexed [x][y]: the outer array holds columns from left to right, each inner array holds
    /// rows from bottom to top.
    /// </summary>
    [SerializeField]
    private GameObject[][] currentBackgroundTiles;

    private float tileWidth;
    /// <summary>
    /// borderMaxIndex is the last slot and middleIndex the centre slot; both are set in
    /// SpawnStartBackground.
    /// </summary>
    private int borderMaxIndex;
    private int middleIndex;
    private GameObject backgroundContainer;

    [System.Serializable]
    private class BackgroundBorder
    {
        public float left;
        public float right;
        public float top;
        public float bottom;
    }

    void Awake()
    {
        InitializeInstance();
    }

    private void BeginSpawn()
    {
        // The coroutine is started by name because StopCoroutine with a string, as used in
        // StopSpawn, only stops coroutines started by that name.
        StartCoroutine("UpdateBackgroundRuntime");
    }

    public void StopSpawn()
    {
        StopCoroutine("UpdateBackgroundRuntime");
    }

    void Start()
    {
        // Init and StopSpawn are attached for both game modes; OnDestroy detaches the same
        // handlers.
        GameManager.Instance.OnGameStartDefault += Init;
        GameManager.Instance.OnGameOverDefault += StopSpawn;
        GameManager.Instance.OnGameStartLevel += Init;
        GameManager.Instance.OnGameOverLevel += StopSpawn;
        // Opening the main menu rebuilds the grid around the origin and resets the borders,
        // without starting or stopping the coroutine.
        GameGUI.Instance.OnOpenMain += SpawnStartBackground;

        Init();
    }

    void OnDestroy()
    {
        GameManager.Instance.OnGameStartDefault -= Init;
        GameManager.Instance.OnGameOverDefault -= StopSpawn;
        GameManager.Instance.OnGameStartLevel -= Init;
        GameManager.Instance.OnGameOverLevel -= StopSpawn;
        GameGUI.Instance.OnOpenMain -= SpawnStartBackground;
    }

    /// <summary>
    /// Destroys every tile and rebuilds the grid at the origin-centred start positions; it needs
    /// tileWidth, middleIndex and the container from Init and SpawnStartBackground, and leaves
    /// backgroundBorder unchanged.
    /// </summary>
    internal void RespawnBackgroundTiles(int bg, int gd)
    {
        for (int y = 0; y < activeBackgroundTilesCount; y++)
        {
            for (int x = 0; x < activeBackgroundTilesCount; x++)
            {
                    Destroy(currentBackgroundTiles[x][y]);
                    currentBackgroundTiles[x][y] = BuildBackgroundItem(new Vector3(x * tileWidth - middleIndex * tileWidth, y * tileWidth - middleIndex * tileWidth, 100), Quaternion.identity);
                    currentBackgroundTiles[x][y].transform.SetParent(backgroundContainer.transform);
            }
        }
    }

    private void Init()
    {
        // Stopping first matters because BeginSpawn at the end starts a new coroutine; without
        // this a second Init would leave two running.
        StopSpawn();

        // Any exception from destroying the previous container is ignored; destroying it also
        // removes the old tiles parented to it.
        try
        {
            Destroy(backgroundContainer);
        }
        catch { }

        backgroundContainer = new GameObject();
        backgroundContainer.name = "BackgroundContainer";
        // The step between tile centres is three quarters of the sprite width, so neighbours
        // overlap: a sprite 4 units wide gives 4 - 1 = 3.
        tileWidth = backgroundTemplate.GetComponent<SpriteRenderer>().bounds.size.x - backgroundTemplate.GetComponent<SpriteRenderer>().bounds.size.x / 4f;
        currentBackgroundTiles = new GameObject[activeBackgroundTilesCount][];

        for (int i = 0; i < activeBackgroundTilesCount; i++)
        {
            currentBackgroundTiles[i] = new GameObject[activeBackgroundTilesCount];
        }

        SpawnStartBackground();
        BeginSpawn();
    }

    private GameObject BuildBackgroundItem(Vector3 pos, Quaternion quat)
    {
        return Instantiate(backgroundTemplate, pos, quat) as GameObject;
    }

    private void SpawnStartBackground()
    {
        // activeBackgroundTilesCount / 2 is already integer division, so 5 gives 2 and 4 also
        // gives 2.
        middleIndex = Mathf.FloorToInt(activeBackgroundTilesCount / 2);

        // Every column has the same length, so this equals activeBackgroundTilesCount - 1.
        borderMaxIndex = currentBackgroundTiles[middleIndex].Length - 1;

        for (int y = 0; y < activeBackgroundTilesCount; y++)
        {
            for (int x = 0; x < activeBackgroundTilesCount; x++)
            {
                Destroy(currentBackgroundTiles[x][y]);
                // With 5 tiles and tileWidth 3, x from 0 to 4 maps to -6, -3, 0, 3, 6, and the
                // same for y, all at depth 100.
                currentBackgroundTiles[x][y] = BuildBackgroundItem(new Vector3(x * tileWidth - middleIndex * tileWidth, y * tileWidth - middleIndex * tileWidth, 100), Quaternion.identity);
                currentBackgroundTiles[x][y].transform.SetParent(backgroundContainer.transform);
            }
        }

        // Borders are read from the middle row and column; with the numbers above they are left
        // -6, right 6, bottom -6, top 6.
        backgroundBorder.left = currentBackgroundTiles[0][middleIndex].transform.position.x;
        backgroundBorder.right = currentBackgroundTiles[borderMaxIndex][middleIndex].transform.position.x;
        backgroundBorder.bottom = currentBackgroundTiles[middleIndex][0].transform.position.y;
        backgroundBorder.top = currentBackgroundTiles[middleIndex][borderMaxIndex].transform.position.y;
    }

    private IEnumerator UpdateBackgroundRuntime()
    {
        // The loop checks once per frame, so a camera that jumps several tiles is caught up by at
        // most one column and one row per frame.
        while (true)
        {
            // Shift right once the camera is within middleIndex - 1 steps of the right column:
            // with 5 tiles that is one step.
            if (backgroundBorder.right - CameraController.Instance.transform.position.x < tileWidth * (middleIndex - 1))
            {
                // The leftmost column is destroyed before the shift, because the shift overwrites
                // its slots and the objects would then be unreachable.
                for (int i = 0; i < activeBackgroundTilesCount; i++)
                {
                    Destroy(currentBackgroundTiles[0][i]);
                }

                // After this shift the last column still refers to the objects now also held in
                // the column before it, until the loop below refills it.
                for (int y = 0; y < activeBackgroundTilesCount; y++)
                {
                    for (int x = 0; x < activeBackgroundTilesCount - 1; x++)
                    {
                        currentBackgroundTiles[x][y] = currentBackgroundTiles[x + 1][y];
                    }
                }

                for (int i = 0; i < activeBackgroundTilesCount; i++)
                {
                    // The new column sits one step right of the old right border, its rows stacked
                    // upward from the bottom border.
                    currentBackgroundTiles[borderMaxIndex][i] = BuildBackgroundItem(new Vector3(backgroundBorder.right + tileWidth, backgroundBorder.bottom + i * tileWidth, 100), Quaternion.identity);
                    currentBackgroundTiles[borderMaxIndex][i].transform.SetParent(backgroundContainer.transform);
                }

                // Both borders move together, so their distance stays (activeBackgroundTilesCount
                // - 1) * tileWidth.
                backgroundBorder.right += tileWidth;
                backgroundBorder.left += tileWidth;
            }

            // Mirror of the right shift: drop the rightmost column, shift columns right and build
            // a new column at left - tileWidth.
            if (CameraController.Instance.transform.position.x - backgroundBorder.left < tileWidth * (middleIndex - 1))
            {
                for (int i = 0; i < activeBackgroundTilesCount; i++)
                {
                    Destroy(currentBackgroundTiles[borderMaxIndex][i]);
                }

                for (int y = 0; y < activeBackgroundTilesCount; y++)
                {
                    // Copying from the high end down reads each source column before it is
                    // overwritten.
                    for (int x = activeBackgroundTilesCount - 1; x > 0; x--)
                    {
                        currentBackgroundTiles[x][y] = currentBackgroundTiles[x - 1][y];
                    }
                }

                for (int i = 0; i < activeBackgroundTilesCount; i++)
                {
                    currentBackgroundTiles[0][i] = BuildBackgroundItem(new Vector3(backgroundBorder.left - tileWidth, backgroundBorder.bottom + i * tileWidth, 100), Quaternion.identity);
                    currentBackgroundTiles[0][i].transform.SetParent(backgroundContainer.transform);
                }

                backgroundBorder.right -= tileWidth;
                backgroundBorder.left -= tileWidth;
            }

            // Vertical shifts repeat the same steps on the inner index: moving up drops row 0 and
            // adds a row above top.
            if (backgroundBorder.top - CameraController.Instance.transform.position.y < tileWidth * (middleIndex - 1))
            {
                for (int i = 0; i < activeBackgroundTilesCount; i++)
                {
                    Destroy(currentBackgroundTiles[i][0]);
                }

                for (int y = 0; y < activeBackgroundTilesCount - 1; y++)
                {
                    for (int x = 0; x < activeBackgroundTilesCount; x++)
                    {
                        currentBackgroundTiles[x][y] = currentBackgroundTiles[x][y + 1];
                    }
                }

                for (int i = 0; i < activeBackgroundTilesCount; i++)
                {
                    currentBackgroundTiles[i][borderMaxIndex] = BuildBackgroundItem(new Vector3(backgroundBorder.left + i * tileWidth, backgroundBorder.top + tileWidth, 100), Quaternion.identity);
                    currentBackgroundTiles[i][borderMaxIndex].transform.SetParent(backgroundContainer.transform);
                }

                backgroundBorder.top += tileWidth;
                backgroundBorder.bottom += tileWidth;
            }

            // Moving down drops the top row, shifts rows up from the end and adds a row below
            // bottom.
            if (CameraController.Instance.transform.position.y - backgroundBorder.bottom < tileWidth * (middleIndex - 1))
            {
                for (int i = 0; i < activeBackgroundTilesCount; i++)
                {
                    Destroy(currentBackgroundTiles[i][borderMaxIndex]);
                }

                for (int y = activeBackgroundTilesCount - 1; y > 0; y--)
                {
                    for (int x = 0; x < activeBackgroundTilesCount; x++)
                    {
                        currentBackgroundTiles[x][y] = currentBackgroundTiles[x][y - 1];
                    }
                }

                for (int i = 0; i < activeBackgroundTilesCount; i++)
                {
                    currentBackgroundTiles[i][0] = BuildBackgroundItem(new Vector3(backgroundBorder.left + i * tileWidth, backgroundBorder.bottom - tileWidth, 100), Quaternion.identity);
                    currentBackgroundTiles[i][0].transform.SetParent(backgroundContainer.transform);
                }

                backgroundBorder.top -= tileWidth;
                backgroundBorder.bottom -= tileWidth;
            }

            yield return null;
        }
    }
}
