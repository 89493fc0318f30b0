/*
 * Wraps a Java ad-config object created through JNI. Every property calls the matching Java getter
 * or setter on it, so no value is cached on the C# side. NativeObject exposes the underlying Java
 * object so it can be passed to native calls.
 */
using UnityEngine;

namespace Alpha {
public class VungleAdConfig_Android : IVungleAdConfig {

	private AndroidJavaObject _ptr;
	
	public VungleAdConfig_Android() {
		// The Java object is created once per wrapper and reused by every property call.
		_ptr = new AndroidJavaObject("com.vungle.publisher.AdConfig");
	}

	public AndroidJavaObject NativeObject {
		get { return _ptr; }
	}

	public bool Incentivized {
		get { return _ptr.Call<bool>("isIncentivized"); }
		set { _ptr.Call("setIncentivized", value); }
	}

	public string IncentivizedAlertTitleText {
		get { return _ptr.Call<string>("getIncentivizedCancelDialogTitle"); }
		set { _ptr.Call("setIncentivizedCancelDialogTitle", value); }
	}
	
	public string IncentivizedAlertBodyText {
		get { return _ptr.Call<string>("getIncentivizedCancelDialogBodyText"); }
		set { _ptr.Call("setIncentivizedCancelDialogBodyText", value); }
	}
	
	public string IncentivizedAlertCloseButtonText {
		get { return _ptr.Call<string>("getIncentivizedCancelDialogCloseButtonText"); }
		set { _ptr.Call("setIncentivizedCancelDialogCloseButtonText", value); }
	}
	
	public string IncentivizedAlertContinueButtonText {
		get { return _ptr.Call<string>("getIncentivizedCancelDialogKeepWatchingButtonText"); }
		set { _ptr.Call("setIncentivizedCancelDialogKeepWatchingButtonText", value); }
	}
}

} // namespace Alpha
