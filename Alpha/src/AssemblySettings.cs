/*
 * Holds per-build application settings, serialized inside a ScriptableObject asset loaded from
 * Resources and exposed through a lazily loaded static Instance. Constant strings name analytics
 * events, and the instance fields hold identity, platform and third-party service switches and
 * keys. Achievement, leaderboard and purchase IDs are derived from BundleID, and DeviceFamily
 * classifies the screen by resolution. ReleaseInstance drops the cached object so the next
 * Instance read loads the asset again.
 */
using UnityEngine;
using System;

[Serializable]
public class AssemblySettings
{
	#region [Constants]

	#region [Analitics]

	/// <summary>
	/// Analytics event names; each value is the constant's name without the Flurry_ prefix.
	/// </summary>
	public const string Flurry_MainMenu_OpenInfo 					= "MainMenu_OpenInfo";
	public const string Flurry_MainMenu_OpenAchievements 			= "MainMenu_OpenAchievements";
	public const string Flurry_MainMenu_OpenStatistic 				= "MainMenu_OpenStatistic";
	public const string Flurry_Gameplay_FirstFraction 				= "Gameplay_FirstFraction";
	public const string Flurry_Gameplay_Decision 					= "Gameplay_Decision";
	public const string Flurry_Gameplay_ManualExit 					= "Gameplay_ManualExit";
	public const string Flurry_Gameplay_TapMoney 					= "Gameplay_TapMoney";
	public const string Flurry_Gameplay_TapTurns 					= "Gameplay_TapTurns";
	public const string Flurry_Gameplay_TapHelp 					= "Gameplay_TapHelp";
	public const string Flurry_Gameplay_OnceTurnsCount 				= "Gameplay_OnceTurnsCount";
	public const string Flurry_Gameplay_TotalTurnsCount 			= "Gameplay_TotalTurnsCount";
	public const string Flurry_Gameplay_SessionPlayTime 			= "Gameplay_SessionPlayTime";
	public const string Flurry_Gameplay_OnceSpentMoney 				= "Gameplay_OnceSpentMoney";
	public const string Flurry_Gameplay_TotalSpentMoney 			= "Gameplay_TotalSpentMoney";
	public const string Flurry_Gameplay_OnceConspiracyCount 		= "Gameplay_OnceConspiracyCount";
	public const string Flurry_Gameplay_TotalConspiracyCount 		= "Gameplay_TotalConspiracyCount";
	public const string Flurry_Gameplay_OnceAudienceCount 			= "Gameplay_OnceAudienceCount";
	public const string Flurry_Gameplay_TotalAudienceCount 			= "Gameplay_TotalAudienceCount";
	public const string Flurry_Gameplay_RedFractionsCount 			= "Gameplay_RedFractionsCount";
	public const string Flurry_Gameplay_OpenAdvisor 				= "Gameplay_OpenAdvisor";
	public const string Flurry_Gameplay_TurnsToConspiracy 			= "Gameplay_TurnsToConspiracy";
	public const string Flurry_Gameplay_OpenFullVersion 			= "Gameplay_OpenFullVersion";
	public const string Flurry_GameResult_Close 					= "GameResult_Close";
	public const string Flurry_GameResult_FB_ShareResult 			= "GameResult_FB_ShareResult";
	public const string Flurry_GameResult_TW_ShareResult 			= "GameResult_TW_ShareResult";
	public const string Flurry_GameResult_VK_ShareResult 			= "GameResult_VK_ShareResult";
	public const string Flurry_GameResult_OpenFullVersion 			= "GameResult_OpenFullVersion";
	public const string Flurry_IAP_BuyAdvisor 						= "IAP_BuyAdvisor";
	public const string Flurry_IAP_BuyMoney 						= "IAP_BuyMoney";
	public const string Flurry_IAP_BuySuppressRevolution 			= "IAP_BuySuppressRevolution";
	public const string Flurry_ClickInterstitial 					= "ClickInterstitial";
	public const string Flurry_RateIt 								= "RateIt";
	public const string Flurry_FB_Login 							= "FB_Login";
	public const string Flurry_TW_Login 							= "TW_Login";
	public const string Flurry_VK_Login 							= "VK_Login";
	public const string Flurry_FB_ShareAchievement 					= "FB_ShareAchievement";
	public const string Flurry_TW_ShareAchievement 					= "TW_ShareAchievement";
	public const string Flurry_VK_ShareAchievement 					= "VK_ShareAchievement";
	public const string Flurry_GameReport_OpenFullVersion 			= "GameReport_OpenFullVersion";

	#endregion
	
	#endregion

	/// <summary>
	/// Cached result of LoadFromResources; null until the first Instance read and again after
	/// ReleaseInstance.
	/// </summary>
	private static AssemblySettings _instance;
	
	public string AssemblyName;
	public DateTime Timestamp;
	public string AppName;
	public string DisplayName;
	public string BundleID;
	public string Defines;
	public string AppIconFormat;
	public TargetPlatform TargetPlatform;
	public iOSTargetDevice iOSTargetDevice;
	public string AndroidAppPublicKey;
	public bool IsFree;
	public string ITunes_AppID_Full;
	public string ITunes_AppID_Free;

	/// <summary>
	/// All four orientations are allowed unless the asset's serialized data says otherwise.
	/// </summary>
	public TargetOrientations AllowedOrientations = new TargetOrientations(true, true, true, true);
	[Serializable]
	public struct TargetOrientations
	{
		public bool Portrait;
		public bool PortraitUpsideDown;
		public bool LandscapeLeft;
		public bool LandscapeRight;

		public TargetOrientations(bool portrait, bool portraitUpsideDown, bool landscapeLeft, bool landscapeRight)
		{
			Portrait = portrait;
			PortraitUpsideDown = portraitUpsideDown;
			LandscapeLeft = landscapeLeft;
			LandscapeRight = landscapeRight;
		}
	}
	
	public int AndroidBundleVersionCode = 1;
	
	/// <summary>
	/// Each service below has an enable flag followed by its IDs or keys.
	/// </summary>
	public bool ChartboostEnabled;
	public string Chartboost_AppID;
	public string Chartboost_AppSignature;
	
	public bool FacebookEnabled;
	public string Facebook_AppID;
	public string Facebook_AppName;
	
	public bool TwitterEnabled;
	public string Twitter_AppKey;
	public string Twitter_AppSecret;
	
	public bool VkEnabled;
	public string Vk_AppID;
	
	public bool VungleEnabled;
	public string Vungle_AppID;

	public bool FlurryEnabled;
	public string FlurryAppID;

	/// <summary>
	/// Kept private for serialization and exposed through CheatMode.
	/// </summary>
	[SerializeField] private bool _cheatMode;
	
	public AssemblySettings()
	{}
	
	public static AssemblySettings Instance
	{
		get
		{
			if (_instance == null) 
				_instance = LoadFromResources();
			return _instance;
		}
	}

	internal static void ReleaseInstance()
	{
		_instance = null;
	}
	
	
	/// <summary>
	/// Without the asset, this logs an error and returns a default-constructed object, which
	/// Instance then caches like a loaded one until ReleaseInstance. With the asset, it returns the
	/// container's _data object itself, so changes made through Instance alter that loaded object.
	/// </summary>
	private static AssemblySettings LoadFromResources()
	{
		AssemblySettingsContainer asset = Resources.Load<AssemblySettingsContainer>("AssemblyData");
		if (asset == null) {
			Debug.LogError("Assembly is not assigned");
			return new AssemblySettings();
		}
		return asset._data;
	}

	public bool CheatMode
	{
		get { return _cheatMode; }
		set { _cheatMode = value; }
	}

	/// <summary>
	/// Example: BundleID "a.b" and name "win" give "a.b.gc.achv.win"; the leaderboard below would
	/// be "a.b.gc.lb.turns".
	/// </summary>
	public string GetAchievementId(string achievementName)
	{
		return BundleID + ".gc.achv." + achievementName;
	}

	public string LeaderboardID_Turns
	{
		get { return BundleID + ".gc.lb.turns"; }
	}

	private Alpha.Bindings.InAppPurchase.InAppProduct _IAP_Advisor;
	public Alpha.Bindings.InAppPurchase.InAppProduct IAP_Advisor
	{
		get
		{
			// Built once, on first read, from BundleID at that moment; a later BundleID change
			// does not rebuild it. IAP_Money below follows the same rule.
			if (_IAP_Advisor == null)
			{
				_IAP_Advisor = new Alpha.Bindings.InAppPurchase.InAppProduct(BundleID + ".iap.advisor");
			}
			return _IAP_Advisor;
		}
	}

	private Alpha.Bindings.InAppPurchase.InAppProduct _IAP_Money;

	public Alpha.Bindings.InAppPurchase.InAppProduct IAP_Money
	{
		get
		{
			if (_IAP_Money == null)
			{
				_IAP_Money = new Alpha.Bindings.InAppPurchase.InAppProduct(BundleID + ".iap.money");
			}
			return _IAP_Money;
		}
	}

	/// <summary>
	/// Classifies by the screen's current width and height in either orientation. The exact
	/// 1280x720 pair is tested first; any other screen whose longer side is 1280, such as 1280x800,
	/// falls through to the later iPhone5 branch. Examples: 1080x1920 gives FullHd, 640x1136 gives
	/// iPhone5, and a longer side matching no branch, such as 2560, stays Unknown.
	/// </summary>
	public static DeviceFamily DeviceFamily
	{
		get
		{
			var result = DeviceFamily.Unknown;
			var screenRes = new Vector2(Screen.width, Screen.height);
			float sourceResolutionMax = Mathf.Max(screenRes.x, screenRes.y);
			if ((screenRes.x == 1280f && screenRes.y == 720f) || (screenRes.y == 1280f && screenRes.x == 720f))
				result = DeviceFamily.HdReady;
			else if (sourceResolutionMax == 1920) //FullHD
				result = DeviceFamily.FullHd;
			else if (sourceResolutionMax == 1024 || sourceResolutionMax == 2048)
				result = DeviceFamily.iPhone4;
			else if (sourceResolutionMax == 960 || sourceResolutionMax == 480)
				result = DeviceFamily.iPhone4;
			else if (sourceResolutionMax == 1136) //iPhone5: iPod touch (5th generation)
				result = DeviceFamily.iPhone5;
			else if (sourceResolutionMax == 1334) //iPhone6
				result = DeviceFamily.iPhone6;
			else if (sourceResolutionMax == 1280)
				result = DeviceFamily.iPhone5;
			else if (sourceResolutionMax == 800)
				result = DeviceFamily.iPhone6;
			return result;
		}
	}
	
	public string ITunes_AppID
	{
		get
		{
			// Picks the free or the full store ID according to IsFree.
			return IsFree ? ITunes_AppID_Free : ITunes_AppID_Full;
		}
	}
	
	/// <summary>
	/// Inserts appID into a fixed store-page address format.
	/// </summary>
	public string GetApplicationHTTPUrl(string appID)
	{
		return string.Format("http://play.google.com/store/apps/details?id={0}", appID);
	}

	/// <summary>
	/// Builds its address from the same format as GetApplicationHTTPUrl.
	/// </summary>
	public string GetITunesReviewHTTPUrl(string appID)
	{
		return string.Format("http://play.google.com/store/apps/details?id={0}", appID);
	}
}

/// <summary>
/// ScriptableObject wrapper whose _data is what LoadFromResources returns; OnEnable sets
/// NotEditable so the Inspector shows it read-only.
/// </summary>
class AssemblySettingsContainer : ScriptableObject
{
	public AssemblySettings _data;
	
	protected virtual void OnEnable()
	{
		hideFlags = HideFlags.NotEditable;
	}
}
