using System;
using Alpha;
using Alpha.Bindings.InAppPurchase;
using UnityEngine;
using Xunit;

namespace Alpha.Tests
{
    /// <summary>
    /// The game rules in Help and the model, called as the program calls them: on a new game whose
    /// Gameplay has woken (Awake resets the game) but not started, or, where a rule opens a screen, in
    /// the started game.
    /// </summary>
    public class RulesTests : IDisposable
    {
        private readonly Gameplay _game;
        private readonly Player _player;

        public RulesTests()
        {
            Player.RealPlayer = new Player();
            Help.LoadAchievements();
            _player = Player.RealPlayer;
            _game = new GameObject("Gameplay").AddComponent<Gameplay>();
        }

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(_game.gameObject);
        }

        private static Answer Costing(int cost)
        {
            return new Answer("Question.101.Yes", cost, new int[6]);
        }

        [Fact]
        public void PaymentTakesCostAndFeeAndBuysMoneyOnlyWhenPaid()
        {
            int fee = _player.Fee;
            _player.Money = 300000;
            Answer dear = Costing(300000 - fee + 1);

            // Cost plus fee against money; without fee the cost alone.
            Assert.False(Help.IsEnoughMoney(dear, false));
            Assert.True(Help.IsEnoughMoney(dear, true));
            Help.TryToPayResult? result = null;
            Assert.True(Help.TryToPay(dear, true, r => result = r));
            Assert.Equal(Help.TryToPayResult.Secceded, result);
            Help.ApplyResources(dear, true);
            Assert.Equal(fee - 1, _player.Money);

            // A profit is earned, and the fee is still taken.
            Help.ApplyResources(Costing(-500000), false);
            Assert.Equal(fee - 1 + 500000 - fee, _player.Money);

            // Short of money the money product is offered: the store answers unpaid, then paid.
            InAppPurchase.AndroidAppPublicKey = "key";
            InAppPurchase.Instance.Init();
            Answer tooDear = Costing(_player.Money);
            Assert.False(Help.TryToPay(tooDear, false, r => result = r));
            Assert.Equal(Help.TryToPayResult.NotEnough, result);
            int money = _player.Money;
            GoogleIAB.TestPayForNextPurchase(AssemblySettings.Instance.IAP_Money.ProductId);
            Assert.False(Help.TryToPay(tooDear, false, r => result = r));
            Assert.Equal(Help.TryToPayResult.InAppBought, result);
            Assert.True(_player.Money > money);
            Assert.True(Help.TryToPay(tooDear, false, r => result = r));
        }

        [Fact]
        public void ReputationStaysInBoundsJailedKeepsItConsulDropsLosses()
        {
            Faction[] all = Factions.Instance.All;
            all[0].Reputation = 1;
            all[1].Reputation = 19;
            all[2].Reputation = 5;
            all[3].Reputation = 5;
            all[4].SetJailed();
            int jailed = all[4].Reputation;

            Help.ApplyReputationPattern(new[] { -3, 4, -2, 1, 2, 0 }, false);
            Assert.Equal(new[] { 0, GameConst.REPUTATION_MAX_TWICE, 3, 6, jailed }, new[] { all[0].Reputation, all[1].Reputation, all[2].Reputation, all[3].Reputation, all[4].Reputation });

            Help.ApplyReputationPattern(new[] { 0, 0, -2, 1, 0, 0 }, true);
            Assert.Equal(3, all[2].Reputation);
            Assert.Equal(7, all[3].Reputation);
        }

        [Fact]
        public void RedFactionPlotsForItsReputationAndIsWonBackAtFour()
        {
            Faction people = Factions.Instance.All[3];

            // 4 is outside the red band, 3 is in it: the plot counts down from the reputation.
            people.Reputation = 4;
            Assert.False(_game.CheckDisorders());
            Assert.Null(people.ActiveDisorder);
            people.Reputation = 2;
            Assert.False(_game.CheckDisorders());
            Assert.Equal(Disorder.Types.Plot, people.ActiveDisorder.Type);
            Assert.Equal(2000, people.ActiveDisorder.Id);
            Assert.Equal(2, people.ActiveDisorder.TurnsLeft);
            Assert.False(_game.CheckDisorders());
            Assert.Equal(1, people.ActiveDisorder.TurnsLeft);

            people.Reputation = 4;
            int removed = _player.PlotsRemoved;
            Assert.False(_game.CheckDisorders());
            Assert.Null(people.ActiveDisorder);
            Assert.Equal(removed + 1, _player.PlotsRemoved);
        }

        [Fact]
        public void FactionStartsItsQuestionsOverOnceAllAreAsked()
        {
            Faction army = Factions.Instance.Military;
            int count = army.Questions.Count;
            for (int i = 0; i < count; i++)
                army.Questions.Remove(army.Questions[0]);
            Assert.Equal(count, army.Questions.Count);
        }
    }
}
