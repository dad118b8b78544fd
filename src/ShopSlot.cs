/*
 * Shop slot that spawns its ShopItem from an item ID, forwards the item's clicks to the shop with
 * itself as argument, and greys the item out while coins fall short of its cost.
 */
using UnityEngine;

public class ShopSlot : MonoBehaviour {

    // Reference
    public Gameplay gameplay;

    public Shop shop;

    [HideInInspector]
    public ShopItem slotItem;

    public GameObject shopItemPrefab; // might need to be assigned in the inspector

    public string itemID = "undefined";

    bool isEnabled;

    public delegate void Callback(ShopSlot slot);
    public Callback OnClick;

    public void SetupClass()
    {
        // convert string id into actual item
        // display icon if it has one

        if(itemID == "undefined"){
            // An undefined ID leaves slotItem null; enabling, disabling, selecting and deselecting
            // all check for that.
            return;
        }

        TowerData itemData = shop.GetTowerData(itemID);

        GameObject itemGO = Instantiate(shopItemPrefab, Vector2.zero, Quaternion.identity) as GameObject;
        itemGO.transform.SetParent(transform);
        itemGO.transform.localPosition       = Vector2.zero;

        // setup slot data
        slotItem                = itemGO.GetComponent<ShopItem>();
        slotItem.OnClick        = ClickedItem;
        slotItem.Setup (itemData, gameplay);

        EnableSlot();
    }

    public void EnableSlot()
    {
        // Because of the isEnabled guard, the colour tween restarts only on a change even though
        // UpdateSlot runs every frame; isEnabled starts false, so the EnableSlot call in setup
        // enables the item.
        if (slotItem == null || isEnabled) {
            return;
        }

        isEnabled = true;
        slotItem.EnableItem();
    }

    public void DisableSlot()
    {
        if (slotItem == null || !isEnabled) {
            return;
        }

        isEnabled = false;
        slotItem.DisableItem();
    }

    void ClickedItem()
    {
        if(GameplayStats.mouseDisabled)
        {
            return;
        }

        OnClick(this);
    }

    public void Select(bool doTween = true)
    {
        // Select is blocked while the mouse is disabled, but Deselect is not, so resets still go
        // through.
        if(GameplayStats.mouseDisabled)
        {
            return;
        }

        if (slotItem != null) {
            slotItem.Select(doTween);
        }
    }

    public void Deselect(bool doTween = true)
    {
        if(slotItem != null) {
            slotItem.Deselect(doTween);
        }
    }

    public bool canBuy{
        get{ return gameplay.coinAmount >= slotItem.GetComponent<ShopItem>().itemCost; }
    }

    public void UpdateSlot(float currentCoinAmount)
    {
        // Disabled while short of coins, enabled as soon as coins suffice.
        if (slotItem != null && currentCoinAmount < slotItem.GetComponent<ShopItem>().itemCost)
        {
            DisableSlot();
        }
        else
        {
            EnableSlot();
        }
    }

    public void ResetSlot()
    {
        Deselect (false);
    }
}
