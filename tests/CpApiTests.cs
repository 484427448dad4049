/*
 * Checks the service client against the example's web service. Each call is made once blocking and
 * once as a coroutine, and the coroutine's result comes back through its Completed event. The
 * tests cover login, the profile, room registration and typed preferences, including float
 * preferences under a comma culture. They also cover failures before login or after the service
 * drops the session, the mapping of service error codes, and the serializer's type binder and XML
 * readers.
 */
using System.Collections.Generic;
using System.Globalization;
using Lordedor.Common;
using Lordedor.Cp.Api;
using UnityEngine;
using Xunit;

public class CpApiTests : SceneTest
{
	private readonly CpApi _api = new CpApi("https://gameservice.example/controlpoint.asmx");
	/// <summary>
	/// All five Completed handlers write here, so it holds the args of whichever event fired last.
	/// </summary>
	private AsyncCompletedEventArgs _lastArgs;

	public CpApiTests()
	{
		_api.LoginCompleted += (s, e) => _lastArgs = e;
		_api.GetUserProfileCompleted += (s, e) => _lastArgs = e;
		_api.RegisterInRoomCompleted += (s, e) => _lastArgs = e;
		_api.SetPrefCompleted += (s, e) => _lastArgs = e;
		_api.GetPrefCompleted += (s, e) => _lastArgs = e;
	}

	/// <summary>
	/// Runs the coroutine on the UI manager and returns the args its event delivered. The field is
	/// cleared first, so a call that raises no event gives null instead of the previous test's
	/// args.
	/// </summary>
	private AsyncCompletedEventArgs Await(System.Collections.IEnumerator call)
	{
		_lastArgs = null;
		Ui.StartCoroutine(call);
		Engine.Run(0);
		return _lastArgs;
	}

	[Fact]
	public void BlockingCallsReachTheService()
	{
		// In the service's data, "token-bob" is user 2 with the nickname bobray.
		Assert.True(_api.Login("token-bob"));
		Assert.Equal(2, _api.UserID);
		Assert.Equal("bobray", _api.GetUserProfile().Nickname);
		GamePointInfo info = _api.RegisterInRoom("RACE1");
		Assert.Equal("Race One", info.Room.Name);
		Assert.True(info.GamePointActorID > 0);

		// Prefs are typed by the default given to GetPref, so an int, a float and a string each
		// round-trip, and a key never set returns that default (7 here).
		_api.SetPref("laps", 3);
		_api.SetPref("volume", 0.5f);
		_api.SetPref("car", "red");
		Assert.Equal(3, _api.GetPref("laps", 0));
		Assert.Equal(0.5f, _api.GetPref("volume", 0f));
		Assert.Equal("red", _api.GetPref("car", string.Empty));
		Assert.Equal(7, _api.GetPref("unset", 7));
		Assert.Contains("one two", _api.Test("one", "two"));
	}

	[Fact]
	public void CoroutineCallsReportThroughTheirEvents()
	{
		// UserState carries each call's result: a bool for login, the UserProfile, the
		// GamePointInfo, or the pref's value.
		Assert.Equal(true, Await(_api.LoginAsync("token-ann")).UserState);
		Assert.Equal("annlee", ((UserProfile)Await(_api.GetUserProfileAsync()).UserState).Nickname);
		Assert.Equal("RACE1", ((GamePointInfo)Await(_api.RegisterInRoomAsync("RACE1")).UserState).RoomCode);

		// A SetPrefAsync that succeeded reports Cancelled as false.
		Assert.False(Await(_api.SetPrefAsync("laps", 4)).Cancelled);
		Assert.False(Await(_api.SetPrefAsync("volume", 0.25f)).Cancelled);
		Assert.False(Await(_api.SetPrefAsync("car", "blue")).Cancelled);
		Assert.Equal(4, Await(_api.GetPrefAsync("laps", 0)).UserState);
		Assert.Equal(0.25f, Await(_api.GetPrefAsync("volume", 0f)).UserState);
		Assert.Equal("blue", Await(_api.GetPrefAsync("car", string.Empty)).UserState);
	}

	[Fact]
	public void FloatPrefsTravelInTheInvariantFormatUnderACommaCulture()
	{
		Assert.True(_api.Login("token-bob"));
		// CurrentCulture is restored in finally, since the culture set here would otherwise carry
		// into the next test on this thread.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Set on a phone with a comma culture, read back there and on a phone with a dot culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			// Under de-DE, 1.5 formats as "1,5". Reading these values back under the invariant
			// culture passes only if writing and reading both use one fixed format.
			_api.SetPref("volume", 1.5f);
			Assert.False(Await(_api.SetPrefAsync("grip", 0.75f)).Cancelled);
			// A default for an unset key must also come back unchanged under the comma culture.
			Assert.Equal(2.5f, _api.GetPref("unset", 2.5f));
			Assert.Equal(2.5f, Await(_api.GetPrefAsync("unset", 2.5f)).UserState);
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			Assert.Equal(1.5f, _api.GetPref("volume", 0f));
			Assert.Equal(0.75f, Await(_api.GetPrefAsync("grip", 0f)).UserState);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void UnknownTokenGivesAnInvalidSession()
	{
		// An unknown token makes the blocking Login return false rather than throw.
		Assert.False(_api.Login("token-nobody"));

		// The coroutine form reports the same failure three ways: false in UserState, Cancelled,
		// and a LordedorException with AuthenticationError.
		AsyncCompletedEventArgs args = Await(_api.LoginAsync("token-nobody"));
		Assert.Equal(false, args.UserState);
		Assert.True(args.Cancelled);
		Assert.Equal(LordedorException.ErrorCodes.AuthenticationError, ((LordedorException)args.Error).ErrorCode);
	}

	[Fact]
	public void CallsBeforeLoginReportAuthenticationError()
	{
		// Before any login, blocking calls throw LordedorException with AuthenticationError, and
		// their coroutine forms report it in Error with Cancelled set.
		Assert.Equal(LordedorException.ErrorCodes.AuthenticationError, Assert.Throws<LordedorException>(() => _api.GetUserProfile()).ErrorCode);
		Assert.Throws<LordedorException>(() => _api.RegisterInRoom("RACE1"));
		Assert.Throws<LordedorException>(() => _api.SetPref("laps", 1));
		Assert.Throws<LordedorException>(() => _api.GetPref("car", "red"));

		// All four enumerators are created before any of them runs, and each runs only when Await
		// starts it.
		foreach (System.Collections.IEnumerator call in new[] { _api.GetUserProfileAsync(), _api.RegisterInRoomAsync("RACE1"), _api.SetPrefAsync("laps", 1), _api.GetPrefAsync("laps", 1) })
		{
			AsyncCompletedEventArgs args = Await(call);
			Assert.True(args.Cancelled);
			Assert.Equal(LordedorException.ErrorCodes.AuthenticationError, ((LordedorException)args.Error).ErrorCode);
		}
	}

	[Fact]
	public void FailedPrefRequestsAreMarkedCancelled()
	{
		Assert.True(_api.Login("token-ann"));
		// Clearing the service's sessions leaves the client holding a session the service no
		// longer knows. Pref calls then fail with the Unknown code, not AuthenticationError.
		example.service.sessions.Clear();
		Assert.Throws<LordedorException>(() => _api.SetPref("laps", 1));
		Assert.Throws<LordedorException>(() => _api.SetPref("volume", 1f));
		Assert.Throws<LordedorException>(() => _api.SetPref("car", "red"));

		foreach (System.Collections.IEnumerator call in new[] { _api.GetPrefAsync("laps", 1), _api.GetPrefAsync("volume", 1f), _api.GetPrefAsync("car", "red"), _api.SetPrefAsync("car", "red") })
		{
			AsyncCompletedEventArgs args = Await(call);
			Assert.True(args.Cancelled);
			Assert.Equal(LordedorException.ErrorCodes.Unknown, ((LordedorException)args.Error).ErrorCode);
		}
	}

	[Fact]
	public void CheckErrorsMapsTheServiceCodes()
	{
		// The service codes map as follows: -1 to AuthenticationError, -2 and -3 to
		// InvalidOperationError, -4 to AuthorizationError, and -100 to Unknown.
		Dictionary<int, LordedorException.ErrorCodes> codes = new Dictionary<int, LordedorException.ErrorCodes>
		{
			[-1] = LordedorException.ErrorCodes.AuthenticationError,
			[-2] = LordedorException.ErrorCodes.InvalidOperationError,
			[-3] = LordedorException.ErrorCodes.InvalidOperationError,
			[-4] = LordedorException.ErrorCodes.AuthorizationError,
			[-100] = LordedorException.ErrorCodes.Unknown,
		};
		foreach (KeyValuePair<int, LordedorException.ErrorCodes> code in codes)
		{
			AsyncCompletedEventArgs args = new AsyncCompletedEventArgs();
			AsyncCompletedEventArgs.CheckErrors(ref args, code.Key);
			Assert.True(args.Cancelled);
			Assert.Equal(code.Value, ((LordedorException)args.Error).ErrorCode);
		}

		AsyncCompletedEventArgs other = new AsyncCompletedEventArgs(null, true, null);
		AsyncCompletedEventArgs.CheckErrors(ref other, -5);
		Assert.False(other.Cancelled);
		// A non-negative code such as 3 adds no Error and leaves Cancelled as constructed, true
		// here.
		AsyncCompletedEventArgs valid = new AsyncCompletedEventArgs(null, true, null);
		AsyncCompletedEventArgs.CheckErrors(ref valid, 3);
		Assert.True(valid.Cancelled);
		Assert.Null(valid.Error);
	}

	[Fact]
	public void BinderAcceptsRecordsAndCoreValuesOnly()
	{
		// A record type and an int survive the round trip, while a generic list and System.Version
		// come back as null.
		Assert.Equal("ann", ((UserProfile)Deserialize(new UserProfile { Nickname = "ann" })).Nickname);
		Assert.Equal(42, Deserialize(42));
		Assert.Null(Deserialize(new List<int> { 1 }));
		Assert.Null(Deserialize(new System.Version(1, 2)));
	}

	private static object Deserialize(object obj)
	{
		// The serializer's output is wrapped in an <r> element before BinDeserialize reads it back
		// as the same type.
		return LordedorSerializer.BinDeserialize("<r>" + LordedorSerializer.BinSerialize(obj) + "</r>", obj.GetType());
	}

	[Fact]
	public void XmlReadersGiveDefaultsOnBadText()
	{
		// Text that does not parse gives the type's default (0, 0f, an empty string or false),
		// while "True" reads as true.
		Assert.Equal(0, LordedorSerializer.XmlToInt("<int>five</int>"));
		Assert.Equal(0f, LordedorSerializer.XmlToFloat("not xml"));
		Assert.Equal(string.Empty, LordedorSerializer.XmlToString("<string>open"));
		Assert.False(LordedorSerializer.XmlToBoolean("<bool>maybe</bool>"));
		Assert.True(LordedorSerializer.XmlToBoolean("<bool>True</bool>"));
	}
}
