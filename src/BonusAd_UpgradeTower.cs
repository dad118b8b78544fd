/*
 * Works like BonusAd_Button but sizes the reward at 30 enemies of the current wave and shows the
 * raw coin count. Unlike that class, it counts its own cooldown down in Update, and it pays out
 * for a skipped clip as well as a finished one. A click pauses the game, hides the button and
 * starts a 180-second cooldown. Every ad result ends by resuming the game.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class BonusAd_UpgradeTower : MonoBehaviour {
	public string zoneId;
	public int coinsGiven;
	public int enemyEquivalent = 30;
	public Gameplay gameplay;
	public float cooldown;
	private float waitTime = 3*60;
	public Text text_ad;

	/// <summary>
	/// Starts true so the first HideButton call in Awake runs its body.
	/// </summary>
	bool buttonShown = true;
	int savedWave;

	void Awake ()
	{
		gameplay = GameObject.Find ("Game").GetComponent<Gameplay> ();
		Advertisement.Initialize (Advertisement.gameId, Advertisement.testMode);

		transform.FindChild ("ad_button").GetComponent<Button> ().onClick.AddListener (() => OnClick ());
		HideButton ();
	}

	void Update()
	{
		if (Advertisement.IsReady () && cooldown <= 0 && !gameplay.waveHandler.isBoss) {
			ShowButton ();	
		} else {
			HideButton ();
			// The cooldown falls only while the button is hidden. It keeps dropping below zero
			// while no ad is ready or a boss wave runs, which changes nothing because the show
			// test is cooldown <= 0.
			cooldown -= Time.deltaTime;
		}

		if (savedWave != gameplay.waveHandler.waveID) {
			savedWave = gameplay.waveHandler.waveID;
			UpdateText ();
		}
	}

	void HideButton()
	{
		if (buttonShown) {
			text_ad.gameObject.SetActive (false);
			transform.FindChild ("ad_button").GetComponent<Button> ().interactable = false;
			transform.FindChild ("ad_button").GetComponent<Image> ().enabled = false;
			transform.FindChild ("ad_button").FindChild ("Image").GetComponent<Image> ().enabled = false;
			buttonShown = false;
		}
	}

	void UpdateText()
	{
		coinsGiven = 0;
		for (int i = 0; i < enemyEquivalent; i++) {
			coinsGiven += CalculationUtils.CalculateEnemyCoins (savedWave);
		}
		text_ad.text = "Watch a clip for " + coinsGiven + " coins!";
	}

	void ShowButton()
	{
		if (!buttonShown) {
			UpdateText ();
			text_ad.gameObject.SetActive (true);
			transform.FindChild ("ad_button").GetComponent<Button> ().interactable = true;
			transform.FindChild ("ad_button").GetComponent<Image> ().enabled = true;
			transform.FindChild ("ad_button").FindChild("Image").GetComponent<Image> ().enabled = true;
			buttonShown = true;
		}
	}

	void OnClick() {
		if (Advertisement.IsReady ()) {
			HideButton ();
			gameplay.PauseGame ();
			// Set before the ad plays, so the button stays hidden for 180 seconds whatever the
			// result.
			cooldown = waitTime;
			var options = new ShowOptions {
				resultCallback = HandleShowResult
			};
			Advertisement.Show (zoneId, options);
		}
	}

	void HandleShowResult (ShowResult result)
	{


		int numberOfCoins = 10;
		switch (result) {
		case ShowResult.Finished:
			GameplayStats.achievementStats.adsWatched++;
			gameplay.enemyHandler.DropCoins (numberOfCoins, coinsGiven, Vector2.zero);
			break;
		case ShowResult.Skipped:
			GameplayStats.achievementStats.adsWatched++;
			gameplay.enemyHandler.DropCoins (numberOfCoins, coinsGiven, Vector2.zero);
			break;
		case ShowResult.Failed:
			Debug.LogError ("Video failed to show.");
			break;
		}

		gameplay.ResumeGame ();
	}
}
