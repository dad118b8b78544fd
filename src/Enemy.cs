using UnityEngine;
using System.Collections.Generic;
using System;
using EnemyExtensions;

/// <summary>
/// Script for one enemy on a grid path. The EnemyHandler assigns path, tileSize, gameplay, health
/// and callbacks, then calls SetupClass, and drives UpdateClass every frame.
/// </summary>
public class Enemy : MonoBehaviour
{
	/// <summary>
	/// Invoked with the enemy's own GameObject; used for reaching the path end and for death.
	/// </summary>
	public delegate void Callback(GameObject enemy);
	/// <summary>
	/// Invoked from DamageEnemy with the raw damage, before health is clamped at 0.
	/// </summary>
	public delegate void DamageCallback(GameObject enemy, int dmg);
	[HideInInspector]
	public Gameplay gameplay;
	
	/// <summary>
	/// If true, this enemy is a boss
	/// </summary>
	[HideInInspector]
	public bool isBoss = false;

	/// <summary>
	/// The path. this is where the enemy will move towards first
	/// </summary>
	[HideInInspector]
	public Pathfinding_Path path;
	
	/// <summary>
	/// The path's ID. this is the current index of the path list
	/// </summary>
	[HideInInspector]
	public int pathID;

	/// <summary>
	/// The current health.
	/// </summary>
	[HideInInspector]
	public float currentHealth;

	/// <summary>
	/// The previous health.
	/// </summary>
	[HideInInspector]
	public float previousHealth;

	/// <summary>
	/// The maximum coin drop.
	/// </summary>
	[HideInInspector]
	public float coinDrop;

	/// <summary>
	/// The starting health.
	/// </summary>
	[HideInInspector]
	public float startHealth;

	/// <summary>
	/// The movement speed.
	/// </summary>
	[HideInInspector]
	public float SPEED;

	/// <summary>
	/// The movement speed multiplier. this is a bonus speed on top of the base speed
	/// </summary>
	public float Speed = 3;

	/// <summary>
	/// The health bar.
	/// </summary>
	private HealthBar healthBar;

	/// <summary>
	/// The health multiplier. How much more HP this has than the base HP
	/// </summary>
	public float healthMultiplier = 1f;

	/// <summary>
	/// The speed multiplier. How much faster this is mvoing based on touch
	/// </summary>
	[HideInInspector] public float SpeedMultiplier = 1f;

	/// <summary>
	/// The slow speed modifier. How much slower this is moving based on hit skill
	/// </summary>
	[HideInInspector] public float SpeedModifier = 1f;

	[Header("TRAITS")]
	public bool isFlying = false;
	[HideInInspector]
	public bool isImmuneToMagic = false;

	/// <summary>
	/// The enemy's shadow
	/// </summary>
	private GameObject shadowGO;

	private Vector2 shadowOffset;

	/// <summary>
	/// The enemy's name
	/// </summary>
	public string enemyName = string.Empty;

	[HideInInspector]
	public string enemyID = string.Empty;

	[HideInInspector]
	public int enemyLevel = 1;

	/// <summary>
	/// The coin drops
	/// </summary>
	[HideInInspector]
	public float[] coinDrops;
	private int coinsToDrop;
	private float coinIncrement;
	[HideInInspector]
	public int maxCoins = 1;

	/// <summary>
	/// The 'walk' animation ID. used for when the walk animation changes during navigation
	/// </summary>
	[HideInInspector]
	public string ANIMID_walk = "walk";

	/// <summary>
	/// The art container. used to store sprites & artwork for this enemy
	/// </summary>
	[HideInInspector]
	public Transform artContainer;

	/// <summary>
	/// The callbacks. called when certain events occur
	/// </summary>
	public Callback OnReachedEnd;
	[HideInInspector]
	public List<Callback> OnDeathCallbacks = new List<Callback>();
	[HideInInspector]
	public DamageCallback OnEnemyDamage;

	/// <summary>
	/// The enemy traits. used for the mage to purify (and other traits will be added in the future)
	/// </summary>
	[HideInInspector]
	public List<string> enemyTraits = new List<string>();

	/// <summary>
	/// The text container. used to create text dynamically as a child of this object
	/// </summary>
	[HideInInspector]
	public GameObject textContainer;

	private Vector2 jerkForce = new Vector2(-35, 35);
	private float jerkOffsetX = 0f;
	private float jerkOffsetY = 0f;
	private float JerkSpeed = 10f;
	private float ReturnSpeed = 5f;
	private float resetSpeedMod = 0f;

	/// <summary>
	/// The color of the spirte while this is iced
	/// </summary>
	public Color freezeColor = new Color32(109, 188, 255, 255);

	/// <summary>
	/// The size of a grid tile. this is mostly used to calculate where an enemy should start spawning off screen
	/// </summary>
	[HideInInspector]
	public float tileSize = 0f;

	/// <summary>
	/// The offset variable. used to shift enemies around randomly in the grid
	/// </summary>
	private Vector2 offset;

	/// <summary>
	/// If true, mark this enemy as forced dead. this disables coin drops and other score related information
	/// </summary>
	[HideInInspector]
	public bool forcedKill = false;

	/// <summary>
	/// If true, mark this enemy as dead. this disables most functionality relating to enemies
	/// </summary>
	[HideInInspector]
	public bool isDead = false;

	/// <summary>
	/// The audio clip that plays when taking damage
	/// </summary>
	/// ------------------------------------------
	/// SOUNDS:
	/// ------------------------------------------
	[Header("SOUNDS")]
	public AudioClip[] hitSounds;
	public AudioClip[] deathSounds;
	private AudioUnit_Multiple multipleSoundUnit;

	void Awake ()
	{
		// The int overload of Random.Range excludes the max, so each enemy gets a fixed vertical
		// shift from -25 to 24. ApplyScale adds it to every node, so the enemy keeps one lane for
		// its whole walk.
		offset = new Vector2(0, UnityEngine.Random.Range(-25, 25));

		// Requires a child named "Shadow". Its starting local position is the gap that
		// UpdateMovement keeps between the shadow and the art.
		shadowGO = transform.FindChild("Shadow").gameObject;
		shadowOffset = shadowGO.transform.localPosition;
	}

	/// <summary>
	/// Sets up the class. Called after this has been spawned in by the waveHandler
	/// </summary>
	public virtual void SetupClass ()
	{
		// An empty name falls back to the ID that EnemyHandler set when spawning.
		if (enemyName == string.Empty){
			enemyName = enemyID;
		}

		if (isFlying){
			AddTrait(EnemyTraits.FLYING);
		}

		// setup starting and current health
		artContainer = transform.FindChild("Art").GetChild(0);

		/* create the health bar */
		healthBar = Instantiate(Resources.Load<GameObject>("Game/Enemies/UI/Health Bar")).GetComponent<HealthBar>();
		healthBar.transform.SetParent(transform.FindChild("Health Container"));
		healthBar.transform.localPosition = new Vector2();
		/* ----------------------*/

		SetHealth(startHealth * healthMultiplier);
		// SetHealth has just applied healthMultiplier to the health the handler set. Example: 100
		// with a multiplier of 1.5 gives 150 for start, current and previous health.
		previousHealth = startHealth;

		// path and tileSize must already be assigned, since ApplyScale uses both to place the
		// enemy on the path's start position.
		transform.localPosition = ApplyScale(path.pathData.startPos.x, path.pathData.startPos.y);

		ApplyRotation();

		UpdateValues ();

		multipleSoundUnit = GameObject.Find("Game/Utils/Sounds").GetComponent<AudioUnit_Multiple>();

		// SPEED holds the base speed. UpdateMovement rebuilds Speed from it and SpeedModifier
		// every frame.
		SPEED = Speed;

	}

	/// <summary>
	/// Plays an animation
	/// </summary>
	private void PlayAnim(string animID)
	{
		// The Animator is optional; art without one just skips playback.
		if (artContainer.GetComponent<Animator>() != null){
			artContainer.GetComponent<Animator>().Play(animID);
		}
		
	}

	/// <summary>
	/// Sets the health of this object. called by other objects such as the wave handler
	/// </summary>
	/// <param name="health">Health.</param>
	public void SetHealth (float health)
	{
		// Resets current health to full and rebuilds the coin thresholds, so calling it mid-fight
		// also resets pending coin drops.
		startHealth = health;
		currentHealth = startHealth;
		UpdateValues();
	}

	/// <summary>
	/// Adds a trait to this enemy. The only current trait is FLYING, which allows it to bypass mages
	/// </summary>
	/// <param name="trait">Trait.</param>
	public void AddTrait(string trait)
	{
		enemyTraits.Add(trait);
	}

	/// <summary>
	/// Updates certain values in this enemy. called after setting the health & whenever it moves within the grid
	/// </summary>
	public void UpdateValues ()
	{
		// Splits health into maxCoins equal steps. Example: 100 HP and 4 coins give thresholds 75,
		// 50, 25, 0, reversed to [0, 25, 50, 75]. The check then starts at index 3, which is 75,
		// and works downward.
		coinIncrement = startHealth / maxCoins;
		coinDrops = new float[maxCoins];
		for (int i = 0; i < maxCoins; i++){
			coinDrops[i] = startHealth - (coinIncrement * (i + 1));
		}

		System.Array.Reverse (coinDrops);

		// Index of the highest unpassed threshold. -1 means every coin has been dropped.
		coinsToDrop = (maxCoins - 1);
	}

	/// <summary>
	/// Gets the coin value this enemy dropped, or 0 if it didn't drop a coin
	/// </summary>
	/// <returns>The coin.</returns>
	public float GetEnemyCoin ()
	{
		// All thresholds have been passed, so nothing more can drop.
		if (coinsToDrop == -1){
			return 0;
		} 

		float coin = 0;

		// At most one coin per call, even if one hit crosses several thresholds. Each coin is
		// worth coinDrop / maxCoins; with 40 and 4 that is 10.
		if (currentHealth <= coinDrops[coinsToDrop]){
			coin = (coinDrop / maxCoins);
			coinsToDrop --;
		}

		return coin;
	}

	/// <summary>
	/// Rotation calculated by grabbing the next couple of nodes and only taking their state.
	/// Using those states, it is much easier to figure out what dirction we're heading towards.
	/// Simplifying to the left or right drastically reduces code, in this case, it's only one node ahead.
	/// </summary>
	private void ApplyRotation ()
	{
		float targetX = 0f;
		float targetY = 0f;

		// Looks two nodes ahead of pathID, so the path needs at least pathID + 3 nodes when this
		// runs.
		Vector2 _pos = ApplyScale (path.GetPathNodes()[pathID + 2].gridX, path.GetPathNodes()[pathID + 2].gridY);
		targetX = _pos.x;
		targetY = _pos.y;

		Vector2 targetPos = new Vector2 (targetX, targetY);
		artContainer.localEulerAngles = Utils_ValueTween.RotateToEulers (transform.localPosition, artContainer.rotation, targetPos, 3);
	}

	/// <summary>
	/// Gets the rotation towards a point from a certain point
	/// </summary>
	/// <returns>The rotation.</returns>
	/// <param name="toPosition">Goal.</param>
	/// <param name="fromPosition">Start.</param>
	private Quaternion GetRotation (Vector2 toPosition, Vector2 fromPosition)
	{
		// Angle in degrees about the Z axis from the horizontal. A target straight above gives 90.
		Vector2 difference = toPosition - fromPosition;
		float toRotation = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;  
		Quaternion new_target_rot = Quaternion.AngleAxis (toRotation, Vector3.forward);

		return new_target_rot;
	}

	/// <summary>
	/// Applies the sorting layer. this is used mainly for shadows
	/// </summary>
	/// <param name="obj">Object.</param>
	private void ApplySortingLayer (GameObject obj)
	{
		Renderer enemyArtRenderer = artContainer.GetComponent<Renderer>();
		Renderer thisRenderer = obj.GetComponent<Renderer>();

		thisRenderer.sortingLayerID = enemyArtRenderer.sortingLayerID;
		// One order above the enemy art, so the object draws in front of it on the same layer.
		thisRenderer.sortingOrder = enemyArtRenderer.sortingOrder + 1;
	}

	/// <summary>
	/// Updates the class. called every frame when enemy is alive
	/// </summary>
	public void UpdateClass ()
	{
		UpdateMovement ();
		UpdateDamageJerk ();
	}

	/// <summary>
	/// Damages (hits) the enemy.
	/// </summary>
	/// <param name="dmg">Dmg.</param>
	public void DamageEnemy (int dmg, bool isTap = false)
	{
		if (isTap){
			PlayDamageSound();
		}
		previousHealth = currentHealth;
		
		currentHealth -= dmg;
		// Called without a null check, so a damage callback must be assigned. Listeners see health
		// before the clamp below, which may be negative.
		OnEnemyDamage(gameObject, dmg);
		
		AddDamageTF(healthBar.transform.position, dmg.ToString ());

		// The clamp keeps the health bar scale between 0 and 1.
		if (currentHealth < 0){
			currentHealth = 0;
		}

		healthBar.SetScale ((currentHealth / startHealth));
	}

	/// <summary>
	/// Adds a damage floating text. this text will float up from this enemy
	/// </summary>
	/// <param name="pos">Position.</param>
	/// <param name="text">Text.</param>
	private void AddDamageTF(Vector2 pos, string text)
	{
		pos = artContainer.transform.position;

		pos.x += (artContainer.GetComponent<SpriteRenderer>().bounds.size.x / 2f);
		pos.y += (artContainer.GetComponent<SpriteRenderer>().bounds.size.y);

		pos.x += UnityEngine.Random.Range(-artContainer.GetComponent<SpriteRenderer>().bounds.size.x / 2f, 
		                                   artContainer.GetComponent<SpriteRenderer>().bounds.size.x / 2f);

		GameObject damageTF = (GameObject)Instantiate (Resources.Load("Damage Text Prefab"), pos, Quaternion.identity);
		ApplySortingLayer(damageTF);
		// The text is an int from ToString, parsed back so Gameplay can format it like a coin
		// amount.
		float _num = float.Parse (text);
		damageTF.GetComponent<AnimatedText>().SetText(gameplay.FormatCoins(_num));
		damageTF.transform.SetParent(GameObject.Find ("Canvas/Screens/Battle Screen").transform);

		// set the jerk offset. this offset is the object's position + this value, which shakes the object
		float _x = 0f;
		float _y = 0f;
		// Each axis gets a random kick between -35 and 35 local units.
		_x = UnityEngine.Random.Range(jerkForce.x, jerkForce.y);
		_y = UnityEngine.Random.Range(jerkForce.x, jerkForce.y);
		jerkOffsetX = _x;
		jerkOffsetY = _y;

	}

	/// <summary>
	/// Updates the damage jerk.
	/// </summary>
	private void UpdateDamageJerk ()
	{
		float newX = artContainer.localPosition.x;
		float newY = artContainer.localPosition.y;

		// The art eases toward the kick while the kick itself eases back to 0, so the art settles
		// at its local origin.
		newX = Utils_ValueTween.TweenValue (newX, jerkOffsetX, JerkSpeed, false);
		newY = Utils_ValueTween.TweenValue (newY, jerkOffsetY, JerkSpeed, false);

		jerkOffsetX = Utils_ValueTween.TweenValue(jerkOffsetX, 0f, ReturnSpeed, false);
		jerkOffsetY = Utils_ValueTween.TweenValue(jerkOffsetY, 0f, ReturnSpeed, false);

		artContainer.localPosition = new Vector2 (newX, newY);
	}

	/// <summary>
	/// Sets the speed modifier.
	/// </summary>
	/// <param name="val">Value.</param>
	public void SetSpeedModifier(float val)
	{
		// Each call restarts a 2-second countdown that UpdateMovement decrements.
		resetSpeedMod = 2f;

		// Only a lower value replaces the current one, so the strongest slow wins; 1, the reset
		// when the countdown ends, always does.
		if (SpeedModifier > val || val == 1f){
			SpeedModifier = val;
		}

		artContainer.GetComponent<SpriteRenderer>().color = Color.white;

		// Any modifier other than 1 tints the sprite with freezeColor.
		if (SpeedModifier != 1){
			artContainer.GetComponent<SpriteRenderer>().color = freezeColor;
		}
	}

	/// <summary>
	/// Updates the movement. called every frame
	/// </summary>
	private void UpdateMovement ()
	{
		// The shadow follows the art's jerk offset, keeping the gap it had in the prefab.
		Vector2 shadowPos = artContainer.transform.localPosition;
		shadowPos += shadowOffset;
		shadowGO.transform.localPosition = shadowPos;

		/* handle slow / freeze values */
		if (SpeedModifier != 1){
			if (resetSpeedMod > 0){
				resetSpeedMod -= Time.deltaTime;
			}
			else{
				SetSpeedModifier(1f);
			}
		}

		Speed = SPEED * SpeedModifier;

		/* handle the enemy reaching the end node */
		if (pathID == path.GetPathNodes().Count){
			// pathID equals the node count only after the last node is passed. From then on the
			// enemy no longer moves and reports every frame until it is removed.
			ReachedEndNode();
			return;
		}

		/* if the path hasn't been assigned yet, don't bother trying to move. */
		if (path == null || path.GetPathNodes().Count == 0){
			return;
		}

		/* get the differences that we need to figure out which direction we're heading, which we then use to make a vector to add to this enemy's position.	 */
		float targetX = 0f;
		float targetY = 0f;

		Vector2 _pos = ApplyScale(path.GetPathNodes()[pathID].gridX, path.GetPathNodes()[pathID].gridY);
		targetX = _pos.x;
		targetY = _pos.y;


		float thisX = transform.localPosition.x;
		float thisY = transform.localPosition.y;

		float diffX = targetX - thisX;
		float diffY = targetY - thisY;

		// Manhattan distance. Within 30 units the node counts as reached, and the enemy does not
		// move on that frame.
		float distance = Mathf.Abs(diffX) + Mathf.Abs(diffY);
		
		if (distance < 30)
		{
			pathID ++;
			
			// Facing is only updated while a next node exists, so indexing stays in range.
			if (pathID < path.GetPathNodes().Count){
				UpdateFacingDirection ();
			}

			return;
		}

		/* add a smoothed factor to the direction and return that vector */
		thisX = Utils_ValueTween.TweenValue (thisX, targetX, Speed, false);
		thisY = Utils_ValueTween.TweenValue (thisY, targetY, Speed, false);
		
		transform.localPosition = new Vector2(thisX, thisY);
	}

	/// <summary>
	/// Updates the facing direction.
	/// we can't use enemy handler since this script is attached to the enemy
	/// </summary>
	private void UpdateFacingDirection ()
	{
		float moveX = 0f;
		
		moveX = ApplyScale(path.GetPathNodes()[pathID].gridX, path.GetPathNodes()[pathID].gridY).x;
		
		float thisX = transform.localPosition.x;

		float diffX = moveX - thisX;
		
		// The sprite faces left when the next node lies to the left.
		if (diffX < 0){
			artContainer.GetComponent<SpriteRenderer>().flipX  = true;
		}
		else {
			artContainer.GetComponent<SpriteRenderer>().flipX = false;
		}
	}

	/// <summary>
	/// Applies the scale. this formats the grid pos and handles scaling
	/// </summary>
	/// <returns>The scale.</returns>
	/// <param name="posX">Position x.</param>
	/// <param name="posY">Position y.</param>
	public Vector2 ApplyScale (float posX, float posY)
	{
		Vector2 _pos = new Vector2(posX, posY);
		_pos = GridUtils.GridPosToPos(_pos);
		// Moves from the tile corner to the tile centre.
		_pos.x += tileSize / 2f;
		_pos.y -= tileSize / 2f;

		// Adds this enemy's lane shift from Awake.
		_pos.x += offset.x;
		_pos.y += offset.y;

		return _pos;
	}

	/// <summary>
	/// Kills this enemy. called when the enemy's health reaches 0
	/// </summary>
	public virtual void KillEnemy ()
	{
		// Set first so EnemyHandler.KillEnemy ignores this enemy on later calls.
		isDead = true;

		if (!forcedKill)
		{
			GameplayStats.achievementStats.enemyKills ++;

			// Counts kills made while the enemy stands on an end node. Past the last node, pathID
			// equals the node count and the enemy stands on the last node.
			if (path.GetPathNodes()[Mathf.Min(pathID, path.GetPathNodes().Count - 1)].isEndNode)
			{
				GameplayStats.achievementStats.lastTileCreepKill ++;
			}
		}

		for (int i = 0; i < OnDeathCallbacks.Count; i++)
		{
			OnDeathCallbacks[i](gameObject);
		}

		PlayDeathSound();
		// play small death animation burst & destroy self
		GameObject deathEffect = Instantiate<GameObject>(Resources.Load<GameObject>("Game/Enemies/enemy_death_anim"), transform.position, Quaternion.identity);
		// Reparented to the map so the effect outlives this object. It is removed after 5 seconds.
		deathEffect.transform.SetParent(transform.parent);
		Destroy(deathEffect, 5);

		Destroy(gameObject);
	}

	/// <summary>
	/// Callback for when this enemy reaches the end of it's path and damages the Chest
	/// </summary>
	public void ReachedEndNode ()
	{
		// OnReachedEnd must be assigned; it is invoked without a null check.
		OnReachedEnd (gameObject);
	}

	/// <summary>
	/// Plays the damage sound.
	/// </summary>
	public void PlayDamageSound ()
	{
		// hitSounds must have at least one clip; Random.Range(0, 0) returns 0 and would index an
		// empty array.
		multipleSoundUnit.PlaySound (hitSounds [UnityEngine.Random.Range (0, hitSounds.Length)]);
	}

	/// <summary>
	/// Plays the death sound.
	/// </summary>
	public void PlayDeathSound ()
	{
		if (deathSounds.Length > 0){
			multipleSoundUnit.PlaySound (deathSounds [UnityEngine.Random.Range (0, deathSounds.Length)]);
		}

	}
}
