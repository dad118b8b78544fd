using UnityEngine;

/// <summary>
/// The draggable tower preview of TowerPlacementUI. It reports drags and its release, and shows
/// its "radius" child unless hideRadius is set.
/// </summary>
public class PlacementTower : GridObject
{
    public delegate void Callback();

    public bool hideRadius;
    public Callback OnReleaseTower;
    public Callback OnDrag_C;

    [HideInInspector]
    public Vector2 previousPos;

    [HideInInspector]
    public string towerID = string.Empty;

    public void SetupClass(string towerID)
    {
        SetTowerID(towerID);
        HideRadius();
    }

    public void SetTowerID(string id)
    {
        towerID = id;
    }

    public void HideRadius()
    {
        transform.FindChild("radius").gameObject.SetActive(false);
    }

    public void ShowRadius()
    {
        if (!hideRadius)
        {
            transform.FindChild("radius").gameObject.SetActive(true);
        }
    }

    // Begins a drag from where the tower stands; the release reverts there when the tile is taken.
    public override void OnMouseDown()
    {
        previousPos = transform.position;
        BeginDrag();
    }

    void OnMouseUp()
    {
        Release();
    }

    public override void Release()
    {
        base.Release();
        OnReleaseTower();
    }

    protected override void OnPositionChange()
    {
        base.OnPositionChange();

        if (dragging)
        {
            OnDrag_C();
        }
    }
}
