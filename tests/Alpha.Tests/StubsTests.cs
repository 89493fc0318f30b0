using System;
using System.Collections.Generic;
using System.IO;
using TouchScript;
using TouchScript.Gestures;
using UnityEngine;
using Xunit;

namespace Alpha.Tests
{
    /// <summary>
    /// The rules of the stand-ins that the jobs rest on: how a touch reaches gestures, and attach
    /// points made into children.
    /// </summary>
    public class StubsTests
    {
        public StubsTests()
        {
            EngineHost.Reset();
            EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        static void Record<T>(GameObject go, List<string> log) where T : Gesture
        {
            go.AddComponent<T>().StateChanged += (sender, e) =>
            {
                if (e.State == Gesture.GestureState.Ended)
                    log.Add(typeof(T).Name);
            };
        }

        [Fact]
        public void Touch_ReachesGesturesOfObjectAndAncestors_InPressReleaseTapOrder_NotWhileTouchManagerIsOff()
        {
            TouchManager manager = new GameObject("Camera").AddComponent<TouchManager>();
            var log = new List<string>();
            GameObject button = new GameObject("Button");
            Record<PressGesture>(button, log);
            Record<TapGesture>(button, log);
            Record<ReleaseGesture>(button, log);
            Record<FlickGesture>(button, log);
            GameObject label = new GameObject("Label");
            label.transform.parent = button.transform;

            Assert.True(TouchSimulator.Tap(label));
            Assert.Equal(new[] { "PressGesture", "ReleaseGesture", "TapGesture" }, log);

            // A flick presses and releases but is no tap.
            log.Clear();
            Assert.True(TouchSimulator.Flick(label, new Vector2(-50f, 0f)));
            Assert.Equal(new[] { "PressGesture", "ReleaseGesture", "FlickGesture" }, log);
            Assert.Equal(-50f, button.GetComponent<FlickGesture>().ScreenFlickVector.x);

            log.Clear();
            manager.enabled = false;
            Assert.False(TouchSimulator.Tap(label));
            Assert.False(TouchSimulator.Flick(label, new Vector2(-50f, 0f)));
            Assert.Empty(log);
        }

        [Fact]
        public void AttachPoints_BecomeChildrenOnTheirPoints_AtTheDepthGiven()
        {
            GameObject banner = new GameObject("Banner");
            tk2dSprite sprite = banner.AddComponent<tk2dSprite>();
            sprite.SetSprite(Resources.Load<tk2dSpriteCollectionData>("Atlases/Free/Free"), "Report");

            RuntimeTools.CreateSpriteAttachPoints(sprite, -0.1f).enabled = false;

            for (int i = 1; i <= 7; i++)
            {
                Transform text = banner.transform.FindChild("text" + i);
                Assert.NotNull(text);
                Assert.Equal(-0.1f, text.localPosition.z);
            }
            Assert.True(banner.transform.FindChild("text1").localPosition.y > banner.transform.FindChild("text7").localPosition.y);
        }
    }
}
