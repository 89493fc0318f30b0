// Stands in for the Java class com.uxlib.uxvungle.Vungle, the Android side of the video ads
// plug-in. It has one video cached; playing it reports back a video watched to the end, as a
// message to the Unity object named in GameObjectName.
using com.unity3d.player;
using com.vungle.publisher;

namespace com.uxlib.uxvungle
{
	public class Vungle
	{
		const int VideoSeconds = 15;

		static Vungle _instance;

		public string GameObjectName;

		bool _inited;

		public static Vungle getInstance()
		{
			if (_instance == null) _instance = new Vungle();
			return _instance;
		}

		public void init(string appId)
		{
			_inited = true;
		}

		public void onPause()
		{
		}

		public void onResume()
		{
		}

		public bool isAdPlayable()
		{
			return _inited;
		}

		public void playAd(AdConfig config)
		{
			string msg = !isAdPlayable()
				? "{\"status\":\"AdUnavailable\"}"
				: string.Format("{{\"status\":\"Done\",\"watched\":true,\"watchingTime\":{0},\"videoDuration\":{0},\"actionClicked\":false}}", VideoSeconds);

			UnityPlayer.UnitySendMessage(GameObjectName, "OnPlayingEnded", msg);
		}
	}
}
