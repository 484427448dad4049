// Stand-in for the phone's social-network plug-in and its sign-in service. The account that signs
// in is a token of the web-service stand-in's data, named by the setting FACEBOOK_ACCOUNT or by
// the example's `account` command; a sign-in started with no account waits for one. Dialogs are
// written to the console and kept in `dialogs`.
using System;
using System.Collections.Generic;
using System.Linq;

public static class FacebookAndroid
{
	private static string _sToken = string.Empty;
	private static string _sAccount;
	private static bool _bSigningIn;

	public static readonly List<string> dialogs = new List<string>();

	public static string account
	{
		get { return _sAccount; }
		set
		{
			_sAccount = value;
			if (_bSigningIn)
				login();
		}
	}

	public static void login()
	{
		_bSigningIn = string.IsNullOrEmpty(_sAccount);
		if (!_bSigningIn)
			_sToken = _sAccount;
	}

	public static string getAccessToken() { return _sToken; }

	public static void logout()
	{
		_sToken = string.Empty;
		_bSigningIn = false;
	}

	public static void showDialog(string dialogType, Dictionary<string, string> parameters)
	{
		string sDialog = dialogType + ": " + string.Join("; ", parameters.Select(p => p.Key + "=" + p.Value));
		Console.WriteLine("social-network dialog " + sDialog);
		dialogs.Add(sDialog);
	}

	internal static void Reset()
	{
		logout();
		_sAccount = Environment.GetEnvironmentVariable("FACEBOOK_ACCOUNT");
		dialogs.Clear();
	}
}
