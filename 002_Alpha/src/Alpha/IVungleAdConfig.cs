using UnityEngine;

namespace Alpha
{
	/// <summary>
	/// Options of one video ad. The incentivized texts are those of the dialog shown when the
	/// player tries to close a rewarded video early.
	/// </summary>
	public interface IVungleAdConfig
	{
		AndroidJavaObject NativeObject { get; }

		bool Incentivized { get; set; }

		string IncentivizedAlertTitleText { get; set; }

		string IncentivizedAlertBodyText { get; set; }

		string IncentivizedAlertCloseButtonText { get; set; }

		string IncentivizedAlertContinueButtonText { get; set; }
	}
}
