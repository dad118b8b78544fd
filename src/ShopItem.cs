/*
 * Draggable shop icon that doubles as a placement preview: Setup loads its name, cost, level-1
 * damage and range from tower data, builds two tweened images and a hidden range circle, and parks
 * it at its slot position. Select shows placement tiles and fades the glow in; Deselect fades it
 * out and snaps the item back to its slot. While it is selected and snapped to the grid its range
 * circle shows, and releasing it over an occupied or off-grid tile sends it back.
 */
using UnityEngine;
using UnityEngine.UI;

using EnemyExtensions;

public class ShopItem : GridObject {

    // events
    public Callback OnClick;

    public delegate void Callback();

    // data

    [HideInInspector]
    public string itemName              = "Undefined";

    [HideInInspector]
    public string itemDescription       = string.Empty;

    [HideInInspector]
    public int    itemCost              = -1;

    [HideInInspector]
    public int    itemDamage;

    [HideInInspector]
    public string itemType              = "Tower";

    TweenImage normalImage;
    TweenImage glowImage;

    // variables
    public Vector3  slotPosition;

    Color enabledColor                  = new Color(1, 1, 1, 1);
    Color disabledColor                 = new Color(1, 0, 0, 1);

    float towerRange;

    // states
    public bool isSelected              = false;

    Vector2 previousGridPos             = new Vector2();

    public AudioClip placeTowerSound;

    GameObject radiusGO;
    public    GameObject  towerRadiusPrefab;

    public void Setup(TowerData itemData, Gameplay gameplay)
    {
        this.gameplay       = gameplay;

        UpdateSpriteBounds();

        slotPosition        = new Vector3(transform.position.x, transform.position.y, 0.0f);
        // z is dropped to 0 so isInSlot can compare against this position.
        SetPosition (slotPosition);

        itemName            = itemData.shopItemData.itemName;
        itemDescription     = itemData.shopItemData.itemDescription;
        itemCost            = itemData.shopItemData.itemCost;

        // Preview range is the base value plus one increment.
        towerRange          = itemData.Range.BASE_VALUE + itemData.Range.BASE_INCREMENT;
        itemDamage          = CalculationUtils.CalculateTowerDamage(itemData, 1);

        transform.FindChild("Art/normal").GetComponent<UnityEngine.UI.Image>().sprite    = itemData.shopItemData.itemSprite;
        transform.FindChild("Art/glow").GetComponent<UnityEngine.UI.Image>().sprite      = itemData.shopItemData.itemSprite_Glow;

        normalImage         = transform.FindChild("Art/normal").gameObject.AddComponent<TweenImage>();
        glowImage           = transform.FindChild("Art/glow").gameObject.AddComponent<TweenImage>();


        // initial states

        // color
        Color normalColor   = Color.white;
        // The glow starts fully transparent; Select and Deselect only change its alpha.
        Color glowColor     = Color.white; glowColor.a = 0; // invis


        // setup tween images

        normalImage.Setup   (slotPosition, normalColor);
        glowImage.Setup     (slotPosition, glowColor);

        normalImage.colorTweenSpeed = 0.05f;
        glowImage.colorTweenSpeed   = 0.05f;

        // The circle must exist before Deselect runs, since Reset toggles it.
        AddRadius ();
        ToggleRadius (false);

        Deselect();
    }

    public void EnableItem(bool doTween = true)
    {
        // Without tweening the current colour jumps at once; the target is set either way so later
        // updates settle on it.
        if (!doTween) {
            normalImage.currentColor = enabledColor;
        }

        normalImage.targetColor = enabledColor;
    }

    public void DisableItem(bool doTween = true)
    {
        if (!doTween) {
            normalImage.currentColor = disabledColor;
        }

        normalImage.targetColor = disabledColor;
    }

    public override void Update()
    {
        // update colors
        normalImage.GetComponent<Image>().color = normalImage.ReturnColor();
        glowImage.GetComponent<Image>().color   = glowImage.ReturnColor();

        if(isSelected){
            ToggleRadius(isSnappedToGrid);
        }

        // Art is full size while dragged or on the grid and 0.75 scale when resting in the slot;
        // any other position keeps the last scale.
        if(dragging || isSnappedToGrid){
            transform.FindChild("Art").localScale = new Vector2(1, 1);
        }
        else if(isInSlot){
            transform.FindChild("Art").localScale = new Vector2(0.75f, 0.75f);
        }

        base.Update();
    }

    public void Select(bool doTween = true)
    {
        ShowPlacementTiles ();

        isSelected                = true;

        if (!doTween) {
            glowImage.currentColor.a = 1.0f;
        }

        glowImage.targetColor.a   = 1.0f;
    }

    public void Deselect(bool doTween = true)
    {
        isSelected                = false;

        if (!doTween) {
            glowImage.currentColor.a = 0.0f;
        }

        glowImage.targetColor.a   = 0.0f;

        Reset();
    }

    protected override void Reset ()
    {
        SetPosition (slotPosition);
        gridPos = new Vector2(-5, -5);

        ToggleRadius (false);

        base.Reset ();
    }

    public override void Release()
    {
        if(GameplayStats.mouseDisabled)
        {
            return;
        }

        // An occupied tile or a position off the grid sends the item back: Deselect resets it to
        // the slot, then Select restores its glow and placement tiles.
        if(!isCurrentTileEmpty || GridUtils.PosOutOfBounds(GridUtils.PosToGridPos(transform.position)) )  // return to original spot!!
        {
            Deselect();
            Select();
        }
        else
        {
            dragging            = false;
            base.Release ();
        }
    }

    protected override void OnPositionChange()
    {
        base.OnPositionChange();

        if (isSnappedToGrid) 
        {
            Vector2 gridPos = GridUtils.PosToGridPos(transform.position);
            // The sound plays once per new cell rather than every frame; previousGridPos starts at
            // (0, 0), so a first snap to cell (0, 0) is silent.
            if (previousGridPos != gridPos)
            {
                GameObject.Find ("Sounds").GetComponent<AudioUnit_Multiple>().PlaySound(placeTowerSound);
                previousGridPos = gridPos;
            }
        }
    }

    public override void OnMouseDown()
    {
        if(GameplayStats.mouseDisabled)
        {
            return;
        }

        // OnClick is assigned by ShopSlot.SetupClass.
        OnClick();
    }

    public void OnMouseUp()
    {
        Release();
    }

    public bool isInSlot{
        get{ return new Vector3(transform.position.x, transform.position.y, 0.0f) == slotPosition; }
    }


    void AddRadius ()
    {
        radiusGO = Instantiate (towerRadiusPrefab, Vector2.zero, Quaternion.identity) as GameObject;
        radiusGO.transform.SetParent (transform);
        radiusGO.transform.position = transform.position;

        UpdateRadius ();
    }

    void UpdateRadius()
    {
        float spriteSize = towerRadiusPrefab.transform.FindChild("radius").GetComponent<SpriteRenderer>().sprite.bounds.size.x;
        // Scale is towerRange divided by the radius sprite's width; e.g. range 3 with a 1.5-wide
        // sprite gives scale 2.
        float ratio = towerRange/spriteSize;
        radiusGO.transform.localScale = new Vector3 (ratio, ratio, 1);
    }

    void ToggleRadius(bool toggle)
    {
        radiusGO.transform.FindChild ("radius").GetComponent<SpriteRenderer>().enabled = toggle;
    }
}
