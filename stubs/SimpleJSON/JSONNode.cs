// Stand-in for SimpleJSON's JSONNode: a value of a parsed JSON text, over System.Text.Json.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
	/// <summary>
	/// A JSON value. A missing member reads as null, false and 0; booleans and numbers written as
	/// strings read as their value.
	/// </summary>
	public class JSONNode
	{
		private readonly JsonElement? _value;

		internal JSONNode(JsonElement? value)
		{
			_value = value;
		}

		public JSONNode this[string aKey]
		{
			get
			{
				JsonElement child;
				if (_value.HasValue && _value.Value.ValueKind == JsonValueKind.Object && _value.Value.TryGetProperty(aKey, out child))
					return new JSONNode(child);
				return new JSONNode(null);
			}
		}

		public bool AsBool
		{
			get
			{
				bool b;
				return bool.TryParse((string)this, out b) && b;
			}
		}

		public int AsInt
		{
			get
			{
				double d;
				return double.TryParse((string)this, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
			}
		}

		/// <summary>
		/// A string's text, the literal of a number or boolean, or null when missing.
		/// </summary>
		public static implicit operator string(JSONNode d)
		{
			if (d == null || !d._value.HasValue || d._value.Value.ValueKind == JsonValueKind.Null)
				return null;
			JsonElement e = d._value.Value;
			return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
		}
	}
}
