using System;
using UnityEngine;

namespace WinNative
{
	/// <summary>
	/// Simple API for showing OS dialogs window.
	/// </summary>
	public class Dialog
	{
		/// <summary>
		/// Shows dialog without any actions.
		/// </summary>
		/// <param name="title">title</param>
		/// <param name="message">message</param>
		public static void Show(string title, string message)
		{
			// Only writes a log line; no window opens and the call returns at once.
			Debug.Log(String.Format("[WINDOWS PHONE DIALOG] {0}: {1}", title, message));
		}

		/// <summary>
		/// Shows dialog with OK and Cancel buttons and calls special
		/// callbacks on respective button taps in the main thread.
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="message">Message.</param>
		/// <param name="okLabel">Ok Button Text. If == null, "Ok" will used</param>
		/// <param name="cancelLabel">Cancel Button Text. If == null, "Cancel" will used</param>
		/// <param name="okAction">Ok button tap callback.</param>
		/// <param name="cancelAction">Cancel button tap callback.</param>
		public static void Show(string title, string message, string okLabel, string cancelLabel, Action okAction = null, Action cancelAction = null)
		{
			// Null labels are logged as "Ok" and "Cancel". Neither callback is ever invoked, so
			// code waiting on okAction or cancelAction never continues here.
			Debug.Log(String.Format("[WINDOWS PHONE DIALOG] {0}: {1} ({2}/{3})", title, message, okLabel ?? "Ok", cancelLabel ?? "Cancel"));
		}
	}
}
