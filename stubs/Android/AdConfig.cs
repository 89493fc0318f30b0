// Stands in for the Java class com.vungle.publisher.AdConfig: the options of one video ad.
namespace com.vungle.publisher
{
	public class AdConfig
	{
		public void setIncentivized(bool value) { }
	}
}
