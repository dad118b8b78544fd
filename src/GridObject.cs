using UnityEngine;

/// <summary>
/// Base of everything that stands on a map tile (towers, shop items). A snapped object sits at the
/// centre of its tile; a dragged one follows the mouse and snaps to the tile under it.
/// </summary>
public class GridObject : MonoBehaviour
{
    [HideInInspector]
    public Gameplay gameplay;

    [HideInInspector]
    public Vector2 gridPos;

    [HideInInspector]
    public bool isSnappedToGrid;

    [HideInInspector]
    public bool dragging;

    [HideInInspector]
    public Vector2 spriteBounds;

    public bool isCurrentTileEmpty
    {
        get { return CheckIfEmptyTile(gridPos); }
    }

    /// <summary>
    /// True for a tile on the map that is not a path and holds no tower.
    /// </summary>
    public bool CheckIfEmptyTile(Vector2 tile)
    {
        if (GridUtils.PosOutOfBounds(tile))
        {
            return false;
        }

        return !gameplay.map.grid.nodeArray[(int)tile.x, (int)tile.y].isPath && gameplay.towerHandler.GetTowerAtPosition(tile) == null;
    }

    public void SetGridPosition(Vector2 tile)
    {
        gridPos = tile;
        isSnappedToGrid = true;

        Vector3 position = gameplay.transform.FindChild("Container/Map").TransformPoint(GridUtils.GridPosToPos(new Vector2(tile.x + 0.5f, tile.y + 0.5f)));
        position.z = 0;
        transform.position = position;

        OnPositionChange();
    }

    /// <summary>
    /// On the map and with snapToGrid, the object snaps to the tile under position; otherwise it
    /// moves there unsnapped.
    /// </summary>
    public void SetPosition(Vector3 position, bool snapToGrid = true)
    {
        Vector2 tile = GridUtils.PosToGridPos(position);

        if (snapToGrid && !GridUtils.PosOutOfBounds(tile))
        {
            SetGridPosition(tile);
            return;
        }

        gridPos = tile;
        isSnappedToGrid = false;

        position.z = 0;
        transform.position = position;

        OnPositionChange();
    }

    public void BeginDrag()
    {
        dragging = true;
    }

    /// <summary>
    /// One tile of the map at its current scale.
    /// </summary>
    public void UpdateSpriteBounds()
    {
        spriteBounds = new Vector2(gameplay.map.tileSize, gameplay.map.tileSize);
    }

    public void ShowPlacementTiles()
    {
        gameplay.map.ShowPlacementTiles();
    }

    public void HidePlacementTiles()
    {
        gameplay.map.HidePlacementTiles();
    }

    public virtual void Update()
    {
        if (dragging)
        {
            SetPosition(Camera.main.ScreenToWorldPoint(Input.mousePosition), true);
        }
    }

    public virtual void OnMouseDown()
    {
    }

    public virtual void Release()
    {
        dragging = false;
    }

    protected virtual void Reset()
    {
        dragging = false;
    }

    protected virtual void OnPositionChange()
    {
    }
}
