// Stand-in for the networking kit's client side. The game's server and the game itself cannot be
// had: no connection is made, and PhotonGame plays the room and its master client in this
// process. Callbacks go by method name to every script from the frame loop; prefabs are built by
// the factories registered in `prefabs`.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

public enum PhotonTargets { All, MasterClient }

public class PhotonPlayer
{
}

public class PhotonMessageInfo
{
}

public class PhotonStream
{
	public readonly List<object> values = new List<object>();
	/// <summary>This client only writes streams, those of its own views, which the game reads.</summary>
	public readonly bool isWriting = true;

	public void SendNext(object obj) { values.Add(obj); }
}

public class PhotonView : Component
{
	public Component observed;
	/// <summary>True for the networked objects that this client instantiated.</summary>
	public bool isMine;

	/// <summary>
	/// The master client is the game: the call is sent to it. All also runs the [RPC] method here.
	/// </summary>
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonGame.Receive(methodName, parameters);
		if (target == PhotonTargets.All)
			RunRPC(gameObject, methodName, parameters);
	}

	internal static void RunRPC(GameObject go, string methodName, object[] parameters)
	{
		foreach (UnityEngine.MonoBehaviour script in go.components.OfType<UnityEngine.MonoBehaviour>())
		{
			MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null && method.IsDefined(typeof(RPC)))
				Engine.Call(script, methodName, parameters);
		}
	}
}

public static class PhotonNetwork
{
	private static readonly Queue<string> _callbacks = new Queue<string>();

	public static bool autoCleanUpPlayerObjects;
	public static string playerName;
	public static readonly PhotonPlayer player = new PhotonPlayer();
	/// <summary>Address and port of the server connected to; null when disconnected.</summary>
	public static string server;
	/// <summary>The room joined; null when in none.</summary>
	public static string room;
	public static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();

	public static void Connect(string serverAddress, int port, string uniqueGameID, string gameVersion)
	{
		server = serverAddress + ":" + port;
		_callbacks.Enqueue("OnConnectedToPhoton");
		_callbacks.Enqueue("OnJoinedLobby");
	}

	/// <summary>Joins a room that the game has opened; the game's networked object appears in it.</summary>
	public static void JoinRoom(string roomName)
	{
		if (!PhotonGame.rooms.Contains(roomName))
		{
			_callbacks.Enqueue("OnPhotonJoinRoomFailed");
			return;
		}
		room = roomName;
		PhotonGame.prefab?.Invoke();
		_callbacks.Enqueue("OnJoinedRoom");
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		GameObject go = prefabs[prefabName]();
		go.GetComponent<PhotonView>().isMine = true;
		go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo());
		return go;
	}

	/// <summary>Sending is always on in this stand-in.</summary>
	public static void SetSendingEnabled(int group, bool enabled)
	{
	}

	public static void Destroy(GameObject go)
	{
		UnityEngine.Object.Destroy(go);
	}

	public static void DestroyPlayerObjects(PhotonPlayer destroyPlayer)
	{
		foreach (PhotonView view in Views().Where(v => v.isMine))
			UnityEngine.Object.Destroy(view.gameObject);
	}

	/// <summary>Leaving the room removes its networked objects here.</summary>
	public static void Disconnect()
	{
		if (server == null)
			return;
		foreach (PhotonView view in Views())
			UnityEngine.Object.Destroy(view.gameObject);
		server = room = null;
		_callbacks.Enqueue("OnDisconnectedFromPhoton");
	}

	internal static bool busy { get { return _callbacks.Count > 0; } }

	internal static void Broadcast(string methodName)
	{
		foreach (GameObject go in GameObject.all.Where(g => g.active).ToList())
			go.SendMessage(methodName);
	}

	/// <summary>
	/// A frame: the queued callbacks, then, while in a room, each own view's observed script
	/// writes the stream that is sent to the game.
	/// </summary>
	internal static void Tick()
	{
		for (int i = _callbacks.Count; i > 0; i--)
			Broadcast(_callbacks.Dequeue());
		if (room == null)
			return;
		foreach (PhotonView view in Views().Where(v => v.isMine && v.observed != null))
		{
			PhotonStream stream = new PhotonStream();
			Engine.Call(view.observed, "OnPhotonSerializeView", stream, new PhotonMessageInfo());
			PhotonGame.stream = stream.values.ToArray();
		}
	}

	internal static void Reset()
	{
		_callbacks.Clear();
		server = room = playerName = null;
		prefabs.Clear();
		PhotonGame.Reset();
	}

	private static IEnumerable<PhotonView> Views()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(PhotonView)).Cast<PhotonView>();
	}
}
