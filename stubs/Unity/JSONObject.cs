// Stand-in for the JSON class that the scripts use, handing on to Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
	private readonly JToken _token;

	public JSONObject(string str)
	{
		try
		{
			_token = JToken.Parse(str);
		}
		catch (System.Exception)
		{
			_token = null;
		}
	}

	private JSONObject(JToken token)
	{
		_token = token;
	}

	/// <summary>The fields of an object; 0 for anything else, empty or unparsable text included.</summary>
	public int Count { get { return _token is JObject obj ? obj.Count : 0; } }

	public JSONObject GetField(string name)
	{
		JToken field = (_token as JObject)?[name];
		return field == null ? null : new JSONObject(field);
	}

	/// <summary>The value's JSON text: a string keeps its quotes.</summary>
	public override string ToString()
	{
		return _token == null ? string.Empty : _token.ToString(Formatting.None);
	}
}
