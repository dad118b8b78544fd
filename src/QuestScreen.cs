using UnityEngine;

using UnityEngine.UI;


/// <summary>
/// Lists the achievements. Goals are checked every frame, shown or not, and a new level notifies on
/// the quest button.
/// </summary>
public class QuestScreen : ScreenUI {
  public Text questTF;

  [HideInInspector]
  public AchievementManager achievementManager;

  public override void AwakeClass (Gameplay gameplay) {
    base.AwakeClass(gameplay);
    achievementManager = new AchievementManager();
  }

  /// <summary>
  /// Runs after Gameplay.LoadGameplay, so the saved levels are in loadedAchievementData.
  /// </summary>
  public override void StartClass () {
    base.StartClass();
    screenButton.StartClass(SelectScreen);

    achievementManager.LoadData();
  }

  public override void SelectScreen () {
    if (GameplayStats.mouseDisabled) {
      return;
    }

    OnClick("QUEST");
    base.SelectScreen();
  }

  public void OnUpdate () {
    if (achievementManager.CheckAchievements()) {
      screenButton.ShowNotification();
    }

    if (screenActive) {
      questTF.text = achievementManager.GetText();
    }
  }
}
