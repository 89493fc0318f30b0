// Stand-in for SimpleJSON's JSON: the parser entry point, handing on to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
	/// <summary>
	/// Parses a JSON text into a node tree.
	/// </summary>
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return new JSONNode(JsonSerializer.Deserialize<JsonElement>(aJSON));
		}
	}
}
