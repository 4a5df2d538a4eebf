// Stand-in for Unity's tilemaps (GridLayout, UnityEngine.Tilemaps): a dictionary of tiles on unit
// cells placed by the object's transform (position and scale); nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public class GridLayout : Behaviour
    {
        public Vector3Int WorldToCell(Vector3 worldPosition)
        {
            Vector3 o = transform.position, s = transform.lossyScale;
            return new Vector3Int(Mathf.FloorToInt((worldPosition.x - o.x) / s.x), Mathf.FloorToInt((worldPosition.y - o.y) / s.y),
                Mathf.FloorToInt(s.z == 0 ? 0 : (worldPosition.z - o.z) / s.z));
        }

        public Vector3 CellToWorld(Vector3Int cellPosition)
        {
            Vector3 o = transform.position, s = transform.lossyScale;
            return new Vector3(o.x + cellPosition.x * s.x, o.y + cellPosition.y * s.y, o.z + cellPosition.z * s.z);
        }
    }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject { }

    public class Tile : TileBase { }

    public class Tilemap : GridLayout
    {
        Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();
        public TileBase GetTile(Vector3Int position) => tiles.TryGetValue(position, out var t) ? t : null;
        /// <summary>A null tile removes the cell's tile.</summary>
        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) tiles.Remove(position); else tiles[position] = tile;
        }
    }

    public class TilemapCollider2D : Collider2D { }
}
