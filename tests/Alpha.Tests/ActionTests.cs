using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Alpha.Tests
{
    /// <summary>
    /// The action framework driven through ActionManager.Update, as SceneController drives it every
    /// frame. The first step of an interval only starts it, whatever its dt.
    /// </summary>
    public class ActionTests
    {
        /// <summary>A target that only keeps the values the actions write.</summary>
        class Target : IActionTarget
        {
            public Vector3 Position { get; set; }
            public Vector3 Rotation { get; set; }
            public Vector3 Scale { get; set; } = new Vector3(1, 1, 1);
            public Color Color { get; set; }
            public void RunAction(Action action) { throw new NotSupportedException(); }
            public void StopAction(int tag) { throw new NotSupportedException(); }
        }

        [Fact]
        public void Sequence_RunsItsPartsInOrder_AndCallsItsFunctionBetweenThem()
        {
            var manager = new ActionManager();
            var target = new Target();
            var calls = new List<float>();
            manager.AddAction(target, new ActionSequence(
                new ActionScaleTo(2, 1f),
                new ActionCallFunc(t => calls.Add(t.Scale.x)),
                new ActionPositionTo(new Vector3(10, 0, 0), 1f)));

            manager.Update(0.25f);
            for (int i = 0; i < 4; i++)
                manager.Update(0.25f);
            // The scale has just ended; the function and the move have not begun.
            Assert.Equal(2f, target.Scale.x, 3);
            Assert.Empty(calls);
            Assert.Equal(0f, target.Position.x, 3);

            manager.Update(0.25f);
            // The function ran once, after the scale, and the move is a quarter done.
            Assert.Equal(new[] { 2f }, calls);
            Assert.Equal(2.5f, target.Position.x, 3);

            for (int i = 0; i < 3; i++)
                manager.Update(0.25f);
            Assert.Equal(10f, target.Position.x, 3);
            Assert.Single(calls);

            // A sequence of one part ends where that part ends.
            var single = new Target();
            manager.AddAction(single, new ActionSequence(new ActionPositionTo(new Vector3(10, 0, 0), 2f)));
            manager.Update(0.25f);
            manager.Update(2f);
            Assert.Equal(10f, single.Position.x, 3);
        }

        [Fact]
        public void Eases_KeepTheStartAndEndOfTheirInterval()
        {
            var eases = new Func<ActionInterval, ActionInterval>[]
            {
                a => new ActionEaseBackIn(a), a => new ActionEaseBackOut(a), a => new ActionEaseBounceOut(a),
                a => new ActionEaseElasticIn(a, Mathf.PI / 4), a => new ActionEaseElasticOut(a, -Mathf.PI / 4),
                a => new ActionEaseExponentialIn(a), a => new ActionEaseExponentialOut(a),
                a => new ActionEaseExponentialInOut(a), a => new ActionEaseSinInOut(a)
            };
            foreach (var ease in eases)
            {
                var manager = new ActionManager();
                var target = new Target();
                ActionInterval action = ease(new ActionPositionTo(new Vector3(100, 0, 0), 1f));
                manager.AddAction(target, action);
                manager.Update(0.25f);
                Assert.Equal(0f, target.Position.x);
                // A quarter in, every curve is off the straight line.
                manager.Update(0.25f);
                Assert.NotEqual(25f, target.Position.x, 1);
                manager.Update(0.75f);
                Assert.Equal(100f, target.Position.x, 3);
            }
        }

        [Fact]
        public void Manager_DropsFinishedActions_TaggedActions_AndActionsOfDestroyedTargets()
        {
            var manager = new ActionManager();
            var live = new Target();
            var gone = new GameObject("Gone");
            var calls = new List<string>();
            manager.AddAction(live, new ActionSequence(new ActionDelay(0.5f), new ActionCallFunc(t => calls.Add("live"))));
            manager.AddAction(new ActionTransformTarget(gone.transform), new ActionSequence(new ActionDelay(0.5f), new ActionCallFunc(t => calls.Add("gone"))));
            var tagged = new ActionSequence(new ActionDelay(0.5f), new ActionCallFunc(t => calls.Add("tagged")));
            tagged.Tag = 455;
            manager.AddAction(live, tagged);

            manager.Update(0.25f);
            UnityEngine.Object.DestroyImmediate(gone);
            manager.RemoveAction(live, 455);
            // A finished sequence stepped again would call its function again.
            for (int i = 0; i < 4; i++)
                manager.Update(0.25f);

            Assert.Equal(new[] { "live" }, calls);
        }

        [Fact]
        public void RepeatForever_CarriesTheOvershootIntoTheNextCycle()
        {
            var manager = new ActionManager();
            var target = new Target();
            manager.AddAction(target, new ActionRepeatForever(new ActionPositionBy(10, 0, 0, 1f)));

            manager.Update(0.75f);
            manager.Update(0.75f);
            Assert.Equal(7.5f, target.Position.x, 3);
            // 1.5 s in: the first cycle ends at 10 and the half second past it moves on to 15.
            manager.Update(0.75f);
            Assert.Equal(15f, target.Position.x, 3);
        }
    }
}
