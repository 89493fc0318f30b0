/*
 * Implements the Vungle API with no native backend: it never reports being inited, supported or
 * having an ad. Every ShowAd answers the callback immediately with NotSupported, and the remaining
 * methods do nothing.
 */
using UnityEngine;

namespace Alpha {
public class Vungle_NA : Vungle {

	public Vungle_NA() {
	}

	protected override void OnCreateInstance() {
	}
	
	protected override void OnDestroyInstance() {
	}

	public override void Init(string appId) {
	}

	public override bool IsInited {
		get { return false; }
	}
	
	public override bool IsSupported {
		get { return false; }
	}
	
	public override bool IsCachedAdAvailable {
		get { return false; }
	}

	public override void ShowAd(VungleCallback callback) {
		// A null callback is allowed and simply skipped.
		if (callback != null) callback(VungleCallbackResult.NotSupported);
	}
	
	public override void ShowAd(VungleAdConfig config, VungleCallback callback) {
		if (callback != null) callback(VungleCallbackResult.NotSupported);
	}
	
}

} // namespace Alpha
