// Stand-in for the PlayFab client SDK's PlayFabClientAPI: the title held in memory (and in the host's data folder
// when it names one). Accounts with password, display name, user data, statistics and the virtual currencies "US"
// and "CR". The answer to a request comes on a later frame; while the device's network is off, a request fails.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace PlayFab
{
	public static class PlayFabClientAPI
	{
		class Account
		{
			public string Id, Username, Password, DisplayName;
			public Dictionary<string, string> Data = new Dictionary<string, string>();
			public Dictionary<string, int> Stats = new Dictionary<string, int>();
			public Dictionary<string, int> Currency = new Dictionary<string, int> { { "US", 0 }, { "CR", 0 } };
		}

		static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true };
		static List<Account> accounts = new List<Account>();
		static Account session;
		static string loadedFrom;

		static PlayFabClientAPI()
		{
			EngineHost.Resetting += () =>
			{
				accounts.Clear();
				session = null;
				loadedFrom = null;
			};
		}

		static string TitleFile => Path.Combine(EngineHost.DataFolder, "PlayFabTitle.json");

		// answer returns the result, or a PlayFabError for the error callback; either arrives on a later frame.
		static void Call<T>(Action<T> resultCallback, Action<PlayFabError> errorCallback, bool needsLogin, Func<object> answer)
		{
			if (EngineHost.DataFolder != loadedFrom)
			{
				loadedFrom = EngineHost.DataFolder;
				accounts = loadedFrom != null && File.Exists(TitleFile) ? JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(TitleFile), jsonOptions) : new List<Account>();
			}
			object r = !EngineHost.NetworkOn ? new PlayFabError(PlayFabErrorCode.ServiceUnavailable, "Cannot connect to the PlayFab service: no network")
				: needsLogin && session == null ? new PlayFabError(PlayFabErrorCode.NotAuthenticated, "This API method does not allow anonymous callers.") : answer();
			if (loadedFrom != null && !(r is PlayFabError))
			{
				Directory.CreateDirectory(loadedFrom);
				File.WriteAllText(TitleFile, JsonSerializer.Serialize(accounts, jsonOptions));
			}
			EngineHost.Later(() =>
			{
				if (r is PlayFabError error)
					errorCallback?.Invoke(error);
				else
					resultCallback?.Invoke((T)r);
			});
		}

		static PlayFabError Fail(PlayFabErrorCode code, string message) => new PlayFabError(code, message);
		static PlayFabError InvalidParams() => Fail(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
		static bool BadDisplayName(string displayName) => displayName == null || displayName.Length < 3 || displayName.Length > 25;

		/// <summary>
		/// Every call here ignores customData and extraHeaders, while the SDK sends the headers
		/// with the request and hands customData back on the result and the error.
		/// </summary>
		public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(resultCallback, errorCallback, false, () =>
			{
				if (string.IsNullOrEmpty(request.Username) || string.IsNullOrEmpty(request.Password))
					return InvalidParams();
				if (request.Username.Length < 3 || request.Username.Length > 20)
					return Fail(PlayFabErrorCode.InvalidUsername, "Invalid username");
				if (request.Password.Length < 6 || request.Password.Length > 100)
					return Fail(PlayFabErrorCode.InvalidPassword, "Invalid password");
				if (request.DisplayName != null && BadDisplayName(request.DisplayName))
					return InvalidParams();
				if (accounts.Any(a => a.Username == request.Username))
					return Fail(PlayFabErrorCode.UsernameNotAvailable, "User name already exists.");
				if (request.DisplayName != null && accounts.Any(a => a.DisplayName == request.DisplayName))
					return Fail(PlayFabErrorCode.NameNotAvailable, "The display name entered is not available.");
				// Ids here count up from 1 in sixteen hex digits, so the first registered account
				// is 0000000000000001, unlike the service, which assigns its own ids.
				session = new Account { Id = (accounts.Count + 1).ToString("X16"), Username = request.Username, Password = request.Password, DisplayName = request.DisplayName };
				accounts.Add(session);
				return new RegisterPlayFabUserResult { PlayFabId = session.Id, Username = session.Username };
			});
		}

		public static void LoginWithPlayFab(LoginWithPlayFabRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(resultCallback, errorCallback, false, () =>
			{
				if (string.IsNullOrEmpty(request.Username) || string.IsNullOrEmpty(request.Password))
					return InvalidParams();
				Account account = accounts.Find(a => a.Username == request.Username);
				if (account == null)
					return Fail(PlayFabErrorCode.AccountNotFound, "User not found");
				if (account.Password != request.Password)
					return Fail(PlayFabErrorCode.InvalidUsernameOrPassword, "Invalid username or password");
				session = account;
				return new LoginResult { PlayFabId = account.Id };
			});
		}

		public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(resultCallback, errorCallback, true, () =>
			{
				if (BadDisplayName(request.DisplayName))
					return InvalidParams();
				if (accounts.Any(a => a != session && a.DisplayName == request.DisplayName))
					return Fail(PlayFabErrorCode.NameNotAvailable, "The display name entered is not available.");
				session.DisplayName = request.DisplayName;
				return new UpdateUserTitleDisplayNameResult { DisplayName = request.DisplayName };
			});
		}

		public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(resultCallback, errorCallback, true, () => new GetUserDataResult
			{
				Data = session.Data.Where(d => request.Keys == null || request.Keys.Contains(d.Key)).ToDictionary(d => d.Key, d => new UserDataRecord { Value = d.Value })
			});
		}

		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(resultCallback, errorCallback, true, () =>
			{
				foreach (KeyValuePair<string, string> d in request.Data ?? new Dictionary<string, string>())
					if (d.Value == null)
						session.Data.Remove(d.Key);
					else
						session.Data[d.Key] = d.Value;
				return new UpdateUserDataResult();
			});
		}

		public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(resultCallback, errorCallback, true, () =>
			{
				if (request.Statistics == null)
					return InvalidParams();
				// Each value here simply replaces the stored one, unlike the service, which
				// applies the statistic's aggregation method (last, min, max or sum) set for the
				// title and keeps statistic versions.
				foreach (StatisticUpdate s in request.Statistics)
					session.Stats[s.StatisticName] = s.Value;
				return new UpdatePlayerStatisticsResult();
			});
		}

		public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			// The request is not read here, so every stored statistic comes back, while the
			// service returns only the StatisticNames the request asks for when it names any.
			Call(resultCallback, errorCallback, true, () => new GetPlayerStatisticsResult
			{
				Statistics = session.Stats.Select(s => new StatisticValue { StatisticName = s.Key, Value = s.Value }).ToList()
			});
		}

		public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest request, Action<GetPlayerCombinedInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(resultCallback, errorCallback, true, () =>
			{
				if (request.InfoRequestParameters == null)
					return InvalidParams();
				var payload = new GetPlayerCombinedInfoResultPayload();
				// Of the requested parts, only the currency balances are filled in here; the
				// service also fills account info, user data, statistics and the other parts the
				// request asks for.
				if (request.InfoRequestParameters.GetUserVirtualCurrency)
					payload.UserVirtualCurrency = new Dictionary<string, int>(session.Currency);
				return new GetPlayerCombinedInfoResult { InfoResultPayload = payload };
			});
		}

		public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(resultCallback, errorCallback, true, () => Modify(request.VirtualCurrency, request.Amount, 1));
		}

		public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(resultCallback, errorCallback, true, () => Modify(request.VirtualCurrency, request.Amount, -1));
		}

		static object Modify(string currency, int amount, int sign)
		{
			int balance;
			if (amount < 0)
				return InvalidParams();
			if (currency == null || !session.Currency.TryGetValue(currency, out balance))
				return Fail(PlayFabErrorCode.InvalidVirtualCurrency, "Invalid virtual currency");
			if (balance + sign * amount < 0)
				return Fail(PlayFabErrorCode.InsufficientFunds, "Insufficient funds");
			session.Currency[currency] = balance += sign * amount;
			return new ModifyUserVirtualCurrencyResult { Balance = balance };
		}

		public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(resultCallback, errorCallback, true, () =>
			{
				// Only "helloWorld" exists here, and it gives a fixed answer, unlike the service,
				// which runs whatever handler the title's published CloudScript defines.
				if (request.FunctionName != "helloWorld")
					return Fail(PlayFabErrorCode.CloudScriptNotFound, "No function named " + request.FunctionName + " was found to execute");
				string published = Environment.GetEnvironmentVariable("PLAYFAB_PUBLISHED_VERSION");
				return new ExecuteCloudScriptResult
				{
					FunctionResult = new JsonObject
					{
						{ "messageTime", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ") },
						{ "messageVer", string.IsNullOrEmpty(published) ? Application.version : published },
						{ "messageURL", PlayFabSettings.StoreURL }
					}
				};
			});
		}
	}
}
