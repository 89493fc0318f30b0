/*
 * Drives the menu screens and in-game jobs through HostRun's typed commands and checks them in two
 * ways. One is the printed "tree" of scene objects; the other is game state read by reflection
 * from the run's own load context. Several tests stop one run and start another on the same data
 * folder, and Dispose's quit is what saves the player between the two. The helpers find scene
 * objects by path and play one audience turn. They also read the saved player file back with the
 * game's own DataTree.
 */
using System;
using System.Linq;
using Xunit;

namespace Alpha.Tests
{
	/// <summary>
	/// The jobs of the main menu and around a game (start, Info, Settings, Statistics, Achievements,
	/// manual exit, social login and sharing, the advisor, ads, pause and quit, quests), driven
	/// through the Host as a player drives them.
	/// </summary>
	public class MenuJobsTests
	{
		/// <summary>
		/// A data dir whose player has passed every tutorial and the opening war, with the test's own
		/// changes to the player; saved by quitting.
		/// </summary>
		static string Prepared(Action<dynamic> edit = null)
		{
			// The return value is read inside the using, but Dispose still runs before the caller
			// gets the path. The quit, and so the save, are done before a new HostRun opens the
			// folder.
			using (var run = new HostRun())
			{
				run.PassTutorials();
				// The edit runs after PassTutorials, so a test's change can override a tutorial
				// flag as well.
				edit?.Invoke(run.Static("Alpha.Player", "RealPlayer"));
				return run.DataDir;
			}
		}

		static string Text(HostRun run, string key)
		{
			// The call goes through this run's loaded LangLibrary, whose statics hold the run's
			// language. A LangLibrary the test project referenced directly would be another copy
			// in another load context.
			return (string)run.Type("LangLibrary").GetMethod("GetText").Invoke(null, new object[] { key });
		}

		static dynamic Component(HostRun run, string path, string type)
		{
			// EngineHost.Objects is read as this run loaded it. Last picks the most recently
			// listed object whose path matches.
			var objects = (System.Collections.Generic.IEnumerable<object>)run.Static("UnityEngine.EngineHost", "Objects");
			// A slash is put on both sides so the match falls on whole names. "Brain/Back" matches
			// ".../Brain/Back" but not ".../XBrain/Back".
			dynamic go = objects.Last(o => ("/" + Path((dynamic)o)).EndsWith("/" + path));
			return go.GetComponent(run.Type(type));
		}

		static string Path(dynamic go)
		{
			// Walks up the parents recursively, so a root object's path is just its name.
			return go.transform.parent == null ? (string)go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
		}

		/// <summary>One turn: an audience with the faction, the answer No, the report.</summary>
		static string Turn(HostRun run, string faction)
		{
			// The waits give each screen time to open before the next tap. The returned text is
			// everything the six commands printed.
			return run.Do("tap " + faction, "wait 5", "tap Question/NoButton", "wait 4", "tap ContinueButton", "wait 4");
		}

		/// <summary>The player's file as saved, read with the game's own DataTree.</summary>
		static dynamic Saved(HostRun run)
		{
			dynamic tree = Activator.CreateInstance(run.Type("DataTree"));
			// The file starts with a 32-bit value ahead of the tree. It is read and dropped so
			// LoadFromStream starts at the tree.
			using (var reader = new System.IO.BinaryReader(System.IO.File.OpenRead(System.IO.Path.Combine(run.DataDir, "player.dat"))))
			{
				reader.ReadInt32();
				tree.LoadFromStream(reader);
			}
			return tree;
		}

		[Fact]
		public void StartOpensTheMainMenuWithThePlayersLanguageAndSound()
		{
			string dir;
			using (var run = new HostRun())
			{
				dynamic controller = run.Static("Alpha.SceneController", "Instance");
				// The scene controller lives on the cloned camera object, which must also carry
				// AppDelegate.
				Assert.Equal("tk2dCamera(Clone)", (string)controller.gameObject.name);
				Assert.NotNull(controller.gameObject.GetComponent(run.Type("AppDelegate")));
				string tree = run.Do("wait 2", "tree");
				foreach (string item in new[] { "\nMainMenu\n", "Buttons [PlayButton]", "infoButton [InfoButton]", "statsButton [Stats]",
					"settingsButton [Settings]", "AchievementsButton [Achievements]", "Twitter [Twitter]", "Facebook [Facebook]" })
					Assert.Contains(item, tree);
				// With the default English setting there is no Vk button; the second run shows it
				// once the language is Russian.
				Assert.DoesNotContain("Vk [Vk]", tree);
				Assert.True((bool)run.Music().isPlaying);
				Assert.EndsWith("Dictator_menu_theme_loud", (string)run.Music().clip.name);
				Assert.False((bool)run.Music().mute);

				dynamic player = run.Static("Alpha.Player", "RealPlayer");
				player.Language = "ru-RU";
				player.MusicEnabled = false;
				dir = run.DataDir;
			}
			// This run reads the player file written by the first run's quit.
			using (var run = new HostRun(dataDir: dir))
			{
				Assert.Contains("Vk [Vk]", run.Do("wait 2", "tree"));
				Assert.Equal("Настройки", Text(run, "Settings.Title"));
				// MusicEnabled false comes back as a muted music source rather than a stopped one.
				Assert.True((bool)run.Music().mute);
			}
		}

		[Fact]
		public void InfoShowsItsPagesAndOkClosesIt()
		{
			using (var run = new HostRun())
			{
				string tree = run.Do("wait 2", "tap infoButton", "wait 1", "tree");
				Assert.Contains("Title \"Briefing\"", tree);
				Assert.Contains("\"" + Text(run, "Game.Info1") + "\"", tree);
				foreach (string page in new[] { "Game.Info2", "Game.Info3", "Game.Info4" })
					Assert.Contains("Text \"" + Text(run, page) + "\"", run.Do("tap SpriteMessage/Panel/YesButton", "wait 1", "tree"));
				// Three taps of Yes step through pages 2 to 4; the fourth, on the last page,
				// closes the message.
				Assert.DoesNotContain("\nSpriteMessage\n", run.Do("tap SpriteMessage/Panel/YesButton", "wait 1", "tree"));
			}
		}

		[Fact]
		public void SettingsSwitchTheLanguageAndTheSoundAndKeepThem()
		{
			string dir;
			using (var run = new HostRun())
			{
				string tree = run.Do("wait 2", "tap settingsButton", "wait 2", "tree");
				Assert.Contains("Title \"Settings\"", tree);
				Assert.Contains("SfxLabel \"Sound\"", tree);
				tree = run.Do("tap RU", "wait 1", "tree");
				Assert.Contains("Title \"Настройки\"", tree);
				Assert.Contains("SfxLabel \"Музыка\"", tree);

				tree = run.Do("tap Sfx", "tap Bgm", "wait 1", "tree");
				// A switched-off toggle shows a Disable child tagged Disabled directly under it.
				Assert.Contains("Sfx [SFX]\n      Disable [Disabled]", tree);
				Assert.Contains("Bgm [BGM]\n      Disable [Disabled]", tree);
				dynamic audio = ((dynamic)run.Static("Alpha.SceneController", "Instance")).AudioManager;
				Assert.True(audio.MuteSfx && audio.MuteMusic);
				Assert.True((bool)run.Music().mute);
				// Ok returns to the main menu, which in Russian now has the Vk button.
				Assert.Contains("Vk [Vk]", run.Do("tap Ok", "wait 2", "tree"));
				dir = run.DataDir;
			}
			using (var run = new HostRun(dataDir: dir))
			{
				dynamic player = run.Static("Alpha.Player", "RealPlayer");
				Assert.Equal("ru-RU", (string)player.Language);
				// Both sound flags were saved off by the first run's quit.
				Assert.False(player.SfxEnabled || player.MusicEnabled);
				string tree = run.Do("wait 2", "tap settingsButton", "wait 2", "tree");
				Assert.Contains("Title \"Настройки\"", tree);
				Assert.Contains("Bgm [BGM]\n      Disable [Disabled]", tree);
				Assert.Contains("Title \"Settings\"", run.Do("tap EN", "wait 1", "tree"));
			}
		}

		[Fact]
		public void StatisticsShowThePlayersFiguresAndGoBack()
		{
			using (var run = new HostRun())
			{
				dynamic player = run.Static("Alpha.Player", "RealPlayer");
				player.TotalTurns = 12;
				player.NoAnswers = 5;
				// One achievement key set to 1 makes the screen read "1 / 20".
				player.DataRoot.SetInt32("Achievement.Brain", 1);
				string tree = run.Do("wait 2", "tap statsButton", "wait 3", "tree");
				Assert.Contains("Title \"Statistics\"", tree);
				Assert.Contains("Turns \"12\"", tree);
				Assert.Contains("NoAnswers \"5\"", tree);
				Assert.Contains("Achievements \"1 / 20\"", tree);
				Assert.DoesNotContain("\nMainMenu\n", tree);
				tree = run.Do("tap BackButton", "wait 3", "tree");
				Assert.Contains("\nMainMenu\n", tree);
				Assert.DoesNotContain("\nStatistic\n", tree);
			}
		}

		[Fact]
		public void AchievementsScreenListsThemAllGainedOnesInGoldAndGoesBack()
		{
			using (var run = new HostRun())
			{
				((dynamic)run.Static("Alpha.Player", "RealPlayer")).DataRoot.SetInt32("Achievement.Brain", 1);
				string tree = run.Do("wait 2", "tap AchievementsButton", "wait 3", "tree");
				Assert.Contains("Title \"Achievements\"", tree);
				// Each achievement row has one Back child. Splitting on it and subtracting one
				// counts the rows: 20.
				Assert.Equal(20, tree.Split("Back [Back]").Length - 1);
				Assert.Contains("Caption \"Brain\" #000000\n          Description \"Call the advisor\"", tree);
				object gold = run.Static("Palette", "GoldBright");
				// The gained Brain row is painted GoldBright; the ungained Adored row is not.
				Assert.Equal(gold, (object)Component(run, "Brain/Back", "KSprite").Color);
				Assert.NotEqual(gold, (object)Component(run, "Adored/Back", "KSprite").Color);
				tree = run.Do("tap BackButton", "wait 3", "tree");
				Assert.Contains("\nMainMenu\n", tree);
				Assert.DoesNotContain("Achievements\n  Title", tree);
			}
		}

		[Fact]
		public void ManualExitAsksAndNoKeepsPlayingWhileYesEndsTheGame()
		{
			using (var run = new HostRun(dataDir: Prepared()))
			{
				// Buttons starts a game from the menu; MenuButton inside the game asks about
				// leaving.
				string tree = run.Do("wait 2", "tap Buttons", "wait 3", "tap MenuButton", "wait 1", "tree");
				Assert.Contains("SimpleMessage\n  Back\n  Panel\n    Text \"" + Text(run, "Game.Exit") + "\"", tree);
				tree = run.Do("tap NoButton", "wait 2", "tree");
				Assert.DoesNotContain("\nSimpleMessage\n", tree);
				// The host echoes the full path it resolved. Seeing Gameplay/FractionsPanel/People
				// shows the game takes input again after No.
				Assert.Contains("tapped Gameplay/FractionsPanel/People", run.Do("tap People"));
				Assert.Contains("Question \"", run.Do("wait 5", "tree"));

				// Yes ends the game: the Result screen shows the turns and an Again button, and no
				// question is left open.
				tree = run.Do("tap Gameplay/MenuButton", "wait 1", "tap YesButton", "wait 3", "tree");
				Assert.Contains("  Result\n", tree);
				Assert.Contains("Title \"Turns in power\"", tree);
				Assert.Contains("AgainButton\n        Label \"Again\"", tree);
				Assert.DoesNotContain("Question \"", tree);
			}
		}

		[Fact]
		public void FacebookLoginShowsTheTickAndLogoutAsksFirst()
		{
			using (var run = new HostRun())
			{
				string tree = run.Do("wait 2", "tap Logo/Facebook", "wait 2", "tree");
				Assert.Contains("Facebook [Facebook]\n      V [Connected]", tree);
				// The first login clears FBFirstLogin on the player.
				Assert.False((bool)((dynamic)run.Static("Alpha.Player", "RealPlayer")).FBFirstLogin);

				tree = run.Do("tap Logo/Facebook", "wait 1", "tree");
				Assert.Contains("Title \"Log out\"\n  Text \"Log out of Facebook?\"", tree);
				tree = run.Do("tap Message/NoButton", "wait 3", "tree");
				Assert.DoesNotContain("Log out", tree);
				Assert.Contains("V [Connected]", tree);

				tree = run.Do("tap Logo/Facebook", "wait 1", "tap Message/YesButton", "wait 3", "tree");
				Assert.DoesNotContain("V [Connected]", tree);
				Assert.Contains("Facebook [Facebook]", tree);
			}
		}

		[Fact]
		public void AdvisorShowsTheHintsAndWithNoneLeftTheUnpaidStoreAddsNone()
		{
			// The player starts with one advisor use.
			using (var run = new HostRun(dataDir: Prepared(p => { p.Consul = 1; })))
			{
				dynamic player = run.Static("Alpha.Player", "RealPlayer");
				string tree = run.Do("wait 2", "tap Buttons", "wait 3", "tap People", "wait 6", "tree");
				Assert.Contains("Counter \"1\"", tree);
				Assert.DoesNotContain("ConsulHint", tree);
				Assert.Contains("Text \"" + Text(run, "Consul.Use") + "\"", run.Do("tap Consul", "wait 2", "tree"));
				tree = run.Do("tap Message/YesButton", "wait 3", "tree");
				// A hint appears: a child named by a number with a bracketed tag, a Back, and a
				// signed number as text.
				Assert.Matches("ConsulHint\n +\\d+ \\[\\w+\\]\n +Back\n +Text \"[+-]\\d+\"", tree);
				Assert.Contains("Counter \"0\"", tree);
				Assert.Equal(1, (int)player.ConsulUsed);

				// After closing the message and finishing the turn, the advisor is tapped again on
				// the next faction with the counter at 0. This brings up the buy offer instead.
				tree = run.Do("tap Message/NoButton", "wait 2", "tap Question/NoButton", "wait 4", "tap ContinueButton", "wait 4",
					"tap Church", "wait 6", "tap Consul", "wait 2", "tree");
				Assert.Contains("Label \"" + Text(run, "Consul.Buy") + "\"", tree);
				tree = run.Do("tap Message/YesButton", "wait 3", "tree");
				// With no paid store, Yes only closes the message; the counter and Consul stay at
				// 0.
				Assert.DoesNotContain("\nMessage\n", tree);
				Assert.Contains("Counter \"0\"", tree);
				Assert.Equal(0, (int)player.Consul);
			}
		}

		[Fact]
		public void SharingPostsToFacebookWhileTwitterAndVkReportNotSupported()
		{
			using (var run = new HostRun(dataDir: Prepared(p => { p.Language = "ru-RU"; })))
			{
				string error = "Error [Error]\n    Text \"" + Text(run, "Share.Error") + "\"";
				// The faction is tapped by its Russian name, since this player's language is
				// ru-RU.
				string tree = run.Do("wait 2", "tap Buttons", "wait 3", "tap Народ", "wait 6", "tap Consul", "wait 2", "tap Message/YesButton", "wait 3", "tree");
				Assert.Contains("Icon [Brain]", tree);
				Assert.Contains("Icon [Twitter]\n      " + error, run.Do("tap Message/Twitter", "wait 1", "tree"));
				Assert.Contains("Icon [Vk]\n      " + error, run.Do("wait 5", "tap Message/VK", "wait 1", "tree"));
				dynamic player = run.Static("Alpha.Player", "RealPlayer");
				// After the two failed shares the money is still 1000000; the Facebook post below
				// adds 100000.
				Assert.Equal(1000000, (int)player.Money);

				// Facebook posts the achievement with its picture and pays the bonus once: the button is
				// disabled after the post.
				string output = run.Do("wait 5", "tap Message/Facebook", "wait 1", "tree");
				Assert.Contains("Facebook: photo 1 posted with message: " + string.Format(Text(run, "Share.Achievement"), Text(run, "Ach.Brain.Title")), output);
				Assert.Contains("Icon [Facebook]\n    Text \"" + Text(run, "Share.Success") + "\"", output);
				// A second tap posts nothing and pays nothing, so the money stays at 1100000.
				Assert.DoesNotContain("posted", run.Do("wait 5", "tap Message/Facebook", "wait 1"));
				Assert.Equal(1100000, (int)player.Money);

				// The game is ended through the menu so the result screen's own share buttons can
				// be used.
				output = run.Do("wait 5", "tap Message/NoButton", "wait 2", "tap Gameplay/MenuButton", "wait 1", "tap YesButton", "wait 3",
					"tap Buttons/Facebook", "wait 1", "tree");
				// The photo count has moved from 1 to 2, and the result text is formatted with 1.
				Assert.Contains("Facebook: photo 2 posted with message: " + string.Format(Text(run, "Share.ResultOne"), 1), output);
				Assert.Contains("Icon [Facebook]\n    Text \"" + Text(run, "Share.Success") + "\"", output);
				Assert.Contains("Icon [Vk]\n      " + error, run.Do("wait 5", "tap Buttons/VK", "wait 1", "tree"));
			}
		}

		[Fact]
		public void InterstitialComesOnTheStagedTurnsAndTheRewardedVideoPays50000()
		{
			// Two sessions without a purchase are set ahead, which stages when the ads come.
			using (var run = new HostRun(dataDir: Prepared(p => { p.DataRoot.SetInt32("Player.SessionsWithoutDonate", 2); })))
			{
				string shown = "Chartboost: interstitial shown";
				// No interstitial on the first turn and no reward button yet.
				string early = run.Do("wait 2", "tap Buttons", "wait 3") + Turn(run, "People");
				Assert.DoesNotContain(shown, early);
				Assert.DoesNotContain("Vungle [", run.Do("tree"));
				string later = Turn(run, "Oligarchs");
				Assert.DoesNotContain(shown, later);
				// The reward button appears after the second turn.
				Assert.Contains("Vungle [LaunchVungle]", run.Do("tree"));
				later += Turn(run, "Church") + Turn(run, "Army") + Turn(run, "Mafia");
				// Over turns two to five exactly one line starts with the interstitial message.
				Assert.Single(later.Split('\n'), line => line.StartsWith(shown));

				dynamic player = run.Static("Alpha.Player", "RealPlayer");
				int money = player.Money;
				string tree = run.Do("tap Vungle", "wait 3", "tree");
				// The reward adds 50000 to the money, shows the new sum and removes its button.
				Assert.Equal(money + 50000, (int)player.Money);
				Assert.Contains("Text \"" + (money + 50000) + "\"", tree);
				Assert.DoesNotContain("Vungle [", tree);
			}
		}

		[Fact]
		public void PauseSchedulesTheRemindersAddsTheSessionAndSavesWhileResumeRemovesThem()
		{
			using (var run = new HostRun())
			{
				dynamic player = run.Static("Alpha.Player", "RealPlayer");
				string output = run.Do("wait 2", "pause");
				// Pause schedules the two reminders in this order, then prints paused.
				Assert.Contains("LocalNotifications: Notify.Quest scheduled\nLocalNotifications: Notify.Daily scheduled\npaused", output);
				long ticks = player.InGameTicks;
				Assert.True(ticks > 0);
				// The pause has also saved: the file holds the same InGameTicks as the live
				// player.
				Assert.Equal(ticks, (long)Saved(run).GetInt64("Player.InGameTicks", 0L));

				output = run.Do("resume");
				Assert.Contains("LocalNotifications: Notify.Quest unscheduled\nLocalNotifications: Notify.Daily unscheduled\nresumed", output);
				// A short sleep makes sure time passes between resume and quit, so the ticks grow
				// strictly.
				System.Threading.Thread.Sleep(20);
				// Quitting schedules the daily reminder again and saves the grown tick count.
				Assert.Contains("Notify.Daily scheduled", run.Do("quit"));
				Assert.True((long)player.InGameTicks > ticks);
				Assert.Equal((long)player.InGameTicks, (long)Saved(run).GetInt64("Player.InGameTicks", 0L));
			}
		}

		[Fact]
		public void QuestShowsMovesWithPlayPaysConsulsAndOutlivesARestart()
		{
			// With 8 turns already played, the ten-turn quest starts at "8 / 10".
			string dir = Prepared(p => { p.TotalTurns = 8; });
			string quest = "Text \"Stay in power for 10 turns.\"";
			using (var run = new HostRun(dataDir: dir))
			{
				string tree = run.Do("wait 2", "tap QuestButton", "wait 2", "tree");
				Assert.Contains(quest, tree);
				Assert.Contains("Progress \"8 / 10\"", tree);
				// The time left of the day the quest is given.
				Assert.Matches("Timer \"23:59:[0-5][0-9]\"", tree);
				run.Do("tap QuestButton", "wait 2", "tap Buttons", "wait 3");
				Turn(run, "People");
				Turn(run, "Oligarchs");
				// After the two turns the panel reads 9 / 10.
				Assert.Contains("Progress \"9 / 10\"", run.Do("tap QuestButton", "wait 2", "tree"));
			}
			// A restart reads the quest and its progress back from the saved file.
			using (var run = new HostRun(dataDir: dir))
			{
				dynamic player = run.Static("Alpha.Player", "RealPlayer");
				string tree = run.Do("wait 2", "tap QuestButton", "wait 2", "tree");
				Assert.Contains(quest, tree);
				Assert.Contains("Progress \"9 / 10\"", tree);
				run.Do("tap QuestButton", "wait 2", "tap Buttons", "wait 3");
				Turn(run, "People");
				// A press on the quest button while the completion plays leaves it to end.
				run.Do("tap Oligarchs", "wait 5", "tap Question/NoButton", "wait 4", "tap ContinueButton", "wait 1.2", "tap QuestButton");
				// The reward is paid despite that press, bringing Consul to 4.
				Assert.Equal(4, (int)player.Consul);
				tree = run.Do("wait 5", "tap QuestButton", "wait 2", "tree");
				Assert.Contains("Text \"" + Text(run, "Quests.Wait") + "\"", tree);
				Assert.DoesNotContain(quest, tree);
				// The next quest is set about six hours away: between 5.9 and 6 hours from now.
				Assert.InRange(((DateTime)player.NextQuestTime - DateTime.UtcNow).TotalHours, 5.9, 6);
			}
		}
	}
}
