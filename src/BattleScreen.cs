/*
 * Battle screen that shows wave, enemy count and tap-damage upgrade details, and turns touches
 * into tap attacks and coin pickups. StartClass wires the wave buttons to the wave handler and
 * routes enemy damage reports to the main health bar. OnUpdate, called by the screen manager while
 * the battle state is current, refreshes costs, labels and button states and then polls touches. A
 * new touch damages the nearest enemy within tapRange; a moving touch collects nearby coins.
 */
using UnityEngine;

using UnityEngine.UI;

using System;


public class BattleScreen : ScreenUI {
  public Text waveTF;
  public Text tapDamageTF;
  public Text upgradeCostTF;
  public Text nextTapDamageTF;
  public Text enemiesTF;

  public Button button_upgrade;
  public Button button_incrementWave;
  public Button button_decrementWave;

  public NotificationButton notification_incrementWave;

  HealthBar_Main mainHealthBar;

  int tapUpgradeCost;

  public GameObject tapSlashPrefab;
  float tapRange = 200f;

  public override void StartClass () {
    base.StartClass();
    // The screen button calls SelectScreen, which sends "BATTLE" through OnClick; the screen
    // manager points OnClick at its ToggleScreen.
    screenButton.StartClass(SelectScreen);

    button_incrementWave.onClick.AddListener(gameplay.waveHandler.IncreaseWave);
    button_decrementWave.onClick.AddListener(gameplay.waveHandler.DecreaseWave);

    mainHealthBar = transform.FindChild("Enemy Health Bar").GetComponent<HealthBar_Main>();
    // The enemy handler reports damage through this delegate; the health bar only reacts when the
    // damaged enemy is its current target.
    gameplay.enemyHandler.updateMainEnemyHealthBar = mainHealthBar.OnEnemyDamage;
    UnPauseSound();
  }

  public override void SelectScreen () {
    if (GameplayStats.mouseDisabled) {
      return;
    }

    OnClick("BATTLE");
    base.SelectScreen();
  }

  public override void ToggleScreen (bool isActive) {
    base.ToggleScreen(isActive);

    // Music plays at 0.75 volume while the battle screen is shown and drops to 0.5 while it is
    // hidden.
    musicSource.source.volume = 0.75f;
    if (!isActive)
      musicSource.source.volume = 0.5f;
  }

  public void OnUpdate () {
    // Priced at the next level, so the button shows what buying level + 1 costs; UpdateButton
    // reads this value, so it must be set first.
    tapUpgradeCost = CalculationUtils.CalculateUpgradeCost_TapDamage(GameplayStats.tap_damage_LEVEL + 1);

    UpdateButton();

    waveTF.text = "Wave " + gameplay.waveHandler.waveID.ToString();
    upgradeCostTF.text = gameplay.FormatCoins(tapUpgradeCost);
    
    int currentTap = CalculationUtils.CalculateTapDamage(GameplayStats.tap_damage_LEVEL);
    int nextTap = CalculationUtils.CalculateTapDamage(GameplayStats.tap_damage_LEVEL + 1);
    
    tapDamageTF.text = gameplay.FormatCoins(currentTap);
    // Shows only the gain from upgrading, e.g. 10 damage now and 15 at the next level gives "+ 5".
    nextTapDamageTF.text = "+ " + gameplay.FormatCoins(nextTap - currentTap);

    if (gameplay.waveHandler.isBoss) {
      enemiesTF.text = "BOSS";
    } else {
      // Normal waves show remaining kills over the wave total; boss waves show only BOSS.
      enemiesTF.text = gameplay.enemyHandler.enemiesLeftToKill + " / " + gameplay.waveHandler.enemiesThisWave;
    }

    OnMouse();
  }

  // Button
  void UpdateButton () {
    // Moving to the next wave is dimmed and disabled until the current wave is complete.
    if (!gameplay.waveHandler.waveComplete) {
      button_incrementWave.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
      button_incrementWave.interactable = false;
    } else {
      button_incrementWave.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
      button_incrementWave.interactable = true;
    }

    // Wave 1 is the lowest, so the decrement button is hidden there.
    if (gameplay.waveHandler.waveID == 1) {
      button_decrementWave.gameObject.SetActive(false);
      button_decrementWave.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
      button_decrementWave.interactable = false;
    } else {
      button_decrementWave.gameObject.SetActive(true);
      button_decrementWave.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
      button_decrementWave.interactable = true;
    }

    // The upgrade is only offered when the coin total covers tapUpgradeCost.
    if (gameplay.coinAmount < tapUpgradeCost) {
      button_upgrade.GetComponent<Image>().color = new Color(.5f, .5f, .5f, 1f);
      button_upgrade.interactable = false;
    } else {
      button_upgrade.GetComponent<Image>().color = new Color(1f, 1f, 1f);
      button_upgrade.interactable = true;
    }
  }

  // On Mouse
  void OnMouse () {
    // Touches that began this frame trigger a tap and moving touches a coin check; both handlers
    // read Input.mousePosition, not myTouch.position.
    foreach (Touch myTouch in Input.touches) {
      if (myTouch.phase == TouchPhase.Began)
        HandleTap();
      if (myTouch.phase == TouchPhase.Moved)
        HandleMoveMouse();
    }
  }

  bool HasMouseMoved () {
    return (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0);
  }

  // Mouse Handler
  void HandleTap () {
    if (GameplayStats.mouseDisabled) {
      return;
    }

    // The screen point goes to world space and then into the Map's local space, the same space
    // used for the enemy lookup and for placing the slash effect.
    Vector2 mousePos = gameplay.transform.FindChild("Container").FindChild("Map").InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
    int tapDamage = CalculationUtils.CalculateTapDamage(GameplayStats.tap_damage_LEVEL);

    Vector2 mapBounds = gameplay.map.GetMapBounds();
    // Only taps inside the map's vertical band count; with mapBounds.y of 800, a local y of -5 or
    // -900 is rejected and -400 accepted.
    if (-mousePos.y < 10f || -mousePos.y > mapBounds.y) {
      return;
    }

    // With an enemy within tapRange (200) of the tap, a randomly rotated slash is spawned there
    // and destroyed after one second, the tap is counted, and the enemy is damaged and made the
    // health bar's target; with none, the bar drops its target.
    Enemy closestEnemy = gameplay.enemyHandler.GetClosestEnemyToPoint(mousePos, tapRange);
    if (closestEnemy) {
      GameObject slash = UnityEngine.Object.Instantiate(tapSlashPrefab);
      slash.transform.SetParent(gameplay.transform.FindChild("Container").FindChild("Map").transform);
      slash.transform.localPosition = mousePos;
      slash.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 360));
      Destroy(slash, 1f);
      GameplayStats.achievementStats.tapsMade ++;

      // Enemy
      closestEnemy.DamageEnemy(tapDamage, true);
      mainHealthBar.ClickedEnemy(closestEnemy);
    } else {
      mainHealthBar.RemoveTarget();
    }
  }

  void HandleMoveMouse () {
    Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    CheckCoins(mousePos);
  }

  void CheckCoins (Vector2 mousePos) {
    // Iterating from the end keeps the indices valid if collecting a coin removes it from
    // coinArray.
    for (int a = gameplay.enemyHandler.coinArray.Count - 1; a >= 0; a --) {
      if (GetDistance(mousePos, gameplay.enemyHandler.coinArray[a].transform.localPosition) < 100f) {
        gameplay.enemyHandler.coinArray[a].GetComponent<Coin>().CollectCoin();
      }
    }
  }

  /// <summary>
  /// Manhattan distance (|dx| + |dy|), so the 100-unit pickup area is a diamond: a point 60 across
  /// and 50 up scores 110 and misses, though it is about 78 away in a straight line.
  /// </summary>
  float GetDistance (Vector2 aPos, Vector2 bPos) {
    return Mathf.Abs(aPos.x - bPos.x) + Mathf.Abs(aPos.y - bPos.y);
  }
}
