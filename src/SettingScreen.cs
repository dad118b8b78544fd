using UnityEngine;

using UnityEngine.UI;


/// <summary>
/// Shows the sound state (M toggles it) and the health of the last enemy placed.
/// </summary>
public class SettingScreen : ScreenUI {
  public Text soundTF;
  public Text enemyHealthTF;

  public override void StartClass () {
    base.StartClass();
    screenButton.StartClass(SelectScreen);
  }

  public override void SelectScreen () {
    if (GameplayStats.mouseDisabled) {
      return;
    }

    OnClick("SETTING");
    base.SelectScreen();
  }

  public void OnUpdate () {
    soundTF.text = GameplayStats.soundMuted ? "Sound: OFF" : "Sound: ON";

    enemyHealthTF.text = string.Empty;
    if (gameplay.enemyHandler.lastPlacedEnemy != null) {
      enemyHealthTF.text = gameplay.FormatCoins(gameplay.enemyHandler.lastPlacedEnemy.GetComponent<Enemy>().currentHealth);
    }
  }
}
