// Stand-ins for the ad service (UnityEngine.Advertisements) and the sign-in service (PlayFab):
// no video and no network. The ad stand-in ends every clip with `result` (Finished unless a test
// sets another); the sign-in stand-in signs a custom id in locally.
using System;
using PlayFab.ClientModels;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static bool initialized;

		public static string gameId = "0";
		public static bool testMode = true;
		public static ShowResult result = ShowResult.Finished;

		public static void Initialize(string appId, bool inTestMode) { initialized = true; }
		public static bool IsReady() { return initialized; }

		public static void Show(string zoneId, ShowOptions options)
		{
			Debug.Log("[ad stand-in] clip shown: " + result);
			if (options != null && options.resultCallback != null) { options.resultCallback(result); }
		}
	}
}

namespace PlayFab.ClientModels
{
	public class LoginWithCustomIDRequest
	{
		public string CustomId;
		public bool CreateAccount;
	}

	public class LoginResult
	{
		public string PlayFabId;
	}
}

namespace PlayFab
{
	public class PlayFabError
	{
		public string ErrorMessage;
	}

	public static class PlayFabClientAPI
	{
		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			if (string.IsNullOrEmpty(request.CustomId)) {
				errorCallback(new PlayFabError { ErrorMessage = "Invalid input parameters" });
				return;
			}
			string id = Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(request.CustomId))).Substring(0, 16);
			resultCallback(new LoginResult { PlayFabId = id });
		}
	}
}
