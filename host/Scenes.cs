// Stands in for the engine's scene assets "loading", "game_screen" and "path_editor": the objects,
// components, designer values and button wiring that the editor would have saved, built in code
// and registered with the engine stand-in by name. World units are screen pixels: the camera sits
// at (0, 0) with orthographicSize 960 on a 1080x1920 screen, and the canvas shares that space.
using EvvaVo2;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// This registers builders rather than objects; Program.Setup calls it after Prefabs.Register.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("loading", Loading);
		Engine.RegisterScene("game_screen", GameScreen);
		Engine.RegisterScene("path_editor", PathEditor);
	}

	/// <summary>
	/// z of -10 keeps the camera in front of objects at z 0. orthographicSize 960 is half the
	/// 1920-pixel height, so one world unit is one pixel.
	/// </summary>
	static void MainCamera()
	{
		GameObject go = Make.Go("Main Camera", null, 0, 0, -10);
		go.tag = "MainCamera";
		Camera camera = go.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 960;
	}

	// The map's area: child 0's x scale is the map width (7 tiles of 100), its position the centre.
	static void GameScreenSize()
	{
		Make.Go("Game Screen Size");
		// Found by name right after Go creates it; the y scale is 700 as well, making the area 7
		// by 7 tiles.
		Make.Go("Map Area", GameObject.Find("Game Screen Size").transform).transform.localScale = new Vector3(700, 700, 1);
	}

	static void Loading()
	{
		MainCamera();
		GameObject screen = Make.Go("Loading Screen", Make.Go("Canvas").transform);
		LoadingScreen loading = screen.AddComponent<LoadingScreen>();
		loading.loading_bar = Make.Img(screen.transform, "Loading Bar", 0, 0, 600, 40).gameObject;
		loading.loading_bar_tf = Make.Txt(screen.transform, "Loading Text", 0, 80, "Loading 0%");
	}

	static void PathEditor()
	{
		MainCamera();
		GameScreenSize();
		GameObject editor = Make.Go("Path Editor");
		// Path creates Container, Map and Tiles before Generation_UI is added, so they already
		// exist once it is on the object.
		Make.Path(editor.transform, "Container/Map/Tiles");
		editor.AddComponent<Generation_UI>();
	}

	static void GameScreen()
	{
		MainCamera();
		GameScreenSize();

		// "Game" first (found by name), its components last so that the canvas parts are awake
		// before Gameplay drives them.
		GameObject game = Make.Go("Game");
		// Declared here so the Upgrade Button's lambda can capture it; it is assigned near the
		// end, and the lambda only reads it when clicked.
		Gameplay gameplay = null;
		Make.Path(game.transform, "Container/Map/Tiles");
		// Sounds is also handed to the tower panel as its Sounds object.
		GameObject sounds = Make.Path(game.transform, "Utils/Sounds").gameObject;
		sounds.AddComponent<AudioSource>();
		sounds.AddComponent<AudioUnit_Multiple>();

		Transform canvas = Make.Go("Canvas").transform;

		// Coin counter (collected coins fly to (473, 637), its icon) and the idle-earnings popup.
		Transform counter = Make.Path(canvas, "Generic/Main/Coin Counter");
		// The icon container sits 143 to the right of the counter, which puts the icon at 330 +
		// 143 = 473, the point named above.
		counter.localPosition = new Vector3(330, 637, 0);
		Make.Txt(counter, "Text", 0, 0, "0", 60).gameObject.AddComponent<JerkObject>();
		Make.Img(Make.Go("coin_icon_container", counter, 143, 0).transform, "Coin Icon", 0, 0, 60, 60).gameObject.AddComponent<JerkObject>();
		// canvas.Find resolves "Generic/Main", which the Coin Counter path created.
		GameObject collect = Make.Go("Collect Coins", canvas.Find("Generic/Main"));
		Make.Img(collect.transform, "Panel", 0, 0, 700, 400);
		Make.Txt(collect.transform, "Title", 0, 120, "While you were away");
		Make.Txt(collect.transform, "Amount_Text", 0, 30, "0", 60);
		Make.Btn(collect.transform, "Button", 0, -100, null, "COLLECT");
		collect.AddComponent<Idle_CoinCollection>();

		// An empty placeholder; nothing here is wired to it.
		Make.Path(canvas, "Gameplay/Map");

		Transform screens = Make.Go("Screens", canvas).transform;
		// The four screens are added under this object, and each is later assigned to its
		// ScreenManager field.
		ScreenManager screenManager = screens.gameObject.AddComponent<ScreenManager>();

		// HUD buttons sit outside the screens so that they stay active.
		Transform hud = Make.Go("HUD", canvas, 0, -880).transform;
		// Spaced 270 apart and symmetric about x 0, at y -880, which is 80 above the screen's
		// bottom edge at -960.
		HUD_Btn battleButton = HudButton(hud, "Battle", -405);
		HUD_Btn editButton = HudButton(hud, "Edit", -135);
		HUD_Btn questButton = HudButton(hud, "Quest", 135);
		HUD_Btn settingButton = HudButton(hud, "Setting", 405);

		// Battle screen.
		Transform battle = Make.Go("Battle Screen", screens).transform;
		BattleScreen battleScreen = battle.gameObject.AddComponent<BattleScreen>();
		battleScreen.screenButton = battleButton;
		battleScreen.musicSource = Music(battle, "battle_music");
		battleScreen.tapSlashPrefab = Prefabs.tapSlash;
		battleScreen.waveTF = Make.Txt(battle, "Wave Text", 0, 450, "Wave 1", 50);
		battleScreen.enemiesTF = Make.Txt(battle, "Enemies Text", 0, 395);
		battleScreen.button_decrementWave = Make.Btn(battle, "Previous Wave", -330, 450, null, "<");
		battleScreen.button_incrementWave = Make.Btn(battle, "Next Wave", 330, 450, null, ">");
		// The notification dot is a child of the Next Wave button, 70 right of and 30 above its
		// centre.
		GameObject notification = Make.Img(battleScreen.button_incrementWave.transform, "Notification", 70, 30, 30, 30).gameObject;
		notification.AddComponent<TweenImage>();
		battleScreen.notification_incrementWave = notification.AddComponent<NotificationButton>();
		battleScreen.tapDamageTF = Make.Txt(battle, "Tap Damage Text", -300, -450);
		battleScreen.nextTapDamageTF = Make.Txt(battle, "Next Tap Damage Text", -300, -500);
		// This lambda reads gameplay when clicked, not now, so the later assignment is the value
		// it uses.
		battleScreen.button_upgrade = Make.Btn(battle, "Upgrade Button", 200, -470, () => gameplay.UpgradeTapDamage(), "UPGRADE TAP");
		battleScreen.upgradeCostTF = Make.Txt(battleScreen.button_upgrade.transform, "Cost Text", 0, -60);
		EnemyHealthBar(battle);

		// Edit screen: shop, tower panel, the sell panel's parent.
		Transform edit = Make.Go("Edit Screen", screens).transform;
		EditScreen editScreen = edit.gameObject.AddComponent<EditScreen>();
		editScreen.screenButton = editButton;
		editScreen.musicSource = Music(edit, "edit_music");
		editScreen.descTF = Make.Txt(edit, "Description", 0, 420, "", 35);
		editScreen.shop = Shop(edit);
		// Gameplay/Towers/UI is created empty under the Edit screen; the existing comment above
		// calls it the sell panel's parent.
		Make.Path(edit, "Gameplay/Towers/UI");
		editScreen.upgradeUI = TowerPanel(edit, sounds);

		// Quest and setting screens.
		Transform quest = Make.Go("Quest Screen", screens).transform;
		QuestScreen questScreen = quest.gameObject.AddComponent<QuestScreen>();
		questScreen.screenButton = questButton;
		questScreen.musicSource = Music(quest, "quest_music");
		questScreen.questTF = Make.Txt(quest, "Achievements Text", 0, 0, "", 30);
		Transform setting = Make.Go("Setting Screen", screens).transform;
		SettingScreen settingScreen = setting.gameObject.AddComponent<SettingScreen>();
		settingScreen.screenButton = settingButton;
		settingScreen.musicSource = Music(setting, "setting_music");
		settingScreen.soundTF = Make.Txt(setting, "Sound Text", 0, 100);
		settingScreen.enemyHealthTF = Make.Txt(setting, "Enemy Health Text", 0, 0);

		screenManager.battleScreen = battleScreen;
		screenManager.editScreen = editScreen;
		screenManager.questScreen = questScreen;
		screenManager.settingScreen = settingScreen;

		// Bonus buttons.
		Transform bonus = Make.Go("Bonus", canvas, 0, 760).transform;
		GameObject bonusAd = BonusButton(bonus, "Bonus Ad", -400);
		// Find("Text") gets the label that BonusButton adds 70 below each button.
		bonusAd.AddComponent<BonusAd_Button>().text_ad = bonusAd.transform.Find("Text").GetComponent<Text>();
		GameObject freeUpgrade = BonusButton(bonus, "Free Upgrade", -135);
		BonusUpgrade_Button upgrade = freeUpgrade.AddComponent<BonusUpgrade_Button>();
		upgrade.text_ad = freeUpgrade.transform.Find("Text").GetComponent<Text>();
		upgrade.text_ad.text = "FREE UPGRADE";
		upgrade.clickSound = Make.Clip("click");
		GameObject upgradeVideo = BonusButton(bonus, "Free Upgrade Video", 135);
		BonusUpgrade_Button videoUpgrade = upgradeVideo.AddComponent<BonusUpgrade_Button>();
		// The video button's BonusUpgrade_Button gets its own "Upgrade Text" label, because its
		// "Text" label goes to BonusAd_UpgradeTowerVideo below.
		videoUpgrade.text_ad = Make.Txt(upgradeVideo.transform, "Upgrade Text", 0, -110, "FREE UPGRADE", 25);
		videoUpgrade.clickSound = Make.Clip("click");
		videoUpgrade.disableClick = true; // its button shows the clip, whose end grants the upgrade
		upgradeVideo.AddComponent<BonusAd_UpgradeTowerVideo>().text_ad = upgradeVideo.transform.Find("Text").GetComponent<Text>();
		GameObject adUpgradeTower = BonusButton(bonus, "Bonus Ad Tower", 400);
		adUpgradeTower.AddComponent<BonusAd_UpgradeTower>().text_ad = adUpgradeTower.transform.Find("Text").GetComponent<Text>();

		// Game's own components, with the designer values.
		game.AddComponent<QualityManager>();
		TowerValues towerValues = game.AddComponent<TowerValues>();
		// The values are listed as start, increment and multiplier, the same order Make.Value
		// takes.
		towerValues.Upgrade = Make.Value(25, 25, 1.15f);
		EnemyValues enemyValues = game.AddComponent<EnemyValues>();
		enemyValues.enemyData = new EnemyData { Health = Make.Value(10, 5, 1.05f), Coin = Make.Value(3, 1, 1.05f), Speed = Make.Value(2, 0, 1) };
		// Boss health and coins multiply the wave's; boss speed is its own.
		enemyValues.bossData = new EnemyData { Health = Make.Value(10, 0, 1), Coin = Make.Value(10, 0, 1), Speed = Make.Value(1.5f, 0, 1) };
		PlayerValues playerValues = game.AddComponent<PlayerValues>();
		playerValues.TapDamage = Make.Value(2, 1, 1.1f);
		playerValues.TapCoin = Make.Value(10, 10, 1.15f);

		gameplay = game.AddComponent<Gameplay>();
		// Load, idleSeconds and OVERRIDESECONDS are the designer values; Gameplay's own code
		// decides what they do.
		gameplay.Load = true;
		gameplay.idleSeconds = 120;
		gameplay.OVERRIDESECONDS = -1;
		gameplay.upgradeSound = Make.Clip("upgrade");
		gameplay.sfx_collectCoin = Make.Clip("coin_collect");
		gameplay.bonusAdButton = bonusAd;
		gameplay.bonusUpgradeButton = freeUpgrade;
		gameplay.bonusUpgradeVideoButton = upgradeVideo;
		// Enemy ids must match the names under Game/Enemies registered in Prefabs, and each id
		// comes with the wave it first appears in.
		gameplay.waveValues = new WaveValues {
			enemyIDs = new[] {
				Spawn("Cookie", 1), Spawn("Geodude", 2), Spawn("Bat", 3), Spawn("Turtle", 5), Spawn("Puckman", 7)
			},
			spawnTime = 1.5f,
			waveID = 1,
			wavesPerBoss = 10,
			// RESET / INCREMENT - START / INCREMENT = 10: enemy counts wrap every 10 waves.
			enemiesPerWave_START = 10,
			enemiesPerWave_INCREMENT = 5,
			enemiesPerWave_RESET = 60,
			enemySpawnData_pickChance_Start = 10f,
			enemySpawnData_pickChance_Increment = 10f
		};
	}

	/// <summary>
	/// Pairs an enemy id with its introduction wave, e.g. Bat from wave 3.
	/// </summary>
	static SpawnData_Enemy Spawn(string id, int wave) { return new SpawnData_Enemy { enemyID = id, introductionWave = wave }; }

	static AudioUnit_Music Music(Transform screen, string clip)
	{
		GameObject go = Make.Go("Music", screen);
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = Make.Clip(clip);
		// Each screen gets its own Music child and clip, wrapped in an AudioUnit_Music that points
		// at the source.
		source.Play(); // play on awake
		AudioUnit_Music music = go.AddComponent<AudioUnit_Music>();
		music.source = source;
		return music;
	}

	static HUD_Btn HudButton(Transform hud, string name, float x)
	{
		GameObject go = Make.Go(name, hud, x, 0);
		// The label is the upper-cased name, e.g. "BATTLE", on a Button child named "Button".
		Make.Btn(go.transform, "Button", 0, 0, null, name.ToUpperInvariant());
		// Make.Path creates icons and mask under the HUD button, and the icon goes inside mask.
		Make.Img(Make.Path(go.transform, "icons/mask"), "icon", 0, 0, 60, 60).gameObject.AddComponent<TweenImage>();
		HUD_Btn button = go.AddComponent<HUD_Btn>();
		button.unselected_texture = Make.Spr("hud_unselected", 200, 80);
		button.selected_texture = Make.Spr("hud_selected", 200, 80);
		return button;
	}

	static GameObject BonusButton(Transform parent, string name, float x)
	{
		GameObject go = Make.Go(name, parent, x, 0);
		// Each bonus slot has the same layout: an ad_button with a 60 by 60 Image child, and a
		// "Text" label 70 below.
		GameObject adButton = Make.Btn(go.transform, "ad_button", 0, 0).gameObject;
		Make.Img(adButton.transform, "Image", 0, 0, 60, 60);
		Make.Txt(go.transform, "Text", 0, -70, "", 25);
		return go;
	}

	static void EnemyHealthBar(Transform battle)
	{
		Transform bar = Make.Go("Enemy Health Bar", battle, 0, 560).transform;
		GameObject heart = Make.Img(bar, "Heart", -420, 0, 60, 60).gameObject;
		heart.AddComponent<TweenImage>();
		heart.AddComponent<JerkObject>();
		HeartIcon heartIcon = heart.AddComponent<HeartIcon>();
		Make.Img(bar, "Back", 0, -50, 800, 30);
		// Back, Inner White and Inner share one position and size; only Inner White and Inner get
		// TweenImage and are handed to HealthBar_Main.
		GameObject white = Make.Img(bar, "Inner White", 0, -50, 800, 30).gameObject;
		white.AddComponent<TweenImage>();
		GameObject inner = Make.Img(bar, "Inner", 0, -50, 800, 30).gameObject;
		inner.AddComponent<TweenImage>();
		HealthBar_Main main = bar.gameObject.AddComponent<HealthBar_Main>();
		main.heartIcon = heartIcon;
		main.healthBar_Inner = inner;
		main.healthBar_Inner_White = white;
		main.tf_enemy_name = Make.Txt(bar, "Name", -200, 0);
		main.tf_enemy_level = Make.Txt(bar, "Level", 0, 0);
		main.tf_enemy_health = Make.Txt(bar, "Health", 250, 0);
		// The health text, heart and coin texts carry JerkObject, the same component the coin
		// counter uses.
		main.tf_enemy_health.gameObject.AddComponent<JerkObject>();
	}

	// The shop's slots lie below the map, so an item resting in its slot is not snapped to it.
	static Shop Shop(Transform edit)
	{
		Transform root = Make.Go("Shop", edit).transform;
		Shop shop = root.gameObject.AddComponent<Shop>();
		Transform slots = Make.Path(root, "Shop/Slots/Shop Slots");
		string[] towers = { "Turret", "Crossbow", "Mini Turret", "Watch Tower", "Ice Tower", "Cannon" };
		for (int i = 0; i < towers.Length; i++) {
			// Slots run from x -375 (i = 0) to 375 (i = 5) in steps of 150 at y -460. The item ids
			// must match the tower names registered under Game/Towers.
			ShopSlot slot = Make.Go(towers[i] + " Slot", slots, -375 + 150 * i, -460).AddComponent<ShopSlot>();
			slot.itemID = towers[i];
			slot.shopItemPrefab = Prefabs.shopItem;
		}
		shop.tower_damage_tf = Make.Txt(root, "Damage Text", -380, -560);
		shop.tower_description_tf = Make.Txt(root, "Description Text", 0, -560, "", 30);
		// The buy button lives under a "Cost" object and starts with the label "0".
		Make.Btn(Make.Go("Cost", root).transform, "Button", 300, -660, () => shop.OnBuyButton(), "0");
		Transform confirm = Make.Go("Confirm", root).transform;
		// Saved hidden, as ConfirmUI.Hide leaves them: the coin panel shows first.
		foreach (Button button in new[] {
			Make.Btn(confirm, "Button_Confirm", 150, -660, () => shop.OnConfirm(), "CONFIRM"),
			Make.Btn(confirm, "Button_Cancel", -150, -660, () => shop.OnCancel(), "CANCEL") }) {
			// Disabling both interactable and the Image hides the button and also blocks the click
			// command, which refuses buttons that are not interactable.
			button.interactable = false;
			button.GetComponent<Image>().enabled = false;
		}
		shop.buySound = Make.Clip("buy");
		shop.coinSound = Make.Clip("coins");
		return shop;
	}

	static UpgradeUI TowerPanel(Transform edit, GameObject sounds)
	{
		Transform root = Make.Go("Tower Panel", edit).transform;
		UpgradeUI panel = root.gameObject.AddComponent<UpgradeUI>();
		panel.btn_upgrade_tower = Make.Btn(root, "Upgrade Button", 250, -480, () => panel.UpgradeTower(), "UPGRADE");
		panel.btn_sell_tower = Make.Btn(root, "Sell Button", 250, -600, () => panel.ShowConfirmation(), "SELL");
		Transform priority = Make.Path(root, "Tower Upgrades/Priority");
		priority.localPosition = new Vector3(-250, -600, 0);
		// The button's child 0 is the Text that names the priority.
		panel.btn_change_priority_tower = Make.Btn(priority, "Priority Button", 0, 0, () => panel.TogglePriority(), "first enemy");
		// The three target icons sit at the same spot left of the priority button.
		Make.Img(priority, "target_icon_fly", -130, 0, 40, 40);
		Make.Img(priority, "target_icon_grnd", -130, 0, 40, 40);
		Make.Img(priority, "target_icon_flygrnd", -130, 0, 40, 40);
		panel.tf_tower_level = Make.Txt(root, "Level Text", -250, -420);
		panel.tf_damage = Make.Txt(root, "Damage Text", -250, -480);
		panel.tf_desc = Make.Txt(root, "Damage Gain Text", -100, -480);
		panel.tf_upgrade_amount = Make.Txt(root, "Upgrade Amount Text", 250, -420);
		panel.tf_upgrade_cost = Make.Txt(panel.btn_upgrade_tower.transform, "Cost Text", 0, -50);
		panel.tf_sell_amount = Make.Txt(panel.btn_sell_tower.transform, "Amount Text", 0, -50);
		panel.Sounds = sounds;
		panel.sellSound = Make.Clip("sell");
		panel.upgradeSound = Make.Clip("upgrade");
		// The confirmation prefab is built in Prefabs with the SELL and CANCEL buttons that this
		// panel drives.
		panel.confirmationPrefab = Prefabs.confirmation;
		return panel;
	}
}
