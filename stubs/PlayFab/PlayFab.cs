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
		public Dictionary<string, List<string>> ErrorDetails;

		internal PlayFabError(PlayFabErrorCode error, string message)
		{
			Error = error;
			ErrorMessage = message;
			ErrorDetails = new Details { message = message };
		}

		public override string ToString() => ErrorMessage;

		// No field-level details; printed, it shows the error's message.
		class Details : Dictionary<string, List<string>>
		{
			internal string message;
			public override string ToString() => message;
		}
	}
}

namespace PlayFab.Json
{
	public class JsonObject : Dictionary<string, object>
	{
	}
}
