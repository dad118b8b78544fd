using UnityEngine;

/// <summary>
/// One map tile: its node, the path sprites Map picks from, its art (child 0) and the placement
/// tile shown where a tower can go.
/// </summary>
public class Tile : MonoBehaviour
{
    [HideInInspector]
    public Node gridNode;

    public Sprite tile_id_LEFT_START;
    public Sprite tile_id_LEFT_END;
    public Sprite tile_id_TOP;
    public Sprite tile_id_BOTTOM;
    public Sprite tile_id_LEFT;
    public Sprite tile_id_RIGHT;
    public Sprite tile_id_TOPLEFT;
    public Sprite tile_id_TOPRIGHT;
    public Sprite tile_id_BOTTOMLEFT;
    public Sprite tile_id_BOTTOMRIGHT;
    public Sprite tile_id_MIDDLE;

    public GameObject placementTile;

    /// <summary>
    /// Handed on to the placement tile, which calls it when clicked.
    /// </summary>
    public PlacementTile.Callback OnClick
    {
        get { return placementTile.GetComponent<PlacementTile>().OnClick; }
        set { placementTile.GetComponent<PlacementTile>().OnClick = value; }
    }

    /// <summary>
    /// gridNode must be set first.
    /// </summary>
    public void SetupClass()
    {
        placementTile.GetComponent<PlacementTile>().gridNode = gridNode;
        HidePlacementTile();
    }

    public void SetScale(Vector3 scale)
    {
        transform.localScale = scale;
    }

    public void SetMaterial(Sprite sprite)
    {
        transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = sprite;
    }

    public void SetColor(Color color)
    {
        transform.GetChild(0).GetComponent<SpriteRenderer>().color = color;
    }

    public void ShowPlacementTile()
    {
        placementTile.SetActive(true);
        placementTile.GetComponent<PlacementTile>().Reset();
    }

    public void HidePlacementTile()
    {
        placementTile.SetActive(false);
    }
}
