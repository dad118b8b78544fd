using UnityEngine;

/// <summary>
/// Converts between grid tiles and positions. Tile (x, y) has its corner at (x, -y) times the tile
/// size inside the map's "Container/Map", as Map places the tiles.
/// </summary>
public static class GridUtils
{
    public static Map map;
    public static float scaleMultiplier = 1.0f;

    /// <summary>
    /// Map-local corner of a tile. Add 0.5 to both coordinates for its centre.
    /// </summary>
    public static Vector2 GridPosToPos(Vector2 gridPos)
    {
        return new Vector2(gridPos.x * map.tileSize, -gridPos.y * map.tileSize);
    }

    /// <summary>
    /// The tile under a world point. Left of or above the map gives negative coordinates.
    /// </summary>
    public static Vector2 PosToGridPos(Vector2 pos)
    {
        Vector2 localPos = map.transform.FindChild("Container/Map").InverseTransformPoint(pos);
        return new Vector2(Mathf.Floor(localPos.x / map.tileSize), Mathf.Floor(-localPos.y / map.tileSize));
    }

    public static bool PosOutOfBounds(Vector2 gridPos)
    {
        return gridPos.x < 0 || gridPos.y < 0 || gridPos.x >= map.mapSize_X || gridPos.y >= map.mapSize_Y;
    }
}
