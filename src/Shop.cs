/*
 * Runs the tower shop: StartClass gathers the ShopSlot children, routes their clicks into
 * SelectSlot and builds the coin and confirm panels, which ShowUI swaps through currentUI. Each
 * frame Update refreshes slot affordability and picks confirm when the selected item sits on an
 * empty tile, coin otherwise. Buying places the item on a free tile; confirming builds the tower,
 * charges its cost and resets selection to the first slot. AwakeClass must run before StartClass
 * because slots receive the gameplay reference.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

using EnemyExtensions;

public class Shop : MonoBehaviour
{
    Map                         map;

    // Reference
    public    Gameplay          gameplay;

    public    Text              tower_damage_tf;

    public    Text              tower_description_tf;

    TowerPlacementUI            towerPlacementUI;

    Transform                   slotContainer;

    public    ShopSlot[]        shopSlots;

    public    ShopSlot          selectedSlot;

    /// <summary>
    /// Slot selected before the current one, kept so the next selection can take over its grid
    /// position and deselect it.
    /// </summary>
    ShopSlot                    previousSlot;

    // audio
    public    AudioClip         buySound;
    public    AudioClip         coinSound;

    // UI
    public    ShopUI            currentUI;

    public    CoinUI            coinUI;

    public    ConfirmUI         confirmUI;

    [HideInInspector]
    public    string            UI_STATE_coin              = "Coin";

    [HideInInspector]
    public    string            UI_STATE_confirm           = "Confirm";

    public    string            UI_STATE                   = string.Empty;

    public void AwakeClass(Gameplay game)
    {
        gameplay = game;
        map      = gameplay.map;
    }

    void CreateTowerPlacementUI()
    {
        towerPlacementUI            = new TowerPlacementUI(gameplay, gameObject); // place into its own UI class
        towerPlacementUI.OnChange   = null;
        towerPlacementUI.SetupClass();
    }

    // slot-related code

    public void StartClass ()
    {
        slotContainer = transform.FindChild("Shop").FindChild("Slots").FindChild("Shop Slots");
        shopSlots     = new ShopSlot[slotContainer.childCount];

        for (int slotIndex = 0; slotIndex < slotContainer.childCount; slotIndex++) {

            Debug.Log(slotContainer.GetChild(slotIndex) + " - " + slotIndex);

            // get slot shizz
            shopSlots[slotIndex]                = slotContainer.GetChild(slotIndex).GetComponent<ShopSlot>();
            shopSlots[slotIndex].shop           = this;
            shopSlots[slotIndex].gameplay       = gameplay;
            // The shop and gameplay references are assigned first because SetupClass asks the shop
            // for tower data and passes gameplay on to the item.
            shopSlots[slotIndex].SetupClass();
            shopSlots[slotIndex].OnClick        = OnClickSlot;
        }

        SetupUI();
        ShowUI (UI_STATE_coin);
    }

    void OnClickSlot(ShopSlot slot)
    {
        if (GameplayStats.mouseDisabled) {
            return;
        }

        SelectSlot(slot, true);
    }

    void SelectSlot(ShopSlot slot, bool beginDrag = false)
    {
        if (GameplayStats.mouseDisabled) {
            return;
        }

        // grab selected slot
        selectedSlot     = slot;

        // deselect previous
        if(previousSlot != null)
        {
            // Switching slots while the old item sits on the grid moves the new item to the same
            // cell; e.g. a previous item at (3, 2) puts the new item at (3, 2).
            if (previousSlot != selectedSlot &&
                previousSlot.slotItem.isSnappedToGrid)
            {
                selectedSlot.slotItem.SetGridPosition (previousSlot.slotItem.gridPos);
            }

            // Runs after the position copy, because deselecting resets the previous item back to
            // its slot.
            previousSlot.Deselect();

            // A drag starts only when some slot was already selected and the newly selected item
            // is off the grid.
            if(!selectedSlot.slotItem.isSnappedToGrid){
                selectedSlot.slotItem.BeginDrag();
            }
        }

        // select slot

        selectedSlot.Select();
        // Remembered for the next selection; clicking the same slot again deselects and reselects
        // it without the position copy.
        previousSlot     = slot;

        // update text
        gameplay.screenManager.editScreen.UpdateText();

        ShowUI (UI_STATE_coin);

        tower_damage_tf.text = selectedSlot.slotItem.itemDamage.ToString();
        tower_description_tf.text = selectedSlot.slotItem.itemDescription.ToString();
    }

    public void OnBuyButton()
    {
        // next, find a free spot
        PlacementTile emptyPlacementTile = map.GetEmptyTilePlacement();

        // check for tile
        if(emptyPlacementTile == null){
            return;
        }
        else{
            // Confirm builds at the item's tile, so the item is set onto this one. If no tile is
            // free, the state stays unchanged and the coin UI remains.
            gameplay.towerHandler.selectedPlacementTile = emptyPlacementTile;
            selectedSlot.slotItem.SetGridPosition(new Vector2(emptyPlacementTile.gridNode.gridX, emptyPlacementTile.gridNode.gridY));
        }

        ShowUI (UI_STATE_confirm);
    }

    public void UpdateShop()
    {
        ShowUI (UI_STATE_coin);
        UpdateSlots();
    }

    public void ResetShop()
    {
        DeselectSlots();

        UpdateShop();

        // Requires at least one slot, and does nothing while the mouse is disabled because
        // SelectSlot returns early.
        SelectSlot(shopSlots[0], false);
    }

    public void ShowShop()
    {
        if (gameObject.activeInHierarchy) {
            return;
        }

        gameObject.SetActive (true);
        ResetShop();

        Debug.Log ("SHOW SHOP!!!");
    }

    public void HideShop()
    {
        if (!gameObject.activeSelf) {
            return;
        }

        DeselectSlots();
        gameObject.SetActive (false);
    }

    public void OnConfirm()
    {
        // Only items typed Tower are built; any other type makes confirm a no-op.
        if(selectedSlot.slotItem.itemType == "Tower")
        {
            // cache stuffs
            ShopItem item  = selectedSlot.slotItem;

            // create
            Tower tower = gameplay.towerHandler.CreateTower(null, item);

            GameplayStats.achievementStats.towersBuilt++;

            gameplay.RemoveCoins(item.itemCost);
        
            // The reset returns the shop item to its slot and selects the first slot; the new
            // tower is then selected through the tower handler.
            ResetShop();
            gameplay.towerHandler.SelectTower(tower);

            // find audio manager
            GameObject.Find ("Sounds").GetComponent<AudioUnit_Multiple>().PlaySound(buySound);
            GameObject.Find ("Sounds").GetComponent<AudioUnit_Multiple>().PlaySound(coinSound);
        }
    }

    void DeselectSlots()
    {
        if(selectedSlot)
        {
            selectedSlot.Deselect();
            selectedSlot = null;
        }

        if(previousSlot){
            previousSlot.Deselect();
            previousSlot = null;
        }
    }

    public void OnCancel()
    {
        DeselectSlots();
        DeselectItem();
    }

    // UI
    public void SetupUI()
    {
        // Panels are plain objects, not components; each finds its own child under this shop's
        // transform in Setup.
        coinUI = new CoinUI();
        confirmUI = new ConfirmUI();

        coinUI.shopReference            = this;
        confirmUI.shopReference         = this;

        coinUI.shopContainer            = transform;
        confirmUI.shopContainer         = transform;

        coinUI.Setup();
        confirmUI.Setup();
    }

    public void ShowUI(string interfaceID)
    {
        // An unknown ID hides the current panel and then shows the same one again, because
        // currentUI is left unchanged.
        HideUI();   // hide current interface

        UI_STATE        = interfaceID;

        if (interfaceID == UI_STATE_coin) {
            currentUI   = coinUI; 
        }

        if (interfaceID == UI_STATE_confirm) {
            currentUI   = confirmUI;
        }

        currentUI.Show();
    }

    void HideUI()
    {
        if(currentUI != null)
        {
            currentUI.Hide();
        }
    }

    void Update ()
    {
        UpdateSlots();

        if (selectedSlot) {
            // An empty tile under the selected item shows confirm, anything else shows coin, so
            // Hide and Show run again on every frame.
            if (selectedSlot.slotItem.isCurrentTileEmpty) {
                ShowUI(UI_STATE_confirm);
            }
            else{
                ShowUI(UI_STATE_coin);
            }
        }

        
        if(currentUI != null)
        {
            currentUI.UpdateUI();
            // Neither CoinUI nor ConfirmUI overrides OnChange, so this calls the empty base
            // method.
            currentUI.OnChange();
        }
    }

    public void DeselectItem()
    {
        gameplay.towerHandler.selectedPlacementTile = null;
        ResetShop();
    }

    public void UpdateSlots()
    {
        foreach (ShopSlot slot in shopSlots) {
            slot.UpdateSlot(gameplay.coinAmount);
        }
    }

    public List<ShopItem> GetAffordableItems()
    {
        List<ShopItem> affordableItems = new List<ShopItem>();

        for (int i = 0; i < shopSlots.Length; i++)
        {
            // Empty slots are skipped before canBuy, which reads the item's cost.
            if(shopSlots[i].slotItem != null)
            {
                if(shopSlots[i].canBuy)
                {
                    affordableItems.Add(shopSlots[i].slotItem);
                }
            }
        }

        return affordableItems;
    }

    public TowerData GetTowerData(string itemID)
    {
        return GameplayStats.towerValues.GetTowerData(itemID);
    }
}
