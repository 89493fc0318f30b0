using UnityEngine;

namespace WinNative
{
	/// <summary>
	/// Api for data sharing to social networks using OS.
	/// </summary>
	public class Share
	{
		/// <summary>
		/// One shared message for every Show overload, so the log does not show which kind of share
		/// was requested.
		/// </summary>
		private const string TEXT = "[WINDOWS PHONE SHARING]: Shared not supported in editor mode!";
		
		/// <summary>
		/// Share via text.
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="text">Text.</param>
		public static void Show(string title, string text)
		{
			// Title and text are not logged.
			Debug.Log(TEXT);
		}

		/// <summary>
		/// Share via png.
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="png">Png.</param>
		public static void Show(string title, byte[] png)
		{
			// The png bytes are not read, so null or malformed image data is never checked.
			Debug.Log(TEXT);
		}

		/// <summary>
		/// Share via text and png.
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="text">Text.</param>
		/// <param name="png">Png.</param>
		public static void Show(string title, string text, byte[] png)
		{
			Debug.Log(TEXT);
		}

		/// <summary>
		/// Share via png and url.
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="png">Png.</param>
		/// <param name="url">Url.</param>
		public static void Show(string title, byte[] png, string url)
		{
			// The url is ignored along with the png; every overload logs the same line.
			Debug.Log(TEXT);
		}
	}
}
