/*
 * Checks the game's localization against the shipped Resources folder. Each test resets the engine
 * host, points it at that folder and installs a fresh RealPlayer. It then switches the language
 * before reading text through LangLibrary or through a LocalizedText component on a live object.
 */
using System;
using System.IO;
using SmartLocalization;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Alpha.Tests
{
    public class LangLibraryTests
    {
        public LangLibraryTests()
        {
            EngineHost.Reset();
            EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
            Player.RealPlayer = new Player();
        }

        /// <summary>
        /// The language is set on both the player and LanguageManager, and always in that order.
        /// </summary>
        static void SetLanguage(string language)
        {
            Player.RealPlayer.Language = language;
            LanguageManager.Instance.ChangeLanguage(language);
        }

        [Fact]
        public void GetNumeral_PicksOneFewMany_ByRussianRule_AndOneMany_InEnglish()
        {
            SetLanguage("ru-RU");
            foreach (int n in new[] { 1, 21, 101 })
                Assert.Equal("совет", LangLibrary.GetNumeral(n, "Consul.OneAdvice", "Consul.FewAdvices", "Consul.ManyAdvices"));
            foreach (int n in new[] { 2, 4, 22, 104 })
                Assert.Equal("совета", LangLibrary.GetNumeral(n, "Consul.OneAdvice", "Consul.FewAdvices", "Consul.ManyAdvices"));
            // The last two digits decide before the last one: 11–19 and 111, 112 take the many
            // form even though 111 ends in 1 and 112 in 2.
            foreach (int n in new[] { 0, 5, 11, 12, 14, 19, 25, 111, 112 })
                Assert.Equal("советов", LangLibrary.GetNumeral(n, "Consul.OneAdvice", "Consul.FewAdvices", "Consul.ManyAdvices"));

            SetLanguage("en-US");
            Assert.Equal("tip", LangLibrary.GetNumeral(1, "Consul.OneAdvice", "Consul.FewAdvices", "Consul.ManyAdvices"));
            // Whichever of the three keys GetNumeral picks for 0, 2 and 21 in English, it must
            // read as the plural.
            foreach (int n in new[] { 0, 2, 21 })
                Assert.Equal("tips", LangLibrary.GetNumeral(n, "Consul.OneAdvice", "Consul.FewAdvices", "Consul.ManyAdvices"));
        }

        [Fact]
        public void LanguageChange_ReachesGetText_AndLocalizedTextOnLiveObject()
        {
            SetLanguage("en-US");
            GameObject label = new GameObject("Label");
            Text text = label.AddComponent<Text>();
            label.AddComponent<LocalizedText>().localizedKey = "Settings.Title";
            // A frame runs before the read, so the freshly added LocalizedText has had its engine
            // callbacks.
            EngineHost.Frame();
            Assert.Equal("Settings", text.text);

            SetLanguage("ru-RU");
            Assert.Equal("Настройки", LangLibrary.GetText("Settings.Title"));
            // No frame runs between the switch and this read, so the live label must follow the
            // language change by itself.
            Assert.Equal("Настройки", text.text);

            // The label is destroyed and a frame run so it does not linger into the next test's
            // engine state.
            UnityEngine.Object.Destroy(label);
            EngineHost.Frame();
        }
    }
}
