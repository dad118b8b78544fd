using UnityEngine;

/// <summary>
/// Pulses the edit button once for each shop item that becomes affordable while the edit screen is
/// not shown.
/// </summary>
public class NotificationHandler {
  ScreenManager screenManager;
  NotificationData data = new NotificationData();

  public void SetupClass (ScreenManager screenManager) {
    this.screenManager = screenManager;
  }

  /// <summary>
  /// Runs on every coin change.
  /// </summary>
  public void TickClass () {
    if (screenManager.screenState == screenManager.SCREENSTATE_EDIT) {
      return;
    }

    foreach (ShopItem item in screenManager.editScreen.shop.GetAffordableItems()) {
      if (data.notifiedItems.IndexOf(item.itemName) == -1) {
        data.notifiedItems.Add(item.itemName);
        screenManager.editScreen.screenButton.ShowNotification();
      }
    }
  }

  public NotificationData SaveData () {
    return data;
  }

  public void LoadData (NotificationData data) {
    if (data != null) {
      this.data = data;
    }
  }
}
