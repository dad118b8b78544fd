/*
 * Runs the free-upgrade button. It is shown when its cooldown has run out, the wave is not a boss
 * wave and at least one tower exists; otherwise it shows the remaining time. A click, unless
 * disableClick is set, pauses the game, starts the cooldown and begins a highlight sequence. The
 * sequence hops between random towers at widening intervals, then flashes the last one, upgrades
 * it and resumes the game. Mouse input is flagged off through GameplayStats for the whole
 * sequence, and the cooldown only falls when other code calls UpdateCooldown.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class BonusUpgrade_Button : MonoBehaviour {
	private Gameplay gameplay;
	[HideInInspector]	public Text text_ad;
	public float cooldown;
	public float waitTime = 2 * 60 * 60;

	bool buttonShown = true;
	int savedWave;
	public bool disableClick = false;
	private int towerID = 0;

	private bool isHighlighting = false;
	private float highlightCooldown = 0.0f;
	private float highlightCooldownRESET = 0.15f;
	private float highlightCooldownMax = 0.65f;
	private float highlightIncrement = 0.05f;

	private bool towerFlash = false;
	private float flashCooldown = 0.0f;
	private float flashCooldownRESET = 0.25f;
	private int flashTimes = 0;

	public AudioClip clickSound;

	void Awake ()
	{
		gameplay = GameObject.Find ("Game").GetComponent<Gameplay> ();
		transform.FindChild ("ad_button").GetComponent<Button> ().onClick.AddListener (() => OnClick ());
	}

	public void UpdateCooldown ()
	{
		cooldown -= Time.deltaTime;
	}

	void Update()
	{
		// At least one tower is required because the highlight sequence indexes towerArray.
		if (cooldown <= 0 && !gameplay.waveHandler.isBoss && gameplay.towerHandler.towerArray.Count > 0) {
			ShowButton ();	
		} else {
			HideButton ();
		}

		if (savedWave != gameplay.waveHandler.waveID) {
			savedWave = gameplay.waveHandler.waveID;
			UpdateText ();
		}

		if (isHighlighting) {
			if (highlightCooldown >= highlightCooldownRESET) {
				//Highlighting gets slower overtime
				if (highlightCooldownRESET >= highlightCooldownMax) {
					//Flashing tower
					if (flashCooldown >= flashCooldownRESET) {
						GlowTower(towerID, towerFlash);
						towerFlash = !towerFlash;
						flashCooldown = 0;
						flashTimes++;
						if (flashTimes == 7) {
							StopHighlight();
						}
					}
					else {
						flashCooldown += Time.deltaTime;
					}
				}
				else {
					//Pick new tower
					HighlightTower();
					highlightCooldown = 0;
				}
			}
			else {
				highlightCooldown += Time.deltaTime;
			}

			// The pick interval grows by highlightIncrement every frame, not every second. From
			// the reset values 0.05 and 0.004 it reaches highlightCooldownMax 0.65 after about 150
			// frames, and the next due step then switches to flashing.
			highlightCooldownRESET += highlightIncrement;
		}
	}

	void HideButton()
	{
		float seconds = cooldown;
		// The cast applies before the division, so 5430.9 seconds gives 90 minutes and the text "1
		// h 30m". Anything under a minute shows "1m".
		int minutes = (int)seconds/60;

		int hours = 0;
		while (minutes >= 60) {
			minutes-=60;
			hours++;
		}

		if (minutes == 0 && hours == 0) {
			minutes = 1;
		}

		string hour = "h";
		if (hours > 0) {
			text_ad.text = hours + " " + hour + " " + minutes + "m";
		}
		else {
			text_ad.text = minutes + "m";
		}

		if (buttonShown) {
			transform.FindChild ("ad_button").GetComponent<Button> ().interactable = false;
			// When towers exist, the label stays visible on the disabled button as a countdown; it
			// is hidden only when there are none.
			if (gameplay.towerHandler.towerArray.Count == 0) {
				text_ad.gameObject.SetActive (false);
				transform.FindChild ("ad_button").GetComponent<Image> ().enabled = false;
				transform.FindChild ("ad_button").FindChild ("Image").GetComponent<Image> ().enabled = false;
			}
			
			buttonShown = false;
		}
	}

	void UpdateText()
	{
	}

	void ShowButton()
	{
		if (!buttonShown) {
			UpdateText ();
			text_ad.text = "FREE UPGRADE";
			text_ad.gameObject.SetActive (true);
			transform.FindChild ("ad_button").GetComponent<Button> ().interactable = true;
			transform.FindChild ("ad_button").GetComponent<Image> ().enabled = true;
			transform.FindChild ("ad_button").FindChild("Image").GetComponent<Image> ().enabled = true;
			buttonShown = true;
		}
	}

	void OnClick() {
		if (!disableClick) {
			//Use this button
			gameplay.PauseGame ();
			cooldown = waitTime;

			StartHighlight();
		}
	}

	void ResetHighlighting() {
		// StartHighlight is the only place isHighlighting turns on, and it calls this first, so
		// these values, not the field initializers, are the ones the sequence runs with.
		highlightCooldown = 0.0f;
		towerID = 0;
		isHighlighting = false;
		highlightCooldownRESET = 0.05f;
		highlightCooldown = 0.0f;
		highlightIncrement = 0.004f;
		towerFlash = false;
		flashCooldownRESET = 0.25f;
		flashCooldown = 0.0f;
		flashTimes = 0;
	}

	public void StartHighlight() {
		Debug.Log ("Start Highlight");
		GameplayStats.mouseDisabled = true;
		ResetHighlighting ();
		isHighlighting = true;	
	}

	void StopHighlight() {
		gameplay.towerHandler.DeselectTower ();
		gameplay.towerHandler.towerArray[towerID].UpgradeTower();
		isHighlighting = false;
		GameplayStats.mouseDisabled = false;
		// Undoes the pause from OnClick, as the ad buttons do once their clip ends.
		gameplay.ResumeGame ();
	}

	void HighlightTower() {
		if (towerID >= 0) {
			gameplay.towerHandler.towerArray[towerID].ToggleHighlight(false);
		}
		int newTowerID = 0;
		// With a single tower the retry loop could never find an index other than towerID, so the
		// index stays 0.
		if (gameplay.towerHandler.towerArray.Count > 1) {
			do {
				newTowerID = Random.Range (0, gameplay.towerHandler.towerArray.Count);
			} while (newTowerID == towerID);
		} 
		GameObject.Find ("Sounds").GetComponent<AudioUnit_Multiple>().PlaySound(clickSound);
		towerID = newTowerID;
		GlowTower (towerID);
	}

	void GlowTower(int localTowerID, bool toggleFlash = true) {
		Tower tower = gameplay.towerHandler.towerArray[localTowerID];
		tower.ToggleHighlight (toggleFlash);
	}
}
