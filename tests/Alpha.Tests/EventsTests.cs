using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Alpha.Tests
{
    /// <summary>
    /// The event bus and an updater, on a player whose file lives in a temp folder.
    /// </summary>
    public class EventsTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "alpha-events-" + Guid.NewGuid().ToString("N"));

        public EventsTests()
        {
            Directory.CreateDirectory(_dir);
            EngineHost.DataPath = _dir;
            Player.RealPlayer = new Player();
            Player.RealPlayer.LoadFromFile();
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void Event_ReachesTheListenersOfItsType_UntilTheyAreRemoved()
        {
            var got = new List<int>();
            Events.EventDelegate<FeeChangedEvent> listener = e => got.Add(e.Fee);
            Events.Instance.AddListener(listener);
            Events.Instance.AddListener(listener);

            Events.Instance.Raise(new FeeChangedEvent(5));
            Events.Instance.Raise(new MoneyChangedEvent(6));
            Events.Instance.RemoveListener(listener);
            Events.Instance.Raise(new FeeChangedEvent(7));

            Assert.Equal(new[] { 5 }, got);
        }

        [Fact]
        public void TurnsUpdater_ShowsTheTurnsNow_AndEveryNewValue_UntilDestroyed()
        {
            Player.RealPlayer.Turns = 4;
            var counter = new GameObject("Turns");
            KText text = counter.AddComponent<KText>();
            TurnsUpdater updater = counter.AddComponent<TurnsUpdater>();
            Assert.Equal("4", text.Text);

            Player.RealPlayer.Turns = 5;
            Assert.Equal("5", text.Text);

            UnityEngine.Object.DestroyImmediate(updater);
            Player.RealPlayer.Turns = 6;
            Assert.Equal("5", text.Text);
        }
    }
}
