/*
 * Manages the drag-and-drop preview used to place a tower: a PlacementTower built from a prefab
 * and shown with the map's placement tiles. Drags, tile clicks and releases all end in
 * OnPositionChange, which reports through OnChange whether the preview's cell is empty and where
 * it is, then refreshes tiles and radius. A release onto an out-of-bounds, path or occupied cell
 * sends the preview back to its previous position. SetupClass must run before Show or Hide, and
 * OnChange must be set before any move, as it is invoked directly.
 */
using UnityEngine;

public class TowerPlacementUI 
{
    public delegate void Callback(bool isEmpty, Vector2 gridPos);

    /// <summary>
    /// Copied into the preview at creation, so set it before SetupClass.
    /// </summary>
    public bool hideRadius;
    private GameObject towerContainer;
    public Gameplay gameplay;
    public PlacementTower placementTower;
    public Callback OnChange;

    public TowerPlacementUI(Gameplay gameplay, GameObject towerContainer)
    {
        this.towerContainer = towerContainer;
        this.gameplay = gameplay;
    }

    public void SetupClass()
    {
        // Create prefab GO and setup
        CreatePlacementTower();
    }

    public void Show(Vector2 position, bool beginDrag = false)
    {
        ShowPlacementTower(position, beginDrag);
        ShowPlacementTiles();
    }

    public void Hide()
    {
        HidePlacementTiles();
        HidePlacementTower();
    }

    private void CreatePlacementTower()
    {
        // Instantiate Prefab
        placementTower = (Object.Instantiate(Resources.Load("Game/Towers/Shop/Placement Tower Prefab"), towerContainer.transform.position, Quaternion.identity) as GameObject).GetComponent<PlacementTower>();
        placementTower.transform.SetParent(towerContainer.transform);

        // Setup
        placementTower.hideRadius = hideRadius;
        // Releases and drags of the preview both route back into this class.
        placementTower.OnReleaseTower = ReleaseTowerPlacement;
        placementTower.OnDrag_C = OnPositionChange;
        placementTower.gameplay = gameplay;
        placementTower.SetupClass("Turret");
        HidePlacementTower();
    }

    // Callbacks

    private void ClickPlacementTile(PlacementTile tile)
    {
        Vector2 tilePos = new Vector2(tile.gridNode.gridX, tile.gridNode.gridY);

        // An occupied cell is ignored; otherwise the preview jumps to the tile and goes through
        // the same release check as a drag.
        if (tile == null || gameplay.towerHandler.GetTowerAtPosition(tilePos))
        {
            return;
        }

        // Move PT to TT
        Vector2 tilePosition = tile.transform.position;
        placementTower.SetPosition(tilePosition, false);

        // Release Placement
        ReleaseTowerPlacement();
        OnPositionChange();
    }

    /* Towers */

    public void SetTowerID(string id)
    {
        placementTower.SetTowerID(id);
        OnPositionChange();
    }

    /* PlacementTower */

    private void ShowPlacementTower(Vector2 pos, bool beginDrag = false)
    {
        // A tile pinned by an earlier release fixes the preview to that cell; otherwise it goes to
        // the given position.
        if (gameplay.towerHandler.selectedPlacementTile == null)
        {
            placementTower.SetPosition(pos, true);
        }
        else
        {
            Vector2 tilePos = new Vector2(gameplay.towerHandler.selectedPlacementTile.gridNode.gridX, gameplay.towerHandler.selectedPlacementTile.gridNode.gridY);
            placementTower.SetGridPosition(tilePos);
        }

        if (beginDrag)
        {
            // Forwards a mouse press so the preview starts dragging at once.
            placementTower.OnMouseDown();
        }

        // When already visible, the move is kept but OnChange isn't fired again here.
        if (placementTower.gameObject.activeInHierarchy)
        {
            return;
        }

        placementTower.gameObject.SetActive(true);

        OnPositionChange();
    }

    /* Placement Tiles */

    private void ShowPlacementTiles()
    {
        gameplay.map.ShowPlacementTiles();

        var placementTiles = gameplay.map.GetPlacementTiles();
        for (int i = 0; i < placementTiles.Count; i++)
        {
            // Handlers are reattached on every show, so each tile click runs this class's release
            // logic.
            placementTiles[i].OnClick = ClickPlacementTile;
        }
    }

    private void UpdatePlacementTiles()
    {
        HidePlacementTiles();
        ShowPlacementTiles();
    }

    private void HidePlacementTiles()
    {
        gameplay.map.HidePlacementTiles();
    }

    private void HidePlacementTower()
    {
        // Clears the pinned tile, so the next Show places the preview freely.
        gameplay.towerHandler.selectedPlacementTile = null;
        placementTower.gameObject.SetActive(false);
    }

    public void ReleaseTowerPlacement()
    {
        // The bounds test comes first in the condition below, so tileArray is never indexed with
        // an out-of-range cell.
        Vector2 previousPos = placementTower.previousPos;
        Vector2 gridPos = placementTower.gridPos;

        // Revert to last position if no PT available
        if (GridUtils.PosOutOfBounds(gridPos) || gameplay.map.tileArray[(int)gridPos.x, (int)gridPos.y].GetComponent<Tile>().gridNode.isPath || gameplay.towerHandler.GetTowerAtPosition(gridPos))
        {
            placementTower.SetPosition(previousPos, true);
            // Re-read so the lookups below use the reverted cell.
            gridPos = placementTower.gridPos;
        }

        Tile tile = null;

        // The tile is looked up from the release position, or the one reverted to.
        if (!GridUtils.PosOutOfBounds(gridPos))
        {
            tile = gameplay.map.tileArray[(int)gridPos.x, (int)gridPos.y].GetComponent<Tile>();

            // If tile doesn't contain tower set PT to TT
            if (placementTower.CheckIfEmptyTile(placementTower.gridPos))
            {
                // Pins this tile; ShowPlacementTower reuses it on the next Show.
                gameplay.towerHandler.selectedPlacementTile = tile.placementTile.GetComponent<PlacementTile>();

                // Place tower (TilePos)
                placementTower.SetGridPosition(gridPos);
            }
        }

        OnPositionChange();
    }

    private void OnPositionChange()
    {
        OnChange(placementTower.CheckIfEmptyTile(placementTower.gridPos), placementTower.gridPos);
        UpdatePlacementTiles();
        // Hidden first, then shown only for an empty cell the preview is snapped to.
        placementTower.HideRadius();

        if (placementTower.CheckIfEmptyTile(placementTower.gridPos) && placementTower.isSnappedToGrid)
        {
            placementTower.ShowRadius();
        }
    }
}
