using UnityEngine;

using UnityEngine.UI;


/// <summary>
/// The edit screen holds the shop and the tower panel; only one of the two shows at a time.
/// </summary>
public class EditScreen : ScreenUI {
  public Text descTF;

  public Shop shop;
  public UpgradeUI upgradeUI;

  public override void AwakeClass (Gameplay gameplay) {
    base.AwakeClass(gameplay);

    shop.AwakeClass(gameplay);
    upgradeUI.AwakeClass(gameplay);
  }

  public override void StartClass () {
    base.StartClass();
    screenButton.StartClass(SelectScreen);

    shop.StartClass();
    upgradeUI.StartClass();
  }

  public override void SelectScreen () {
    if (GameplayStats.mouseDisabled) {
      return;
    }

    OnClick("EDIT");
    base.SelectScreen();
  }

  public override void ToggleScreen (bool isActive) {
    base.ToggleScreen(isActive);

    if (isActive) {
      shop.ShowShop();
    } else {
      gameplay.towerHandler.DeselectTower();
      shop.HideShop();
      upgradeUI.Hide();
    }
  }

  /// <summary>
  /// A selected tower swaps the shop for its panel; null swaps back while this screen is shown.
  /// </summary>
  public void OnTowerInteraction (Tower tower) {
    if (tower != null) {
      shop.HideShop();
      upgradeUI.Show(tower);
    } else {
      upgradeUI.Hide();

      if (screenActive) {
        shop.ShowShop();
      }
    }
  }

  public void UpdateText () {
    descTF.text = shop.selectedSlot.slotItem.itemName;
  }

  public void OnUpdate () {
  }
}
