/*
 * Defines a grid-placed tower that tracks enemies inside its radius, picks one by a cyclable
 * priority and fires projectiles at it on a cooldown, plus the plain save record for its level,
 * priority index, grid cell and prefab ID. SetupClass must run first: it fills the priority table,
 * derives cooldown, cost and damage from towerData, positions the tower and builds the radius
 * child whose TowerRadius feeds enemiesInRange. Trigger events and target deaths call
 * UpdateTargeting, which refreshes target; UpdateClass then runs UpdateFiring each frame, which
 * hands that target to PlayFireAnim and Fire. Level changes go through UpdateStats, which also
 * rescales the radius sprites.
 */
using UnityEngine;
using System.Collections.Generic;
using EnemyExtensions;

/// <summary>
/// Serializable record written by Tower.SaveTower and read by Tower.LoadTower and
/// TowerHandler.CreateTower, which uses towerID to pick the prefab and gridX, gridY as the cell.
/// </summary>
[System.Serializable]
public class TowerSaveData
{
    public int gridX;
    public int gridY;
    /// <summary>
    /// Index into Tower.priorityOrder, so it must be 0 to 3 for SetTargetPriority to accept it.
    /// </summary>
    public int priorityID;
    public int towerLevel = -1;
    public string towerID = string.Empty;

    public TowerSaveData()
    {}
}

public class Tower : GridObject
{
    public delegate void Callback(Tower tower);

    /// <summary>
    /// Source of base cooldown, cost, range and per-level damage; it must be set before SetupClass.
    /// </summary>
    public TowerData towerData;
    public float towerRange;
    private GameObject radiusGO;
    public GameObject towerRadiusPrefab;
    /// <summary>
    /// World size of the radius sprite at scale 1, the divisor that turns a range into a
    /// localScale.
    /// </summary>
    private Vector2 radiusSize;
    private GameObject radiusGO_radius;
    /// <summary>
    /// Circle scaled to the next level's range, drawn alongside the current-range circle.
    /// </summary>
    private GameObject radiusGO_ghost;
    [HideInInspector]
    public EnemyHandler enemyHandler;
    [HideInInspector]
    public int towerLevel = 1;
    [HideInInspector]
    public int towerDamage = 1;
    [HideInInspector]
    public int towerCost;
    [HideInInspector]
    public float towerCooldown = 90;
    [HideInInspector]
    public string towerID = string.Empty;
    [HideInInspector]
    public Enemy target;
    /// <summary>
    /// Seconds since the last shot; it stops growing at towerCooldown and waits there until a shot
    /// can go.
    /// </summary>
    protected float currentCooldown;
    [HideInInspector]
    public string targetPriority;
    private int priorityID;

    // Target priorities
    private string PRIORITY_FIRST = "first enemy";
    private string PRIORITY_LAST = "last enemy";
    private string PRIORITY_LOW_HP = "lowest HP";
    private string PRIORITY_HIGH_HP = "highest HP";
    /// <summary>
    /// Fixed order used for cycling and for saved priority ids; it is filled in SetupClass and
    /// holds nulls before then.
    /// </summary>
    private string[] priorityOrder = new string[4];

    protected float rotationOffset;
    /// <summary>
    /// Captured when a shot starts, so Fire aims at the enemy chosen at that moment even if target
    /// changes before Fire runs.
    /// </summary>
    protected Enemy lockedEnemy;
    public GameObject turretProjectile;
    protected Projectile currentProjectile;
    public Callback OnClick;
    protected bool isSelected;

    [HideInInspector]
    public System.Collections.Generic.List<string> ignoreTargeting = new System.Collections.Generic.List<string>();
    [HideInInspector]
    public float tileSize;
    [HideInInspector]
    public List<Enemy> enemiesInRange = new List<Enemy>();

    [Header("TOWER TARGETING")]
    public bool hitsFlying;
    public bool hitsGround;
    public bool isBuff;

    [Header("SOUNDS")]
    public AudioClip[] shootSound;
    private AudioUnit_Multiple audioSource;

    /// <summary>
    /// Needs towerData, towerRadiusPrefab and gridPos already set, and a scene object named Sounds
    /// carrying an AudioUnit_Multiple.
    /// </summary>
    public virtual void SetupClass()
    {
        UpdateSpriteBounds();

        // Setup targeting
        if (!hitsFlying)
        {
            ignoreTargeting.Add(EnemyTraits.FLYING);
        }
        if (!hitsGround)
        {
            ignoreTargeting.Add(EnemyTraits.GROUNDED);
        }
        // priorityID stays 0, which matches index 0 of the table filled below.
        targetPriority = PRIORITY_FIRST;
        priorityOrder[0] = PRIORITY_FIRST;
        priorityOrder[1] = PRIORITY_LAST;
        priorityOrder[2] = PRIORITY_LOW_HP;
        priorityOrder[3] = PRIORITY_HIGH_HP;

        // Setup general attributes
        towerCooldown = towerData.Cooldown.BASE_VALUE;
        towerCost = towerData.shopItemData.itemCost;
        // Uses the current towerLevel, so LoadTower recomputes damage after restoring a saved
        // level.
        towerDamage = CalculationUtils.CalculateTowerDamage(towerData, towerLevel);
        audioSource = GameObject.Find("Sounds").GetComponent<AudioUnit_Multiple>();

        // Setup grid
        ResetTowerPosition();

        // Add placement tiles and radius
        AddRadius();

        // Deselect Tower
        Deselect();
        // Runs after AddRadius because UpdateRadius needs radiusSize and the radius children it
        // creates.
        UpdateStats();
    }

    private void AddUI()
    {

    }

    private void UpdateUI()
    {

    }

    private void RemoveUI()
    {

    }

    public virtual void ResetTowerPosition()
    {
        SetGridPosition(gridPos);
        Vector3 eig = transform.FindChild("Base").localEulerAngles;
        // A fixed angle, so a loaded tower, which comes here from SetupClass and LoadTower, faces
        // the same way.
        eig.z = 90;
        transform.FindChild("Base").localEulerAngles = eig;
    }

    public Vector3 GetEulersRotation()
    {
        return transform.FindChild("Base").localEulerAngles;
    }

    /// <summary>
    /// Links the prefab's TowerRadius to this tower, so its trigger events add to and remove from
    /// enemiesInRange.
    /// </summary>
    private void AddRadius()
    {
        radiusGO = Instantiate(towerRadiusPrefab, Vector2.zero, Quaternion.identity) as GameObject;
        radiusGO.transform.FindChild("radius").GetComponent<TowerRadius>().tower = this;
        radiusGO.transform.SetParent(transform);
        radiusGO.transform.position = transform.position;
        radiusGO_radius = radiusGO.transform.FindChild("radius").gameObject;
        radiusGO_ghost = radiusGO.transform.FindChild("ghost_radius").gameObject;
        radiusGO_ghost.SetActive(true);
        // Measured before UpdateRadius changes localScale, so it is the sprite's size at scale 1.
        radiusSize = radiusGO_radius.GetComponent<SpriteRenderer>().sprite.bounds.size;
        UpdateRadius();
    }

    /// <summary>
    /// Scales each circle so its width equals the range: with BASE_VALUE 2, BASE_INCREMENT 0.5 and
    /// a 1-unit sprite, level 1 gives scale 2.5 and the ghost, at level 2, gives 3.
    /// </summary>
    private void UpdateRadius()
    {
        float towerScale = GetTowerRange(towerLevel) / radiusSize.x;
        radiusGO_radius.transform.localScale = new Vector3(towerScale, towerScale, 1);

        float towerScale_ghost = GetTowerRange(towerLevel + 1) / radiusSize.x;
        radiusGO_ghost.transform.localScale = new Vector3(towerScale_ghost, towerScale_ghost, 1);
    }

    /// <summary>
    /// Only the SpriteRenderers are switched; the radius objects stay active.
    /// </summary>
    private void ToggleRadius(bool toggle)
    {
        radiusGO_ghost.GetComponent<SpriteRenderer>().enabled = toggle;
        radiusGO_radius.GetComponent<SpriteRenderer>().enabled = toggle;
    }

    public virtual void UpdateTargeting()
    {
        // The current target loses its death callback, re-added below to the target picked, so
        // OnTargetDeath fires once and only for an enemy this tower tracks.
        if (target)
        {
            target.OnDeathCallbacks.Remove(OnTargetDeath);
        }
        if (target && enemiesInRange.IndexOf(target) == -1)
        {
            enemiesInRange.Remove(target);
            target = null;
        }

        // Remove invalid enemies
        for (int i = enemiesInRange.Count - 1; i >= 0; i--)
        {
            // Walks backwards so RemoveAt doesn't shift entries not yet checked; the null test
            // catches destroyed enemies.
            if (enemiesInRange[i] == null || !canTarget(enemiesInRange[i]))
            {
                enemiesInRange.RemoveAt(i);
            }
        }

        // The priority strings differ, so at most one branch assigns target, each querying the
        // pruned list.
        if (targetPriority == PRIORITY_FIRST)
        {
            target = enemyHandler.GetClosestEnemyToEndNode(enemiesInRange);
        }
        if (targetPriority == PRIORITY_LAST)
        {
            target = enemyHandler.GetFarthestEnemyToEndNode(enemiesInRange);
        }
        if (targetPriority == PRIORITY_LOW_HP)
        {
            target = enemyHandler.GetEnemyLeastHP(enemiesInRange);
        }
        if (targetPriority == PRIORITY_HIGH_HP)
        {
            target = enemyHandler.GetEnemyMostHP(enemiesInRange);
        }
        if (target)
        {
            target.OnDeathCallbacks.Add(OnTargetDeath);
        }
    }

    /// <summary>
    /// Drops the dead enemy before retargeting, so it can't be picked again.
    /// </summary>
    private void OnTargetDeath(GameObject enemy)
    {
        enemiesInRange.Remove(enemy.GetComponent<Enemy>());
        UpdateTargeting();
    }

    /// <summary>
    /// False as soon as any trait is ignored: with hitsFlying off, FLYING is in the list and a
    /// flying enemy is skipped. An enemy with no traits passes.
    /// </summary>
    private bool canTarget(Enemy enemy)
    {
        foreach (string trait in enemy.enemyTraits)
        {
            if (ignoreTargeting.IndexOf(trait) > -1)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// An id outside 0 to 3 throws IndexOutOfRangeException; a valid one retargets at once under
    /// the new rule.
    /// </summary>
    public void SetTargetPriority(int id)
    {
        priorityID = id;
        targetPriority = priorityOrder[priorityID];
        UpdateTargeting();
    }

    /// <summary>
    /// From 3 the increment gives 4, which equals the length 4, so it wraps to 0.
    /// </summary>
    public void ToggleTargetingPriority()
    {
        var currentPriority = priorityID;
        currentPriority++;

        if (currentPriority >= priorityOrder.Length)
        {
            currentPriority = 0;
        }

        SetTargetPriority(currentPriority);
    }

    public virtual void UpdateClass()
    {
        UpdateFiring();
    }

    /// <summary>
    /// Without a target the Base keeps its current facing.
    /// </summary>
    public virtual void UpdateRotation()
    {
        if (target != null)
        {
            Quaternion rotationAmount = Utils_ValueTween.RotateTo(transform.position, transform.rotation, target.transform.position, 200f);
            RotateTower(rotationAmount);
        }
    }

    /// <summary>
    /// Sets the world rotation first, then adds rotationOffset to the local z angle so subclasses
    /// can shift the facing.
    /// </summary>
    void RotateTower(Quaternion rotateAmount)
    {
        transform.FindChild("Base").rotation = rotateAmount;

        Vector3 eig = transform.FindChild("Base").localEulerAngles;
        eig.z += rotationOffset;
        transform.FindChild("Base").localEulerAngles = eig;
    }

    /// <summary>
    /// The base fires at once; Turret replaces this with an animation and doesn't call Fire here.
    /// </summary>
    public virtual void PlayFireAnim()
    {
        Fire();
    }

    protected virtual bool CanFire()
    {
        return true;
    }

    /// <summary>
    /// With towerCooldown 1 and 0.02-second frames, about 50 frames accumulate before a shot; the
    /// firing frame resets to 0 and adds no time.
    /// </summary>
    private void UpdateFiring()
    {
        if (currentCooldown >= towerCooldown)
        {
            // Checking if the selected enemy is null
            if (target == null || !CanFire())
            {
                // currentCooldown stays at its full value, so the tower shoots on the first frame
                // a target is available.
                return;
            }

            // Passing on the selected enemy to the bulle that's being fired
            lockedEnemy = target;

            PlayFireAnim();

            // Resetting cooldown
            currentCooldown = 0;
        }
        else
        {
            currentCooldown += Time.deltaTime;
        }
    }

    /// <summary>
    /// Passes the locked enemy's GameObject, or null when none was locked, along with the current
    /// damage.
    /// </summary>
    protected virtual void Fire()
    {
        GameObject enemyTarget = null;

        // Checking if there's a selected enemy
        if (lockedEnemy != null)
        {
            enemyTarget = lockedEnemy.gameObject;
        }

        // Passing on the selected enemy to the bulle that's being fired
        GameObject TurretProjectileGO = Instantiate(turretProjectile, transform.position, Quaternion.identity) as GameObject;
        Projectile TurretProjectile = TurretProjectileGO.GetComponent<Projectile>();
        TurretProjectile.audioSource = audioSource;
        TurretProjectileGO.GetComponent<Projectile>().Setup(enemyTarget, towerDamage);
        currentProjectile = TurretProjectile;

        if (TurretProjectile != null)
        {
            // Shares the list object, so later changes to this tower's ignoreTargeting reach
            // projectiles already in flight.
            TurretProjectile.ignoreTargeting = ignoreTargeting;
        }

        PlayFireSound();
    }

    // On click select tower
    public override void OnMouseDown()
    {
        // Clicks select only while mouse input is enabled and the edit screen is showing.
        if (GameplayStats.mouseDisabled)
        {
            return;
        }

        if (gameplay.screenManager.screenState != gameplay.screenManager.SCREENSTATE_EDIT)
        {
            return;
        }

        OnClick(this);
        base.OnMouseDown();
    }

    public virtual void Select()
    {
        ShowPlacementTiles();
        isSelected = true;
        ToggleRadius(true);
    }

    /// <summary>
    /// Also run by SetupClass, so a new tower starts with its radius hidden.
    /// </summary>
    public virtual void Deselect()
    {
        isSelected = false;
        HidePlacementTiles();
        ToggleRadius(false);
    }

    public virtual void ToggleHighlight(bool highlightToggle)
    {

    }

    /// <summary>
    /// While selected, the radius shows only while snapped to the grid, and the ghost's colour
    /// follows its TweenImage, which carries the fade started in UpgradeTower.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (!isSelected)
        {
            return;
        }

        ToggleRadius(isSnappedToGrid);
        radiusGO_ghost.GetComponent<SpriteRenderer>().color = radiusGO_ghost.GetComponent<TweenImage>().ReturnColor();
    }

    /// <summary>
    /// No coins change here; TowerHandler.UpgradeTower deducts them before calling this.
    /// </summary>
    public void UpgradeTower()
    {
        towerLevel++;
        UpdateStats();

		GameplayStats.achievementStats.towerUpgrades++;

		// Tracks the highest level any single tower has reached.
		if (GameplayStats.achievementStats.mostSingleTowerLevel <= towerLevel)
		{
			GameplayStats.achievementStats.mostSingleTowerLevel = towerLevel;
		}

        // Starts the ghost at opaque white and tweens it to transparent, flashing the next range
        // after an upgrade.
        radiusGO_ghost.GetComponent<TweenImage>().currentColor = new Color(1,1,1,1);
		radiusGO_ghost.GetComponent<TweenImage>().targetColor = new Color(1,1,1,0);
    }

    /// <summary>
    /// Only damage and the radius depend on level; cooldown and cost keep their SetupClass values.
    /// </summary>
    private void UpdateStats()
    {
        towerDamage = CalculationUtils.CalculateTowerDamage(towerData, towerLevel);
        UpdateRadius();
        UpdateUI();
    }

    /// <summary>
    /// Linear in level: level 0 is BASE_VALUE, so level 3 with base 2 and increment 0.5 gives 3.5.
    /// </summary>
    private float GetTowerRange(int towerLevel)
    {
        return towerData.Range.BASE_VALUE + (towerLevel * towerData.Range.BASE_INCREMENT);
    }

    /// <summary>
    /// Runs after SetupClass and overwrites its defaults: priority first, then stats for the
    /// restored level, then a re-snap to the saved cell.
    /// </summary>
    public void LoadTower(TowerSaveData data)
    {
        towerLevel = data.towerLevel;
        priorityID = data.priorityID;
        gridPos = new Vector2(data.gridX, data.gridY);
        towerID = data.towerID;

        SetTargetPriority(priorityID);

        UpdateStats();
        ResetTowerPosition();
    }

    /// <summary>
    /// The cast to int truncates any fractional grid coordinate.
    /// </summary>
    public TowerSaveData SaveTower()
    {
        return new TowerSaveData()
        {
            towerLevel = towerLevel,
            towerID = towerID,
            priorityID = priorityID,
            gridX = (int)gridPos.x,
            gridY = (int)gridPos.y
        };
    }

    /// <summary>
    /// The int overload of Random.Range excludes its maximum, so any index from 0 to Length-1 can
    /// come up.
    /// </summary>
    public void PlayFireSound()
    {
        if (shootSound.Length > 0)
        {
            audioSource.PlaySound(shootSound[Random.Range(0, shootSound.Length)]);
        }
    }

    /// <summary>
    /// Deactivates every child, then reactivates the radius object, itself a child created by
    /// AddRadius.
    /// </summary>
    private void HideTower()
    {
        for(int i = 0; i < this.transform.childCount; i++)
        {
            this.transform.GetChild(i).gameObject.SetActive(false);
        }

        radiusGO.SetActive(true);
    }

    private void ShowTower()
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            this.transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    protected override void OnPositionChange()
    {
        base.OnPositionChange();
        UpdateUI();
    }

    /// <summary>
    /// Taking the tower out of TowerHandler.towerArray is the caller's job; SellTower does that
    /// first.
    /// </summary>
    public void Remove()
    {
        RemoveUI();
        Destroy(this.gameObject);
    }
}
