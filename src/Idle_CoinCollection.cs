/*
 * Popup for coins earned while idle. SetupClass stores the amount, shows it, hooks the collect
 * button and pauses the game. CollectCoins adds any positive amount, resumes the game and hides
 * the popup. With zero coins, SetupClass collects straight away, so the pause is undone at once.
 */
using UnityEngine;

using UnityEngine.UI;




public class Idle_CoinCollection : MonoBehaviour {
  Gameplay gameplay;
	Text coinAmountTF;
	Button collectButton;

	public float coinsGenerated;

	void Start () {
		// Hidden at start unless SetupClass has already set a non-zero amount.
		if (coinsGenerated == 0)
			gameObject.SetActive(false);
	}

	public void SetupClass (float coinsGenerated) {
		this.coinsGenerated = coinsGenerated;
		gameplay = GameObject.Find("Game").GetComponent<Gameplay>();

		// Set Text
		coinAmountTF = transform.Find("Amount_Text").GetComponent<Text>();
    coinAmountTF.text = gameplay.FormatCoins(coinsGenerated);

    // Setup Button Function
    collectButton = transform.Find("Button").GetComponent<Button>();
    collectButton.onClick.AddListener(CollectCoins);

		gameObject.SetActive(true);
    gameplay.PauseGame();

    // Autocollect
    if (coinsGenerated == 0)
      CollectCoins();
	}

	public void CollectCoins () {
		if (coinsGenerated > 0)
		  gameplay.CollectCoins(coinsGenerated);

		gameplay.ResumeGame();
		gameObject.SetActive(false);
	}
}
