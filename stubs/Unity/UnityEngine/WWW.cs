// Stand-in for the engine's WWW and WWWForm (UnityEngine): a real HTTP request on a background
// thread, a GET or a POST of the form's fields, URL-encoded. The setting WWW_HOSTS, such as
// "https://gameservice.example=http://127.0.0.1:5000;https://graph.facebook.com=http://127.0.0.1:5000/graph",
// rewrites the start of a URL, so that the fixed addresses of the scripts reach stand-ins on this
// machine.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public class WWW
	{
		private static readonly HttpClient _client = new HttpClient();
		private volatile bool _bDone;

		/// <summary>Null on success; the status or the failure otherwise.</summary>
		public string error;
		/// <summary>The body of a successful reply; empty when the request failed, as in the engine.</summary>
		public string text = string.Empty;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			string sTarget = Rewrite(url);
			Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage response = form == null
						? await _client.GetAsync(sTarget)
						: await _client.PostAsync(sTarget, new FormUrlEncodedContent(form.fields));
					if (response.IsSuccessStatusCode)
						text = Encoding.UTF8.GetString(await response.Content.ReadAsByteArrayAsync());
					else
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e)
				{
					error = e.Message;
				}
				_bDone = true;
			});
		}

		public bool isDone { get { return _bDone; } }

		public Texture2D texture { get { return new Texture2D(); } }

		private static string Rewrite(string url)
		{
			foreach (string sPair in (Environment.GetEnvironmentVariable("WWW_HOSTS") ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = sPair.Split('=', 2);
				if (parts.Length == 2 && url.StartsWith(parts[0]))
					return parts[1] + url.Substring(parts[0].Length);
			}
			return url;
		}
	}
}
