using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Alpha.Tests
{
	/// <summary>
	/// The gameplay jobs driven through the Host as a player plays them: the audience, the question
	/// and its report, the disorders, the war, the revolution and the results.
	/// </summary>
	public class GameplayJobsTests
	{
		/// <summary>
		/// A started game past the tutorials and the opening war, at its first audience. Seed 14 has
		/// the church ask first for the cathedral.
		/// </summary>
		static HostRun Playing(string resourcesDir = null)
		{
			var run = new HostRun(resourcesDir: resourcesDir, seed: 14);
			run.PassTutorials();
			run.Do("tap Buttons", "wait 4");
			return run;
		}

		static dynamic Faction(HostRun run, int id)
		{
			return ((dynamic)run.Static("Factions", "Instance")).All[id];
		}

		/// <summary>
		/// Runs the commands as a player would: the achievement dialogs that come up meanwhile are
		/// closed before each tap or look.
		/// </summary>
		static string Play(HostRun run, params string[] commands)
		{
			string output = "";
			foreach (string command in commands)
			{
				for (int i = 0; i < 5 && !command.StartsWith("wait ") && run.Do("tree").Contains("Title \"Achievement!\""); i++)
					output += run.Do("tap Message/NoButton", "wait 2");
				output += run.Do(command);
			}
			return output;
		}

		/// <summary>One turn: an audience, its answer and the report.</summary>
		static string Turn(HostRun run, string faction, string answer = "YesButton")
		{
			return Play(run, "tap " + faction, "wait 5", "tap " + answer, "wait 5", "tap ContinueButton", "wait 3");
		}

		/// <summary>The report's reputation changes, row by row.</summary>
		static string Changes(string tree)
		{
			return string.Join(" ", Regex.Matches(tree, "Changes \"([^\"]*)\"").Select(m => m.Groups[1].Value));
		}

		/// <summary>The live component of that game type, as the engine finds it.</summary>
		static object Find(HostRun run, string type)
		{
			return run.Type("UnityEngine.Object").GetMethod("FindObjectOfType", new[] { typeof(Type) }).Invoke(null, new object[] { run.Type(type) });
		}

		/// <summary>The reason of the revolution dialog on the screen.</summary>
		static string Revolution(HostRun run)
		{
			object dialog = Find(run, "RevolutionDialog");
			return dialog == null ? null : HostRun.Get(dialog, "_reason").ToString();
		}

		[Fact]
		public void PlayShowsTheTreasuryTurnsAndTheSixFactionsToReceive()
		{
			using (HostRun run = Playing())
			{
				string tree = run.Do("tree");
				Assert.DoesNotContain("MainMenu", tree);
				Assert.Contains("  Money\n    Text \"1000000\"", tree);
				Assert.Contains("  Turns\n    Text \"1\"", tree);
				Assert.Contains("MenuButton", tree);
				Assert.Contains("Header \"Whom will you receive?\"", tree);
				int last = 0;
				foreach (string name in new[] { "People", "Oligarchs", "Church", "Army", "Mafia", "Rebels" })
				{
					int at = tree.IndexOf("Label \"" + name + "\"", StringComparison.Ordinal);
					Assert.True(at > last, name);
					last = at;
				}

				Assert.Contains("Fee \"100.000$\"", run.Do("tap MoneyIcon", "wait 1", "tree"));
				Assert.Contains("Hint \"Turns you have stayed in power\"", run.Do("tap Cloud", "wait 1", "tap TurnsIcon", "wait 1", "tree"));
			}
		}

		[Fact]
		public void AudienceShowsTheFactionThenOneOfItsQuestions()
		{
			using (HostRun run = Playing())
			{
				dynamic church = Faction(run, 2);
				dynamic player = run.Static("Alpha.Player", "RealPlayer");
				Assert.Contains("Header \"Church\"", run.Do("tap Church", "wait 1", "tree"));

				string tree = run.Do("wait 4", "tree");
				Assert.DoesNotContain("Splash", tree);
				Assert.Contains("Question \"The priests ask for a new cathedral.\"", tree);
				Assert.Contains("Label \"Build it\\nCost: 300.000\"", tree);
				Assert.Contains("Label \"Refuse\"", tree);
				Assert.Equal(4, (int)church.Questions.Count);
				Assert.Equal(1, (int)player.GetTotalAudienceCount(church));
			}
		}

		[Fact]
		public void AnswerIsPaidAndReportedThenTheNextAudienceCountsATurn()
		{
			using (HostRun run = Playing())
			{
				dynamic player = run.Static("Alpha.Player", "RealPlayer");
				string report = run.Do("tap Church", "wait 5", "tap YesButton", "wait 5", "tree");
				// 300.000 for the cathedral and the fee of 100.000
				Assert.Contains("Money \"600.000\"", report);
				Assert.Contains("  Money\n    Text \"600000\"", report);
				Assert.Equal("+1 0 +2 0 0 -1", Changes(report));
				Assert.Equal(new[] { 5, 5, 7, 6, 5, 4 }, new[] { 0, 1, 2, 3, 4, 5 }.Select(i => (int)Faction(run, i).Reputation));
				Assert.Equal(1, (int)player.YesAnswers);

				run.Do("tap ContinueButton", "wait 3");
				string tree = run.Do("tree");
				Assert.DoesNotContain("Report", tree);
				Assert.Contains("Header \"Whom will you receive?\"", tree);
				dynamic people = Faction(run, 3);
				while (people.Questions.Count > 1)
					people.Questions.RemoveAt(1);
				Assert.Contains("  Turns\n    Text \"2\"", run.Do("tap People", "wait 1", "tree"));

				// Refusing the workers brings 200.000 into the treasury.
				run.Do("wait 4", "tap NoButton", "wait 5");
				Assert.Equal(200000, (int)player.TotalMoneyIncome);
			}
		}

		[Fact]
		public void ShortOfMoneyTheUnpaidOfferEndsInTheRevolution()
		{
			using (HostRun run = Playing())
			{
				dynamic player = run.Static("Alpha.Player", "RealPlayer");
				player.Money = 50000;

				// Even a free answer costs the fee: the money product is offered and goes unpaid.
				string tree = Play(run, "tap Church", "wait 5", "tap NoButton", "wait 2", "tree");
				Assert.DoesNotContain("Report", tree);
				Assert.Contains("Title \"Revolution!\"", tree);
				Assert.Equal("NotEnoughMoney", Revolution(run));
				Assert.Equal(50000, (int)player.Money);
				Assert.Equal(0, (int)player.NoAnswers);

				Assert.Contains("Title \"You have been overthrown\"", run.Do("wait 8", "tree"));
			}
		}

		[Fact]
		public void RedFactionPlotsIsJailedAttemptsAgainstTheGuardsAndWithoutThem()
		{
			using (HostRun run = Playing())
			{
				dynamic player = run.Static("Alpha.Player", "RealPlayer");
				dynamic mafia = Faction(run, 4);
				player.Money = 5000000;

				// A red faction plots for as many turns as its reputation, then asks to be jailed or
				// bought off. This one has been jailed once before.
				mafia.Reputation = 0;
				mafia.JailedCounter = 1;
				Turn(run, "People");
				Assert.Contains("Label \"Mafia\" #000000\n      Triangle\n      Disorder \"1\"", run.Do("tree"));
				string tree = Play(run, "tap Oligarchs", "wait 5", "tap YesButton", "wait 5", "tap ContinueButton", "wait 5", "tree");
				Assert.Contains("Question \"They are plotting to overthrow you! Send the plotters to jail?\"", tree);
				Assert.Contains("Label \"Buy them off\\nCost: 300.000\"", tree);
				tree = Play(run, "tap YesButton", "wait 5", "tap ContinueButton", "wait 3", "tree");
				Assert.Contains("Jail [Jail]", tree);
				Assert.Equal(1, (int)player.TotalJails);
				// In jail its reputation stays, and it plots again.
				Assert.Equal(0, (int)mafia.Reputation);
				Assert.Equal("Plot", mafia.ActiveDisorder.KeyName);

				// Won back at its release, it drops the plot; after its second jailing it then plans an
				// attempt, and the guards are offered.
				mafia.Jailed = 1;
				mafia.Reputation = 4;
				Turn(run, "People");
				Assert.Null(mafia.ActiveDisorder);
				Turn(run, "Church");
				Assert.Contains("Status [AttemptIcon]", run.Do("tree"));
				int money = player.Money;
				tree = Play(run, "tap BuySecurity", "wait 2", "tap Message/YesButton", "wait 3", "tree");
				Assert.Contains("Left [LSecurity]", tree);
				Assert.Equal(money - 1000000, (int)player.Money);

				// Red again, it strikes: the guards take the blow and the attempt is over. Faded with
				// the rest of the screen meanwhile, the shield keeps its own colour.
				mafia.Reputation = 2;
				Play(run, "tap Oligarchs", "wait 5", "tap YesButton", "wait 5");
				Assert.Equal(1f, (float)((dynamic)HostRun.Get(Find(run, "TurnsCounter"), "_lSecurity")).Color.g);
				tree = Play(run, "tap ContinueButton", "wait 8", "tree");
				Assert.DoesNotContain("LSecurity", tree);
				Assert.Contains("FractionsPanel", tree);
				Assert.Equal(1, (int)player.SecurityKilled);
				Assert.Equal(1, (int)player.AttempAvoided);
				// The music, ducked by the strike's sounds and switched back from the warning, is full again.
				run.Do("wait 5");
				Assert.Equal(1f, (float)run.Music().volume);

				// The tenth calm check of a faction brings its popular passion, which takes a turn.
				Faction(run, 3).PopularPassion = 9;
				int turns = player.Turns;
				tree = Play(run, "tap Church", "wait 5", "tap YesButton", "wait 5", "tap ContinueButton", "wait 2", "tree");
				Assert.Contains("Text \"The people adore the People. Grant their wish?\"", tree);
				tree = Play(run, "tap Message/YesButton", "wait 5", "tree");
				Assert.Equal("+1 +1 +1 +1 +1 +1", Changes(tree));
				Assert.Equal(turns + 2, (int)player.Turns);
				Assert.Equal(1, (int)player.PopularPassions);

				// Without guards the next attempt ends the rule.
				Play(run, "tap ContinueButton", "wait 3");
				mafia.JailedCounter = 2;
				mafia.Reputation = 0;
				Turn(run, "People");
				Assert.Contains("Title \"Revolution!\"", Turn(run, "Oligarchs") + Play(run, "wait 3", "tree"));
				Assert.Equal("AssassinationAttempt", Revolution(run));
			}
		}

		[Fact]
		public void WarBreaksOutAfterItsSafeZoneCostsEachReportAndIsWonOrLost()
		{
			using (HostRun run = Playing())
			{
				dynamic player = run.Static("Alpha.Player", "RealPlayer");
				dynamic war = ((dynamic)run.Static("GlobalEvents", "Instance")).War;
				dynamic military = Faction(run, 1);
				player.Money = 5000000;
				war.ChanceToRoll = 1f;
				war.AvailableFromTurn = 0;
				war.SafeZone = 1;

				// The safe zone holds it off for one check.
				Assert.DoesNotContain("War!", Turn(run, "People") + Play(run, "tree"));
				Assert.Contains("Title \"War!\"", Turn(run, "Church") + Play(run, "tree"));
				Assert.Contains("WarMilitary", Play(run, "tap Message/YesButton", "wait 5", "tree"));
				Assert.True(war.IsActive);
				Assert.Equal((int)player.Turns, (int)war.FirstTurn);

				// The army's row of each report shows the war and takes its spendings.
				string tree = Play(run, "tap ContinueButton", "wait 3", "tap People", "wait 5", "tap YesButton", "wait 6", "tree");
				Assert.Contains("Status [WarIcon]\n        Bonus \"-100.000\"", tree);

				military.Reputation = 10;
				Assert.Contains("Title \"Victory\"", Play(run, "tap ContinueButton", "wait 3", "tree"));
				Assert.Equal("+1 +1 +1 0 +1 +1", Changes(Play(run, "tap Message/YesButton", "wait 5", "tree")));
				Assert.False(war.IsActive);
				Assert.Equal(3, (int)war.SafeZone);
				Assert.Equal(1, (int)player.WarsVictored);

				// The next war is lost when the army's favour runs out, and the army overthrows the ruler.
				war.SafeZone = 0;
				Play(run, "tap ContinueButton", "wait 3", "tap Message/YesButton", "wait 5", "tap ContinueButton", "wait 3");
				military.Reputation = 0;
				Assert.Contains("Title \"Defeat\"", Turn(run, "Church") + Play(run, "tree"));
				Assert.Contains("Title \"Revolution!\"", Play(run, "tap Message/YesButton", "wait 3", "tree"));
				Assert.Equal("WarLost", Revolution(run));
				Assert.Equal(1, (int)player.WarsDefeated);
			}
		}

		[Fact]
		public void BoughtOffPlotTurnsIntoARevoltWhoseRevolutionShowsWhy()
		{
			using (HostRun run = Playing())
			{
				dynamic player = run.Static("Alpha.Player", "RealPlayer");
				dynamic mafia = Faction(run, 4);
				player.Money = 5000000;
				// The other factions are content enough to keep out of it.
				foreach (int id in new[] { 0, 1, 2, 3, 5 })
					Faction(run, id).Reputation = 8;
				mafia.Reputation = 0;
				Turn(run, "People");

				// Bought off, the plotters stay red, and the plot that has happened becomes a revolt.
				string tree = Turn(run, "Church") + Play(run, "wait 2", "tap NoButton", "wait 5", "tree");
				Assert.Equal("0 0 0 0 +3 0", Changes(tree));
				Assert.Equal(1, (int)player.TotalBribes);
				tree = Play(run, "tap ContinueButton", "wait 3", "tree");
				Assert.Contains("Label \"Mafia\" #000000\n      Triangle\n      Disorder \"3\"\n      RectMesh", tree);

				// When its turns run out, the revolution ends the rule; Why lists the reasons.
				mafia.ActiveDisorder.TurnsLeft = 1;
				Assert.Contains("Title \"Revolution!\"", Turn(run, "Army") + Play(run, "wait 3", "tree"));
				Assert.Equal("RedZone", Revolution(run));
				tree = Play(run, "tap WhyButton", "wait 3", "tree");
				Assert.Contains("Title \"Why did it happen?\"", tree);
				Assert.Equal(new[] { "A faction that hated you rose up.", "A faction grew too strong and seized power.", "You lost the war.", "An assassin killed you.", "The treasury ran dry." },
					Regex.Matches(tree, "Item \\[Reason\\]\n +Text \"([^\"]*)\"").Select(m => m.Groups[1].Value));
				Assert.Contains("Title \"You have been overthrown\"", Play(run, "tap OkButton", "wait 5", "tree"));
				Assert.Equal(1, (int)player.Revolutions);
			}
		}

		[Fact]
		public void ResultsAreSavedThenAgainOrMenuComeAfterTheRating()
		{
			using (HostRun run = Playing())
			{
				dynamic player = run.Static("Alpha.Player", "RealPlayer");
				Turn(run, "Church");
				Turn(run, "People");
				string tree = Play(run, "tap Gameplay/MenuButton", "wait 1", "tap SimpleMessage/Panel/YesButton", "wait 3", "tree");
				Assert.Contains("Title \"You have been overthrown\"", tree);
				Assert.Contains("Turns \"2\" #CC1E19\n          Title \"Turns in power\"", tree);
				Assert.Contains("Element0 \"You built a cathedral.\"", tree);

				// The results save the player's file and put the turns on the leaderboard.
				string saved = HostRun.TempDir();
				File.Copy(Path.Combine(run.DataDir, "player.dat"), Path.Combine(saved, "player.dat"));
				string id = ((dynamic)run.Static("AssemblySettings", "Instance")).LeaderboardID_Turns;
				Assert.Equal(2L, (long)player.Leaderboards.FindLeaderboard(id).Score);
				using (var next = new HostRun(dataDir: saved))
				{
					dynamic again = next.Static("Alpha.Player", "RealPlayer");
					Assert.Equal(2, (int)again.YesAnswers);
					Assert.Equal(1, (int)again.TotalTurns);
				}

				// Until the game is rated, Again and Menu first ask for a rating. The treasury left above
				// the starting money is no spending when the new game sets it back.
				player.Money = 1500000;
				int spent = player.TotalMoneySpend;
				Assert.Contains("Title \"Do you like the game?\"", Play(run, "tap AgainButton", "wait 3", "tree"));
				Assert.Contains("OpenURL http://play.google.com/store/apps/details?id=org.example.alpha", Play(run, "tap RateButton"));
				tree = Play(run, "wait 6", "tree");
				Assert.Contains("  Money\n    Text \"1000000\"", tree);
				Assert.Contains("FractionsPanel", tree);
				Assert.True(player.IsApplicationRated);
				// The new game starts its spending at 0 and leaves the lifetime total as it was.
				Assert.Equal(0, (int)player.MoneySpend);
				Assert.Equal(spent, (int)player.TotalMoneySpend);

				tree = Play(run, "tap Gameplay/MenuButton", "wait 1", "tap SimpleMessage/Panel/YesButton", "wait 3", "tap Result/Buttons/MenuButton", "wait 3", "tree");
				Assert.Contains("\nMainMenu\n", tree);
				Assert.DoesNotContain("RateItPopup", tree);
			}
		}

		[Fact]
		public void AchievementsAdvanceAsTheGameGoesAndACompletedOneOffersItsSharing()
		{
			string dataDir;
			using (HostRun run = Playing())
			{
				dataDir = run.DataDir;
				dynamic achievements = ((dynamic)run.Static("Alpha.Player", "RealPlayer")).Achievements;
				Faction(run, 5).Reputation = 4;

				// The audience is one of the hundred of Thinker; the cathedral turns the rebels red,
				// which gains Hated at once.
				string tree = run.Do("tap Church", "wait 5", "tap YesButton", "wait 5", "tree");
				Assert.Equal(1f, (float)achievements.FindAchievement("Thinker").PercentComplete);
				Assert.False(achievements.FindAchievement("Thinker").IsGained);
				Assert.True(achievements.FindAchievement("XXX").IsGained);
				Assert.Contains("Title \"Achievement!\"", tree);
				Assert.Contains("Caption \"Hated\"", tree);
				Assert.Contains("ShareCost \"+100.000$\"", tree);
				Assert.DoesNotContain("Achievement!", run.Do("tap Message/NoButton", "wait 2", "tree"));
			}
			using (var run = new HostRun(dataDir: dataDir))
			{
				dynamic achievements = ((dynamic)run.Static("Alpha.Player", "RealPlayer")).Achievements;
				Assert.Equal(1f, (float)achievements.FindAchievement("Thinker").PercentComplete);
				Assert.True(achievements.FindAchievement("XXX").IsGained);
			}
		}

		[Fact]
		public void FirstGameTeachesStepByStepAndEachStepClearsItsFlag()
		{
			using (var run = new HostRun())
			{
				dynamic player = run.Static("Alpha.Player", "RealPlayer");
				// What the screen shows second by second, while the steps go by.
				Func<int, string> watch = seconds => string.Concat(Enumerable.Range(0, seconds).Select(i => run.Do("wait 1", "tree")));

				string steps = Play(run, "tap Buttons") + watch(18);
				int last = 0;
				foreach (string step in new[] { "Welcome, ruler!", "Every turn a faction", "This is your treasury.", "This is how many turns", "These are the factions", "Tap a faction" })
				{
					int at = steps.IndexOf(step, last, StringComparison.Ordinal);
					Assert.True(at > last, step);
					last = at;
				}
				Assert.False(player.IsMainTutorial);
				Assert.DoesNotContain("Tutor", run.Do("tree"));

				// The first question comes without the advisor.
				steps = Play(run, "tap People") + watch(10);
				Assert.Contains("Text \"Read the request and answer Yes or No.\"", steps);
				Assert.DoesNotContain("ConsulButton", steps);
				Assert.False(player.IsQuestionTutorial);

				steps = Play(run, "tap YesButton") + watch(8);
				Assert.Contains("Text \"After each answer the report shows how the factions' favour has changed.\"", steps);
				Assert.False(player.IsReportTutorial);
				steps = Play(run, "tap ContinueButton") + watch(6);
				Assert.Contains("Text \"Now receive another faction.\"", steps);
				Assert.False(player.IsSecondAudienceTutorial);

				// The second question waits for the advisor to be called.
				steps = Play(run, "tap Church") + watch(10);
				Assert.Contains("Text \"Not sure what to answer? Call your advisor.\"", steps);
				Assert.DoesNotContain("Report", Play(run, "tap YesButton", "wait 3", "tree"));
				steps = Play(run, "tap Consul", "wait 2", "tap Message/YesButton") + watch(10);
				Assert.Contains("Text \"The advisor shows how each answer will change the factions' favour.\"", steps);
				Assert.Contains("Text \"That is all. Rule wisely!\"", steps);
				Assert.False(player.IsConsulTutorial);
				Assert.Contains("Report", Play(run, "tap YesButton", "wait 3", "tree"));
			}
		}

		[Fact]
		public void FreeBuildReceivesThreeFactionsAndItsBannersAndDialogOpenTheFullVersion()
		{
			string resources = HostRun.CopyResources();
			string settings = Path.Combine(resources, "AssemblyData.json");
			File.WriteAllText(settings, File.ReadAllText(settings).Replace("\"IsFree\": false", "\"IsFree\": true"));
			const string store = "OpenURL http://play.google.com/store/apps/details?id=org.example.alpha\n";
			using (HostRun run = Playing(resources))
			{
				((dynamic)run.Static("Alpha.Player", "RealPlayer")).IsApplicationRated = true;
				string tree = run.Do("tree");
				Assert.Contains("Label \"Church\"", tree);
				Assert.DoesNotContain("Label \"Army\"", tree);
				Assert.DoesNotContain("Label \"Mafia\"", tree);
				Assert.DoesNotContain("Label \"Rebels\"", tree);
				Assert.Contains("text5 \"Get the full version\"", tree);
				Assert.StartsWith(store, run.Do("tap FullVersion"));

				tree = Play(run, "tap People", "wait 5", "tap YesButton", "wait 5", "tree");
				Assert.Equal(3, Changes(tree).Split(' ').Length);
				Assert.StartsWith(store, run.Do("tap Report/FullVersion"));

				// With the two others jailed, no faction is left to receive: Why highlights that row.
				Faction(run, 0).Jailed = 3;
				Faction(run, 2).Jailed = 3;
				Play(run, "tap ContinueButton", "wait 3");
				Assert.Equal("AllJailed", Revolution(run));
				tree = Play(run, "tap WhyButton", "wait 3", "tree");
				Assert.Contains("Text \"No faction was left to receive you.\" #000000", tree);

				tree = Play(run, "tap Why/Panel/OkButton", "wait 5", "tap Result/Buttons/MenuButton", "wait 3", "tree");
				Assert.Contains("GetFullButton [Install]", tree);
				Assert.StartsWith(store, run.Do("tap GetFullButton"));
				Assert.Contains("\nMainMenu\n", Play(run, "wait 3", "tree"));
			}
		}
	}
}
