/*
 * Drives a label for the free-upgrade button on the same GameObject, copying that
 * BonusUpgrade_Button's cooldown every frame; at Start it shortens that button's wait to 300
 * seconds. A finished ad restarts the upgrade cooldown and starts the tower-highlight sequence,
 * which ends by upgrading a tower. A skipped ad zeroes that cooldown so the upgrade button can
 * show again.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class BonusAd_UpgradeTowerVideo : MonoBehaviour {
	public string zoneId;
	public int coinsGiven;
	public int enemyEquivalent = 30;
	public Gameplay gameplay;
	public float cooldown;
	private float waitTime = 3 * 60;
	public Text text_ad;

	int savedWave;

	void Start ()
	{
		gameplay = GameObject.Find ("Game").GetComponent<Gameplay> ();
		Advertisement.Initialize (Advertisement.gameId, Advertisement.testMode);

		transform.FindChild ("ad_button").GetComponent<Button> ().onClick.AddListener (() => OnClick ());

		GetComponent<BonusUpgrade_Button>().waitTime = 5*60;
	}

	void Update()
	{
		// If the upgrade component is gone, this whole GameObject is destroyed, and the return
		// keeps the GetComponent calls below from running on null.
		if (GetComponent<BonusUpgrade_Button> () == null) {
			Destroy (gameObject);
			return;
		}

		cooldown = GetComponent<BonusUpgrade_Button> ().cooldown;

		if (cooldown <= 0) {
			text_ad.text = "Free Upgrade";	
		} else {
			// Splits whole seconds into groups of 60: a cooldown of 125.7 gives hours 2, minutes 5
			// and the text "2 m 5s", while 42.3 gives "42s".
			float seconds = cooldown;
			int minutes = (int)seconds;

			int hours = 0;
			while (minutes >= 60) {
				minutes-=60;
				hours++;
			}

			string hour = "m";
			if (hours > 0) {
				text_ad.text = hours + " " + hour + " " + minutes + "s";
			}
			else {
				text_ad.text = minutes + "s";
			}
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

	void OnClick() {
		if (Advertisement.IsReady ()) {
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

			//Give player a free upgrade
			GetComponent<BonusUpgrade_Button> ().cooldown = GetComponent<BonusUpgrade_Button> ().waitTime;
			GetComponent<BonusUpgrade_Button> ().StartHighlight ();
			break;
		case ShowResult.Skipped:
			GetComponent<BonusUpgrade_Button> ().cooldown = 0;
			break;
		case ShowResult.Failed:
			Debug.LogError ("Video failed to show.");
			break;
		}
	}
}
