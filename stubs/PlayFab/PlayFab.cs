// Stand-in for the PlayFab client SDK's PlayFabSettings, PlayFabError, PlayFabErrorCode and PlayFab.Json.JsonObject.
using System.Collections.Generic;

namespace PlayFab
{
	public static class PlayFabSettings
	{
		public static string TitleId { get; set; }
		public static string StoreURL { get; set; } = "https://play.google.com/store/apps/details?id=local.game";
	}

	public enum PlayFabErrorCode
	{
		Success, InvalidParams, AccountNotFound, InvalidUsernameOrPassword, InvalidUsername, InvalidPassword,
		UsernameNotAvailable, NameNotAvailable, InsufficientFunds, InvalidVirtualCurrency, NotAuthenticated,
		CloudScriptNotFound, UserisNotValid, UserAlreadyAdded, ServiceUnavailable
	}

	public class PlayFabError
	{
		public PlayFabErrorCode Error;
		public string ErrorMessage;
		// Field-level details come only with some invalid requests; the errors given here carry none.
		public Dictionary<string, List<string>> ErrorDetails;

		internal PlayFabError(PlayFabErrorCode error, string message)
		{
			Error = error;
			ErrorMessage = message;
		}

		public override string ToString() => ErrorMessage;
	}
}

namespace PlayFab.Json
{
	public class JsonObject : Dictionary<string, object>
	{
	}
}
