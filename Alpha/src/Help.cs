using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Alpha;

/// <summary>
/// Shared helpers: the screen in world units, money formatting and the game rules.
/// </summary>
public static class Help
{
    #region Screen

    /// <summary>
    /// Smallest comfortable finger target, 7 mm.
    /// </summary>
    private const float TOUCH_AREA_MIN_METERS = 0.007f;

    /// <summary>
    /// The one random source of the game. A test or the host may replace it with a seeded one
    /// to get a repeatable game.
    /// </summary>
    public static System.Random Random = new System.Random();

    /// <summary>
    /// Set once at start from the camera aspect: true only for exactly 2:3.
    /// </summary>
    public static bool IsSmallScreen;

    /// <summary>
    /// The size of the camera view in world units. With the native 1136x640 screen it is
    /// (1136, 640, 0), and world x runs from 0 to 1136.
    /// </summary>
    public static Vector3 ScreenSize
    {
        get { return SceneController.Instance.CameraViewSize(); }
    }

    /// <summary>
    /// The middle of the camera view in world units, half of ScreenSize.
    /// </summary>
    public static Vector3 ScreenCenter
    {
        get { return SceneController.Instance.CameraViewCenter(); }
    }

    /// <summary>
    /// The lower left corner of the visible area in world units.
    /// </summary>
    public static Vector3 TargetScreenZero
    {
        get
        {
            Rect extents = SceneController.Instance.tk2dCamera.ScreenExtents;
            return new Vector3(extents.x, extents.y, 0);
        }
    }

    /// <summary>
    /// The upper right corner of the visible area in world units.
    /// </summary>
    public static Vector3 TargetScreenMax
    {
        get
        {
            Rect extents = SceneController.Instance.tk2dCamera.ScreenExtents;
            return new Vector3(extents.x + extents.width, extents.y + extents.height, 0);
        }
    }

    /// <summary>
    /// Width and height of the visible area, from TargetScreenZero to TargetScreenMax.
    /// </summary>
    public static Vector3 TargetScreenSize
    {
        get { return TargetScreenMax - TargetScreenZero; }
    }

    /// <summary>
    /// How much larger the visible area is than the native screen the art was drawn for, per
    /// axis. Full-width art is stretched by x; it is 1 on the native 1136x640 screen.
    /// </summary>
    public static Vector3 TargetScreenScale
    {
        get
        {
            Vector3 size = TargetScreenSize;
            Vector2 native = SceneController.Instance.CameraResolution();
            return new Vector3(size.x / native.x, size.y / native.y, 1);
        }
    }

    /// <summary>
    /// The smallest touch area on each axis, in world units for the device's screen density.
    /// </summary>
    public static Vector3 TouchAreaMinSize
    {
        get
        {
            float side = RuntimeTools.MetersToPoints(TOUCH_AREA_MIN_METERS);
            return new Vector3(side, side, 0);
        }
    }

    /// <summary>
    /// The size of one reputation mark "X" in the report font. A row with no marks measures
    /// nothing, so it takes the size from here.
    /// </summary>
    public static Vector2 GetReportCrossSize()
    {
        GameObject probe = new GameObject("X");
        tk2dTextMesh mesh = probe.AddComponent<tk2dTextMesh>();
        mesh.font = Resources.Load("Fonts/Rodchenko/Rodchenko40-regulardata", typeof(tk2dFontData)) as tk2dFontData;
        Vector2 size = mesh.GetEstimatedMeshBoundsForString("X").size;
        UnityEngine.Object.Destroy(probe);
        return size;
    }

    #endregion

    #region Money

    /// <summary>
    /// Whole numbers with a dot between thousands: 1500000 reads 1.500.000.
    /// </summary>
    public static readonly NumberFormatInfo MoneyFormat = new NumberFormatInfo
    {
        NumberGroupSeparator = ".",
        NumberDecimalSeparator = ",",
        NumberDecimalDigits = 0
    };

    /// <summary>
    /// The amount without a currency sign; callers add "$" where they show one. -20000 reads
    /// -20.000.
    /// </summary>
    public static string FormatMoney(int money)
    {
        return money.ToString("N0", MoneyFormat);
    }

    #endregion

    #region Game rules

    /// <summary>
    /// Money one purchase of the money product adds.
    /// </summary>
    private const int PURCHASED_MONEY = 1000000;

    public enum TryToPayResult
    {
        Secceded,
        InAppBought,
        NotEnough
    }

    /// <summary>
    /// A new game: fresh factions, disorders and war, and the player's values of one game back to
    /// their start.
    /// </summary>
    public static void ResetGame()
    {
        Factions.Reset();
        GlobalEvents.Reset();

        Player player = Player.RealPlayer;
        // Money first: its drop counts as spending, which is cleared next; the lifetime total
        // keeps what it had.
        int totalMoneySpend = player.TotalMoneySpend;
        player.Money = GameConst.STARTING_MONEY;
        player.TotalMoneySpend = totalMoneySpend;
        player.MoneySpend = 0;
        player.Turns = 1;
        player.PlotsCount = 0;
        foreach (Faction faction in Factions.Instance.All)
            player.SetAudienceCount(faction, 0);
        player.Security = false;
        player.NeedToTurnsUp = false;
    }

    /// <summary>
    /// After a turn: a random event, else a disorder, else the next audience. Only the audience
    /// makes the next splash count a turn.
    /// </summary>
    public static void ChooseNextEvent()
    {
        if (Gameplay.Instance.CheckRandomEvents() || Gameplay.Instance.CheckDisorders())
            return;

        Player.RealPlayer.NeedToTurnsUp = true;
        Gameplay.Instance.StartAudience();
    }

    /// <summary>
    /// The answer's cost plus the fee, unless it goes without fee, against the player's money.
    /// </summary>
    public static bool IsEnoughMoney(Answer answer, bool withoutFee)
    {
        return Player.RealPlayer.Money >= answer.Cost + (withoutFee ? 0 : Player.RealPlayer.Fee);
    }

    /// <summary>
    /// Reports Secceded at once when the money is there, and returns true. Otherwise it offers the
    /// money product, returns false and reports InAppBought once it is paid or NotEnough. The money
    /// itself leaves in ApplyResources.
    /// </summary>
    public static bool TryToPay(Answer answer, bool withoutFee, System.Action<TryToPayResult> callBack)
    {
        if (IsEnoughMoney(answer, withoutFee))
        {
            callBack(TryToPayResult.Secceded);
            return true;
        }

        Alpha.Bindings.InAppPurchase.InAppPurchase.Instance.PurchaseProduct(AssemblySettings.Instance.IAP_Money, args =>
        {
            if (args.Result == Alpha.Bindings.InAppPurchase.InAppPurchaseResult.Succeeded)
            {
                Player.RealPlayer.Money += PURCHASED_MONEY;
                AdHelper.ResetSessionsWithoutDonate();
                Alpha.Bindings.Flurry.LogEvent(AssemblySettings.Flurry_IAP_BuyMoney);
                callBack(TryToPayResult.InAppBought);
            }
            else
            {
                callBack(TryToPayResult.NotEnough);
            }
        });
        return false;
    }

    /// <summary>
    /// Takes the answer's cost and the fee, or pays out a negative cost.
    /// </summary>
    public static void ApplyResources(Answer answer, bool withoutFee)
    {
        Player.RealPlayer.Money -= answer.Cost + (withoutFee ? 0 : Player.RealPlayer.Fee);
    }

    /// <summary>
    /// Stores the reputation the report has just shown: each faction moves by its entry, kept within
    /// 0..REPUTATION_MAX_TWICE. A jailed faction stays as it is, and an active consul drops the
    /// losses.
    /// </summary>
    public static void ApplyReputationPattern(int[] pattern, bool isActiveConsul)
    {
        Faction[] factions = Factions.Instance.All;
        for (int i = 0; i < factions.Length; i++)
        {
            if (factions[i].Jailed > 0)
                continue;

            int delta = isActiveConsul && pattern[i] < 0 ? 0 : pattern[i];
            factions[i].Reputation = Mathf.Clamp(factions[i].Reputation + delta, 0, GameConst.REPUTATION_MAX_TWICE);
        }
    }

    /// <summary>
    /// Notes the answer's mark for the results, once. Answers without a mark note nothing.
    /// </summary>
    public static void SaveMark(string mark)
    {
        if (!string.IsNullOrEmpty(mark) && !Gameplay.Instance.Marks.Contains(mark))
            Gameplay.Instance.Marks.Add(mark);
    }

    /// <summary>
    /// Ends the game, by the exit button (manual) or by a revolution: the gameplay's panel and HUD go
    /// and the results screen comes in its place. Touch comes back when its buttons are in.
    /// </summary>
    public static void EndGame(bool manual)
    {
        Alpha.Bindings.Flurry.EndTimedEvent(AssemblySettings.Flurry_Gameplay_SessionPlayTime, "Reason", manual ? "ManualExit" : "Revolution");

        SceneController.Instance.TouchEnabled = false;

        Gameplay gameplay = Gameplay.Instance;
        gameplay.HideGui();
        if (gameplay.RootControl != null)
            UnityEngine.Object.Destroy(gameplay.RootControl.gameObject);

        ResultControl result = new GameObject("Result").AddComponent<ResultControl>();
        result.transform.parent = gameplay.transform;
        result.NativePosition(0.5f, 0.5f, -2f);
        result.Load();
        gameplay.RootControl = result;
    }

    /// <summary>
    /// Declares the achievements into the player's collection, and the turns leaderboard that the
    /// results screen updates. Each achievement advances where the game counts it, so none is tied
    /// to answer ids.
    /// </summary>
    public static void LoadAchievements()
    {
        AchievementsCollection achievements = Player.RealPlayer.Achievements;
        achievements.DeclareAchievement(new Achievement("Adored", 1, false, null));
        achievements.DeclareAchievement(new Achievement("AllGold", 6, false, null));
        achievements.DeclareAchievement(new Achievement("Anarchy", 1, false, null));
        achievements.DeclareAchievement(new Achievement("Brain", 1, false, null));
        achievements.DeclareAchievement(new Achievement("BudgetMaster", 10000000, false, null));
        achievements.DeclareAchievement(new Achievement("Castro", 3, false, null));
        achievements.DeclareAchievement(new Achievement("Conqueror", 10, false, null));
        achievements.DeclareAchievement(new Achievement("ForTheFreedom", 10, false, null));
        achievements.DeclareAchievement(new Achievement("ForThePeople", 10, false, null));
        achievements.DeclareAchievement(new Achievement("Hitler", 6, false, null));
        achievements.DeclareAchievement(new Achievement("Plots", 1, false, null));
        achievements.DeclareAchievement(new Achievement("Rich", 1000000, false, null));
        achievements.DeclareAchievement(new Achievement("SayNo", 50, false, null));
        achievements.DeclareAchievement(new Achievement("SoRich", 10000000, false, null));
        achievements.DeclareAchievement(new Achievement("StoneWall", 1, false, null));
        achievements.DeclareAchievement(new Achievement("Thinker", 100, false, null));
        achievements.DeclareAchievement(new Achievement("TrueLeader", 1, false, null));
        achievements.DeclareAchievement(new Achievement("Untouchable", 1, false, null));
        achievements.DeclareAchievement(new Achievement("Victory", 1, false, null));
        achievements.DeclareAchievement(new Achievement("XXX", 1, false, null));
        Player.RealPlayer.Leaderboards.DeclareLeaderboard(new Leaderboard(AssemblySettings.Instance.LeaderboardID_Turns));
    }

    /// <summary>
    /// Every tutorial step is shown again, as on the first launch.
    /// </summary>
    public static void ResetTutorial()
    {
        Player player = Player.RealPlayer;
        player.IsMainTutorial = true;
        player.IsQuestionTutorial = true;
        player.IsReportTutorial = true;
        player.IsSecondAudienceTutorial = true;
        player.IsConsulTutorial = true;
        player.IsGoldCrossTutorial = true;
        player.IsWarningTutorial = true;
        player.IsPlotTutorial = true;
        player.IsJailTutorial = true;
        player.IsQuestTutorial = true;
        player.IsOverflowTutorial = true;
        player.YouCanEarnTutorial = true;
        player.AttemptTutorial = true;
        player.EndAttemptTutorial = true;
        player.BuySecurityTutorial = true;
        player.PassionTutorial = true;
        player.WarTutorial = true;
    }

    /// <summary>
    /// Logs the event and opens the store page of the full version.
    /// </summary>
    public static void GetFullVersion(string flurryEvent)
    {
        Alpha.Bindings.Flurry.LogEvent(flurryEvent);
        Application.OpenURL(AssemblySettings.Instance.GetApplicationHTTPUrl(AssemblySettings.Instance.ITunes_AppID_Full));
    }

    #endregion
}
