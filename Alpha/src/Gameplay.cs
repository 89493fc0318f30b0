/*
 * Runs the main game screen. Start builds the HUD (background, money and turn counters, menu
 * button), then either launches the war scenario or opens the faction audience panel. Each turn,
 * CheckRandomEvents and CheckDisorders read and change shared state in Player.RealPlayer,
 * Factions.Instance and GlobalEvents.Instance, and they open dialogs, splashes or report panels.
 * Those panels use HideGui and ShowGui to fade the HUD out and back in. One optional button slot
 * is shared by the buy-security offer and the ad-reward offer. War and warning states also switch
 * the background music and record the current track in Bgm.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Alpha;
using Alpha.Bindings;

using UnityEngine;

using Action = System.Action;

public class Gameplay : UnityObject
{
    private KSprite _back;
    private MoneyCounter _money;
    private TurnsCounter _turns;
    private KSpriteButton _menuButton;

    /// <summary>
    /// Only CheckDisorders sets this field here, clearing it to null when a disorder splash is
    /// shown. Nothing in this class reads it.
    /// </summary>
    public Faction LastAudienceFaction;

    /// <summary>
    /// ShowMainTutorial and EndTutorialAction cast this to AudienceFactions with `as`. If it holds
    /// another type, the cast gives null and the following call throws.
    /// </summary>
    public KGUI RootControl;
    public QuestControl QuestControl;
    public KSprite QuestButtonStar;
    public List<String> Marks = new List<String>();
    /// <summary>
    /// LoadCachedQuestion rebuilds a question panel from whatever this cache returns.
    /// </summary>
    public QuestionsCache QuestionCache = new QuestionsCache();

    /// <summary>
    /// Turn on which the ad reward was last granted. ShowVungleButtonIfAble refuses until Turns is
    /// at least this value plus 2. With the initial 0, the earliest offer is on turn 2.
    /// </summary>
    private int _lastVungleTurn = 0;

    /// <summary>
    /// Created on the first StartWar and kept afterwards. Later wars and EndWar only toggle its
    /// emission.
    /// </summary>
    private ParticleSystem _bombShadows;

    /// <summary>
    /// Single slot shared by the buy-security button and the ad button. ShowVungleButtonIfAble will
    /// not create a second button while this one still exists.
    /// </summary>
    private KSpriteButton _optionalButton;

    public Gameplay()
    {
    }

    /// <summary>
    /// Sets the static Instance during Awake, so dialog callbacks and other components can reach
    /// this object once Start runs. It then calls Help.ResetGame.
    /// </summary>
    public void Awake()
    {
        Instance = this;

        Help.ResetGame();
    }

    /// <summary>
    /// The money counter must exist before StartAudience runs, because the optional buttons are
    /// placed relative to _money's position.
    /// </summary>
    public void Start()
    {
        gameObject.transform.position = Help.ScreenCenter;
        _back = new GameObject("Back").AddComponent<KSprite>();
        _back.transform.parent = transform;
        _back.transform.position = Help.ScreenCenter;
        // Only the x axis is stretched to the target screen scale; y and z stay at 1.
        _back.transform.localScale = new Vector3(Help.TargetScreenScale.x, 1, 1);
        _back.CollectionPath = "Atlases/Gameplay/Gameplay";
        _back.SpritePath = "Background";
        _back.Load();
        _money = new GameObject("Money").AddComponent<MoneyCounter>();
        _money.transform.parent = transform;
        _money.transform.position = new Vector3(85, Help.TargetScreenMax.y - 62, -1);
        _money.Load();
        _turns = new GameObject("Turns").AddComponent<TurnsCounter>();
        _turns.transform.parent = gameObject.transform;
        _turns.transform.position = new Vector3(Help.ScreenSize.x - 134, Help.TargetScreenMax.y - 62, -1);
        _turns.Load();
        _menuButton = new GameObject("MenuButton").AddComponent<KSpriteButton>();
        _menuButton.transform.parent = transform;
        _menuButton.CollectionPath = "Atlases/Gameplay/Gameplay";
        _menuButton.NormalSpritePath = "MenuButton";
        _menuButton.NormalColor = Color.white;
        _menuButton.transform.position = new Vector3(Help.ScreenCenter.x - 200 - 2, GameConst.GUI_BOTTOM, -1);
        _menuButton.Load();
        _menuButton.OnPressed += (sender, e) =>
        {
            // msg is declared first so the callback can read msg.Answer. The callback runs after
            // Show has returned and the variable has been assigned.
            SimpleMessage msg = null;
            msg = SimpleMessage.Show(MessageMode.YesNoMessage, Color.black, Palette.Red, () =>
            {
                Flurry.LogEvent("Gameplay_ManualExit", "Decision", msg.Answer ? "Exit" : "Dismiss");

                if (msg.Answer)
                {
                    // The tutorial hand is removed before ending the game, so it does not outlive
                    // the session.
                    if (TutorialHand.Instance != null)
                    {
                        Animations.DestroyHand(TutorialHand.Instance);
                    }

                    Help.EndGame(true);
                }
            }, LangLibrary.GetText("Game.Exit"));

            SceneController.Instance.DialogsPool.ShowDialog(msg);
        };

        // A session that already owns security shows it on the turns counter straight away.
        if (Player.RealPlayer.Security)
        {
            _turns.LoadSecurity();
        }

        Flurry.BeginTimedEvent("Gameplay_SessionPlayTime", "Reason", "Interrupted");

        FBController.UpdateLeaderUserData();

        SceneController.Instance.AudioManager.PlayMusic("Audio/BGM/ambient_music", true);

        // When the war scenario starts, the audience panel (and with it the ad offer and main
        // tutorial) is skipped for this Start.
        if (!CheckWarScenario())
        {
            StartAudience();
        }
    }

    /// <summary>
    /// CheckDisorders calls this when it sets its budget flag: the player has no security and can
    /// afford SECURITY_COST. The button sits at the money counter plus (130, -50) and drops into
    /// view.
    /// </summary>
    public void LoadBuySecurityButton()
    {
        _optionalButton = new GameObject("BuySecurity").AddComponent<KSpriteButton>();
        _optionalButton.transform.parent = transform;
        _optionalButton.CollectionPath = "Atlases/Gameplay/Gameplay";
        _optionalButton.TextColor = Color.black;
        _optionalButton.FontPath = "Fonts/Myrad/Myrad25data";
        _optionalButton.NormalSpritePath = "BuySecurity";
        _optionalButton.NormalColor = Color.white;
        _optionalButton.Text = LangLibrary.GetText("Security.Title");
        _optionalButton.transform.position = _money.transform.position + new Vector3(130, -50);
        _optionalButton.Load();
        // The label is shifted 22 units right after Load has built the button.
        _optionalButton.TextMesh.transform.Translate(22, 0, 0);

        _optionalButton.OnPressed += (sender, e) =>
        {
            SceneController.Instance.DialogsPool.ShowDialog(Dialogs.BuySecurityDialog(() =>
            {
                // Disabling comes first so the button cannot trigger a second purchase during its
                // 2-second fade-out.
                _optionalButton.State = KButton.KButtonState.Disabled;

                Player.RealPlayer.Money -= Dialogs.SECURITY_COST;
                Player.RealPlayer.Security = true;

                _turns.LoadSecurity();

                // Each security purchase adds 1 to the Untouchable achievement.
                AchievementProgress.IncreaseBy(Player.RealPlayer.Achievements.FindAchievement("Untouchable"), 1);

                Animations.FadeOut(_optionalButton, 0, 2, () => Destroy(_optionalButton.gameObject));
            }));
        };

        Animations.DropDown(_optionalButton, 1);

        // This tutorial step is queued only once, because the flag is cleared. It is skipped while
        // AttemptTutorial is set.
        if (Player.RealPlayer.BuySecurityTutorial && !Player.RealPlayer.AttemptTutorial)
        {
            Player.RealPlayer.BuySecurityTutorial = false;
            
            TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.BuySecurity"), LangLibrary.GetTutorial("dictator_tutorial_21"));
        }
    }

    /// <summary>
    /// Returns false without creating anything if any of four checks fails: the cooldown, an
    /// existing optional button, no cached ad, or fewer than 3 sessions without a donation.
    /// Cooldown example: after a reward on turn 10, on turn 11 the test 10 &gt; 9 blocks, and on
    /// turn 12 the test 10 &gt; 10 passes.
    /// </summary>
    public bool ShowVungleButtonIfAble()
    {
        if (_lastVungleTurn > Player.RealPlayer.Turns - 2 || _optionalButton != null || !Vungle.Instance.IsCachedAdAvailable || AdHelper.SessionsWithoutDonate < 3)
            return false;

        _optionalButton = new GameObject("Vungle").AddComponent<KSpriteButton>();
        _optionalButton.transform.parent = transform;
        _optionalButton.CollectionPath = "Atlases/Gameplay/Gameplay";
        _optionalButton.TextColor = Color.black;
        _optionalButton.FontPath = "Fonts/Myrad/Myrad25data";
        _optionalButton.NormalSpritePath = "LaunchVungle";
        _optionalButton.NormalColor = Color.white;
        // The label shows the same 50000 that the watched-ad callback adds to Money, so the two
        // values have to change together.
        _optionalButton.Text = "+" + Help.FormatMoney(50000);
        _optionalButton.transform.position = _money.transform.position + new Vector3(100, -50);
        _optionalButton.Load();

        _optionalButton.OnPressed += (sender, e) =>
        {
            AdHelper.ShowVungleAd(res =>
            {
                // The reward, cooldown and button removal happen only for a fully watched ad.
                // Otherwise the button stays so the player can try again.
                if (res.IsWatched)
                {
                    _lastVungleTurn = Player.RealPlayer.Turns;
                    Player.RealPlayer.Money += 50000;
                    DestroyAdditionalButton();
                }
            });
        };

        Animations.FadeIn(_optionalButton, 1.0f, 1.2f);
        return true;
    }

    /// <summary>
    /// Fades the optional button out over 1.2 and then destroys its GameObject. The field is not
    /// cleared, but Unity's overloaded equality makes a destroyed component compare equal to null,
    /// so the checks on _optionalButton see it as gone.
    /// </summary>
    public void DestroyAdditionalButton()
    {
        if (_optionalButton != null)
        {
            Animations.FadeOut(_optionalButton, 0, 1.2f, () => Destroy(_optionalButton.gameObject));
        }
    }
    
    /// <summary>
    /// Removes the player's security, updates the turns counter, and counts the loss both in
    /// SecurityKilled and in the StoneWall achievement.
    /// </summary>
    public void KillSecurity()
    {
        Player.RealPlayer.Security = false;
        _turns.KillSecurity();
        Player.RealPlayer.SecurityKilled++;

        AchievementProgress.IncreaseBy(Player.RealPlayer.Achievements.FindAchievement("StoneWall"), 1);
    }

    /// <summary>
    /// Only non-free builds can launch the war scenario. LaunchWarScenario is one-shot: both
    /// branches clear it. If any of the report, gold-cross or warning tutorials is still pending,
    /// the war is dropped and false makes Start open the audience instead.
    /// </summary>
    private bool CheckWarScenario()
    {
        if (!AssemblySettings.Instance.IsFree)
        {
            if (Player.RealPlayer.LaunchWarScenario)
            {
                if (Player.RealPlayer.IsReportTutorial || Player.RealPlayer.IsGoldCrossTutorial || Player.RealPlayer.IsWarningTutorial)
                {
                    Player.RealPlayer.LaunchWarScenario = false;
                    return false;
                }
                else
                {
                    Player.RealPlayer.LaunchWarScenario = false;
                    ScenarioManager.StartScenario(Scenarios.StartWithWar);
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Builds the faction panel, then offers the ad button if its conditions hold. During the main
    /// tutorial, touch is turned off and the tutorial starts after 1 second.
    /// </summary>
    public void StartAudience()
    {
        AudienceFactions factions = new GameObject("FractionsPanel").AddComponent<AudienceFactions>();
        factions.transform.parent = transform;
        factions.NativePosition(0.5f, 0.4f, -0.5f);
        factions.Load();

        ShowVungleButtonIfAble();

        if (Player.RealPlayer.IsMainTutorial)
        {
            SceneController.Instance.TouchEnabled = false;
            StartCoroutine(ShowMainTutorial(1f));
        }
    }

    /// <summary>
    /// Touch is turned off while the splash is shown. CheckDisorders passes either a faction or the
    /// faction's active disorder as the target.
    /// </summary>
    public void ShowSplash(Target target, KSprite icon = null)
    {
        SceneController.Instance.TouchEnabled = false;
        Splash splash = new GameObject("Splash").AddComponent<Splash>();
        splash.transform.parent = transform;
        splash.NativePosition(0.5f, 0.55f, -5f);
        splash.Create(target, icon);
    }

    /// <summary>
    /// The third Load argument is fixed to false. The consul and fee flags and both answer actions
    /// come from the cached question.
    /// </summary>
    public void LoadCachedQuestion()
    {
        CachedQuestion question = QuestionCache.LoadQuestion();

        var panel = new GameObject("Question").AddComponent<QuestionControl>();
        panel.transform.parent = transform;
        panel.Load(question.Question, question.Target, false, question.IsConsulUsed, question.WithoutFee);
        panel.YesAction = question.YesAction;
        panel.NoAction = question.NoAction;
    }

    /// <summary>
    /// Stage one rolls inactive global events. Stage two resolves an active war from the military
    /// faction's reputation. Returns true when it has opened a dialog, which ends this check for
    /// the turn.
    /// </summary>
    public bool CheckRandomEvents()
    {
        foreach (ActOfGod god in GlobalEvents.Instance.All)
        {
            // SafeZone is decremented only for inactive events, even when a later condition fails,
            // and the old value is compared. Example: SafeZone 1 fails (1 <= 0) and becomes 0.
            // Next turn it passes and becomes -1, so the chance is ChanceToRoll + 0.001. Each
            // further turn adds another 0.001.
            if (!god.IsActive && god.SafeZone-- <= 0 && Player.RealPlayer.Turns >= god.AvailableFromTurn
                && Help.Random.NextDouble() <= god.ChanceToRoll + (god.SafeZone * -0.001f))
            {
                // Only War has a case here. Other event types that pass the roll do nothing, and
                // the loop goes on. Free builds skip war with continue. StartWar runs only from
                // the dialog's callback.
                switch (god.Type)
                {
                case ActOfGod.Types.War:
                    if (AssemblySettings.Instance.IsFree)
                        continue;

                    SceneController.Instance.DialogsPool.ShowDialog(Dialogs.StartWarDialog(() => Instance.StartWar()));
                    return true;
                }
            }
        }

        if (GlobalEvents.Instance.War.IsActive)
        {
            // A reputation of 0 or less loses the war. The defeat dialog and a revolution dialog
            // are queued together. Between 1 and 9 the war continues and the method returns false.
            if (Factions.Instance.Military.Reputation <= 0)
            {
                SceneController.Instance.DialogsPool.ShowDialog(Dialogs.WarDefeatDialog(null));
                SceneController.Instance.DialogsPool.ShowDialog(RevolutionDialog.Show(true, RevolutionReason.WarLost, null));
                Player.RealPlayer.WarsDefeated++;
                return true;
            }
            else if (Factions.Instance.Military.Reputation >= 10)
            {
                // EndWar runs before the victory dialog, so the war flag, cooldown and music are
                // already reset when the dialog appears.
                EndWar();
                SceneController.Instance.DialogsPool.ShowDialog(Dialogs.WarVictoryDialog(() => 
                {
                    var panel = new GameObject("Report").AddComponent<ReportControl>();
                    panel.transform.parent = transform.parent;
                    panel.Load(new Answer() { Reputation = new[] { 1, 0, 1, 1, 1, 1 } }, true);
                    Instance.HideGui();
                }));
                Player.RealPlayer.WarsVictored++;

                AchievementProgress.IncreaseBy(Player.RealPlayer.Achievements.FindAchievement("Victory"), 1);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Advances every faction's disorder state by one turn. It then shows at most one outcome, in
    /// this order: a random due disorder, a popular-passion dialog, or the buy-security button.
    /// Returns true when a dialog or splash was opened.
    /// </summary>
    public bool CheckDisorders()
    {
        var strongFactions = new List<Faction>();
        var budget = false;
        List<Faction> popular = null;
        for (int i = 0; i < Factions.Instance.All.Length; i++)
        {
            var faction = Factions.Instance.All[i];

            // The military faction's reputation decides the war in CheckRandomEvents, so it gets
            // no jail, disorder or passion updates while a war is active.
            if ((GlobalEvents.Instance.War.IsActive) && (faction == Factions.Instance.Military))
                continue;

            // Jailed drops every processed turn with no lower bound, so it can go negative.
            faction.Jailed--;

            if (faction.ActiveDisorder == null)
            {
                // An assassination-style Attempt starts once JailedCounter has reached 2 and the
                // jail time has run out. It takes priority over a Plot, and JailedCounter is
                // reset.
                if (faction.JailedCounter >= 2 && faction.Jailed <= 0)
                {
                    faction.ActiveDisorder = new Disorder(faction, Disorder.Types.Attempt);
                    faction.JailedCounter = 0;
                    if (!Player.RealPlayer.Security && Player.RealPlayer.Money >= Dialogs.SECURITY_COST)
                        budget = true;
                }
                else if (faction.Reputation <= 3)
                {
                    faction.PopularPassion = 0;
                    faction.ActiveDisorder = new Disorder(faction, Disorder.Types.Plot);
                    // A plot lasts as many turns as the reputation, but at least 1. Reputation 3
                    // gives 3 turns; reputation 0 or below gives 1.
                    faction.ActiveDisorder.TurnsLeft = faction.Reputation < 1 ? 1 : faction.Reputation;
                    Player.RealPlayer.RedFactionsCount++;
                }
                else
                {
                    faction.PopularPassion++;

                    // At 10 the faction joins this turn's candidates and its counter restarts at
                    // 0.
                    if (faction.PopularPassion >= 10)
                    {
                        if (popular == null)
                        {
                            popular = new List<Faction>();
                        }

                        popular.Add(faction);
                        faction.PopularPassion = 0;
                    }
                }
            }
            else
            {
                // TurnsLeft is decremented before any check below, so the checks see the new
                // value.
                faction.ActiveDisorder.TurnsLeft--;

                switch (faction.ActiveDisorder.Type)
                {
                case Disorder.Types.Plot:
                    // Raising reputation to 4 or more removes a plot and credits the Plots and
                    // Conqueror achievements. continue skips the trigger checks below.
                    if (faction.Reputation >= 4)
                    {
                        AchievementProgress.IncreaseBy(Player.RealPlayer.Achievements.FindAchievement("Plots"), 1);
                        AchievementProgress.IncreaseBy(Player.RealPlayer.Achievements.FindAchievement("Conqueror"), 1);
                        Player.RealPlayer.PlotsRemoved++;
                        faction.ActiveDisorder = null;
                        continue;
                    }
                    break;
                case Disorder.Types.Revolution:
                    if (faction.Reputation >= 4)
                    {
                        faction.ActiveDisorder = null;
                        continue;
                    }
                    break;
                case Disorder.Types.Attempt:
                    // An Attempt is avoided only after TurnsLeft drops below 0, one turn later
                    // than the <= 0 trigger below.
                    if (faction.ActiveDisorder.TurnsLeft < 0)
                    {
                        faction.ActiveDisorder = null;
                        Player.RealPlayer.AttempAvoided++;

                        AchievementProgress.IncreaseBy(Player.RealPlayer.Achievements.FindAchievement("Castro"), 1);

                        if (Player.RealPlayer.EndAttemptTutorial)
                        {
                            Player.RealPlayer.EndAttemptTutorial = false;

                            TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.AttemptEnd"), LangLibrary.GetTutorial("dictator_tutorial_20"));
                        }

                        continue;
                    }
                    // With low reputation the attempt's splash is shown at once, and the method
                    // returns. Factions later in the array are not updated on this turn.
                    if (faction.Reputation <= 3)
                    {
                        ShowSplash(faction.ActiveDisorder);
                        return true;
                    }
                    else
                    {
                        if (!Player.RealPlayer.Security && Player.RealPlayer.Money >= Dialogs.SECURITY_COST)
                            budget = true;
                    }
                    break;
                }

                // A disorder that already happened becomes its Aftermath disorder, if it has one.
                // Otherwise it stays as it is and is not collected again.
                if (faction.ActiveDisorder.DisorderHappened)
                {
                    if (faction.ActiveDisorder.Aftermath != null)
                    {
                        faction.ActiveDisorder = new Disorder(faction, faction.ActiveDisorder.Aftermath);
                    }
                }
                else if (faction.ActiveDisorder.TurnsLeft <= 0 && !faction.ActiveDisorder.ManualTrigger)
                {
                    strongFactions.Add(faction);
                }
            }
        }

        // Popular passion is used only when no disorder is due, and it takes precedence over the
        // buy-security button.
        if (strongFactions.Count == 0)
        {
            if (popular != null)
            {
                // The Next call is skipped when there is only one candidate. Factions that reached
                // 10 this turn have already had their counters reset, so when a disorder is shown
                // instead, their passion event does not occur.
                var focusedOn = popular.Count == 1
                    ? popular[0]
                    : popular[Help.Random.Next(popular.Count)];

                SceneController.Instance.DialogsPool.ShowDialog(Dialogs.PopularPassionDialog(focusedOn,
                    () =>
                    {
                        SceneController.Instance.AudioManager.PlaySfxWithFade("Audio/SFX/crowd_cheer");
                        OpenPassionResult(focusedOn, true);
                    },
                    () =>
                    {
                        SceneController.Instance.AudioManager.PlaySfxWithFade("Audio/SFX/event_protest");
                        OpenPassionResult(focusedOn, false); 
                    }));

                Player.RealPlayer.PopularPassions++;

                AchievementProgress.IncreaseBy(Player.RealPlayer.Achievements.FindAchievement("TrueLeader"), 1);

                return true;
            }
            else
            {
                if (budget)
                    LoadBuySecurityButton();

                return false;
            }
        }

        // With one candidate the index stays 0 and no random number is drawn. With 3 candidates,
        // Next(0, 3) picks 0, 1 or 2.
        int randomIndex = strongFactions.Count - 1;
        if (randomIndex > 0)
        {
            randomIndex = Help.Random.Next(0, strongFactions.Count);
        }

        if (strongFactions[randomIndex].ActiveDisorder.Type == Disorder.Types.Plot)
        {
            Player.RealPlayer.PlotsCount++;
            // The turn number is logged only when the first plot of the session breaks out.
            if (Player.RealPlayer.PlotsCount == 1)
            {
                Flurry.LogEvent("Gameplay_TurnsToConspiracy", "Count", Player.RealPlayer.Turns.ToString());
            }

            Player.RealPlayer.TotalPlotsCount++;
        }

        // Marking the disorder as happened sends it through the Aftermath branch on the next
        // CheckDisorders.
        strongFactions[randomIndex].ActiveDisorder.DisorderHappened = true;
        LastAudienceFaction = null;
        ShowSplash(strongFactions[randomIndex]);
        return true;
    }

    /// <summary>
    /// Opens the passion report beside this object, hides the HUD, then forces a turn increment by
    /// setting NeedToTurnsUp before calling TurnsUp.
    /// </summary>
    private void OpenPassionResult(Faction faction, bool isPositive)
    {
        var panel = new GameObject("Report").AddComponent<ReportControl>();
        panel.transform.parent = transform.parent;
        panel.LoadPassion(faction, isPositive);
        Instance.HideGui();

        Player.RealPlayer.NeedToTurnsUp = true;
        Instance.TurnsUp();
    }

    /// <summary>
    /// Fades the counters and menu button to alpha 0 over 0.5 seconds and turns off their popups
    /// and presses. It also fades the quest button and removes the optional button, which ShowGui
    /// does not bring back.
    /// </summary>
    public void HideGui()
    {
        _money.RunAction(new ActionColorTo(new Color(1, 1, 1, 0), 0.5f));
        _money.DisablePopup();
        _turns.RunAction(new ActionColorTo(new Color(1, 1, 1, 0), 0.5f));
        _turns.DisablePopup();
        _menuButton.RunAction(new ActionColorTo(new Color(1, 1, 1, 0), 0.5f));
        _menuButton.State = KButton.KButtonState.Disabled;

        global::QuestControl.Instance.FadeOutButton();
        DestroyAdditionalButton();
    }

    public void ShowGui()
    {
        _money.RunAction(new ActionColorTo(new Color(1, 1, 1, 1), 0.5f));
        _money.EnablePopup();
        _turns.RunAction(new ActionColorTo(new Color(1, 1, 1, 1), 0.5f));
        _turns.EnablePopup();
        _menuButton.RunAction(new ActionColorTo(new Color(1, 1, 1, 1), 0.5f));
        _menuButton.State = KButton.KButtonState.Normal;

        global::QuestControl.Instance.FadeInButton();
    }

    /// <summary>
    /// The NeedToTurnsUp flag makes repeated calls advance Turns and TotalTurns only once, until
    /// the flag is set again.
    /// </summary>
    public void TurnsUp()
    {
        if (Player.RealPlayer.NeedToTurnsUp)
        {
            Player.RealPlayer.Turns++;
            Player.RealPlayer.TotalTurns++;
            Player.RealPlayer.NeedToTurnsUp = false;
            _turns.IncreaseEffect();
        }
    }

    /// <summary>
    /// Plays the warning intro once, then switches to the looping track 0.1 seconds after the
    /// intro's length. The coroutine is started by name so that StopWarningMusic can cancel it by
    /// name.
    /// </summary>
    public void PlayWarningMusic()
    {
        Bgm = BGM.Warning;

        SceneController.Instance.AudioManager.StopMusic();
        var start = SceneController.Instance.AudioManager.GetAudioClip("Audio/BGM/Warning_start", false);
        StartCoroutine("LoopWarningMusic", start.length + 0.1f);
        SceneController.Instance.AudioManager.PlayMusic(start, false);
    }

    private IEnumerator LoopWarningMusic(float delay)
    {
        yield return new WaitForSeconds(delay);
        SceneController.Instance.AudioManager.PlayMusic("Audio/BGM/Warning_loop", true);
    }

    public void StopWarningMusic()
    {
        Bgm = BGM.Default;

        // Cancelling first stops a pending loop switch from replacing the ambient music
        // afterwards.
        StopCoroutine("LoopWarningMusic");
        SceneController.Instance.AudioManager.SwitchMusic("Audio/BGM/ambient_music");
    }

    /// <summary>
    /// Records the war's first turn, switches to the war theme, hides the HUD and opens the war
    /// report. Bomb shadows are instantiated from Resources on the first war and re-enabled on
    /// later ones.
    /// </summary>
    public void StartWar()
    {
        GlobalEvents.Instance.War.FirstTurn = Player.RealPlayer.Turns;

        Bgm = BGM.War;
        SceneController.Instance.AudioManager.PlayMusic("Audio/BGM/Dictator_war_theme", true);

        HideGui();
        var panel = new GameObject("Report").AddComponent<ReportControl>();
        panel.transform.parent = transform.parent;
        panel.LoadWar();

        if (_bombShadows == null)
        {
            _bombShadows = ((GameObject)Instantiate(Resources.Load<GameObject>("Particles/BombShadows"))).GetComponent<ParticleSystem>();
            _bombShadows.transform.parent = transform;
            _bombShadows.transform.localPosition = (Help.TargetScreenMax * 0.5f) + new Vector3(300, 300, -10);
            // The x scale is the larger of twice the screen width and the screen height, so the
            // particles span the screen.
            _bombShadows.transform.localScale = new Vector3(Mathf.Max(Help.ScreenSize.x * 2, Help.ScreenSize.y), 1, 1);
        }
        else
        {
            _bombShadows.enableEmission = true;
        }
    }

    /// <summary>
    /// Warning music resumes if any faction's reputation is 3 or less; otherwise ambient music
    /// returns.
    /// </summary>
    public void EndWar()
    {
        var needWarningMusic = false;
        
        foreach (var faction in Factions.Instance.All)
            if (faction.Reputation <= 3)
            {
                needWarningMusic = true;
                break;
            }

        if (needWarningMusic) PlayWarningMusic();
        else SceneController.Instance.AudioManager.SwitchMusic("Audio/BGM/ambient_music");

        GlobalEvents.Instance.War.IsActive = false;
        // With SafeZone 3, the roll in CheckRandomEvents sees 3, 2 and 1 and fails. The fourth
        // check after the war is the first that can start a new war.
        GlobalEvents.Instance.War.SafeZone = 3;
        GlobalEvents.Instance.War.FirstTurn = 0;

        if (_bombShadows != null)
        {
            _bombShadows.enableEmission = false;
        }
    }

    /// <summary>
    /// Audience buttons are disabled before the delay. They are re-enabled only when the fractions
    /// step runs EndTutorialAction. The last step clears IsMainTutorial and destroys the hand when
    /// the audience preview closes.
    /// </summary>
    private IEnumerator ShowMainTutorial(float delay)
    {
        (RootControl as AudienceFactions).DisableAllButtons();

        yield return new WaitForSeconds(delay);

        TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Welcome"), LangLibrary.GetTutorial("dictator_tutorial_01"));
        TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.About"), LangLibrary.GetTutorial("dictator_tutorial_02"));
        TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Money"), LangLibrary.GetTutorial("dictator_tutorial_03"), null, _money.transform.position + new Vector3(100, -20));
        TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Turns"), LangLibrary.GetTutorial("dictator_tutorial_04"), null, _turns.transform.position + new Vector3(-10, -20));
        // Free builds get a different fractions text. Both variants end with the same re-enable
        // action.
        if (AssemblySettings.Instance.IsFree)
            TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.FractionsFree"), LangLibrary.GetTutorial("dictator_tutorial_05_free"), EndTutorialAction);
        else
            TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Fractions"), LangLibrary.GetTutorial("dictator_tutorial_05"), EndTutorialAction);
        TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Audience"), LangLibrary.GetTutorial("dictator_tutorial_06"), () =>
        {
            Player.RealPlayer.IsMainTutorial = false;

            (RootControl as AudienceFactions).OnPreviewClose += () =>
            {   
                Animations.DestroyHand(TutorialHand.Instance);
            };
        }, RootControl.transform.position + new Vector3(KSimpleButton.DEFAULT_SIZE.x * -0.8f, KSimpleButton.DEFAULT_SIZE.y));
    }

    /// <summary>
    /// Each read returns a new delegate, which looks up RootControl only when it is invoked.
    /// </summary>
    private Action EndTutorialAction
    {
        get { return () => (RootControl as AudienceFactions).EnableAllButtons(); }
    }

    /// <summary>
    /// Set in Awake. Callbacks in this class use Instance rather than the enclosing object.
    /// </summary>
    public static Gameplay Instance;

    /// <summary>
    /// Values written to Bgm: Warning and Default by the warning-music methods, War by StartWar.
    /// </summary>
    public enum BGM
    {
        Default,
        Warning,
        War
    }

    public BGM Bgm;
}
