using Alpha;
using Alpha.Adware;
using Alpha.Bindings;
using UnityEngine;

/// <summary>
/// Ads of the game: Chartboost interstitials and rewarded Vungle videos.
/// </summary>
public static class AdHelper
{
	/// <summary>
	/// A staged interstitial is shown after a random number of stages in this range.
	/// </summary>
	private const int STAGED_INTERSTITIAL_MIN = 9;
	private const int STAGED_INTERSTITIAL_MAX = 15;

	private const string SESSIONS_WITHOUT_DONATE_KEY = "Player.SessionsWithoutDonate";

	private static float _stages;
	private static float _nextInterstitialStage = Random.Range(STAGED_INTERSTITIAL_MIN, STAGED_INTERSTITIAL_MAX);

	/// <summary>
	/// The profile whose session is already counted.
	/// </summary>
	private static Player _countedPlayer;

	/// <summary>
	/// Sessions since the last purchase, kept in the player's file. The first read in a session
	/// counts that session.
	/// </summary>
	public static int SessionsWithoutDonate
	{
		get
		{
			Player player = Player.RealPlayer;
			int sessions = player.DataRoot.GetInt32(SESSIONS_WITHOUT_DONATE_KEY, 0);
			if (_countedPlayer != player)
			{
				_countedPlayer = player;
				player.DataRoot.SetInt32(SESSIONS_WITHOUT_DONATE_KEY, ++sessions, true);
			}

			return sessions;
		}
	}

	/// <summary>
	/// Called after a paid purchase: the count starts again from this session.
	/// </summary>
	public static void ResetSessionsWithoutDonate()
	{
		_countedPlayer = Player.RealPlayer;
		Player.RealPlayer.DataRoot.SetInt32(SESSIONS_WITHOUT_DONATE_KEY, 0, true);
	}

	public static void ShowInterstitial()
	{
		IAdInterstitial interstitial = Chartboost.Instance;
		interstitial.ShowInterstitial((sender, e) =>
		{
			if (!e.Succeed)
				Debug.Log("Interstitial is not shown: " + e.ErrorCode);
			else if (e.IsOpen)
				Flurry.LogEvent(AssemblySettings.Flurry_ClickInterstitial);
		});
	}

	/// <summary>
	/// Adds the stage and shows an interstitial once enough stages have passed since the last one.
	/// </summary>
	public static void ShowStagedInterstitial(float stage = 1f)
	{
		_stages += stage;
		if (_stages < _nextInterstitialStage)
			return;

		_stages = 0;
		_nextInterstitialStage = Random.Range(STAGED_INTERSTITIAL_MIN, STAGED_INTERSTITIAL_MAX);
		ShowInterstitial();
	}

	/// <summary>
	/// Plays a rewarded (incentivized) video. result.IsWatched tells if it was watched to the end.
	/// </summary>
	public static void ShowVungleAd(VungleCallback callback)
	{
		VungleAdConfig config = new VungleAdConfig();
		config.Incentivized = true;

		Vungle.Instance.ShowAd(config, callback);
	}
}
