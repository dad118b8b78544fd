/*
 * Flies a shot in a straight line at an aim point predicted from a ghost copy of the target, then
 * damages the first eligible enemy it touches. Setup must run after spawning: it reads the ghost's
 * position and picks a per-frame speed so the shot covers the Manhattan distance in timeToTarget
 * seconds. GenerateSpeed then splits that speed into signed x and y steps. Update adds those steps
 * each frame, and OnTriggerEnter2D filters enemies by trait before HitEnemy applies damage,
 * records stats, plays a sound and destroys the shot.
 */
using UnityEngine;
using System.Collections.Generic;

public class Projectile : MonoBehaviour {
	
	[HideInInspector]
	public Transform target;
	[HideInInspector]
	public List<Enemy> enemiesInRange;
	[HideInInspector]
	public List<string> ignoreTargeting = new List<string>();
	
	protected int projectileDamage;
	public GameObject ghostEnemyPrefab;
	public float timeToTarget = 2;
	float moveSpeed = 0.05f;
	
	float bulletX, bulletY, differenceX, differenceY, totalDifference;
	Vector2 speed;
	float targetX, targetY;
	// Set by the first hit, so a projectile that touches two enemies in one step hits once.
	bool hit;
	
	[Header ("SOUNDS")]
	public AudioClip[] hitSounds;
	public AudioUnit_Multiple audioSource;
	
	public void Setup (GameObject target, int projectileDamage) {
		// With no target there is nothing to aim at, so the projectile removes itself before any
		// field is used.
		if (target == null) {
			Destroy (gameObject);
			return;
		}
		
		this.projectileDamage = projectileDamage;
		this.target = target.transform;
		RotateTo (target);
		
		GhostEnemy actualGhostEnemy = Instantiate (ghostEnemyPrefab, target.transform.localPosition, target.transform.rotation).GetComponent<GhostEnemy> ();
		
		Enemy targetEnemy = target.GetComponent<Enemy>();
		actualGhostEnemy.ExtractStats(targetEnemy);
		actualGhostEnemy.transform.SetParent(targetEnemy.transform.parent);
		actualGhostEnemy.transform.localPosition = targetEnemy.transform.localPosition;
		actualGhostEnemy.GetPositionInSeconds (timeToTarget);
		
		targetX = actualGhostEnemy.transform.position.x;
		targetY = actualGhostEnemy.transform.position.y;
		
		
		float distanceX = Mathf.Abs (targetX - transform.position.x);
		float distanceY = Mathf.Abs (targetY - transform.position.y);
		float totalDistance = distanceX + distanceY;
		
		// For example, a Manhattan distance of 4 with a target rate of 60 and timeToTarget of 2
		// gives 4/60/2, about 0.033 per frame.
		moveSpeed = totalDistance/(Application.targetFrameRate);
		moveSpeed /= timeToTarget;
		
		GenerateSpeed ();
		
		// Update keeps stepping past the aim point, so this timed destroy ends a shot that hits
		// nothing after 20 seconds.
		Destroy (gameObject, 20);
	}
	
	void GenerateSpeed () {
		bulletX = transform.position.x;
		bulletY = transform.position.y;
		differenceX = Mathf.Abs (targetX - bulletX);
		differenceY = Mathf.Abs (targetY - bulletY);
		totalDifference = differenceX + differenceY;
		
		speed = GenerateSpeed (new Vector2 (bulletX, bulletY), new Vector2 (targetX, targetY), moveSpeed);
		
		// The helper returns magnitudes only, so the signs are set here from which side of the
		// target the bullet starts on.
		if (bulletX > targetX)
			speed.x = -speed.x;
		if (bulletY > targetY)
			speed.y = -speed.y;
	}
	
	void Update () {
		bulletX = TweenValue (bulletX, targetX, speed.x);
		bulletY = TweenValue (bulletY, targetY, speed.y);
		
		transform.position = new Vector2 (bulletX, bulletY);
	}
	
	public static float TweenValue (float fromValue, float toValue, float incrementSpeed, bool ratioSpeed = false) {
		// Scaling by targetFrameRate times deltaTime turns the per-frame step into a time-based
		// one; at a rate of 60 with deltaTime 1/60 the factor is 1.
		incrementSpeed *= (Application.targetFrameRate)*Time.deltaTime;
		
		fromValue += incrementSpeed;
		
		return fromValue;
	}
	
	void OnTriggerEnter2D (Collider2D collider) {
		if (!hit && collider && collider.tag == "Enemy") {
			Enemy enemy = collider.GetComponent<Enemy> ();
	
			for (int i = 0; i < enemy.enemyTraits.Count; i++) {
				// An enemy with any ignored trait is skipped without setting hit, so the shot
				// passes through and stays live.
				if (ignoreTargeting.IndexOf (enemy.enemyTraits [i]) > -1)
					return;
			}
			
			hit = true;
			HitEnemy (enemy);
		}
	}
	
	protected virtual void HitEnemy (Enemy enemy) {
		GameplayStats.achievementStats.damageDealtByTowers += projectileDamage;
		PlayHitSound ();
		
		enemy.DamageEnemy (projectileDamage, false);
		Destroy (gameObject);
	}
	
	Vector2 GenerateSpeed (Vector2 fromSpeed, Vector2 toSpeed, float speed) {
		float x = 0;
		float y = 0;

		differenceX = Mathf.Abs (toSpeed.x - fromSpeed.x);
		differenceY = Mathf.Abs (toSpeed.y - fromSpeed.y);
		totalDifference = differenceX + differenceY;
		
		if (Mathf.Max (differenceX, differenceY) == differenceX) {
			// The larger axis takes its share of the total and the other axis takes the rest, so
			// the two steps sum to speed; for example, from (0,0) to (3,1) x is 3/4 and y is 1/4.
			x = differenceX / totalDifference;
			y = 1-x;
		} else {
			y = differenceY / totalDifference;
			x = 1-y;
		}
		
		return new Vector2 (x*speed, y*speed);
	}
	
	void RotateTo (GameObject target) {
		Vector3 pos = target.transform.position;
		pos -= transform.position;
		float angle = Mathf.Atan2 (pos.y, pos.x) * Mathf.Rad2Deg;
		transform.rotation = Quaternion.AngleAxis (angle, Vector3.forward);
	}
    
	public void PlayHitSound () {
		audioSource.PlaySound (hitSounds[Random.Range (0, hitSounds.Length)]);
	}
}
