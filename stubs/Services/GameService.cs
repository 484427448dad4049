// Stand-in for the game's web service (the calls that CpApi makes, under any base path) and for the
// two calls of the social network's Graph that UIManager makes (under /graph), on a free loopback
// port. Players and rooms come from data.json; sessions and preferences are kept in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Linq;
using Lordedor.Common;

namespace Services
{
	public sealed class GameService : IDisposable
	{
		public class Player
		{
			public string Token { get; set; }
			public string NetworkId { get; set; }
			public string FirstName { get; set; }
			public string MiddleName { get; set; }
			public string LastName { get; set; }
			public int UserId { get; set; }
			public string Nickname { get; set; }
			public int Level { get; set; }
			public int Score { get; set; }
			public int Cash { get; set; }
			public DateTime LastLogin;
		}

		public class Room
		{
			public string Code { get; set; }
			public int RoomId { get; set; }
			public string Name { get; set; }
			public string Address { get; set; }
			public int Port { get; set; }
			public bool Enabled { get; set; }
			public bool Locked { get; set; }
		}

		public class Data
		{
			public List<Player> Players { get; set; }
			public List<Room> Rooms { get; set; }
		}

		/// <summary>Writes the records under the service's own type names.</summary>
		private sealed class ServiceTypeNames : SerializationBinder
		{
			public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
			{
				bool bRecord = serializedType.Namespace == "Lordedor.Common";
				assemblyName = bRecord ? typeof(GameService).Assembly.FullName : null;
				typeName = bRecord ? "Lordedor.Be.Serializable." + serializedType.Name : null;
			}

			public override Type BindToType(string assemblyName, string typeName)
			{
				throw new NotSupportedException();
			}
		}

		private const string BlankPicture = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg==";

		private readonly HttpListener _listener = new HttpListener();
		private readonly Dictionary<string, string> _prefs = new Dictionary<string, string>();
		private int _lastActorID;

		public readonly Data data;
		/// <summary>The players signed in, by session key.</summary>
		public readonly Dictionary<string, Player> sessions = new Dictionary<string, Player>();
		/// <summary>The service's address, such as http://127.0.0.1:5000.</summary>
		public readonly string url;

		public GameService(string sDataFile)
		{
			data = JsonSerializer.Deserialize<Data>(File.ReadAllText(sDataFile), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			_listener.Prefixes.Add(url + "/");
			_listener.Start();
			Task.Run(Serve);
		}

		public void Dispose()
		{
			_listener.Close();
		}

		private async Task Serve()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await _listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				Reply(context);
			}
		}

		private void Reply(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			NameValueCollection form = request.HttpMethod == "POST"
				? HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd())
				: request.QueryString;
			string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
			int status = 200;
			string sType = "text/xml";
			byte[] body;
			lock (sessions)
			{
				if (path[0] == "graph")
				{
					Player player = path.Length == 2 && path[1] == "me"
						? data.Players.FirstOrDefault(p => p.Token == form["access_token"])
						: data.Players.FirstOrDefault(p => path.Length == 3 && path[2] == "picture" && p.NetworkId == path[1]);
					if (player == null)
					{
						status = 400;
						sType = "application/json";
						body = Encoding.UTF8.GetBytes("{\"error\":{\"message\":\"Invalid OAuth access token.\",\"type\":\"OAuthException\"}}");
					}
					else if (path[1] == "me")
					{
						sType = "application/json";
						body = Encoding.UTF8.GetBytes(Me(player));
					}
					else
					{
						sType = "image/png";
						// Every player gets this same picture, whereas the Graph's picture call
						// gives each user's own profile picture.
						body = Convert.FromBase64String(BlankPicture);
					}
				}
				else
				{
					string sReply = Call(path[path.Length - 1], form);
					if (sReply == null)
						status = 500;
					body = Encoding.UTF8.GetBytes(sReply ?? "Invalid session or call");
				}
			}
			context.Response.StatusCode = status;
			context.Response.ContentType = sType;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		private static string Me(Player player)
		{
			Dictionary<string, string> me = new Dictionary<string, string> { ["id"] = player.NetworkId, ["first_name"] = player.FirstName };
			if (!string.IsNullOrEmpty(player.MiddleName))
				me["middle_name"] = player.MiddleName;
			me["last_name"] = player.LastName;
			return JsonSerializer.Serialize(me);
		}

		/// <summary>A call of the game's service; null for an error status.</summary>
		private string Call(string sMethod, NameValueCollection form)
		{
			Player player;
			sessions.TryGetValue(form["sSessionKey"] ?? string.Empty, out player);
			switch (sMethod)
			{
				case "Login2":
					player = data.Players.FirstOrDefault(p => p.Token == form["sFacebookToken"]);
					ControlPointSession session = new ControlPointSession { UserID = -1 };
					if (player != null)
					{
						session = new ControlPointSession { UserID = player.UserId, SessionKey = Guid.NewGuid().ToString("N"), ValidSession = true, FirstTimeInDay = player.LastLogin.Date != DateTime.Today };
						player.LastLogin = DateTime.Now;
						sessions[session.SessionKey] = player;
					}
					return Record(session);
				case "GetUserProfile2":
					return Record(player == null
						? new UserProfile { UserID = -1 }
						: new UserProfile { UserID = player.UserId, Nickname = player.Nickname, LevelID = player.Level, Score = player.Score, Cash = player.Cash });
				case "RegisterInRoom2":
					Room room = data.Rooms.FirstOrDefault(r => r.Code == form["sRoomCode"] && r.Enabled);
					GamePointInfo info = new GamePointInfo { RoomCode = form["sRoomCode"], GamePointActorID = player == null ? -1 : room == null ? -2 : room.Locked ? -4 : ++_lastActorID };
					if (info.GamePointActorID > 0)
						info.Room = new LordedorRoom { RoomID = room.RoomId, Name = room.Name, Address = room.Address, Port = room.Port, Enabled = room.Enabled, Locked = room.Locked };
					return Record(info);
				case "SetIntPref":
				case "SetFloatPref":
				case "SetStringPref":
					if (player == null)
						return null;
					_prefs[player.UserId + "/" + form["sKey"]] = form["iValue"] ?? form["fValue"] ?? form["sValue"];
					return string.Empty;
				case "GetIntPref":
				case "GetFloatPref":
				case "GetStringPref":
					if (player == null)
						return null;
					string sValue;
					if (!_prefs.TryGetValue(player.UserId + "/" + form["sKey"], out sValue))
						sValue = form["iDefaultValue"] ?? form["fDefaultValue"] ?? form["sDefaultValue"];
					return new XElement(sMethod.Substring(3, sMethod.Length - 7).ToLowerInvariant(), sValue).ToString();
				case "Test":
					return new XElement("string", form["s1"] + " " + form["s2"]).ToString();
				default:
					return null;
			}
		}

		/// <summary>The XML document that CpApi reads: the Base64 of the binary stream.</summary>
		private static string Record(object record)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				new BinaryFormatter { Binder = new ServiceTypeNames() }.Serialize(stream, record);
				return new XElement(XName.Get("base64Binary", "http://tempuri.org/"), Convert.ToBase64String(stream.ToArray())).ToString();
			}
		}
	}
}
