// Stands in for the Java class com.uxlib.uxsharing.ShareUtil, which hands a text (and a picture)
// to the system's share sheet. There is no share sheet here, so it logs what is shared.
using UnityEngine;

namespace com.uxlib.uxsharing
{
	public class ShareUtil
	{
		public static void shareText(string text)
		{
			Debug.Log("ShareUtil: " + text);
		}

		public static void shareTextAndRawPng(string text, byte[] png)
		{
			Debug.Log("ShareUtil: " + text + " (picture, " + png.Length + " bytes)");
		}
	}
}
