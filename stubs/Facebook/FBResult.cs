// Stands in for the Facebook SDK's FBResult and FacebookDelegate: the answer to a request.
using UnityEngine;

namespace Facebook
{
	public delegate void FacebookDelegate(FBResult result);

	/// <summary>
	/// Text is the JSON answer; Error is set when the request failed; Texture holds a picture.
	/// </summary>
	public class FBResult
	{
		public string Text { get; private set; }
		public string Error { get; private set; }
		public Texture2D Texture { get; private set; }

		internal FBResult(string text, string error = null, Texture2D texture = null)
		{
			Text = text;
			Error = error;
			Texture = texture;
		}
	}
}
