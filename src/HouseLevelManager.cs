/*
 * Button-driven helper that erases the rows of the cover tilemap lying above the height set for
 * currentHouseLevel.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using Sirenix.OdinInspector;

public class HouseLevelManager : MonoBehaviour
{
    int width = 11;
    int maxHeight = 12;
    public int currentHouseLevel;
    public int[] levelHeights = { 12, 8, 5, 0 };

    /// <summary>
    /// Looked up anew on each access.
    /// </summary>
    Tilemap coverTilemap => GetComponentInChildren<Tilemap>();

    [Button("DisplayCurrentLevel")]
    public void DisplayCurrentLevel()
    {
        // Only when testing for development. This will break the main tilemap
        if (Application.isPlaying)
        {
            // levelHeights is indexed by currentHouseLevel. For example, level 1 gives 8, so rows
            // 12 down to 9 are cleared across 11 columns, 44 cells in all.
            int currentLevelHeight = levelHeights[currentHouseLevel];
            Tilemap tilemap = coverTilemap;
            for (int  y = maxHeight;  y > currentLevelHeight;  y--)
            {
                for (int x = 0;  x < width;  x++)
                {
                    // The half-unit offset aims at cell centres, so WorldToCell lands inside the
                    // intended cell.
                    Vector3 localPos = Vector3.one * 0.5f + new Vector3(x, y);
                    Vector3 worldPos = transform.position + localPos;
                    Vector3Int cellPos = tilemap.WorldToCell(worldPos);
                    tilemap.SetTile(cellPos, null);
                }
            }
        }
    }
}
