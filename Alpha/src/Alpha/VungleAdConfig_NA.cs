/*
 * Implements IVungleAdConfig without a native object: getters return false or null and setters
 * discard their values, so callers can use the same code on any platform.
 */
using UnityEngine;

namespace Alpha {
public class VungleAdConfig_NA : IVungleAdConfig {

	public VungleAdConfig_NA() {
	}

	public AndroidJavaObject NativeObject {
		get { return null; }
	}

	public bool Incentivized {
		get { return false; }
		set {  }
	}

	public string IncentivizedAlertTitleText {
		get { return null; }
		set {  }
	}
	
	public string IncentivizedAlertBodyText {
		get { return null; }
		set {  }
	}
	
	public string IncentivizedAlertCloseButtonText {
		get { return null; }
		set {  }
	}
	
	public string IncentivizedAlertContinueButtonText {
		get { return null; }
		set {  }
	}
}

} // namespace Alpha
