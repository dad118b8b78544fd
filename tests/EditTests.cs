/*
 * Drives the game's player with typed commands, as a user would, and checks the printed screen,
 * the log and live objects for the HUD screen switch, the shop, the tower panel and the Edit
 * button's notification. The path constants build those commands. StartWith puts coins and a wave
 * into a save the game writes itself, then restarts on that save. Build chains a shop drag and a
 * confirm, and Item and Icon read shop slots and panel icons back. Every test begins with
 * Play.Start, which clears the log and points the game at a data folder, and no test runs in
 * parallel with another.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The screens, the shop, the tower panel and the shop notification (J8, J9, J11, J12).
[Collection("engine")]
public class EditTests
{
	const string Shop = "Canvas/Screens/Edit Screen/Shop/";
	const string Panel = "Canvas/Screens/Edit Screen/Tower Panel/";
	/// <summary>
	/// Shop, Panel and Sell are path prefixes to append to, but Confirm is already a whole click
	/// command.
	/// </summary>
	const string Confirm = "click " + Shop + "Confirm/Button_Confirm";
	/// <summary>
	/// The sale's confirmation panel sits under the gameplay towers, not inside the Tower Panel.
	/// </summary>
	const string Sell = "Canvas/Screens/Edit Screen/Gameplay/Towers/UI/Confirmation Panel/";
	const string ToBattle = "click Canvas/HUD/Battle/Button";
	/// <summary>
	/// Clicking ToBattle and then ToEdit reopens the edit screen, which several tests use to close
	/// an open tower panel and get the shop back.
	/// </summary>
	const string ToEdit = "click Canvas/HUD/Edit/Button";

	// A restart on a save that the game wrote itself with these coins (and this wave).
	static void StartWith(float coins, int wave = 1)
	{
		// The data folder that Play.Start returns is kept so that the second start reads the save
		// written here.
		string data = Play.Start();
		Play.Run("wait 60");
		Play.Game.coinAmount = coins;
		// Both fields get the wave, so the restarted game is on that wave and counts it as
		// reached.
		Play.Game.waveHandler.waveReached = Play.Game.waveHandler.waveID = wave;
		Play.Game.SaveGameplay();
		// Restarting on the same folder makes the coins and wave come from the loaded save, not
		// from fields set in memory.
		Play.Start(dataPath: data);
		Play.Run("wait 60");
	}

	// Shop slots from the left: Turret 50, Crossbow 120, Mini Turret 80, Watch Tower 150, ...
	static string Slot(int i) { return (165 + 150 * i) + " 500"; }

	// Brings the shop back (a built tower stays selected), drags slot i onto the tile and confirms.
	static string Build(int slot, string tile)
	{
		// Returns the screen printed after the confirm, so callers can check the built tower and
		// the coins.
		return Play.Run(ToBattle, ToEdit, "down " + Slot(slot), "move " + tile, "up " + tile, Confirm, "wait 2", "screen");
	}

	/// <summary>
	/// Indexed like Slot, so Item(1) is the item that Slot(1) drags.
	/// </summary>
	static ShopItem Item(int slot) { return Play.Game.screenManager.editScreen.shop.shopSlots[slot].slotItem; }

	/// <summary>
	/// GameObject.Find only returns active objects, so this tells whether the named target icon is
	/// showing, not whether it exists.
	/// </summary>
	static bool Icon(string name) { return GameObject.Find(Panel + "Tower Upgrades/Priority/target_icon_" + name) != null; }

	[Fact]
	public void HudButtonsSwitchScreensAndOnlyBattleRuns()
	{
		Play.Start();
		Play.Run("wait 60");
		ScreenManager screens = Play.Game.screenManager;
		// The screen list and the three arrays are matched by index: screen, button name, and a
		// text that only that screen prints.
		ScreenUI[] all = { screens.battleScreen, screens.editScreen, screens.questScreen, screens.settingScreen };
		string[] buttons = { "Battle", "Edit", "Quest", "Setting" };
		string[] shows = { "Battle Screen/Wave Text", "Edit Screen/Description", "Quest Screen/Achievements Text", "Setting Screen/Sound Text" };
		Enemy enemy = Play.Game.enemyHandler.enemiesArray[0];
		// Edit, Quest and Setting come first, so the last step goes back to Battle from a paused
		// screen.
		foreach (int i in new[] { 1, 2, 3, 0 }) {
			Vector3 from = enemy.transform.position;
			string shown = Play.Run("click Canvas/HUD/" + buttons[i] + "/Button", "wait 30", "screen");
			for (int j = 0; j < 4; j++) {
				// Exactly one screen's text is printed, and only its HUD button uses the selected
				// sprite.
				Assert.Equal(i == j, shown.Contains(shows[j]));
				Assert.Equal(i == j ? "hud_selected" : "hud_unselected", all[j].screenButton.transform.Find("Button").GetComponent<Image>().sprite.name);
			}
			// Every screen but Battle pauses the game, so the first enemy holds its place there
			// and moves again on Battle.
			Assert.Equal(i != 0, Play.Game.gamePaused);
			Assert.Equal(i != 0, enemy.transform.position == from);
			// Music never stops when screens change; only its volume drops from 0.75 to 0.5 away
			// from Battle.
			Assert.True(screens.battleScreen.musicSource.source.isPlaying);
			Assert.Equal(i == 0 ? 0.75f : 0.5f, screens.battleScreen.musicSource.source.volume);
		}
		Play.NoExceptions();
	}

	[Fact]
	public void TheEditButtonIsDisabledOnlyDuringABossWave()
	{
		// A restart at wave 10 with no coins; the click on Edit is refused and the state stays
		// BATTLE.
		StartWith(0, 10);
		Assert.Contains("Edit/Button is not interactable", Play.Run(ToEdit));
		Assert.Equal("BATTLE", Play.Game.screenManager.screenState);
		// Going back a wave leaves wave 10, and the same click now opens the edit screen.
		Play.Run("click Canvas/Screens/Battle Screen/Previous Wave", ToEdit);
		Assert.Equal("EDIT", Play.Game.screenManager.screenState);
		Play.NoExceptions();
	}

	[Fact]
	public void AShopItemDroppedOnAnEmptyTileIsBuiltOnConfirm()
	{
		StartWith(100);
		Play.Run(ToEdit, "wait 150");
		// Turret 50 and Mini Turret 80 are affordable, the Crossbow (120) is greyed.
		Assert.Equal(new[] { 1f, 0f, 1f }, new[] { 0, 1, 2 }.Select(i => Item(i).transform.Find("Art/normal").GetComponent<Image>().color.g));
		// Dropped at 250 1250, the item snaps to the tile collider at 240 1260.
		Assert.Contains("collider Shop Item at 240 1260", Play.Run("down " + Slot(0), "move 250 1250", "screen"));
		// Once the item is on a tile, the Buy button's text is no longer printed.
		Assert.DoesNotContain("Cost/Button/Text", Play.Run("up 250 1250", "screen"));
		string built = Play.Run(Confirm, "wait 2", "screen");
		// Confirm builds the Turret on that tile, takes 50 of the 100 coins and opens the tower's
		// panel at level 1.
		Assert.Contains("collider Turret at 240 1260", built);
		Assert.Contains("Coin Counter/Text = \"50\"", built);
		Assert.Contains("Tower Panel/Level Text = \"Level 1\"", built);
		Play.NoExceptions();
	}

	[Fact]
	public void BadDropsAndCancelReturnTheItemAndBuyTakesTheFirstFreeTile()
	{
		StartWith(1000);
		// A tap on an empty tile does nothing.
		Play.Run(ToEdit, "tap 840 660", "click " + Shop + "Cost/Button", Confirm, ToBattle, ToEdit);
		// Buy placed the Turret on the first free tile, grid 0 0, and Single also proves that the
		// tap built no second tower.
		Assert.Equal(new Vector2(0, 0), Play.Game.towerHandler.towerArray.Single().gridPos);
		ShopItem crossbow = Item(1);
		// The path, the Turret, off the map.
		foreach (string tile in new[] { "540 1160", "240 1260", "1000 1800" }) {
			Play.Run("down " + Slot(1), "move " + tile, "up " + tile);
			Assert.Equal(crossbow.slotPosition, crossbow.transform.position);
			Assert.True(crossbow.isSelected);
		}
		// A tile chosen with one item passes to the next one pressed.
		Play.Run("down " + Slot(0), "move 640 660", "up 640 660", "tap " + Slot(1));
		// The Crossbow takes over grid 4 6, while the Turret's item goes back to its slot.
		Assert.Equal(new Vector2(4, 6), crossbow.gridPos);
		Assert.Equal(Item(0).slotPosition, Item(0).transform.position);
		// After a cancel, Buy puts the item on 340 1260, the first free tile after the Turret at
		// 240 1260.
		Assert.Contains("collider Shop Item at 340 1260", Play.Run("click " + Shop + "Confirm/Button_Cancel", "click " + Shop + "Cost/Button", "screen"));
		Assert.Contains("collider Shop Item at " + Slot(0), Play.Run("click " + Shop + "Confirm/Button_Cancel", "screen"));
		// Only the first Turret was paid for; every later choice was cancelled or refused.
		Assert.Equal(1000 - 50, Play.Game.coinAmount);
		Play.NoExceptions();
	}

	[Fact]
	public void ShortOfCoinsBuyAndConfirmStayGrey()
	{
		StartWith(100);
		// With 100 coins the Crossbow (120) can neither be bought through Buy nor confirmed after
		// a drag.
		Assert.Contains("is not interactable", Play.Run(ToEdit, "tap " + Slot(1), "click " + Shop + "Cost/Button"));
		Assert.Contains("is not interactable", Play.Run("down " + Slot(1), "move 240 1260", "up 240 1260", Confirm));
		// Nothing was built and no coin was taken.
		Assert.Empty(Play.Game.towerHandler.towerArray);
		Assert.Equal(100, Play.Game.coinAmount);
	}

	[Fact]
	public void PressingATowerOpensItsPanelToUpgradeRetargetAndSell()
	{
		StartWith(500);
		// Buy and Confirm build the Turret at grid 0 0, shown at 240 1260. Leaving and reopening
		// the edit screen closes its panel, so the tap opens it again.
		Play.Run(ToEdit, "click " + Shop + "Cost/Button", Confirm, ToBattle, ToEdit);
		string panel = Play.Run("tap 240 1260", "screen");
		Assert.Contains("Level Text = \"Level 1\"", panel);
		Assert.Contains("Tower Panel/Damage Text = \"5\"", panel);
		Assert.Contains("Damage Gain Text = \"+2\"", panel);
		// Level 1 shows damage 5, the +2 that the next level adds, and an upgrade price of 57.
		Assert.Contains("Upgrade Button/Cost Text = \"57\"", panel);
		string upgraded = Play.Run("click " + Panel + "Upgrade Button", "screen");
		Assert.Contains("Level Text = \"Level 2\"", upgraded);
		Assert.Contains("Tower Panel/Damage Text = \"7\"", upgraded);
		Assert.Contains("Damage Gain Text = \"+3\"", upgraded);
		// 500, less 50 for the Turret and 57 for the upgrade, leaves 393.
		Assert.Contains("Coin Counter/Text = \"393\"", upgraded);
		// Four clicks step through all four priorities, starting after first enemy and ending back
		// on it.
		foreach (string priority in new[] { "last enemy", "lowest HP", "highest HP", "first enemy" }) {
			Play.Run("click " + Panel + "Tower Upgrades/Priority/Priority Button");
			Assert.Equal(priority, Play.Text(Panel + "Tower Upgrades/Priority/Priority Button/Text"));
		}
		// The Turret hits ground enemies only.
		Assert.Equal(new[] { false, true, false }, new[] { "fly", "grnd", "flygrnd" }.Select(Icon));
		// Worth 50 + 57: a tenth, 10, comes back.
		Assert.Contains("Sell Button/Amount Text = \"10\"", upgraded);
		// Pressed twice, the reused panel still pays once.
		Assert.Contains("Are you sure", Play.Run("click " + Panel + "Sell Button", "click " + Panel + "Sell Button", "screen"));
		// The sale removes the tower and adds the 10 to the 393.
		string sold = Play.Run("click " + Sell + "Button_Confirm", "wait 120", "screen");
		Assert.DoesNotContain("collider Turret", sold);
		Assert.Contains("Coin Counter/Text = \"403\"", sold);
		Play.NoExceptions();
	}

	[Fact]
	public void PanelIconsFollowWhatTheTowerHitsAndShortCoinsGreyTheUpgrade()
	{
		// 330 coins pay for a Watch Tower (150) and a Mini Turret (80), leaving 100.
		StartWith(330);
		Build(3, "240 1260");
		// The Watch Tower from slot 3 hits flying enemies only.
		Assert.Equal(new[] { true, false, false }, new[] { "fly", "grnd", "flygrnd" }.Select(Icon));
		Build(2, "340 1260");
		// The Mini Turret from slot 2 hits both, and its panel stays open for the upgrades below.
		Assert.Equal(new[] { false, false, true }, new[] { "fly", "grnd", "flygrnd" }.Select(Icon));
		// 100 left: one upgrade (57), then the next (99) is out of reach.
		Play.Run("click " + Panel + "Upgrade Button");
		// The second upgrade is refused, so the coins stay at 100 - 57 = 43.
		Assert.Contains("is not interactable", Play.Run("click " + Panel + "Upgrade Button"));
		Assert.Equal(43, Play.Game.coinAmount);
		// Cancelling the sale keeps the tower.
		Play.Run("click " + Panel + "Sell Button", "click " + Sell + "Button_Cancel", "wait 120");
		Assert.Equal(2, Play.Game.towerHandler.towerArray.Count);
		Assert.Equal(43, Play.Game.coinAmount);
		// Coins from the tower ad, collected while the panel is open, make the upgrade affordable.
		Play.Run(ToBattle, "click Canvas/Bonus/Bonus Ad Tower/ad_button", ToEdit, "tap 340 1260", "wait 120");
		Assert.DoesNotContain("is not interactable", Play.Run("click " + Panel + "Upgrade Button"));
		Play.NoExceptions();
	}

	[Fact]
	public void ATowerBecomingAffordablePulsesTheEditButtonUntilOpened()
	{
		// A fresh start with no coins, so no tower is affordable yet.
		string data = Play.Start();
		Play.Run("wait 60");
		HUD_Btn edit = Play.Game.screenManager.editScreen.screenButton;
		Transform icon = edit.transform.Find("icons/mask/icon");
		// The coin ad's 150 coins make every tower up to the Watch Tower (150) affordable at once.
		Play.Run("click Canvas/Bonus/Bonus Ad/ad_button", "wait 120");
		Assert.Equal(150, Play.Game.coinAmount);
		// The icon's x scale is sampled after each of 120 single waits.
		List<float> pulse = Enumerable.Range(0, 120).Select(i => { Play.Run("wait 1"); return icon.localScale.x; }).ToList();
		Assert.True(pulse.Max() > 1.2f && pulse.Min() < 1.05f);
		// The notification line is printed until the Edit screen is opened, and then it goes.
		Assert.Contains("notification Canvas/HUD/Edit\n", Play.Run("screen"));
		Assert.DoesNotContain("notification Canvas/HUD/Edit\n", Play.Run(ToEdit, "screen"));
		// Once the screen is opened the icon stops pulsing, and its scale does not change over 60
		// more waits.
		float still = icon.localScale.x;
		Play.Run("wait 60");
		Assert.Equal(still, icon.localScale.x);
		// Quitting saves, so the restart below reads the notified towers back from the same
		// folder.
		Play.Run("quit");
		Play.Start(dataPath: data);
		Play.Run("wait 60");
		// All four towers that the 150 coins reached are recorded, in this order.
		Assert.Equal(new[] { "Turret", "Mini Turret", "Crossbow", "Watch Tower" }, Play.Game.screenManager.GetNotificationData().notifiedItems);
		Play.NoExceptions();
	}

	[Fact]
	public void EachTowerNotifiesOnceAndNeverOnTheEditScreen()
	{
		string data = Play.Start();
		Play.Run("wait 60", ToEdit);
		// 60 coins make the Turret (50) affordable, but no notification is raised on the edit
		// screen, even after going back to Battle.
		Play.Game.AddCoins(60);
		Play.Run(ToBattle);
		HUD_Btn edit = Play.Game.screenManager.editScreen.screenButton;
		Assert.False(edit.isShown);
		// Adding no coins on Battle runs the check again, and the Turret, not yet recorded, now
		// pulses the button.
		Play.Game.AddCoins(0);
		Assert.True(edit.isShown);
		Play.Run(ToEdit, ToBattle);
		// Opening Edit cleared the notification; 61 coins reach no new tower, so it stays off.
		Play.Game.AddCoins(1);
		Assert.False(edit.isShown);
		// The save keeps the Turret as notified, so after the restart adding nothing raises no
		// notification.
		Play.Game.SaveGameplay();
		Play.Start(dataPath: data);
		Play.Run("wait 60");
		edit = Play.Game.screenManager.editScreen.screenButton;
		Play.Game.AddCoins(0);
		Assert.False(edit.isShown);
		// 81 coins reach the Mini Turret (80), the first tower not yet recorded.
		Play.Game.AddCoins(20);
		Assert.True(edit.isShown);
		Assert.Equal(new[] { "Turret", "Mini Turret" }, Play.Game.screenManager.GetNotificationData().notifiedItems);
	}
}
