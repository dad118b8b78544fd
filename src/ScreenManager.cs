/*
 * Owns the four screens and switches between them by a string state. AwakeClass passes Gameplay to
 * each screen and points their OnClick at ToggleScreen. StartClass starts the screens and opens
 * battle. ToggleScreen hides every screen, pauses the game and shows the requested one, resuming
 * play only for battle. OnUpdate updates the edit and battle screens only while current, and the
 * quest and settings screens on every call.
 */
using UnityEngine;



public class ScreenManager : MonoBehaviour {
  [HideInInspector]
  public Gameplay gameplay;

  public BattleScreen battleScreen;
  public EditScreen editScreen;
  public QuestScreen questScreen;
  public SettingScreen settingScreen;

  public NotificationHandler notificationHandler;
  
  [HideInInspector]
  public string screenState;
  [HideInInspector]
  public string SCREENSTATE_BATTLE = "BATTLE";
  [HideInInspector]
  public string SCREENSTATE_EDIT = "EDIT";
  public string SCREENSTATE_QUEST = "QUEST";
  public string SCREENSTATE_SETTING = "SETTING";

  public ScreenUI selectedScreen;

	public void AwakeClass (Gameplay game) {
    gameplay = game;

    battleScreen.AwakeClass(game);
    editScreen.AwakeClass(game);
    questScreen.AwakeClass(game);
    settingScreen.AwakeClass(game);

    battleScreen.OnClick = ToggleScreen;
    editScreen.OnClick = ToggleScreen;
    questScreen.OnClick = ToggleScreen;
    settingScreen.OnClick = ToggleScreen;

    // Notification Handler
    notificationHandler = new NotificationHandler();
    notificationHandler.SetupClass(this);
  }

  public void StartClass () {
    battleScreen.StartClass();
    editScreen.StartClass();
    questScreen.StartClass();
    settingScreen.StartClass();

    ToggleScreen(SCREENSTATE_BATTLE);
  }

  public void ToggleScreen (string screenID) {
    // Ignored while mouse input is disabled, including the call from StartClass.
    if (GameplayStats.mouseDisabled) {
      return;
    }

    // Choosing the screen that is already open does nothing, so the game isn't paused again.
    if (screenState == screenID) { return; }

    battleScreen.ToggleScreen(false);
    editScreen.ToggleScreen(false);
    questScreen.ToggleScreen(false);
    settingScreen.ToggleScreen(false);

    // Pausing before the checks leaves the game paused on every screen except battle.
    gameplay.PauseGame();

    if (screenID == SCREENSTATE_BATTLE) {
      gameplay.ResumeGame();
      selectedScreen = battleScreen;
    }

    if (screenID == SCREENSTATE_EDIT) {
      selectedScreen = editScreen;
    }

    if (screenID == SCREENSTATE_QUEST) {
      selectedScreen = questScreen;
    }

    if (screenID == SCREENSTATE_SETTING) {
      selectedScreen = settingScreen;
    }

    // An id that matches none of the four states shows whatever selectedScreen already held.
    selectedScreen.ToggleScreen(true);
    screenState = screenID;
  }

  public void ResetScreens () {
    battleScreen.Reset();
    editScreen.Reset();
    questScreen.Reset();
    settingScreen.Reset();
  }

  public void OnUpdate () {
    if (screenState == SCREENSTATE_EDIT) {
      editScreen.OnUpdate();
    }

    if (screenState == SCREENSTATE_BATTLE) {
      battleScreen.OnUpdate();
    }

    questScreen.OnUpdate();
    settingScreen.OnUpdate();
  }

  public NotificationData GetNotificationData () {
    return notificationHandler.SaveData();
  }
}
