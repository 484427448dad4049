/*
 * Covers sign-in with a Facebook token. A known token fills the profile labels, shows the daily
 * bonus and opens the room code panel. An unknown token signs out again, and with no account
 * UIManager keeps polling getFBToken until one appears. The tests also cover sign-out and the
 * friend invite dialog.
 */
using Xunit;

public class SignInTests : SceneTest
{
	[Fact]
	public void SignInLoadsTheProfileAndShowsTheRoomCodePanel()
	{
		SignIn();

		Assert.Equal("token-ann", FacebookAndroid.getAccessToken());
		Assert.Equal("1001", Ui.sFacebookID);
		Assert.True(Ui.pConnect.active);
		Assert.False(Ui.pFacebook.active);
		Assert.Equal("annlee", Ui.lblName.text);
		Assert.Equal("$ 450", Ui.lblCash.text);
		Assert.Equal("Level 3", Ui.lblUserLevel.text);
		Assert.Equal("1200", Ui.lblUserScore.text);
		AssertDialog("Daily Bonus", "You just won 200 coins");
		// The player name comes from the account, not from the nickname, and keeps a trailing
		// space.
		Assert.Equal("Ann ", ControlPointManager.sPlayerName);
	}

	[Fact]
	public void TokenUnknownToTheServiceShowsTokenErrorAndSignsOut()
	{
		SignIn("token-nobody");

		AssertDialog("Token Error", " try to\n log in again");
		Assert.Equal(string.Empty, FacebookAndroid.getAccessToken());
		Assert.True(Ui.pFacebook.active);
	}

	[Fact]
	public void WithNoAccountYetUIManagerPollsUntilOneSignsIn()
	{
		example.Run("tap OnFacebookLogin");

		// With no account yet, a repeating getFBToken invoke stays registered. It is cancelled
		// once an account signs in.
		Assert.True(Ui.IsInvoking("getFBToken"));
		Assert.True(Ui.pFacebook.active);

		example.Run("account token-bob");

		Assert.False(Ui.IsInvoking("getFBToken"));
		Assert.True(Ui.pConnect.active);
		Assert.Equal("bobray", Ui.lblName.text);
	}

	[Fact]
	public void SignOutShowsTheSignInPanel()
	{
		SignIn();

		example.Run("tap OnLogOutButtonPressed");

		Assert.Equal(string.Empty, FacebookAndroid.getAccessToken());
		Assert.True(Ui.pFacebook.active);
		Assert.False(Ui.pConnect.active);
	}

	[Fact]
	public void InviteFriendsShowsTheAppRequestDialog()
	{
		SignIn();

		example.Run("tap onShareButtonPressed");

		Assert.StartsWith("apprequests:", Assert.Single(FacebookAndroid.dialogs));
	}
}
