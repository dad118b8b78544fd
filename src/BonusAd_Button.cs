/*
 * Offers a rewarded video for coins worth 50 enemies of the current wave. Each frame, Update shows
 * the button only while an ad is ready, the cooldown has run out and the wave is not a boss wave,
 * and hides it otherwise. A click pauses the game, starts a 180-second cooldown and shows the ad.
 * The result callback then pays out, or clears the cooldown on a skip, and resumes the game. The
 * cooldown only falls when other code calls UpdateCooldown.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class BonusAd_Button : MonoBehaviour {
	string zoneId;
	int coinsGiven;
	private int enemyEquivalent = 50;
	[HideInInspector] public Gameplay gameplay;
	public float cooldown;
	private float waitTime = 3 * 60;
	public Text text_ad;

	/// <summary>
	/// Starts true so the HideButton call in Awake runs its body and actually hides the button.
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

	public void UpdateCooldown ()
	{
		// Update in this class never lowers cooldown, so after a click the button stays hidden
		// until something calls this.
		cooldown -= Time.deltaTime;
	}

	void Update()
	{
		if (Advertisement.IsReady () && cooldown <= 0 && !gameplay.waveHandler.isBoss) {
			ShowButton ();	
		} else {
			HideButton ();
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
		// Sums the per-enemy coin value enemyEquivalent times: if CalculateEnemyCoins returns 4
		// for the saved wave, coinsGiven becomes 200.
		for (int i = 0; i < enemyEquivalent; i++) {
			coinsGiven += CalculationUtils.CalculateEnemyCoins (savedWave);
		}
		text_ad.text = "Watch a clip for " + gameplay.FormatCoins(coinsGiven) + " coins!";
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
			// A skipped clip pays nothing but zeroes the cooldown, so the button can reappear on
			// the next frame.
			cooldown = 0;
			break;
		case ShowResult.Failed:
			Debug.LogError ("Video failed to show.");
			break;
		}

		gameplay.ResumeGame ();
	}
}
