using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Services;
using UnityEngine;

/// <summary>
/// Does the engine's part: starts the web-service stand-in, builds the objects that the scene would
/// hold, runs the frame loop and turns typed commands into taps, keys, tilt, the sign-in account and
/// the game's messages. The tests build the scene through this class too.
/// </summary>
public sealed class Example : IDisposable
{
	/// <summary>
	/// Owned by this instance and closed by Dispose; its data also decides which rooms the game
	/// opens.
	/// </summary>
	public readonly GameService service;
	public readonly UIManager ui;
	public readonly GameObject equipment;
	/// <summary>
	/// How many entries of PhotonGame.received and FacebookAndroid.dialogs Screen has already
	/// printed; both start at zero because Engine.Reset empties those lists.
	/// </summary>
	private int _iSentShown;
	private int _iDialogsShown;

	public Example()
	{
		Engine.Reset();
		service = new GameService(Path.Combine(AppContext.BaseDirectory, "data.json"));
		// The second pair points at url + "/graph", the first path segment that GameService.Reply
		// answers as the social network's Graph; any other path goes to the service's calls by its
		// last segment.
		Environment.SetEnvironmentVariable("WWW_HOSTS", "https://gameservice.example=" + service.url + ";https://graph.facebook.com=" + service.url + "/graph");

		// Each widget of the UI kit that UIManager holds; the panels start hidden and UIManager shows them.
		ui = new GameObject("UIManager").AddComponent<UIManager>();
		// Only fields whose type is a Component from the assembly holding UIPanel get a widget
		// here; plnProfilePic is a GameObject and is built below.
		foreach (FieldInfo field in typeof(UIManager).GetFields().Where(f => f.FieldType.Assembly == typeof(UIPanel).Assembly && f.FieldType.IsSubclassOf(typeof(Component))))
		{
			GameObject widget = new GameObject(field.Name);
			widget.SetActiveRecursively(field.FieldType != typeof(UIPanel));
			// The GameObject takes the field's name, which Screen prints and which `tap Method
			// Name` finds through GameObject.Find.
			field.SetValue(ui, widget.AddComponent(field.FieldType));
		}
		ui.plnProfilePic = new GameObject("plnProfilePic");
		ui.plnProfilePic.AddComponent<Renderer>();
		ui.plnProfilePic.AddComponent<PlaneBehaviour>();
		new GameObject("ControlPointManager").AddComponent<ControlPointManager>();
		new GameObject("PhotonManager").AddComponent<PhotonManager>().uiManager = ui;
		new GameObject("UI Root (2D)").AddComponent<UIRoot>();
		new GameObject("FacebookPlugin").AddComponent<FacebookPlugin>();

		// PhotonNetwork.Instantiate marks this view isMine, and because it observes the
		// communicator, each frame in a room PhotonNetwork.Tick calls OnPhotonSerializeView and
		// keeps the written values as PhotonGame.stream.
		PhotonNetwork.prefabs["PhotonControlCommunicator"] = () =>
		{
			GameObject go = new GameObject("PhotonControlCommunicator");
			go.AddComponent<PhotonView>().observed = go.AddComponent<PhotonControlCommunicator>();
			return go;
		};
		// Built by PhotonNetwork.JoinRoom; its view stays not isMine, which is what PhotonGame.RPC
		// looks for, so `game` commands reach PhotonGameControlCommunicator.
		PhotonGame.prefab = () =>
		{
			GameObject go = new GameObject("PhotonGameControlCommunicator");
			go.AddComponent<PhotonView>();
			go.AddComponent<PhotonGameControlCommunicator>();
			return go;
		};
		// The game opens every room of the service's data but the last one.
		foreach (GameService.Room room in service.data.Rooms.Take(service.data.Rooms.Count - 1))
			PhotonGame.OpenRoom(room.Name);

		equipment = new GameObject("Equipment");
		InvDatabase database = equipment.AddComponent<InvDatabase>();
		database.items.Add(new InvBaseItem { id = 1, minItemLevel = 1, maxItemLevel = 5 });
		database.items.Add(new InvBaseItem { id = 2, minItemLevel = 10, maxItemLevel = 12 });
		database.items.Add(new InvBaseItem { id = 3, minItemLevel = 20, maxItemLevel = 20 });
		InvEquipment inventory = equipment.AddComponent<InvEquipment>();
		// Id 42 matches none of the three items above, so InvDatabase.FindByID returns null for
		// it.
		equipment.AddComponent<EquipItems>().itemIDs = new[] { 1, 3, 42 };
		equipment.AddComponent<EquipRandomItem>().equipment = inventory;

		// One second of frames runs Start on every script; Engine.Run then keeps going while work
		// is pending, up to 30 more seconds.
		Engine.Run(1);
	}

	public void Dispose()
	{
		// The scene's objects stay until the next constructor's Engine.Reset.
		service.Dispose();
	}

	/// <summary>
	/// Runs one command, then frames until the work that it started is done: at least a second of
	/// the loop's clock, or the seconds of `wait`.
	/// </summary>
	public void Run(string sLine)
	{
		string[] words = sLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// A blank line runs no frames.
		if (words.Length == 0)
			return;
		// Everything after the first word, its inner spacing kept: "type  AB CD " gives "AB CD".
		string sRest = sLine.Trim().Substring(words[0].Length).Trim();
		float fSeconds = 1;
		try
		{
			switch (words[0])
			{
				case "tap":
					// "tap OnClick" sends to UIManager, "tap OnClick Name" to the object with that
					// name; a missing word or a name that finds nothing throws and lands in the
					// catch below.
					GameObject.Find(words.Length > 2 ? words[2] : "UIManager").SendMessage(words[1]);
					break;
				case "type":
					ui.tfRoomCode.text = sRest;
					break;
				case "key":
					Input.PressKey(Enum.Parse<KeyCode>(words[1]));
					break;
				case "tilt":
					Input.acceleration = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
					break;
				case "account":
					FacebookAndroid.account = sRest;
					break;
				case "game":
					if (words[1] == "leave")
						PhotonGame.Leave();
					else
						PhotonGame.RPC(words[1], GameArguments(words[1], words.Skip(2).ToArray()));
					break;
				case "wait":
					// Replaces the default second; "wait 0" runs frames only while work is
					// pending.
					fSeconds = Number(words[1]);
					break;
				default:
					Console.WriteLine("unknown command: " + words[0]);
					return;
			}
		}
		catch (Exception e)
		{
			// A parse or dispatch failure is printed and, as for an unknown command, no frames
			// run.
			Console.WriteLine("bad command: " + sLine + " (" + e.Message + ")");
			return;
		}
		Engine.Run(fSeconds);
	}

	/// <summary>What the phone shows, and what it sent and showed since the last screen.</summary>
	public string Screen()
	{
		StringBuilder screen = new StringBuilder("--- screen ---\n");
		Dictionary<string, UIPanel> panels = Widgets<UIPanel>();
		// The two dialog panels are left out of this list because the lines below print them.
		screen.AppendLine("panel: " + string.Join(", ", panels.Where(p => p.Value.active && p.Value != ui.pLoadingDialog && p.Value != ui.pExitDialog).Select(p => p.Key)));
		if (ui.pLoadingDialog.active)
			screen.AppendLine("dialog: " + Flat(ui.lblTitleMessage.text) + " | " + Flat(ui.lblMessageDialog.text) + " | button [" + ui.LblButtonMasterDialog.text + "] " + (ui.btnStartMasterDialog.active ? "shown" : "hidden"));
		if (ui.pExitDialog.active)
			screen.AppendLine("exit dialog shown");
		string[] dialogLabels = { "lblTitleMessage", "lblMessageDialog", "LblButtonMasterDialog" };
		// Empty labels are skipped, and the dialog's labels are already on the dialog line.
		screen.AppendLine("labels: " + string.Join("; ", Widgets<UILabel>().Where(l => l.Value.text != string.Empty && !dialogLabels.Contains(l.Key)).Select(l => l.Key + "=" + Flat(l.Value.text))));
		screen.AppendLine("master marks: " + (ui.SpriteMaster.enabled ? "on" : "off") + ", master button " + (ui.btnMaster.active ? "shown" : "hidden"));
		screen.AppendLine("signed in: " + FacebookAndroid.getAccessToken() + "; network: " + (PhotonNetwork.server == null ? "disconnected" : PhotonNetwork.server + ", room " + PhotonNetwork.room));
		foreach (string sSent in PhotonGame.received.Skip(_iSentShown))
			screen.AppendLine("sent to the game: " + sSent);
		// Moving the mark to the current count prints each sent call once across screens.
		_iSentShown = PhotonGame.received.Count;
		if (PhotonNetwork.room != null)
			screen.AppendLine("stream (tilt, gas, brake, fire, mirror): " + string.Join(", ", PhotonGame.stream));
		foreach (string sDialog in FacebookAndroid.dialogs.Skip(_iDialogsShown))
			screen.AppendLine("social-network dialog: " + Flat(sDialog));
		_iDialogsShown = FacebookAndroid.dialogs.Count;
		InvEquipment inventory = equipment.GetComponent<InvEquipment>();
		screen.AppendLine("equipped: " + string.Join("; ", inventory.equipped.Select(i => "item " + i.baseItem.id + " (" + i.quality + ", level " + i.itemLevel + ")")));
		return screen.ToString();
	}

	private Dictionary<string, T> Widgets<T>() where T : Component
	{
		// Matches the exact field type only, so a field typed as a subclass of T is not returned.
		return typeof(UIManager).GetFields().Where(f => f.FieldType == typeof(T)).ToDictionary(f => f.Name, f => (T)f.GetValue(ui));
	}

	/// <summary>The game's RPC arguments, read by the method's parameter types; a last string[] takes the rest.</summary>
	private static object[] GameArguments(string sRpc, string[] words)
	{
		// An unknown name gives null here and an overloaded one throws; both end in Run's catch.
		ParameterInfo[] parameters = typeof(PhotonGameControlCommunicator).GetMethod(sRpc, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetParameters();
		// Converts word i to parameter i: for (int, string[]) the words "3 a b" give 3 and ["a",
		// "b"]; too few words throw, and extra words are dropped unless the last parameter is
		// string[].
		return parameters.Select((p, i) => p.ParameterType == typeof(string[])
			? words.Skip(i).ToArray()
			: Convert.ChangeType(words[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
	}

	private static float Number(string sWord)
	{
		return float.Parse(sWord, CultureInfo.InvariantCulture);
	}

	private static string Flat(string sText)
	{
		// Keeps each entry of the screen on one line.
		return sText.Replace("\n", " ").Trim();
	}
}
