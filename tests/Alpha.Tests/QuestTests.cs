/*
 * Exercises QuestManager's quest cycle on a player whose file lives in a per-test temp folder. The
 * constructor redirects EngineHost.DataPath and loads a fresh RealPlayer. Tests call Update to
 * hand out or replace quests and CheckQuest to judge and pay them. SaveToFile followed by Load
 * shows the quest state surviving a restart, and Dispose restores the old path and deletes the
 * folder.
 */
using System;
using System.IO;
using Alpha;
using Xunit;

namespace Alpha.Tests
{
    /// <summary>
    /// The quest rules of QuestManager, on a player whose file lives in a temp folder.
    /// </summary>
    public class QuestTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "alpha-quests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the path as it was
        /// before the test changed it.
        /// </summary>
        private readonly string _oldDir = UnityEngine.EngineHost.DataPath;

        public QuestTests()
        {
            Directory.CreateDirectory(_dir);
            UnityEngine.EngineHost.DataPath = _dir;
            Load();
        }

        public void Dispose()
        {
            UnityEngine.EngineHost.DataPath = _oldDir;
            Directory.Delete(_dir, true);
        }

        // A new RealPlayer read from the data folder, as at start-up.
        private static Player Load()
        {
            // A new Player replaces the static before loading, so nothing from an earlier player
            // carries over.
            Player.RealPlayer = new Player();
            Player.RealPlayer.LoadFromFile();
            return Player.RealPlayer;
        }

        private static void TimeHasCome()
        {
            // One second in the past, so the next Update finds the quest time due.
            Player.RealPlayer.NextQuestTime = DateTime.UtcNow.AddSeconds(-1);
        }

        [Fact]
        public void ProgressCountsFromStartAndRewardIsPaidOnce()
        {
            Player player = Player.RealPlayer;
            player.TotalTurns = 7;
            QuestManager quests = QuestManager.Instance;

            quests.Update();
            Assert.True(quests.NewQuestCreated);
            Assert.Equal("Quests.Turns", quests.CurrentQuest.Key);
            // The start is TotalTurns when the quest is handed out, 7. The target adds the quest's
            // own TargetValue, so a target of 10 gives 17.
            Assert.Equal(7, quests.StartingValue);
            Assert.Equal(7 + quests.CurrentQuest.TargetValue, quests.TargetValue);

            int consul = player.Consul;
            int reward = quests.CurrentQuest.Reward;
            // One turn short: not completed and no consul paid.
            player.TotalTurns = quests.TargetValue - 1;
            quests.CheckQuest();
            Assert.False(quests.QuestCompleted);
            Assert.Equal(consul, player.Consul);

            player.TotalTurns = quests.TargetValue;
            quests.CheckQuest();
            Assert.True(quests.QuestCompleted);
            Assert.Equal(consul + reward, player.Consul);

            // The panel clears the flag, then the quest; later reports pay nothing more.
            quests.QuestCompleted = false;
            // Re-checking with the flag cleared pays nothing, and with no current quest CheckQuest
            // pays nothing either.
            quests.CheckQuest();
            quests.CurrentQuest = null;
            quests.CheckQuest();
            Assert.False(quests.QuestCompleted);
            Assert.Equal(consul + reward, player.Consul);
        }

        [Fact]
        public void NextQuestComesOnlyAfterItsTime()
        {
            Player player = Player.RealPlayer;
            QuestManager quests = QuestManager.Instance;
            quests.Update();
            // The flag is cleared so the next Update shows whether it made a quest.
            quests.NewQuestCreated = false;

            // A running quest stays until its time, then the next one replaces it.
            quests.Update();
            Assert.False(quests.NewQuestCreated);
            Assert.Equal("Quests.Turns", quests.CurrentQuest.Key);
            Assert.True(quests.TimeLeft > TimeSpan.FromHours(23));
            TimeHasCome();
            quests.Update();
            Assert.True(quests.NewQuestCreated);
            // Quests come in order: Turns, then YesAnswers, then NoAnswers.
            Assert.Equal("Quests.YesAnswers", quests.CurrentQuest.Key);

            // After a completion the wait runs before the next quest.
            player.YesAnswers += quests.CurrentQuest.TargetValue;
            // Adding the target to YesAnswers completes the quest.
            quests.CheckQuest();
            quests.CurrentQuest = null;
            quests.NewQuestCreated = false;
            quests.Update();
            Assert.Null(quests.CurrentQuest);
            Assert.False(quests.NewQuestCreated);
            // After a completion the wait is more than five hours.
            Assert.True(quests.TimeLeft > TimeSpan.FromHours(5));
            TimeHasCome();
            quests.Update();
            Assert.True(quests.NewQuestCreated);
            Assert.Equal("Quests.NoAnswers", quests.CurrentQuest.Key);
        }

        [Fact]
        public void QuestSurvivesSaveAndReload()
        {
            Player player = Player.RealPlayer;
            player.TotalTurns = 3;
            QuestManager.Instance.Update();
            player.TotalTurns = 5;
            player.SaveToFile(null, true);

            player = Load();
            QuestManager quests = QuestManager.Instance;
            Assert.Equal("Quests.Turns", quests.CurrentQuest.Key);
            // The start stays 3 as handed out, while the current value follows TotalTurns, now 5.
            Assert.Equal(3, quests.StartingValue);
            Assert.Equal(5, quests.CurrentValue);
            Assert.False(quests.NewQuestCreated);

            // A completed quest comes back as over, with its wait still running, and the order goes on.
            player.TotalTurns = quests.TargetValue;
            quests.CheckQuest();
            player.SaveToFile(null, true);

            Load();
            // After reload a completed quest stays cleared; Update does not hand out a new one
            // before its time.
            QuestManager.Instance.Update();
            Assert.Null(QuestManager.Instance.CurrentQuest);
            Assert.True(QuestManager.Instance.TimeLeft > TimeSpan.FromHours(5));
            TimeHasCome();
            QuestManager.Instance.Update();
            Assert.Equal("Quests.YesAnswers", QuestManager.Instance.CurrentQuest.Key);
        }
    }
}
