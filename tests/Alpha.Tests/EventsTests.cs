/*
 * Checks the shared Events singleton: a listener added twice gets each matching event once, and no
 * event of another type.
 */
using System.Collections.Generic;
using Xunit;

namespace Alpha.Tests
{
    /// <summary>
    /// The event bus.
    /// </summary>
    public class EventsTests
    {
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
            // Raised after a single removal, so it shows that the duplicate add left no second
            // registration behind.
            Events.Instance.Raise(new FeeChangedEvent(7));

            Assert.Equal(new[] { 5 }, got);
        }
    }
}
