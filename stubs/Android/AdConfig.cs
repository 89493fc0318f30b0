// Stands in for the Java class com.vungle.publisher.AdConfig: the options of one video ad.
namespace com.vungle.publisher
{
	public class AdConfig
	{
		bool _incentivized;
		string _cancelDialogTitle;
		string _cancelDialogBodyText;
		string _cancelDialogCloseButtonText;
		string _cancelDialogKeepWatchingButtonText;

		public bool isIncentivized() { return _incentivized; }
		public void setIncentivized(bool value) { _incentivized = value; }

		public string getIncentivizedCancelDialogTitle() { return _cancelDialogTitle; }
		public void setIncentivizedCancelDialogTitle(string value) { _cancelDialogTitle = value; }

		public string getIncentivizedCancelDialogBodyText() { return _cancelDialogBodyText; }
		public void setIncentivizedCancelDialogBodyText(string value) { _cancelDialogBodyText = value; }

		public string getIncentivizedCancelDialogCloseButtonText() { return _cancelDialogCloseButtonText; }
		public void setIncentivizedCancelDialogCloseButtonText(string value) { _cancelDialogCloseButtonText = value; }

		public string getIncentivizedCancelDialogKeepWatchingButtonText() { return _cancelDialogKeepWatchingButtonText; }
		public void setIncentivizedCancelDialogKeepWatchingButtonText(string value) { _cancelDialogKeepWatchingButtonText = value; }
	}
}
