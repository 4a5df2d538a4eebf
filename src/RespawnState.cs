/*
 * Records a respawn point with its id, items, removed tiles and boulders.
 */
using System.Collections.Generic;
using UnityEngine;

public class RespawnState
{
    public Vector2 point;
    public int respawnId;
    public List<ItemTypes> items;
    public List<Vector3Int> removedTiles;
    public List<int> removedBoulders;
}
