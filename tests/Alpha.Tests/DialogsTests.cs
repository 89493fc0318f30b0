/*
 * Drives a started game through HostRun: each test reaches game objects by reflection, calls into
 * their pools or managers directly, then sends text commands to Do and checks what it prints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Alpha.Tests
{
	/// <summary>
	/// The rules under the dialog, notification and screen-switch jobs, run in the started game.
	/// </summary>
	public class DialogsTests
	{
		static object Call(HostRun run, string type, string method, params object[] args)
		{
			// Takes the first method with that name and argument count and invokes it with no
			// target, so only static methods fit, and overloads with the same count are not told
			// apart.
			return run.Type(type).GetMethods().First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(null, args);
		}

		static object Controller(HostRun run, string member)
		{
			return HostRun.Get(run.Static("Alpha.SceneController", "Instance"), member);
		}

		[Fact]
		public void SecondSwitchWhileOneRunsIsDroppedAndTouchStaysOffUntilTheSlideEnds()
		{
			using (var run = new HostRun())
			{
				object manager = run.Static("SceneTranslatorManager", "Instance");
				object left = Enum.ToObject(run.Type("LinearSceneTranslator+Type"), 0);
				// Both switches start in the same frame, before any wait, so the second arrives
				// while the first is still sliding.
				foreach (string scene in new[] { "Statistic", "Achievements" })
					manager.GetType().GetMethod("SwitchScene").Invoke(manager, new[] { scene, Activator.CreateInstance(run.Type("LinearSceneTranslator"), left) });

				// A tap during the slide is refused.
				Assert.Contains("touch is off", run.Do("tap statsButton"));
				// A second later only the first target is loaded and the menu has gone.
				string tree = run.Do("wait 1", "tree");
				Assert.Contains("\nStatistic\n", tree);
				Assert.DoesNotContain("\nAchievements\n", tree);
				Assert.DoesNotContain("\nMainMenu\n", tree);
				// Touch works again once the slide has ended.
				Assert.Contains("tapped Statistic/BackButton", run.Do("tap BackButton"));
				Assert.Contains("\nMainMenu\n", run.Do("wait 1", "tree"));
			}
		}

		[Fact]
		public void NotificationsComeOneAtATime()
		{
			using (var run = new HostRun())
			{
				object pool = Controller(run, "NotificationPool");
				object icon = Enum.ToObject(run.Type("NotificationControl+Icon"), 0);
				// Both notifications are queued in the same frame.
				foreach (string text in new[] { "first", "second" })
					pool.GetType().GetMethod("ShowNotification").Invoke(pool, new[] { Call(run, "NotificationControl", "Show", text, icon, false) });

				string tree = run.Do("wait 1", "tree");
				Assert.Contains("\"first\"", tree);
				Assert.DoesNotContain("\"second\"", tree);
				// Three more seconds close the first and bring up the second, and three after that
				// leave none.
				tree = run.Do("wait 3", "tree");
				Assert.DoesNotContain("\"first\"", tree);
				Assert.Contains("\"second\"", tree);
				Assert.DoesNotContain("Notification", run.Do("wait 3", "tree"));
			}
		}

		[Fact]
		public void AnswerTellsWhichButtonClosedTheMessage()
		{
			using (var run = new HostRun())
			{
				var answers = new List<bool>();
				object pool = Controller(run, "DialogsPool");
				object mode = Enum.ToObject(run.Type("MessageMode"), 0);
				object color = Activator.CreateInstance(run.Type("UnityEngine.Color"));
				foreach (string button in new[] { "NoButton", "YesButton" })
				{
					// Declared before Show, so the closure can capture it and read Answer from the
					// message that Show returns.
					object message = null;
					System.Action onClose = () => answers.Add((bool)HostRun.Get(message, "Answer"));
					message = Call(run, "SimpleMessage", "Show", mode, color, color, onClose, "Leave?");
					pool.GetType().GetMethod("ShowDialog").Invoke(pool, new[] { message });
					Assert.Contains("tapped SimpleMessage/Panel/" + button, run.Do("wait 2", "tap " + button));
					run.Do("wait 2");
				}
				// NoButton closes the first message and YesButton the second, hence false then
				// true.
				Assert.Equal(new[] { false, true }, answers);
			}
		}

		[Fact]
		public void BuyingAdvisorsAddsThemWhenTheStoreIsPaid()
		{
			using (var run = new HostRun())
			{
				object player = run.Static("Alpha.Player", "RealPlayer");
				object pool = Controller(run, "DialogsPool");
				int before = (int)HostRun.Get(player, "Consul");
				string sku = (string)HostRun.Get(HostRun.Get(run.Static("AssemblySettings", "Instance"), "IAP_Advisor"), "ProductId");
				// Marks the next purchase of the advisor product as paid, so the dialog's Yes
				// completes it.
				Call(run, "GoogleIAB", "TestPayForNextPurchase", sku);
				pool.GetType().GetMethod("ShowDialog").Invoke(pool, new[] { Call(run, "Dialogs", "BuyConsulDialog") });
				Assert.Contains("tapped Message/YesButton", run.Do("wait 2", "tap Message/YesButton"));
				Assert.DoesNotContain("\nMessage\n", run.Do("wait 2", "tree"));
				Assert.Equal(before + 3, (int)HostRun.Get(player, "Consul"));
			}
		}
	}
}
