/*
 * Trigger relay on a tower's radius object: an Enemy-tagged collider entering is added once to the
 * tower's enemiesInRange, one leaving is removed, and each change is followed by a retarget.
 */
using UnityEngine;

public class TowerRadius : MonoBehaviour 
{
    public Tower tower;

    void OnTriggerEnter2D(Collider2D collider)
    {
        // Ensure it hasn't been destroyed
        if (tower == null)
        {
            // A destroyed tower also compares equal to null, so triggers on a lingering radius do
            // nothing.
            return;
        }

        if (collider && collider.tag == "Enemy" && tower.enemiesInRange.IndexOf(collider.GetComponent<Enemy>()) == -1)
        {
            tower.enemiesInRange.Add(collider.GetComponent<Enemy>());
            tower.UpdateTargeting();
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        // Ensure it hasn't been destroyed
        if (tower == null)
        {
            return;
        }

        if (collider && collider.tag == "Enemy" && tower.enemiesInRange.IndexOf(collider.GetComponent<Enemy>()) > -1)
        {
            tower.enemiesInRange.Remove(collider.GetComponent<Enemy>());
            tower.UpdateTargeting();
        }
    }
}
