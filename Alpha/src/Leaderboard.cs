/*
 * Gives a game-center leaderboard a score saved in the player data. It is loaded under
 * "Leaderboards." plus the key and written back on every score change.
 */
using System;
using Alpha.Player;
using Hive.GameCenter;

public class Leaderboard : GcLeaderboard
{
	private string _key;

	public Leaderboard (string keyName, string identifier) : 
		base (identifier)
	{
		// An empty key is rejected as well, also as ArgumentNullException.
		if (string.IsNullOrEmpty (keyName))
		{
			throw new ArgumentNullException ("keyName");
		}
		_key = keyName;
		var score = RealPlayer.DataRoot.GetInt64 ("Leaderboards." + _key, 0L);
		Initialize (score);
	}

	protected override void OnScoreChanged (DataSource source, long score)
	{
		RealPlayer.DataRoot.SetInt64 ("Leaderboards." + _key, score, true);
		base.OnScoreChanged (source, score);
	}

	public string NodePath
	{
		get { return _key; }
	}
}
