/*
 * Each test gets its own empty data folder under the system temp path, with EngineHost pointed at
 * it and at a Resources folder beside the test binaries, and the old data path is put back
 * afterwards. One test loads the player from that folder to check the count of sessions without a
 * donation. The other logs in through FBHelper and checks the leader data.
 */
using System;
using System.IO;
using Alpha;
using Facebook;
using UnityEngine;
using Xunit;

namespace Alpha.Tests
{
    /// <summary>
    /// The rules under the social, ad and billing jobs, run over the stand-ins of the outside services.
    /// </summary>
    public class SocialTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each instance keeps the tests apart, since xUnit builds a fresh instance
        /// for each test.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "alpha-social-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read when the test is built, so Dispose can put the earlier path back.
        /// </summary>
        private readonly string _oldDir = EngineHost.DataPath;

        public SocialTests()
        {
            Directory.CreateDirectory(_dir);
            EngineHost.DataPath = _dir;
            // The Host copies the game's Resources folder beside the binaries.
            EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        public void Dispose()
        {
            EngineHost.DataPath = _oldDir;
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// RealPlayer is replaced before loading, so each call reads the saved file and not the
        /// earlier player's memory.
        /// </summary>
        private static Player Load()
        {
            Player.RealPlayer = new Player();
            Player.RealPlayer.LoadFromFile();
            return Player.RealPlayer;
        }

        [Fact]
        public void SessionsWithoutDonateCountOncePerSessionInThePlayersFile()
        {
            Load();
            // The second read still gives 1: the count rises once for each load, not for each
            // read.
            Assert.Equal(1, AdHelper.SessionsWithoutDonate);
            Assert.Equal(1, AdHelper.SessionsWithoutDonate);
            // Saving stores the count, so the next load, as a new session, goes from 1 to 2.
            Player.RealPlayer.SaveToFile(null, true);

            Load();
            Assert.Equal(2, AdHelper.SessionsWithoutDonate);

            AdHelper.ResetSessionsWithoutDonate();
            Assert.Equal(0, AdHelper.SessionsWithoutDonate);
        }

        [Fact]
        public void LoggedInPlayersScoreMakesTheLeaderAndLogoutForgetsIt()
        {
            FBHelper.Enabled = true;
            FBHelper.Init();
            FBHelper.Login(null);
            Assert.True(FB.IsLoggedIn);

            FBController.SelfUserData.Score = 12;
            FBController.SubmitUserScore();
            FBController.UpdateLeaderUserData();
            Assert.Equal(12, FBController.LeaderUserData.Score);
            Assert.NotNull(FBController.LeaderUserData.Picture);

            FBHelper.Logout();
            Assert.False(FB.IsLoggedIn);
            // After logout a further update leaves the leader unset.
            Assert.Null(FBController.LeaderUserData);
            FBController.UpdateLeaderUserData();
            Assert.Null(FBController.LeaderUserData);
        }
    }
}
