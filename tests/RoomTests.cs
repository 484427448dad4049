/*
 * Drives the scene through the example's commands ("type", "tap", "game", "tilt", "key") for
 * joining a room by code and for the game's messages afterwards. PhotonNetwork records the server,
 * room and player name, and PhotonGame records each message received and each value streamed.
 * FacebookAndroid.dialogs records the posts that results produce.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoomTests : SceneTest
{
	[Fact]
	public void JoiningByCodeConnectsToTheRoomAndSendsThePlayerData()
	{
		Join();
		// Another player's communicator appears here too: its copy sends nothing.
		PhotonNetwork.prefabs["PhotonControlCommunicator"]().SendMessage("OnPhotonInstantiate", new PhotonMessageInfo());

		Assert.Equal("127.0.0.1:5055", PhotonNetwork.server);
		Assert.Equal("Race One", PhotonNetwork.room);
		Assert.Equal("annlee", PhotonNetwork.playerName);
		Assert.False(Ui.photonGameControlObject == null);
		// Ann's data as the profile shows it in SignInTests: Facebook id 1001, nickname, score
		// 1200, cash 450 and level 3.
		Assert.Equal(new[] { "PlayerData(1, 1001, 1, annlee, 1200, 450, 3)" }, PhotonGame.received);
		AssertDialog("Loading...", "\nConnected to room");
	}

	[Fact]
	public void JoiningMistakesShowTheirDialogs()
	{
		// An empty code fails before any request is made.
		Join(string.Empty);
		AssertDialog("Error...", "\nInvalid Code");

		example.Run("type nope");
		example.Run("tap onConnectButtonPressed");
		AssertDialog("Invalid Code", "try again!");

		// The code "empty" connects nowhere: the connect panel stays up, the loading dialog is
		// hidden, and nothing is sent.
		example.Run("type empty");
		example.Run("tap onConnectButtonPressed");
		Assert.Null(PhotonNetwork.server);
		Assert.True(Ui.pConnect.active);
		Assert.False(Ui.pLoadingDialog.active);
		Assert.Empty(PhotonGame.received);
	}

	[Fact]
	public void RegisterInRoomErrorsShowTheirDialogs()
	{
		SignIn();
		example.Run("type shut");
		example.Run("tap onConnectButtonPressed");
		// A locked room refuses the player: AuthorizationError.
		AssertDialog("Invalid Code", "try again!");

		// With the sessions cleared, the service no longer knows the client's session.
		example.service.sessions.Clear();
		example.Run("type race1");
		example.Run("tap onConnectButtonPressed");
		AssertDialog("Invalid Session", "Your session \n has expired");

		// Once the service is disposed, the request fails and no server is set.
		example.service.Dispose();
		example.Run("tap onConnectButtonPressed");
		AssertDialog("Connection Error", "try again\n connecting to server");
		Assert.Null(PhotonNetwork.server);
	}

	[Fact]
	public void TheGamesMessagesDriveThePanels()
	{
		Join();

		// With 2 the waiting dialog shows, and with 1 this player becomes master with a Start
		// button.
		example.Run("game IsMaster 2");
		AssertDialog("Waiting...", "Waiting for\n anothers players");
		Assert.False(Ui.SpriteMaster.enabled);
		example.Run("game IsMaster 1");
		AssertDialog("You Are the Master", "\nPress Start to Continue");
		Assert.Equal("Start", Ui.LblButtonMasterDialog.text);
		Assert.True(Ui.btnStartMasterDialog.active);

		example.Run("game GotoSelectionControl 2");
		Assert.True(Ui.pControlSelection.active);
		Assert.False(Ui.SpriteMaster.enabled || Ui.btnMaster.active);
		example.Run("game GotoSelectionControl 1");
		Assert.True(Ui.SpriteMaster.enabled && Ui.lblSelectionMaster.enabled && Ui.btnMaster.active);

		example.Run("game GotoAccelerometerControl");
		// The tilt (0.5, -0.25, 0) is streamed as (0.25, 0, 0.5), so the tilt's x lands in z and
		// its negated y in x.
		example.Run("tilt 0.5 -0.25 0");
		Assert.True(Ui.pAccelerometer.active);
		Vector3 tilt = (Vector3)PhotonGame.stream[0];
		Assert.Equal((0.25f, 0f, 0.5f), (tilt.x, tilt.y, tilt.z));

		Ui.SwitchPanel(UIManager.PanelState.JOYSTICK_CONTROL);
		Assert.True(Ui.pJoystick.active);
		Assert.False(Ui.pAccelerometer.active);

		// From the fourth field, 2, the final position reads "2" with the suffix "nd", and the
		// cash label gets a "$".
		example.Run("game GotoResultControl 1 300 900 2 3");
		Assert.True(Ui.pResults.active);
		Assert.False(Ui.pJoystick.active);
		Assert.Equal(new[] { "$300", "900", "2", "nd" }, new[] { Ui.lblWonCash.text, Ui.lblWonScore.text, Ui.lblFinalResult.text, Ui.lblPrefix.text });

		example.Run("game GotoRegisterControl");
		Assert.True(Ui.pConnect.active);
		Assert.False(Ui.pResults.active);
	}

	[Fact]
	public void ResultsArePostedByGameTypeForThisPlayerOnly()
	{
		Join();
		// Seven results go in and three posts come out, in order: a win naming both losers with
		// the pot of 50, a win naming one loser, and a "playing" post with 10 points. The double
		// space follows the player name "Ann ".
		string[] results = { "1 50 10 2 1 bob", "1 50 10 1 1 bob carl", "1 50 10 2 2 bob", "1 50 10 1 2 bob", "1 50 10 4 3", "1 50 10 1 9 bob", "2 50 10 1 3 bob" };
		foreach (string sResult in results)
			example.Run("game GotoResultControl " + sResult);

		Assert.Equal(3, FacebookAndroid.dialogs.Count);
		Assert.Contains("description=Ann  has defeated bob, carl, in an", FacebookAndroid.dialogs[0]);
		Assert.Contains("winning a pot of 50.", FacebookAndroid.dialogs[0]);
		Assert.Contains("description=Ann  has defeated bob, in an", FacebookAndroid.dialogs[1]);
		Assert.Contains("name=Ann  is playing", FacebookAndroid.dialogs[2]);
		Assert.Contains("winning 10 points", FacebookAndroid.dialogs[2]);
	}

	[Fact]
	public void RemoteButtonsReachTheGame()
	{
		Join();
		// Each tap must leave OnButtonRemotePressed with that button's code and 1 as the last
		// message received.
		Dictionary<string, int> buttons = new Dictionary<string, int>
		{
			["onUpButtonPressed"] = 0, ["onDownButtonPressed"] = 1, ["onLeftButtonPressed"] = 16, ["onRigthButtonPressed"] = 17,
			["onAcceptButtonPressed"] = 10, ["onCancelButtonPressed"] = 170, ["onMasterButtonPressed"] = 5, ["onPlayAgainButtonPressed"] = 6,
			["onFinishButtonPressed"] = 7, ["onButtonFirePressed"] = 204, ["onButtonMirrorPressed"] = 12,
		};
		foreach (KeyValuePair<string, int> button in buttons)
		{
			example.Run("tap " + button.Key);
			Assert.Equal("OnButtonRemotePressed(" + button.Value + ", 1)", PhotonGame.received.Last());
		}
		example.Run("tap onButtonGasPressed");
		example.Run("tap onButtonBrakePressed");
		// The stream's four values after the first all read true. Gas and brake set theirs here,
		// and the fire and mirror taps in the loop above set the other two.
		Assert.Equal(new object[] { true, true, true, true }, PhotonGame.stream.Skip(1));
		foreach (string sRelease in new[] { "Gas", "Brake", "Fire", "Mirror" })
			example.Run("tap onButton" + sRelease + "Release");
		// Releasing the four buttons clears all four values.
		Assert.Equal(new object[] { false, false, false, false }, PhotonGame.stream.Skip(1));

		example.Run("game IsMaster 1");
		// Accepting as master opens control selection and sends code 3.
		example.Run("tap onAcceptMasterPressed");
		Assert.True(Ui.pControlSelection.active);
		Assert.Equal("OnButtonRemotePressed(3, 1)", PhotonGame.received.Last());
	}

	[Fact]
	public void WhenTheGameLeavesTheSecondMasterSwitchDisconnects()
	{
		Join();

		// A first leave keeps the room and the communicator.
		example.Run("game leave");
		Assert.Equal("Race One", PhotonNetwork.room);
		Assert.False(Ui.photonGameControlObject == null);

		// A second leave destroys the communicator, disconnects and returns to the connect panel.
		example.Run("game leave");
		Assert.True(Ui.photonGameControlObject == null);
		Assert.Null(PhotonNetwork.server);
		Assert.True(Ui.pConnect.active);
	}

	[Fact]
	public void ExitDialogCancelsOrQuits()
	{
		Join();

		// Escape opens the exit dialog over the loading dialog. Cancel closes it, while accept
		// quits and disconnects.
		example.Run("key Escape");
		Assert.True(Ui.pExitDialog.active);
		Assert.False(Ui.pLoadingDialog.active);
		example.Run("tap onCancelDialogPressed");
		Assert.False(Ui.pExitDialog.active);

		example.Run("key Escape");
		example.Run("tap onAcceptDialogPressed");
		Assert.True(Application.quit);
		Assert.True(Ui.photonGameControlObject == null);
		Assert.Null(PhotonNetwork.server);
	}
}
