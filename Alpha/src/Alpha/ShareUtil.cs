/*
 * Forwards share requests from a static facade to one platform implementation created at type
 * load; without one, IsSupported is false and Share does nothing. The Android implementation calls
 * a Java class's static methods with text alone, or text plus PNG bytes.
 */
using UnityEngine;

namespace Alpha
{
	public abstract class ShareUtilBase
	{
		public abstract bool IsSupported { get; }

		public abstract void Share(string text, Texture2D tex = null);
	}

	public static class ShareUtil
	{
		private static ShareUtilBase _base = new ShareUtil_Android();

		public static bool IsSupported {
			get {
				return _base != null ? _base.IsSupported : false;
			}
		}

		public static void Share(string text, Texture2D tex = null)
		{
			if (_base != null)
				_base.Share(text, tex);
		}
	}

	public class ShareUtil_Android : ShareUtilBase 
	{
		private AndroidJavaClass _jclass = new AndroidJavaClass("com.uxlib.uxsharing.ShareUtil");

		public override bool IsSupported {
			get {
				return true;
			}
		}

		public override void Share(string text, Texture2D tex = null)
		{
			// A texture with empty text is still shared.
			if (string.IsNullOrEmpty(text) && tex == null)
				return;

			if (tex == null)
				_jclass.CallStatic("shareText", text);
			else {
				byte[] png = tex.EncodeToPNG();
				_jclass.CallStatic("shareTextAndRawPng", text, png);
            }
		}
	}
}
