// Stands in for the engine's prefab assets: every prefab that src/ loads from Resources or holds a
// reference to, built in code with blank placeholder art and the designer values, and registered
// with the engine stand-in under its Resources path (null for prefabs only referenced by fields).
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds every prefab as a factory passed to Engine.Prefab: under its Resources path when src/
/// loads it by path, or under null when it is only reached through a field, with the returned
/// object kept in a static field. Scenes reads tapSlash, shopItem and confirmation, so Register has
/// to run before any scene is built. Within Register, towerRadius and ghostEnemy are assigned
/// before the projectile and tower factories are declared, because those factories copy them into
/// their components. Each factory combines Make helpers (placeholder art, colliders, labels) with
/// the component that carries the designer values.
/// </summary>
public static class Prefabs
{
	// Referenced prefabs (a scene or another prefab holds them in a field).
	public static GameObject towerRadius, ghostEnemy, shopItem, tapSlash, confirmation;

	public static void Register()
	{
		Tile();
		EnemyParts();
		Enemy<Cookie>("Cookie", 2f, 1f);
		Enemy<Geodude>("Geodude", 1.5f, 1.5f);
		Enemy<Turtle>("Turtle", 1f, 2f);
		Enemy<Puckman>("Puckman", 2.5f, 1f);
		Enemy<Enemy>("Bat", 2f, 0.75f, true);
		Generic();

		// A null path means nothing loads this by name; ShopItem and every tower get it through
		// their towerRadiusPrefab field.
		towerRadius = Engine.Prefab(null, () => {
			GameObject root = Make.Go("Tower Radius");
			// Trigger-only: a positive z keeps towers and shop items above it for the mouse.
			GameObject radius = Make.Art(root.transform, "radius", 100, 100, 0, 0, 5).gameObject;
			radius.AddComponent<TowerRadius>();
			// Radius 50 fills the 100 by 100 placeholder art, since Spr's default of one pixel per
			// unit makes that art 100 world units wide.
			Make.Circle(radius, 50, true);
			GameObject ghost = Make.Art(root.transform, "ghost_radius", 100, 100, 0, 0, 5).gameObject;
			// Make.Spr caches by name, size and ppu, so this Image gets the same Sprite object
			// that Art just gave the renderer ("ghost_radius:100x100@1").
			ghost.AddComponent<Image>().sprite = Make.Spr("ghost_radius", 100, 100);
			ghost.AddComponent<TweenImage>();
			return root;
		});
		ghostEnemy = Engine.Prefab(null, () => {
			GameObject root = Make.Go("Ghost Enemy");
			root.AddComponent<GhostEnemy>();
			return root;
		});
		// Projectiles stay in locals because only the towers below reference them; Bullet is
		// shared by Turret, Mini Turret and Watch Tower, and only Cannon Ball uses
		// CannonProjectile.
		GameObject bullet = Projectile<Projectile>("Bullet", 16);
		GameObject bolt = Projectile<Projectile>("Bolt", 24);
		GameObject shard = Projectile<Projectile>("Ice Shard", 20);
		GameObject ball = Projectile<CannonProjectile>("Cannon Ball", 30);

		// Damage, range (the radius' width in world units, a tile is 100; base + level * increment)
		// and cooldown in seconds.
		Tower<Turret>("Turret", "turret_fire", Make.Value(5, 2, 1.1f), 250, 1f, 50, false, true, bullet,
			"A steady gun for ground enemies.");
		// The arguments after the name are: fire state, damage, range, cooldown, cost, hits
		// flying, hits ground, projectile and shop text. Crossbow therefore costs 120 and hits
		// both flying and ground enemies.
		Tower<Crossbow>("Crossbow", "crossbow_fire", Make.Value(6, 2, 1.1f), 300, 2f, 120, true, true, bolt,
			"Heavy bolts; reloads between shots.");
		Tower<MiniTurret>("Mini Turret", "miniturret_fire", Make.Value(1, 1, 1.1f), 200, 0.35f, 80, true, true, bullet,
			"Fast light shots at anything.");
		// A null fire state gives Watch Tower no Animator, so no animation event calls Fire on it.
		Tower<Watchtower>("Watch Tower", null, Make.Value(4, 1, 1.1f), 400, 1.2f, 150, true, false, bullet,
			"Long sight; hits flying enemies.");
		Tower<Ice_Tower>("Ice Tower", "icetower_fire", Make.Value(1, 1, 1.1f), 250, 1.5f, 200, false, true, shard,
			"Slows ground enemies in range.");
		Tower<Cannon>("Cannon", "cannon_fire", Make.Value(8, 3, 1.1f), 250, 2.5f, 300, false, true, ball,
			"Hits every ground enemy in range.");

		// The 100 by 100 box matches one tile; the glow image is 10 units larger than the normal
		// one in each direction.
		shopItem = Engine.Prefab(null, () => {
			GameObject root = Make.Go("Shop Item");
			Make.Box(root, 100, 100);
			Transform art = Make.Go("Art", root.transform).transform;
			Make.Img(art, "normal");
			Make.Img(art, "glow", 0, 0, 110, 110);
			ShopItem item = root.AddComponent<ShopItem>();
			item.towerRadiusPrefab = towerRadius;
			item.placeTowerSound = Make.Clip("place_tower");
			return root;
		});
		// A null parent leaves the slash at the root, because Go only calls SetParent when a
		// parent is given.
		tapSlash = Engine.Prefab(null, () => Make.Art(null, "Tap Slash", 120, 20).gameObject);
		confirmation = Engine.Prefab(null, () => {
			GameObject root = Make.Go("Confirmation Panel");
			Make.Img(root.transform, "Panel", 0, 0, 600, 300);
			ConfirmationPanel panel = root.AddComponent<ConfirmationPanel>();
			// Both labels start empty, so the panel's own code fills them in before they are seen.
			panel.desc_tf = Make.Txt(root.transform, "Description", 0, 80);
			panel.amount_tf = Make.Txt(root.transform, "Amount", 0, 20);
			panel.confirm_btn = Make.Btn(root.transform, "Button_Confirm", 150, -80, null, "SELL");
			panel.cancel_btn = Make.Btn(root.transform, "Button_Cancel", -150, -80, null, "CANCEL");
			return root;
		});
	}

	// A tile's transform is its top-left corner (Map puts tile x, y at (x, -y) tile sizes), so the
	// 1x1 art and the placement tile sit half a tile right and down. Map scales the whole tile.
	static void Tile()
	{
		Engine.Prefab("Tile Prefab", () => {
			GameObject root = Make.Go("Tile Prefab");
			Make.Art(root.transform, "tile_id_MIDDLE", 1, 1, 0.5f, -0.5f);
			GameObject place = Make.Go("Placement Tile", root.transform, 0.5f, -0.5f);
			Make.Art(place.transform, "Grid_Empty", 1, 1);
			// No collider: its OnMouseUp calls OnClick, which only the unstarted TowerPlacementUI sets.
			place.AddComponent<PlacementTile>();
			Tile tile = root.AddComponent<Tile>();
			// Each edge sprite is its own cached 1x1 placeholder keyed by name, so Program.Drawn
			// can tell tile_id_MIDDLE apart from every other sprite by reference.
			tile.tile_id_LEFT_START = Make.Spr("tile_id_LEFT_START", 1, 1);
			tile.tile_id_LEFT_END = Make.Spr("tile_id_LEFT_END", 1, 1);
			tile.tile_id_TOP = Make.Spr("tile_id_TOP", 1, 1);
			tile.tile_id_BOTTOM = Make.Spr("tile_id_BOTTOM", 1, 1);
			tile.tile_id_LEFT = Make.Spr("tile_id_LEFT", 1, 1);
			tile.tile_id_RIGHT = Make.Spr("tile_id_RIGHT", 1, 1);
			tile.tile_id_TOPLEFT = Make.Spr("tile_id_TOPLEFT", 1, 1);
			tile.tile_id_TOPRIGHT = Make.Spr("tile_id_TOPRIGHT", 1, 1);
			tile.tile_id_BOTTOMLEFT = Make.Spr("tile_id_BOTTOMLEFT", 1, 1);
			tile.tile_id_BOTTOMRIGHT = Make.Spr("tile_id_BOTTOMRIGHT", 1, 1);
			tile.tile_id_MIDDLE = Make.Spr("tile_id_MIDDLE", 1, 1);
			tile.placementTile = place;
			return root;
		});
	}

	// Speed is world units a frame at 60 fps; healthMultiplier scales the wave's health.
	static void Enemy<T>(string id, float speed, float healthMultiplier, bool flying = false) where T : Enemy
	{
		// Loaded by path, e.g. "Game/Enemies/Bat"; the id also names the art sprite and enemyName.
		Engine.Prefab("Game/Enemies/" + id, () => {
			GameObject root = Make.Go(id);
			root.tag = "Enemy";
			Make.Circle(root, 30);
			// A flying enemy's shadow sits 55 below its centre instead of 30.
			Make.Art(root.transform, "Shadow", 50, 16, 0, flying ? -55 : -30);
			Make.Art(Make.Go("Art", root.transform).transform, id, 60, 60);
			Make.Go("Health Container", root.transform, 0, 50);
			T enemy = root.AddComponent<T>();
			enemy.Speed = speed;
			enemy.healthMultiplier = healthMultiplier;
			enemy.isFlying = flying;
			enemy.enemyName = id;
			enemy.hitSounds = Make.Clips("enemy_hit");
			enemy.deathSounds = Make.Clips("enemy_death");
			return root;
		});
	}

	static void EnemyParts()
	{
		// The three bars are built the same way and differ only in name; Back is added first and
		// Inner last.
		Engine.Prefab("Game/Enemies/UI/Health Bar", () => {
			GameObject root = Make.Go("Health Bar");
			HealthBar bar = root.AddComponent<HealthBar>();
			bar.healthBar_Back = Bar(root.transform, "Back");
			bar.healthBar_Inner_White = Bar(root.transform, "Inner White");
			bar.healthBar_Inner = Bar(root.transform, "Inner");
			return root;
		});
		Engine.Prefab("Game/Enemies/enemy_death_anim", () => Make.Art(null, "enemy_death_anim", 80, 80).gameObject);
		Engine.Prefab("Damage Text Prefab", () => FloatingText("Damage Text Prefab"));
		Engine.Prefab("Coin Text Prefab", () => FloatingText("Coin Text Prefab"));
	}

	/// <summary>
	/// As with the ghost radius, the Image gets the renderer's cached sprite, because both use name
	/// by 60 by 8 at ppu 1.
	/// </summary>
	static GameObject Bar(Transform parent, string name)
	{
		GameObject go = Make.Art(parent, name, 60, 8).gameObject;
		go.AddComponent<Image>().sprite = Make.Spr(name, 60, 8);
		go.AddComponent<TweenImage>();
		return go;
	}

	/// <summary>
	/// The Text sits on the root itself, so the damage and coin prefabs differ only in their names.
	/// </summary>
	static GameObject FloatingText(string name)
	{
		GameObject root = Make.Go(name);
		root.AddComponent<Text>().fontSize = 40;
		root.AddComponent<MeshRenderer>();
		root.AddComponent<AnimatedText>();
		return root;
	}

	static void Generic()
	{
		Engine.Prefab("Game/Generic/Coin Drop", () => {
			GameObject root = Make.Go("Coin Drop");
			Make.Art(root.transform, "Art", 30, 30);
			root.AddComponent<Coin>().coinCollectSounds = Make.Clips("coin_collect");
			return root;
		});
		Engine.Prefab("Game/UI/Chest", () => {
			GameObject root = Make.Go("Chest");
			Make.Art(root.transform, "Art", 80, 80);
			root.AddComponent<JerkObject>();
			root.AddComponent<TreasureChest>();
			return root;
		});
		Engine.Prefab("Game/UI/Button Play", () => {
			GameObject root = Make.Go("Button Play");
			Button button = Make.Btn(root.transform, "Button", 0, 0, null, "PLAY");
			button.gameObject.AddComponent<TweenImage>();
			root.AddComponent<BattleButton_UI>();
			return root;
		});
	}

	static GameObject Projectile<T>(string name, int size) where T : Projectile
	{
		return Engine.Prefab(null, () => {
			GameObject root = Make.Go(name);
			Make.Art(root.transform, "Art", size, size);
			// The trigger's radius is half the size, so it fills the art; e.g. Cannon Ball at 30
			// gets radius 15.
			Make.Circle(root, size / 2f, true);
			T projectile = root.AddComponent<T>();
			// ghostEnemy has to be assigned before this factory runs, which is why Register builds
			// it first.
			projectile.ghostEnemyPrefab = ghostEnemy;
			projectile.hitSounds = Make.Clips("projectile_hit");
			projectile.timeToTarget = 0.5f;
			return root;
		});
	}

	static void Tower<T>(string name, string fireState, CalculationValue damage, float range, float cooldown, int cost,
		bool hitsFlying, bool hitsGround, GameObject projectile, string description) where T : Tower
	{
		Engine.Prefab("Game/Towers/" + name, () => {
			GameObject root = Make.Go(name);
			Make.Box(root, 90, 90);
			Transform towerBase = Make.Art(root.transform, "Base", 80, 80).transform;
			// Only Crossbow gets an extra art child under Base, with a hidden Glow of its own.
			if (name == "Crossbow") {
				Transform art = Make.Art(towerBase, "Crossbow Art", 70, 70).transform;
				Make.Art(art, "Glow", 90, 90).gameObject.SetActive(false);
			}
			Make.Art(root.transform, "Glow", 100, 100).gameObject.SetActive(false);
			if (fireState != null) {
				// The fire animation calls Fire a short time after it starts.
				root.AddComponent<Animator>().events = new[] {
					new AnimationEvent { stateName = fireState, functionName = "Fire", time = 0.1f }
				};
			}
			T tower = root.AddComponent<T>();
			// Range grows 25 per level with multiplier 1, so the Turret's 250 becomes 250 + 2 * 25
			// = 300 at level 2. Cooldown has increment 0, so it stays flat.
			tower.towerData = new TowerData {
				Damage = damage,
				Range = Make.Value(range, 25, 1),
				Cooldown = Make.Value(cooldown, 0, 1),
				shopItemData = new ShopItemData {
					itemName = name, itemDescription = description, itemCost = cost,
					itemSprite = Make.Spr(name, 100, 100), itemSprite_Glow = Make.Spr(name + " glow", 110, 110)
				}
			};
			tower.hitsFlying = hitsFlying;
			tower.hitsGround = hitsGround;
			// All towers share the one towerRadius prefab assigned at the top of Register.
			tower.towerRadiusPrefab = towerRadius;
			tower.turretProjectile = projectile;
			tower.shootSound = Make.Clips("tower_shoot");
			return root;
		});
	}
}
