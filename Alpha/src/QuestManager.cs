using System;

using Alpha;
using Alpha.WorldLibrary;

/// <summary>
/// Gives the player one quest at a time. A quest runs until Player.NextQuestTime. Completing it pays
/// the reward in consuls and moves NextQuestTime to the end of the wait for the next quest. The
/// state lives in the player's tree under "Quests", next to NextQuestTime.
/// </summary>
public class QuestManager
{
    private static QuestManager _instance;

    /// <summary>
    /// Quests are given in this order, and after the last one the first comes again.
    /// </summary>
    private static readonly Quest[] _quests = new Quest[] {
        new Quest("Quests.Turns", 10, 1, p => p.TotalTurns),
        new Quest("Quests.YesAnswers", 15, 1, p => p.YesAnswers),
        new Quest("Quests.NoAnswers", 15, 1, p => p.NoAnswers),
        new Quest("Quests.MoneySpend", 1000000, 2, p => p.TotalMoneySpend, "Quests.Of"),
        new Quest("Quests.MoneyIncome", 500000, 2, p => p.TotalMoneyIncome, "Quests.Of")
    };

    // Hours given for a quest, and hours to wait for the next one after a completion.
    private const int QUEST_HOURS = 24;
    private const int WAIT_HOURS = 6;

    private Player _player;

    /// <summary>
    /// Key of the last quest given. The next quest is the one after it in the list.
    /// </summary>
    private string _lastKey;

    /// <summary>
    /// Set when the reward is paid. CurrentQuest stays until QuestControl clears it after its
    /// animation, so this keeps the reward from being paid twice.
    /// </summary>
    private bool _isPaid;

    public Quest CurrentQuest;

    /// <summary>
    /// Set with each new quest. QuestControl clears it once it has shown the quest's text.
    /// </summary>
    public bool NewQuestCreated;

    /// <summary>
    /// Set when the quest is completed. QuestControl clears it and plays the completion.
    /// </summary>
    public bool QuestCompleted;

    /// <summary>
    /// The statistic's value when the quest was given. Progress is counted from it.
    /// </summary>
    public int StartingValue;

    /// <summary>
    /// The state is read from the player's tree, so the manager is made again for a new
    /// RealPlayer, for example after the profile is loaded anew.
    /// </summary>
    public static QuestManager Instance
    {
        get
        {
            if (_instance == null || _instance._player != Player.RealPlayer)
            {
                _instance = new QuestManager(Player.RealPlayer);
            }
            return _instance;
        }
    }

    private QuestManager(Player player)
    {
        _player = player;
        _lastKey = player.DataRoot.GetString("Quests.Key", null);
        if (player.DataRoot.GetBoolean("Quests.Active", false))
        {
            CurrentQuest = Find(_lastKey);
            StartingValue = player.DataRoot.GetInt32("Quests.StartingValue", 0);
        }
    }

    /// <summary>
    /// Time until NextQuestTime: the end of the current quest, or of the wait for the next one.
    /// Zero once that time has come.
    /// </summary>
    public TimeSpan TimeLeft
    {
        get
        {
            TimeSpan left = _player.NextQuestTime - _player.SafeUtcNow;
            return left > TimeSpan.Zero ? left : TimeSpan.Zero;
        }
    }

    public int CurrentValue
    {
        get { return CurrentQuest.GetValue(_player); }
    }

    public int TargetValue
    {
        get { return StartingValue + CurrentQuest.TargetValue; }
    }

    /// <summary>
    /// Once NextQuestTime has come, a quest still open has run out of time and the next quest is
    /// given. It has QUEST_HOURS to be completed.
    /// </summary>
    public void Update()
    {
        DateTime now = _player.SafeUtcNow;
        if (now < _player.NextQuestTime)
        {
            return;
        }

        CurrentQuest = _quests[(IndexOf(_lastKey) + 1) % _quests.Length];
        _lastKey = CurrentQuest.Key;
        StartingValue = CurrentQuest.GetValue(_player);
        _isPaid = false;
        QuestCompleted = false;
        NewQuestCreated = true;

        _player.NextQuestTime = now.AddHours(QUEST_HOURS);
    }

    /// <summary>
    /// Called after each report. When the statistic has reached TargetValue, the quest is
    /// completed: the reward is paid once and the wait for the next quest begins.
    /// </summary>
    public void CheckQuest()
    {
        Update();

        if (CurrentQuest == null || _isPaid || CurrentValue < TargetValue)
        {
            return;
        }

        _isPaid = true;
        QuestCompleted = true;
        _player.Consul += CurrentQuest.Reward;
        _player.NextQuestTime = _player.SafeUtcNow.AddHours(WAIT_HOURS);
    }

    /// <summary>
    /// Player.SaveToFile calls this before the tree is written. A completed quest is saved as
    /// over. NextQuestTime is stored by Player itself.
    /// </summary>
    public void SaveProgress()
    {
        _player.DataRoot.SetString("Quests.Key", _lastKey, true);
        _player.DataRoot.SetBoolean("Quests.Active", CurrentQuest != null && !_isPaid, true);
        _player.DataRoot.SetInt32("Quests.StartingValue", StartingValue, true);
    }

    private static int IndexOf(string key)
    {
        for (int i = 0; i < _quests.Length; i++)
        {
            if (_quests[i].Key == key)
            {
                return i;
            }
        }
        return -1;
    }

    private static Quest Find(string key)
    {
        int index = IndexOf(key);
        return index < 0 ? null : _quests[index];
    }
}
