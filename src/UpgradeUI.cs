/*
 * Panel for a selected tower: Show stores the tower and activates the panel, and while it is open
 * Update recomputes the upgrade cost, sell price, button states, targeting icon and texts every
 * frame. Upgrading goes through the tower handler and refreshes the numbers; selling asks for
 * confirmation through a lazily created panel and pays the sell price last computed. Hide destroys
 * that panel so the next request builds a new one.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeUI : MonoBehaviour {

    Gameplay gameplay;

    // - ui
    public Button               btn_upgrade_tower;
    public Button               btn_sell_tower;
    public Button               btn_change_priority_tower;

    public Text                 tf_upgrade_amount;
    public Text                 tf_upgrade_cost;
    public Text                 tf_damage;
    public Text                 tf_desc;
    public Text                 tf_sell_amount;
    public Text                 tf_tower_level;

    Tower                       selectedTower;

    public    GameObject        Sounds;
    int                         upgradeCost;
    int                         sellPrice;

    public    AudioClip         sellSound;
    public    AudioClip         upgradeSound;

    public    GameObject        confirmationPrefab;

    ConfirmationPanel           sellPanel;

    public void AwakeClass(Gameplay gameplay)
    {
        this.gameplay = gameplay;
    }

    public void StartClass()
    {}

    public void Show(Tower selectedTower)
    {
        this.selectedTower = selectedTower;
        gameObject.SetActive (true);

        UpdateButton();
    }

    public void Hide()
    {
        HideConfirmation ();
        // The confirmation is destroyed before the panel is deactivated, so reopening starts
        // without a sell prompt.
        gameObject.SetActive (false);
    }

    void Update()
    {
        // Coins change while the panel is open, so the upgrade button follows them.
        if (selectedTower != null)
        {
            UpdateButton();
        }
        // UpdateText checks for a tower itself, so it can run unconditionally.
        UpdateText();
    }

    public void TogglePriority()
    {
        selectedTower.ToggleTargetingPriority();
        UpdateButton();
    }

    void ShowMoveConfirm(Tower tower)
    {}

    void HideMoveConfirm(Tower tower)
    {}

    void UpdateButton()
    {
        // Cost for the next level, e.g. a level-2 tower uses the level-3 cost; UpdateText displays
        // this cached value.
        upgradeCost = CalculationUtils.CalculateTowerUpgradeCost(selectedTower.towerData, selectedTower.towerLevel+1);
        // The int cast truncates, so a tower value of 255 sells for 25.
        sellPrice   = (int)(gameplay.towerHandler.GetTowerValue(selectedTower) * 0.10f); // get 10 percent of how much all of the tower cost from level 1 (not 100 percent)
        tf_sell_amount.text = sellPrice.ToString();

        // Updates Texts
        btn_change_priority_tower.transform.GetChild(0).GetComponent<Text>().text = selectedTower.targetPriority;

        if(gameplay.coinAmount < upgradeCost)
        {
            btn_upgrade_tower.GetComponent<Image>().color   = new Color(0.5f,0.5f,0.5f, 1.0f);
            btn_upgrade_tower.interactable                  = false;
        }
        else
        {
            btn_upgrade_tower.GetComponent<Image>().color   = new Color(1.0f,1.0f,1.0f, 1.0f);
            btn_upgrade_tower.interactable                  = true;
        }

        // Updates Icons
        transform.FindChild("Tower Upgrades/Priority/target_icon_fly").gameObject.SetActive(false);
        transform.FindChild("Tower Upgrades/Priority/target_icon_grnd").gameObject.SetActive(false);
        transform.FindChild("Tower Upgrades/Priority/target_icon_flygrnd").gameObject.SetActive(false);

        // IndexOf == -1 means the trait is not ignored: neither ignored shows the combined icon,
        // only FLYING ignored shows ground, only GROUNDED ignored shows fly, and both ignored
        // shows no icon.
        if( selectedTower.ignoreTargeting.IndexOf(EnemyExtensions.EnemyTraits.FLYING) == -1 &&
            selectedTower.ignoreTargeting.IndexOf(EnemyExtensions.EnemyTraits.GROUNDED) == -1)
        {
            transform.FindChild("Tower Upgrades/Priority/target_icon_flygrnd").gameObject.SetActive(true);
        }
        else if(selectedTower.ignoreTargeting.IndexOf(EnemyExtensions.EnemyTraits.GROUNDED) == -1)
        {
            transform.FindChild("Tower Upgrades/Priority/target_icon_grnd").gameObject.SetActive(true);
        }
        else if(selectedTower.ignoreTargeting.IndexOf(EnemyExtensions.EnemyTraits.FLYING) == -1)
        {
            transform.FindChild("Tower Upgrades/Priority/target_icon_fly").gameObject.SetActive(true);
        }

        tf_tower_level.text = "Level " + selectedTower.towerLevel.ToString();
    }

    public void UpdateText()
    {
        if(selectedTower != null)
        {
            tf_damage.text = selectedTower.towerDamage.ToString();

            int currentDmg  = CalculationUtils.CalculateTowerDamage(selectedTower.towerData, selectedTower.towerLevel);
            int upgradeDmg  = CalculationUtils.CalculateTowerDamage(selectedTower.towerData, selectedTower.towerLevel+1);

            // Shows the damage gained by one more level, e.g. 10 now and 14 next gives +4.
            tf_desc.text    = "+" + (upgradeDmg - currentDmg);

            tf_upgrade_cost.text = gameplay.FormatCoins( upgradeCost );
        }
    }

    public void UpgradeTower()
    {
        gameplay.towerHandler.UpgradeTower(selectedTower);
        // Recomputed at once so cost, sell price and level text follow the tower after the
        // upgrade.
        UpdateButton();

        // sounds
        Sounds.GetComponent<AudioUnit_Multiple>().PlaySound(upgradeSound);
    }

    public void ShowConfirmation()
    {
        // The panel is built once and reused until HideConfirmation destroys it.
        if(sellPanel == null){
            GameObject confObj  = (Instantiate(confirmationPrefab, Vector2.zero, Quaternion.identity) as GameObject);
            sellPanel           = confObj.gameObject.GetComponent<ConfirmationPanel>();
            sellPanel.transform.SetParent (GameObject.Find("Canvas/Screens/Edit Screen/Gameplay/Towers/UI").transform);
            // setup panel once: SetupClass adds its listeners on every call.
            sellPanel.SetupClass(SellTower);
        }

        sellPanel.desc_tf.text      = "Are you sure you want to sell this tower?";
        // The shown amount is the same 10 percent of the tower value, formatted with no decimals.
        sellPanel.amount_tf.text    = (gameplay.towerHandler.GetTowerValue(selectedTower) * 0.10f).ToString("0");;
    }

    public void HideConfirmation()
    {
        if(sellPanel){
            sellPanel.DestroyThis();
            sellPanel = null;
        }
    }

    public void SellTower()
    {
        // Pays sellPrice as last set by UpdateButton, not a fresh calculation.
        gameplay.towerHandler.SellTower(selectedTower, sellPrice);
        Sounds.GetComponent<AudioUnit_Multiple>().PlaySound(sellSound);
    }
}
