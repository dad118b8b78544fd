using UnityEngine;

using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// Signs in to PlayFab with the device id, creating the account on first use.
/// </summary>
public class PlayFabManager {
	System.Action onLoggedIn;

	public void Start(System.Action onLoggedIn) {
		this.onLoggedIn = onLoggedIn;

		PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = SystemInfo.deviceUniqueIdentifier, CreateAccount = true }, OnLoginSuccess, OnLoginFailure);
	}

	void OnLoginSuccess(LoginResult result) {
		Debug.Log("PlayFab signed in device " + SystemInfo.deviceUniqueIdentifier + " as " + result.PlayFabId);

		if (onLoggedIn != null)
			onLoggedIn();
	}

	void OnLoginFailure(PlayFabError error) {
		Debug.Log("PlayFab sign-in failed for device " + SystemInfo.deviceUniqueIdentifier + ": " + error.ErrorMessage);
	}
}
