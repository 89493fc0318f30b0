using System;

namespace Alpha.WorldLibrary {
/// <summary>
/// A quest asks the player to raise one of their statistics by TargetValue. Key names a format
/// string that is filled with TargetValue. Separator, when set, names the word shown between the
/// progress numbers instead of "/".
/// </summary>
public class Quest {

	string _key;
	int _targetValue;
	int _reward;
	string _separator;
	Func<Player, int> _statistic;

	public Quest(string key, int targetValue, int reward, Func<Player, int> statistic, string separator = null) {
		_key = key;
		_targetValue = targetValue;
		_reward = reward;
		_statistic = statistic;
		_separator = separator;
	}

	public string Key {
		get { return _key; }
	}

	public int TargetValue {
		get { return _targetValue; }
	}

	/// <summary>
	/// Consuls paid when the quest is completed.
	/// </summary>
	public int Reward {
		get { return _reward; }
	}

	public string Separator {
		get { return _separator; }
	}

	/// <summary>
	/// The statistic's current value in the given player's profile.
	/// </summary>
	public int GetValue(Player player) {
		return _statistic(player);
	}
}
}
