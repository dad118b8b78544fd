/*
 * Health bar for the enemy the player last tapped, with its name, a heart icon, a health figure
 * and a two-layer bar. ClickedEnemy switches the target and applies the latest damage.
 * OnEnemyDamage, also reached through the enemy handler's delegate, rescales the bar and jerks the
 * heart and text only for the current target. Each SetScale restarts a 0.15 second cooldown, and
 * once it runs out Update moves the white layer to the inner bar's width.
 */
using UnityEngine;

using UnityEngine.UI;



public class HealthBar_Main : MonoBehaviour {
	public Text tf_enemy_name;
	public Text tf_enemy_level;
	public Text tf_enemy_health;
	public HeartIcon heartIcon;

	public Gameplay gameplay;

	public Enemy target;

	public GameObject healthBar_Inner;
	public GameObject healthBar_Inner_White;

	TweenImage healthBar_Inner_Tween;
	TweenImage healthBar_Inner_White_Tween;

	bool setWhite;
	float currentCooldown;
	float scalePercentage = 1f;
	float healthBarScale = 1f;

	float whiteCooldown = 0.15f;

	void Start () {
		// Looks up the Gameplay on the object named Game, replacing any value set in the
		// inspector.
		gameplay = GameObject.Find("Game").GetComponent<Gameplay>();
		healthBar_Inner_Tween = healthBar_Inner.GetComponent<TweenImage>();
		healthBar_Inner_White_Tween = healthBar_Inner_White.GetComponent<TweenImage>();

		healthBar_Inner_Tween.SetTweenTime(1f);
		healthBar_Inner_White_Tween.SetTweenTime(0.5f);
	}

	void CheckEnemyState () {
		if (target == null || target.currentHealth <= 0) {
			RemoveTarget();
		}
	}

	void Update () {
 		healthBar_Inner.transform.localScale = healthBar_Inner_Tween.ReturnScale();
		healthBar_Inner_White.transform.localScale = healthBar_Inner_White_Tween.ReturnScale();

		// While the cooldown runs, the white bar stays put; when it ends, UpdateWhite moves it
		// once and sets setWhite, so it doesn't repeat until the next SetScale.
		if (!setWhite) {
			if (currentCooldown > 0) {
				currentCooldown -= Time.deltaTime;
			} else {
				UpdateWhite();
			}
		}

		if (target) {
			// The figure comes from the displayed bar width, not currentHealth, so it counts down
			// with the tween: startHealth 200 with the bar at 0.4 shows 80.
			tf_enemy_health.text = gameplay.FormatCoins(target.startHealth * healthBar_Inner.transform.localScale.x);
		} else {
			tf_enemy_name.text = string.Empty;
			tf_enemy_health.text = string.Empty;
		}
	}

	public void ClickedEnemy (Enemy enemy) {
		// A dead enemy stops the heart and leaves the current target unchanged.
		if (enemy.currentHealth <= 0) {
			heartIcon.StopHeart();
			return;
		}

		if (target != enemy) {
  		RemoveTarget();
  		ChangeTarget(enemy);
  	}

  	CheckEnemyState();
  	OnEnemyDamage(enemy);
	}

	public void OnEnemyDamage (Enemy enemy) {
		if (target != null && enemy == target) {
			SetScale(enemy.currentHealth / enemy.startHealth);

			// Jerk
			heartIcon.jerkObject.DoJerk();
			tf_enemy_health.GetComponent<JerkObject>().DoJerk();
		}
	}

	public void RemoveTarget () {
		target = null;
	}

	public void ChangeTarget (Enemy enemy) {
		heartIcon.StartHeart();
		target = enemy;

		// Starts at previousHealth, so the bar opens at the health from before the latest hit, and
		// the OnEnemyDamage call that follows in ClickedEnemy tweens it down to currentHealth.
		scalePercentage = target.previousHealth / target.startHealth;
		SetScale(scalePercentage);

		healthBar_Inner_Tween.targetScale.x = scalePercentage;
		healthBar_Inner_White_Tween.targetScale.x = scalePercentage;
		// Setting currentScale as well as targetScale snaps both bars to the new enemy's value
		// instead of tweening from the old target's width.
		healthBar_Inner_Tween.currentScale.x = scalePercentage;
		healthBar_Inner_White_Tween.currentScale.x = scalePercentage;

		ResetCooldown();
		tf_enemy_name.text = target.enemyName;
	}

	public void SetScale(float amt) {
		// Overkill gives a negative ratio, which is clamped to an empty bar.
		if (amt < 0) {
			amt = 0;
		}

		setWhite = false;
		ResetCooldown();

		healthBarScale = amt;
		healthBar_Inner_Tween.targetScale.x = healthBarScale;
	}

	void ResetCooldown () {
		setWhite = false;
		currentCooldown = whiteCooldown;
	}

	void UpdateWhite () {
		setWhite = true;
		healthBar_Inner_White_Tween.targetScale.x = healthBarScale;
	}
}
