/*
 * Owns the solid ground tilemap and records every cell it clears in removedTiles, which
 * GetCurrentRemovedTiles hands out as a copy. Cells are cleared in batches through RemoveTiles,
 * one by one through RemoveTile with dig particles for dirt, or by damage that cuts leaf tiles
 * with leaf particles. Static members reach the single instance set in Awake: RemoveTiles and
 * GetCurrentRemovedTiles do nothing without it, while EnableCovers and EnableCollisions use it
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class TilemapManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last manager to wake is the one used.
    /// </summary>
    public static TilemapManager instance;

    public Tilemap solidGroundTilemap;
    [SerializeField] private TilemapCoversManager transparentCoversTilemap;
    [SerializeField] private Vector2 inTileDigEffectPosition;
    public ParticleSystem digParticles;

    public GameObject leafParticlesPrefab;

    /// <summary>
    /// Starts at -1, so the first damage cuts unless its ID is also -1.
    /// </summary>
    private int lastDamageID;

    private List<Vector3Int> removedTiles;

    private void Awake()
    {
        lastDamageID = -1;
        instance = this;
        removedTiles = new List<Vector3Int>();
    }

    /// <summary>
    /// Records every given position, with no check for cells that are already empty or already
    /// listed, and plays no effects.
    /// </summary>
    public static void RemoveTiles(List<Vector3Int> positions)
    {
        if (instance != null)
        {
            instance.removedTiles.AddRange(positions);
            foreach (var pos in positions)
            {
                instance.solidGroundTilemap.SetTile(pos, null);
            }
        }
    }

    public static List<Vector3Int> GetCurrentRemovedTiles()
    {
        // Returns a copy, so callers cannot change the internal list; empty with no manager.
        return instance != null ? new List<Vector3Int>(instance.removedTiles) : new List<Vector3Int>();
    }

    /// <summary>
    /// Show takes the show argument and the component's enabled flag takes the enabled argument, so
    /// the covers can be hidden while still enabled, or the reverse.
    /// </summary>
    public static void EnableCovers(bool enabled = true, bool show = true)
    {
        instance.transparentCoversTilemap.Show(show);
        instance.transparentCoversTilemap.enabled = enabled;
    }

    public static void EnableCollisions(bool enable = true)
    {
        // The Collider2D must be on the tilemap's own object.
        instance.solidGroundTilemap.GetComponent<Collider2D>().enabled = enable;
    }

    private void OnDamage(Damage damage)
    {
        CutGrassTile(damage.position, damage.ID);
    }

    private void CutGrassTile(Vector2 worldPosition, int ID)
    {
        Vector3Int cellPos = solidGroundTilemap.WorldToCell(worldPosition);
        TileBase tile = solidGroundTilemap.GetTile(cellPos);
        
        // A damage ID cuts only one tile, unless Hero.instance.isSuperLonk is set. The ID is
        // stored for any non-empty tile, not only leaves. For example, if damage 5 first touches a
        // rock tile, it cannot cut leaves afterwards.
        if ((lastDamageID != ID || Hero.instance.isSuperLonk) && tile != null)
        {
            lastDamageID = ID;
            if (tile.name.Contains("Leaves"))
            {
                removedTiles.Add(cellPos);
                solidGroundTilemap.SetTile(cellPos, null);
                DisplayLeafParticles(cellPos);
            }
        }
    }

    public void RemoveTile(Vector3Int cellPostion)
    {
        // The effect is chosen before the tile is cleared, because DisplayFX reads the tile's name
        // and would find nothing afterwards.
        DisplayFX(cellPostion);
        solidGroundTilemap.SetTile(cellPostion, null);
        // Recorded even when the cell was already empty.
        removedTiles.Add(cellPostion);
    }

    void DisplayFX(Vector3Int cellPostion)
    {
        TileBase tile = solidGroundTilemap.GetTile(cellPostion);
        if (tile != null)
        {
            if (tile.name.Contains("Dirt"))
            {
                DisplayDigParticles(cellPostion);
            }
        }
    }

    private void DisplayLeafParticles(Vector3Int tilePosition)
    {
        if (leafParticlesPrefab != null)
        {
            // Offset half a unit on both axes from the cell origin returned by CellToWorld, which
            // is the centre when cells are one unit wide.
            Vector3 positon = solidGroundTilemap.CellToWorld(tilePosition) + new Vector3(.5f, .5f);
            GameObject go = Instantiate(leafParticlesPrefab, positon, Quaternion.identity);
            // The prefab must carry an AudioSource, or GetComponent returns null here.
            go.GetComponent<AudioSource>().PlayRandomPitch(.85f,1.15f);
        }
    }

    private void DisplayDigParticles(Vector3Int tilePosition)
    {
        if (digParticles != null)
        {
            // One particle system is reused and moved to each dug cell, with
            // inTileDigEffectPosition as the offset inside the cell.
            digParticles.transform.position = solidGroundTilemap.CellToWorld(tilePosition) + (Vector3)inTileDigEffectPosition;
            digParticles.Play();
        }
    }
}
