/*
 * Drives the Android ad SDK through a Java singleton obtained when the instance is created. Init
 * runs once and gates every other native call. ShowAd stores a single pending callback and starts
 * playback. OnPlayingEnded receives a JSON status string, converts it into a VungleCallbackResult,
 * and hands that result to the stored callback exactly once. Pause and resume are forwarded to
 * native code only after Init.
 */
using UnityEngine;
using SimpleJSON;

namespace Alpha {
public class Vungle_Android : Vungle {

	/// <summary>
	/// While false, no method below calls the native object except Init.
	/// </summary>
	bool _inited = false;
	/// <summary>
	/// Only one callback is kept, so a second ShowAd before the first finishes replaces the earlier
	/// callback.
	/// </summary>
	VungleCallback _callback;

	public Vungle_Android() {
	}

	protected override void OnCreateInstance() {
		using (AndroidJavaClass vungleClass = new AndroidJavaClass("com.uxlib.uxvungle.Vungle")) {
			_ptr = vungleClass.CallStatic<AndroidJavaObject>("getInstance");
		}
	}
	
	protected override void OnDestroyInstance() {
	}

	protected void OnApplicationPause(bool pause) {
		if (!_inited) return;

		if (pause) {
			_ptr.Call("onPause");
		} else {
			_ptr.Call("onResume");
		}
	}

	public override void Init(string appId) {
		if (_inited) return;

		_ptr.Call("init", appId);
		// Resumes right after init so the native side begins in the resumed state that later
		// pause/resume forwarding assumes.
		_ptr.Call("onResume");

		_inited = true;
	}

	public override bool IsInited {
		get { return _inited; }
	}

	public override bool IsSupported {
		// Before Init this reports true without asking native code; afterwards it queries the SDK.
		get { return !_inited ? true : _ptr.Call<bool>("isSupported"); }
	}

	public override bool IsCachedAdAvailable {
		get { return !_inited ? false : _ptr.Call<bool>("isAdPlayable"); }
	}

	public override void ShowAd(VungleCallback callback) {
		ShowAd(null, callback);
	}
	
	public override void ShowAd(VungleAdConfig config, VungleCallback callback) {
		if (!_inited) {
			if (callback != null) callback(VungleCallbackResult.NotInited);
			return;
		}

		_callback = callback;
		
		if (config == null)
			_ptr.Call("playAd");
		else
			_ptr.Call("playAd", config.NativeObject);
	}

	void OnAdPlayableChanged(string msg) {
	}

	void OnPlayingEnded(string msg) {
		if (_callback != null) {
			VungleCallbackResult result = new VungleCallbackResult();
			
			JSONNode json = JSON.Parse(msg);
			// Only "NotSupported" and "AdUnavailable" are special. Any other status, including a
			// missing one, is treated as a finished playback and the watch details are read.
			string status = json["status"];
			
			if (status == "NotSupported") {
				result.State = VungleCallbackState.NotSupported;

			} else if (status == "AdUnavailable") {
				result.State = VungleCallbackState.AdUnavailable;

			} else {
				result.State = VungleCallbackState.Done;
				
				result.IsWatched = json["watched"].AsBool;
				result.WatchingTime = json["watchingTime"].AsInt;
				result.VideoDuration = json["videoDuration"].AsInt;
				result.IsActionClicked = json["actionClicked"].AsBool;
			}
			
			// The field is cleared before invoking, so a ShowAd call made inside the callback
			// keeps its own new callback.
			VungleCallback callback = _callback;
			_callback = null;
			callback(result);
		}
	}
}

} // namespace Alpha
