using UnityEngine;

/// <summary>
/// The chest at the end of the route. It opens once the wave is complete and jerks when an enemy
/// reaches it.
/// </summary>
public class TreasureChest : MonoBehaviour {
    [HideInInspector]
    public Gameplay gameplay;
    [HideInInspector]
    public WaveHandler waveHandler;
    [HideInInspector]
    public bool chestOpen;

    public void Reset() {
        chestOpen = false;
    }

    public void UpdateChest() {
        if (!chestOpen && waveHandler.waveComplete) {
            chestOpen = true;
            OpenChest();
        }
    }

    /// <summary>
    /// Offers the next wave: the notification on the wave button and the Play button.
    /// </summary>
    public void OpenChest() {
        GameplayStats.achievementStats.chestsOpened++;
        gameplay.screenManager.battleScreen.notification_incrementWave.ShowNotification();
        gameplay.AddBattleButton();
    }

    public void JerkChest() {
        GetComponent<JerkObject>().DoJerk();
    }
}
