/*
 * Splash projectile: on hit it damages every enemy in the list the firing tower handed over, adds
 * each hit to the damage stat, then destroys itself.
 */
using UnityEngine;

public class CannonProjectile : Projectile {

    protected override void HitEnemy(Enemy enemy)
    {
        for (int i = 0; i < enemiesInRange.Count; i++) 
        {
            enemy = enemiesInRange[i];

            GameplayStats.achievementStats.damageDealtByTowers += projectileDamage;
            PlayHitSound();
            enemy.DamageEnemy(projectileDamage);
        }

        Destroy (gameObject);
    }
}
