// Stand-in for the game's side of a room: the game is the room's master client, another program
// that cannot be had here. It opens rooms, keeps the calls and the stream that this client sends
// it, calls the RPCs of its own networked object, and leaves. Used by the example and the tests.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class PhotonGame
{
	public static readonly HashSet<string> rooms = new HashSet<string>();
	/// <summary>The RPCs sent to the game, as "Name(arg, ...)".</summary>
	public static readonly List<string> received = new List<string>();
	/// <summary>The values of the last stream sent to the game.</summary>
	public static object[] stream = new object[0];
	/// <summary>Builds the game's own networked object, which appears when this client joins a room.</summary>
	public static Func<GameObject> prefab;

	public static void OpenRoom(string roomName) { rooms.Add(roomName); }

	/// <summary>Calls an RPC of the game's networked objects on this client.</summary>
	public static void RPC(string methodName, params object[] parameters)
	{
		foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType(typeof(PhotonView)).Cast<PhotonView>().Where(v => !v.isMine))
			PhotonView.RunRPC(view.gameObject, methodName, parameters);
	}

	/// <summary>The game's client leaves the room: the master client switches.</summary>
	public static void Leave()
	{
		PhotonNetwork.Broadcast("OnMasterClientSwitched");
	}

	internal static void Receive(string methodName, object[] parameters)
	{
		string sCall = methodName + "(" + string.Join(", ", parameters) + ")";
		Console.WriteLine("sent to the game: " + sCall);
		received.Add(sCall);
	}

	internal static void Reset()
	{
		rooms.Clear();
		received.Clear();
		stream = new object[0];
		prefab = null;
	}
}
