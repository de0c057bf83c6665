// Stand-in for the PlayFab client SDK's request and result models (PlayFab.ClientModels), public fields as the SDK.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
	public class RegisterPlayFabUserRequest
	{
		public string TitleId, Username, Password, DisplayName;
		public bool? RequireBothUsernameAndEmail;
	}

	public class RegisterPlayFabUserResult
	{
		public string PlayFabId, Username;
	}

	public class LoginWithPlayFabRequest
	{
		public string TitleId, Username, Password;
	}

	/// <summary>
	/// Here LoginResult holds only PlayFabId, whereas the SDK's class also carries SessionTicket
	/// and other fields.
	/// </summary>
	public class LoginResult
	{
		public string PlayFabId;
	}

	public class UpdateUserTitleDisplayNameRequest
	{
		public string DisplayName;
	}

	public class UpdateUserTitleDisplayNameResult
	{
		public string DisplayName;
	}

	public class UserDataRecord
	{
		public string Value;
	}

	public class GetUserDataRequest
	{
		public string PlayFabId;
		public List<string> Keys;
	}

	public class GetUserDataResult
	{
		public Dictionary<string, UserDataRecord> Data;
	}

	public class UpdateUserDataRequest
	{
		public Dictionary<string, string> Data;
	}

	public class UpdateUserDataResult
	{
	}

	public class StatisticUpdate
	{
		public string StatisticName;
		public int Value;
	}

	public class StatisticValue
	{
		public string StatisticName;
		public int Value;
	}

	public class UpdatePlayerStatisticsRequest
	{
		public List<StatisticUpdate> Statistics;
	}

	public class UpdatePlayerStatisticsResult
	{
	}

	public class GetPlayerStatisticsRequest
	{
	}

	public class GetPlayerStatisticsResult
	{
		public List<StatisticValue> Statistics;
	}

	public class GetPlayerCombinedInfoRequestParams
	{
		public bool GetUserVirtualCurrency;
	}

	public class GetPlayerCombinedInfoRequest
	{
		public string PlayFabId;
		public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
	}

	public class GetPlayerCombinedInfoResultPayload
	{
		public Dictionary<string, int> UserVirtualCurrency;
	}

	public class GetPlayerCombinedInfoResult
	{
		public GetPlayerCombinedInfoResultPayload InfoResultPayload;
	}

	public class AddUserVirtualCurrencyRequest
	{
		public string VirtualCurrency;
		public int Amount;
	}

	public class SubtractUserVirtualCurrencyRequest
	{
		public string VirtualCurrency;
		public int Amount;
	}

	public class ModifyUserVirtualCurrencyResult
	{
		public int Balance;
	}

	public class ExecuteCloudScriptRequest
	{
		public string FunctionName;
		public object FunctionParameter;
		public bool? GeneratePlayStreamEvent;
	}

	public class ExecuteCloudScriptResult
	{
		public object FunctionResult;
	}
}
