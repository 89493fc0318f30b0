// Stands in for ChartboostSDK's CBSettings: the app's ids, kept in the asset
// Resources/ChartboostSettings.
using UnityEngine;

namespace ChartboostSDK
{
	public class CBSettings : ScriptableObject
	{
		public string androidAppId;
		public string androidAppSignature;

		public static string getAndroidAppId()
		{
			CBSettings settings = Resources.Load<CBSettings>("ChartboostSettings");
			return settings != null ? settings.androidAppId : null;
		}

		public static string getAndroidAppSecret()
		{
			CBSettings settings = Resources.Load<CBSettings>("ChartboostSettings");
			return settings != null ? settings.androidAppSignature : null;
		}
	}
}
