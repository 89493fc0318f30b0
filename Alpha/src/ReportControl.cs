/*
 * Builds and runs the turn report screen: a title, a money and fee header, one row per faction, a
 * continue button and, in the free build, an upgrade banner. Load(answer, ...) and LoadWar go
 * straight to a private Load, and LoadPassion gets there only after payment succeeds. That Load
 * lays the parts out from the top of the screen down and plays the entry animation. It then starts
 * a coroutine, sometimes only after a tutorial step, that animates reputation and money changes
 * row by row. The continue button stays disabled until that coroutine or the war sequence ends;
 * pressing it animates everything out and destroys the control. ReputationHint, ReputationIcon and
 * ReputationTutorial build reputation previews and the help cloud.
 */
using Alpha;
using SmartLocalization;
using System;
using System.Collections;
using UnityEngine;
using Alpha.Bindings;
using Action = System.Action;

/// <summary>
/// Full-screen report shown after an answer, a passion event or the start of a war. The fields are
/// filled in the private Load, so every other method assumes Load has already run.
/// </summary>
public class ReportControl : KGUI
{
    /// <summary>
    /// Step, in seconds, between staggered animations. The coroutines also use it to wait until the
    /// entry animation has finished.
    /// </summary>
    private const float DELAY = 0.1f;
    /// <summary>
    /// Total inset of the continue button. Half of it falls on each side, so a 160-high row gives a
    /// 130-high button with 15 units above and below.
    /// </summary>
    private const int CONT_BUTTON_MARGIN = 30;

    /// <summary>
    /// Row heights depend on Help.IsSmallScreen: 130 and 100 on small screens, 160 and 150
    /// otherwise. Load uses them to split the vertical space.
    /// </summary>
    private readonly int _buttonHeight = Help.IsSmallScreen ? 130 : 160;
    private readonly int _titleHeight = Help.IsSmallScreen ? 100 : 150;

    private KText _title;
    private ReportHeader _header;
    private ReportTable _table;
    private KFullwidthButton _continueButton;
    private KSpriteButton _hintButton;
    private KSpriteButton _freeBanner;

    public ReportControl() 
    {
    }

    /// <summary>
    /// The report always needs an answer or a mode, so the parameterless KGUI entry point is
    /// blocked. Use Load(answer, ...), LoadPassion or LoadWar instead.
    /// </summary>
    public override void Load()
    {
        throw new NotSupportedException("Loading ReportControl without parameters doesn't supported!");

    }

    /// <summary>
    /// Normal report for an answered question. No faction is highlighted.
    /// </summary>
    public void Load(Answer answer, bool withoutFee = false, bool isActiveConsul = false)
    {
        Load(answer, withoutFee, isActiveConsul, null);
    }

    /// <summary>
    /// Builds a synthetic answer that moves all six reputation slots by +1 or by -1. The report
    /// opens only after Help.TryToPay accepts its cost.
    /// </summary>
    public void LoadPassion(Faction passionFaction, bool isPositive, bool isActiveConsul = false)
    {
        Answer a = isPositive ? new Answer() { Reputation = new int[6] { 1, 1, 1, 1, 1, 1 } } :
            new Answer() { Reputation = new int[6] { -1, -1, -1, -1, -1, -1 } };

        // The callback decides what happens next. On success the report loads, and only a positive
        // passion passes the faction on for highlighting. After an in-app purchase the whole
        // method runs again, so payment is tried anew. Not having enough money opens the
        // revolution dialog instead of the report. Any other result does nothing.
        Help.TryToPay(a, false, (res) =>
        {
            switch (res)
            {
                case Help.TryToPayResult.Secceded:
                    Load(a, false, isActiveConsul, isPositive ? passionFaction : null);
                    break;
                case Help.TryToPayResult.InAppBought:
                    LoadPassion(passionFaction, isPositive, isActiveConsul);
                    break;
                case Help.TryToPayResult.NotEnough:
                    Alpha.SceneController.Instance.DialogsPool.ShowDialog(RevolutionDialog.Show(true, RevolutionReason.NotEnoughMoney));
                    break;
                default:
                    break;
            }
        });

    }

    /// <summary>
    /// A null answer is what sends UpdatePanel to the war sequence instead of the reputation
    /// update.
    /// </summary>
    public void LoadWar(bool isActiveConsul = false)
    {
        Load(null, false, isActiveConsul, null);
    }


    /// <summary>
    /// Builds the UI parts in a fixed order, because later positions depend on earlier sizes. The
    /// button comes first so the banner can sit on it, the title comes before the hint button, and
    /// the header is needed for the row height and the table position. The title and hint button
    /// start transparent and the continue button starts disabled. AnimateIn and the update
    /// coroutines reveal and enable them.
    /// </summary>
    private void Load(Answer? answer, bool withoutFee, bool isActiveConsul, Faction passionFaction)
    {
        transform.position = new Vector3(0f, 0f, -5f);


        _continueButton = new GameObject("ContinueButton").AddComponent<KFullwidthButton>();
        _continueButton.transform.parent = transform;
        // Centres the button horizontally and puts its centre half a row above the bottom of the
        // target screen, so the row rests on the bottom edge.
        _continueButton.transform.localPosition = new Vector3(
            Help.ScreenCenter.x, _buttonHeight * 0.5f + Help.TargetScreenZero.y, -0.3f);
        _continueButton.Size = new Vector3(
            Help.TargetScreenSize.x - CONT_BUTTON_MARGIN, _buttonHeight - CONT_BUTTON_MARGIN, 0f);
        _continueButton.FontPath = "Fonts/Myrad/Myrad40data";
        _continueButton.Text = LangLibrary.GetText("Game.Next");
        _continueButton.ClickSfx = SceneController.Instance.AudioManager.GetAudioClip("Audio/SFX/ui_stats_window_disappear", true);
        _continueButton.Load();
        _continueButton.State = KButton.KButtonState.Disabled;
        // Stays disabled until UpdatePanelAsync or UpdateWarAsync re-enables it, so the player
        // can't leave before the changes have played.
        _continueButton.OnPressed += OnContinueButtonPressed;
        
        if (AssemblySettings.Instance.IsFree)
        {
            _freeBanner = new GameObject("FullVersion").AddComponent<KSpriteButton>();
            _freeBanner.transform.parent = transform;
            _freeBanner.CollectionPath = "Atlases/Free/Free";
            _freeBanner.NormalSpritePath = "Report";
            _freeBanner.NormalColor = Color.white;
            _freeBanner.PressedColor = Palette.LightGray;
            _freeBanner.IsPressBounce = false;
            _freeBanner.OnPressed += (sender, e) =>
            {
                Help.GetFullVersion("GameReport_OpenFullVersion");
            };
            _freeBanner.Load();
            // Puts the banner centre half of both heights plus 30 above the button centre. That
            // leaves a 15-unit gap between the two.
            _freeBanner.transform.localPosition = new Vector3(Help.ScreenCenter.x, _continueButton.transform.localPosition.y +
                (_continueButton.Size.y + _freeBanner.Size.y + 30) * 0.5f, -0.4f);
            KText text = null;
            var mod = _freeBanner.gameObject.GetComponent<tk2dSprite>();
            // Creates attach points on the banner sprite. The named children text1 to text7 looked
            // up below come from these points, and each gets its own KText line.
            Alpha.RuntimeTools.CreateSpriteAttachPoints(mod, -0.1f).enabled = false;
            text = mod.transform.FindChild("text1").gameObject.AddComponent<KText>();
            text.AnchorPoint = TextAnchor.MiddleLeft;
            text.FontPath = "Fonts/Rodchenko/Rodchenko29-regulardata";
            text.Text = "1.500.000$";
            text = mod.transform.FindChild("text2").gameObject.AddComponent<KText>();
            text.AnchorPoint = TextAnchor.MiddleLeft;
            text.FontPath = "Fonts/Rodchenko/Rodchenko29-regulardata";
            text.Text = LangLibrary.GetText("Free.Factions");
            text = mod.transform.FindChild("text3").gameObject.AddComponent<KText>();
            text.AnchorPoint = TextAnchor.MiddleLeft;
            text.FontPath = "Fonts/Rodchenko/Rodchenko29-regulardata";
            text.Text = LangLibrary.GetText("Free.Solutions");
            text = mod.transform.FindChild("text4").gameObject.AddComponent<KText>();
            text.AnchorPoint = TextAnchor.MiddleLeft;
            text.FontPath = "Fonts/Rodchenko/Rodchenko29-regulardata";
            text.Text = LangLibrary.GetText("Free.Achievements");
            text = mod.transform.FindChild("text5").gameObject.AddComponent<KText>();
            text.AnchorPoint = TextAnchor.MiddleLeft;
            text.FontPath = "Fonts/Rodchenko/Rodchenko29-regulardata";
            text.Text = LangLibrary.GetText("Free.Consul");
            text = mod.transform.FindChild("text6").gameObject.AddComponent<KText>();
            text.AnchorPoint = TextAnchor.MiddleLeft;
            text.FontPath = "Fonts/Rodchenko/Rodchenko29-regulardata";
            text.Text = LangLibrary.GetText("Free.Ad");
            text = mod.transform.FindChild("text7").gameObject.AddComponent<KText>();
            text.AnchorPoint = TextAnchor.MiddleCenter;
            text.FontPath = "Fonts/Rodchenko/Rodchenko22-regulardata";
            text.Text = LangLibrary.GetText("Free.Install");
            var back = new GameObject("Back").AddComponent<RectMesh>();
            back.transform.parent = _freeBanner.transform;
            back.transform.localPosition = new Vector3(0f, 0f, 0.1f);
            // Full-width light grey backing, a little behind the banner sprite (z 0.1).
            back.Build(new Vector3(Help.TargetScreenSize.x, _freeBanner.Size.y, 0f), Palette.LightGray);
        }

        _title = new GameObject("Title").AddComponent<KText>();
        _title.transform.parent = transform;
        _title.FontPath = "Fonts/Rodchenko/Rodchenko80-regulardata";
        _title.AnchorPoint = TextAnchor.MiddleCenter;
        // Fully transparent black. AnimateIn fades the alpha to 1.
        _title.Color = new Color(0f, 0f, 0f, 0f);
        _title.Text = LangLibrary.GetText("Report.Title");
        _title.Load();
        _title.transform.localPosition = new Vector3(Help.ScreenCenter.x, 
            Help.TargetScreenMax.y - _titleHeight * 0.5f, -0.1f);

        _hintButton = new GameObject("HintButton").AddComponent<KSpriteButton>();
        _hintButton.transform.parent = transform;
        // Right edge minus 100, and 4 units below the title centre, so the icon lines up with the
        // title row.
        _hintButton.transform.localPosition = new Vector3(Help.TargetScreenMax.x - 100, 
            _title.transform.localPosition.y - 4, -0.1f);
        _hintButton.CollectionPath = "Atlases/Gameplay/Gameplay";
        _hintButton.NormalSpritePath = "HintIcon";
        _hintButton.NormalColor = Palette.MiddleGray;
        _hintButton.PressedColor = Palette.MiddleGray;
        // Logs the tap and opens the reputation help cloud just below and right of the icon. It
        // also requests an interstitial ad.
        _hintButton.OnPressed += (sender, e) =>
            {              
                Flurry.LogEvent("Gameplay_TapHelp");
                ReputationTutorial.Create(gameObject,
                    new Vector3(_hintButton.transform.localPosition.x + 3, _hintButton.transform.localPosition.y - 30, 0f));
                AdHelper.ShowInterstitial();
                
            };
        _hintButton.Load();
        // Only the alpha is zeroed, keeping the palette colour, so AnimateIn and AnimateOut can
        // fade it.
        _hintButton.Color = new Color(_hintButton.Color.r, _hintButton.Color.g, _hintButton.Color.b, 0f);
       
        _header = new GameObject("Header").AddComponent<ReportHeader>();
        _header.transform.parent = transform;
        _header.Load();
        // The header sits directly under the title band. Its centre is half its own height below
        // the band.
        _header.transform.localPosition = new Vector3(Help.ScreenCenter.x, 
            Help.TargetScreenMax.y - _titleHeight - _header.Size.y * 0.5f, -0.1f);

        // Row height is the space left after the button, title, header and banner, shared by the
        // rows shown: 3 in the free build, every faction otherwise. Example: a screen 1136 high
        // with rows of 160 and 150, a 100-high header, no banner and six factions gives
        // (1136-160-150-100)/6 = 121.
        FactionReport.Height = (int)((Help.TargetScreenSize.y - _buttonHeight - _titleHeight - _header.Size.y 
            - (_freeBanner != null ? _freeBanner.Size.y : 0)) /
            (AssemblySettings.Instance.IsFree ? 3 : Factions.Instance.All.Length));


        _table = new GameObject("Table").AddComponent<ReportTable>();
        _table.transform.parent = transform;
        // Rows are stacked downward from this point one Height apart. Shifting by half a row puts
        // the first row's centre right under the header.
        _table.transform.localPosition = new Vector3(Help.ScreenCenter.x, 
            Help.TargetScreenMax.y - _titleHeight - _header.Size.y - FactionReport.Height * 0.5f, -0.1f);
        _table.Create(passionFaction);

        base.Load();

        AnimateIn();
        // Registers this control as the gameplay root. OnContinueButtonPressed hands control back
        // through Gameplay.ShowGui.
        Gameplay.Instance.RootControl = this;
        SceneController.Instance.AudioManager.PlaySfx("Audio/SFX/ui_stats_window_appear", true);
        AdHelper.ShowStagedInterstitial();

        // While the report tutorial is pending, the reputation or war update is held back until
        // that step's callback runs. The tutorial flag is cleared in the same callback.
        if (Player.RealPlayer.IsReportTutorial)
        {
            TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Report"), LangLibrary.GetTutorial("dictator_tutorial_08"),
                () =>
                {
                    UpdatePanel(answer, withoutFee, isActiveConsul);
                    Player.RealPlayer.IsReportTutorial = false;
                });
        }
        else
        {
            UpdatePanel(answer, withoutFee, isActiveConsul);
        }

        // The mark is saved as soon as the layout is built, even when UpdatePanel is still waiting
        // on a tutorial step.
        if (answer != null)
        {
            Help.SaveMark(answer.Value.Mark);
        }
    }


    /// <summary>
    /// Dispatches on the answer: one is present for a normal or passion report, and null for
    /// LoadWar. The war path can itself wait for the one-time war tutorial step before starting.
    /// </summary>
    private void UpdatePanel(Answer? answer, bool withoutFee = false, bool isActiveConsul = false)
    {
        if (answer != null)
        {
            StartCoroutine(UpdatePanelAsync(answer.Value, withoutFee, isActiveConsul));
        }
        else
        {
            if (Player.RealPlayer.WarTutorial)
            {
                TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.War"), LangLibrary.GetTutorial("dictator_tutorial_23"),
                () =>
                {
                    StartCoroutine(UpdateWarAsync());
                    Player.RealPlayer.WarTutorial = false;
                });
            }
            else
            {
                StartCoroutine(UpdateWarAsync());
            }
        }

    }


    /// <summary>
    /// Plays reputation changes, then money bonuses, then turns on the continue button. Last it
    /// queues the gold, red and overflow tutorials and runs the overflow check.
    /// </summary>
    private IEnumerator UpdatePanelAsync(Answer answer, bool withoutFee, bool isActiveConsul)
    {
        // Waits until the staggered entry has finished. AnimateIn starts row i at DELAY*(i+2) and
        // the button at DELAY*(Count+2), so with six factions the wait is 0.9 s and the button
        // starts at 0.8 s.
        yield return new WaitForSeconds(DELAY * (Factions.Instance.All.Length + 3));

        // Touch is turned back on here, after the entry delay. OnContinueButtonPressed turns it
        // off again when the screen leaves.
        SceneController.Instance.TouchEnabled = true;

        Help.ApplyResources(answer, withoutFee);
        bool gold = false;
        bool red = false;
        int maxRep = 0;
        int topRow = 0;

        // Row i shows faction Factions.ORDER[i], so the answer is read through ORDER, not by row
        // index. With an active consul, negative deltas become 0: a -1 is skipped and a +1 still
        // applies. A zero delta skips the row and its 0.3 s pause.
        for (int i = 0; i < _table.Length; i++)
        {
            int delta = isActiveConsul && answer.Reputation[Factions.ORDER[i]] < 0 ? 0 : answer.Reputation[Factions.ORDER[i]];

            if (delta != 0)
            {
                int reputation = _table[i].UpdateValue(delta);
                // Gold (above 10) and red (3 or below) use the same thresholds as the
                // ReputationIcon backgrounds. They only decide which tutorials are offered below.
                gold |= reputation > 10;
                red |= reputation <= 3;
                // maxRep starts at 0, so topRow changes only for a positive result. On a tie
                // the earlier row is kept.
                if (reputation > maxRep)
                {
                    maxRep = reputation;
                    topRow = i;
                }

                yield return new WaitForSeconds(0.3f);
            }
        }
        // Receives the full reputation array and the consul flag, not just the rows on screen.
        Help.ApplyReputationPattern(answer.Reputation, isActiveConsul);

        // At most one bonus per row, checked in this order: war spending for the military row
        // during a war, then 20000 per point above 10, then a 50000 penalty when jailed. Example:
        // reputation 12 gives 40000. This runs after ApplyReputationPattern, so it reads the
        // updated reputations. Rows with no bonus skip the pause.
        for (int i = 0; i < _table.Length; i++)
        {
            if (GlobalEvents.Instance.War.IsActive && Factions.Instance.All[Factions.ORDER[i]] == Factions.Instance.Military)
                _table[i].ApplyMoneyBonus(GlobalEvents.Instance.War.Spendings);
            else if (Factions.Instance.All[Factions.ORDER[i]].Reputation > 10)
                _table[i].ApplyMoneyBonus(20000 * (Factions.Instance.All[Factions.ORDER[i]].Reputation - 10));
            else if (Factions.Instance.All[Factions.ORDER[i]].Jailed > 0)
                _table[i].ApplyMoneyBonus(-50000);
            else
                continue;

            yield return new WaitForSeconds(0.3f);
        }
        // Enabled before CheckOverflow, which may disable it again and blow up the top row.
        _continueButton.State = KButton.KButtonState.Normal;

        if (Player.RealPlayer.IsGoldCrossTutorial && gold)
        {
            TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.GoldCross"), LangLibrary.GetTutorial("dictator_tutorial_12"),
                () =>
                {
                    Player.RealPlayer.IsGoldCrossTutorial = false;
                });
        }

        if (Player.RealPlayer.IsWarningTutorial && red)
        {
            TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Warning"), LangLibrary.GetTutorial("dictator_tutorial_13"),
                () =>
                {
                    Player.RealPlayer.IsWarningTutorial = false;
                });
        }

        // When the overflow tutorial is shown, the overflow check waits for that step to be
        // dismissed. Otherwise it runs at once.
        if (Player.RealPlayer.IsOverflowTutorial && maxRep > GameConst.OVERFLOW_WARNING_ZONE)
        {
            TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Overflow"), LangLibrary.GetTutorial("dictator_tutorial_18"),
                () =>
                {
                    Player.RealPlayer.IsOverflowTutorial = false;
                    CheckOverflow(maxRep, topRow);
                });
        }
        else
        {
            CheckOverflow(maxRep, topRow);
        }
    }

    /// <summary>
    /// Turns the military row into a war row. The war is marked active first, the old row scales up
    /// and flips out, the army's state is reset, and a WarReport takes its place. Its items drop
    /// in, and the continue button is enabled only at the very end.
    /// </summary>
    private IEnumerator UpdateWarAsync()
    {
        GlobalEvents.Instance.War.IsActive = true;
        

        yield return new WaitForSeconds(DELAY * (Factions.Instance.All.Length + 3));

        SceneController.Instance.TouchEnabled = true;

        // Row 3 is taken as the military row, and the replacement is written back to the same
        // slot.
        FactionReport military = _table[3];

        military.SetInput(false);

        // The new row reuses this position, one step nearer the camera.
        Vector3 position = military.transform.localPosition;

        var target = new ActionTransformTarget(military.transform, true);
        // Scales to 1.2 with an ease-back while the flip-out runs. The bounce back to 1 after the
        // flip-in undoes it.
        target.RunAction(new ActionEaseBackOut(new ActionScaleTo(1.2f, 0.5f)));

        Animations.HorizontalFlipOut(target, 0.5f, () => 
        {
            GameObject.Destroy(military.gameObject);

            bool wasCleared = false;
            // Jailed is -1 when free, so wasCleared is true only when the army was jailed or just
            // released (0 or above), or a disorder was active.
            if (Factions.Instance.Military.Jailed > -1)
            {
                Factions.Instance.Military.Jailed = 0; // у военных сидеть не за что
                wasCleared = true;
            }
            if (Factions.Instance.Military.ActiveDisorder != null)
            {
                Factions.Instance.Military.ActiveDisorder = null;
                wasCleared = true;
            }

            // Reputation is 3 when a jail term or disorder was cleared, and 5 otherwise.
            Factions.Instance.Military.Reputation = wasCleared ? 3 : 5;
            military = new GameObject("WarMilitary").AddComponent<WarReport>();
            military.transform.parent = _table.transform;
            military.transform.localPosition = position;
            military.transform.Translate(0f, 0f, -0.1f);
            military.Create(Factions.Instance.Military, Palette.Military);
            // Writing the new row back into the table means AnimateOut and later row lookups act
            // on the WarReport, not on the destroyed row.
            _table[3] = military;

            target = new ActionTransformTarget(military.transform, true);
            float delay = 0.5f;
            // Each item's delay is raised before use, so drops start at 0.6, 0.7, 0.8 s and so on,
            // each with its own sound.
            foreach (var item in military.Items)
            {
                Animations.DropDown(item, delay += DELAY, () => 
                    {
                        SceneController.Instance.AudioManager.PlaySfx("Audio/SFX/ui_x_appear", true);
                    });
            }
            Animations.HorizontalFlipIn(target, 0f, () =>
            {
                // Holds 1.5 s at the enlarged scale, bounces back to 1 and only then enables the
                // continue button.
                target.RunAction(new ActionSequence(
                new ActionDelay(1.5f),
                new ActionEaseBounceOut(new ActionScaleTo(1f, 0.5f)),
                new ActionCallFunc((arg) => 
                {
                    _continueButton.State = KButton.KButtonState.Normal;                   
                })));
            }, 1.2f);               
        });

    }

    /// <summary>
    /// Runs only when the highest reputation reached this turn is at least
    /// GameConst.REPUTATION_MAX_TWICE. That row loses input, the continue button is disabled and
    /// stays so, and once the row's explosion finishes the revolution dialog for an over-powerful
    /// faction opens.
    /// </summary>
    private void CheckOverflow(int maxRep, int row)
    {
        if (maxRep < GameConst.REPUTATION_MAX_TWICE)
            return;

        _continueButton.State = KButton.KButtonState.Disabled;
        _table[row].SetInput(false);

        _table[row].BlowItUp(() =>
        {
            SceneController.Instance.DialogsPool.ShowDialog(RevolutionDialog.Show(true, RevolutionReason.TooPowerfullFaction));
        });
    }

    /// <summary>
    /// Touch is locked while the screen animates out. The callback runs when the continue button's
    /// flip-out ends, the last animation started, and only then hands back to the gameplay GUI,
    /// checks quests, picks the next event and destroys this object.
    /// </summary>
    private void OnContinueButtonPressed(object sender, EventArgs e)
    {
        SceneController.Instance.TouchEnabled = false;

        AnimateOut(() => 
        {
            Gameplay.Instance.ShowGui();
            QuestManager.Instance.CheckQuest();
            Help.ChooseNextEvent();
            GameObject.Destroy(gameObject);
        });
    }

    /// <summary>
    /// Staggered entry: title and hint icon fade in over 0.6 s, the header flips at once, row i
    /// flips at DELAY*(i+2), and the continue button flips last at DELAY*(Count+2).
    /// </summary>
    private void AnimateIn()
    {
        _title.RunAction(new ActionColorTo(new Color(0f, 0f, 0f, 1f), 0.6f));
        _header.AnimateIn(DELAY);
        _table.AnimateIn(DELAY);
        _hintButton.RunAction(new ActionColorTo(new Color(_hintButton.Color.r, _hintButton.Color.g, _hintButton.Color.b, 1f), 0.6f));
        if (_freeBanner != null) Animations.HorizontalFlipIn(_freeBanner, 0.5f);
        // Its start time is one step after the last row, so it is the last part to appear.
        Animations.HorizontalFlipIn(_continueButton, DELAY * (_table.Count + 2));
    }

    /// <summary>
    /// Mirror of AnimateIn. The action is attached only to the continue button's flip-out, which
    /// starts last, so it runs after the other parts have begun leaving.
    /// </summary>
    private void AnimateOut(Action action)
    {
        _title.RunAction(new ActionColorTo(new Color(0f, 0f, 0f, 0f), 0.6f));
        _header.AnimateOut(DELAY);
        _table.AnimateOut(DELAY);

        _hintButton.RunAction(new ActionColorTo(new Color(_hintButton.Color.r, _hintButton.Color.g, _hintButton.Color.b, 0f), 0.6f));
        if (_freeBanner != null) Animations.HorizontalFlipOut(_freeBanner, 0.5f);
        Animations.HorizontalFlipOut(_continueButton, DELAY * (_table.Count + 2), action);
    }

    /// <summary>
    /// Closes with the same exit animation. Unlike the continue button, this path leaves the
    /// destruction of the object to the callback.
    /// </summary>
    public override void Close(Action callBack)
    {
        AnimateOut(callBack);
    }
}

/// <summary>
/// Teal band under the title, showing the player's money on the left with an icon and the fee on
/// the right. Its size decides the table's vertical position.
/// </summary>
public class ReportHeader : KGUI
{
    /// <summary>
    /// Margins in screen units: left and right edge inset, top and bottom padding of the band, and
    /// the gap between the money icon and its counter.
    /// </summary>
    private int LR_MARGIN = 25;
    private int TB_MARGIN = 20;
    private int ICON_MARGIN = 10;

    private RectMesh _titleBack;
    private TitledCounter _money;
    private TitledCounter _fee;
    private KSprite _moneyIcon;

    public ReportHeader()
    {

    }

    /// <summary>
    /// Children are placed relative to the band, whose centre is its origin, so
    /// -Help.ScreenCenter.x is the left edge and +Help.ScreenCenter.x the right. The band is built
    /// last because its height comes from the fee counter. It sets _isLoaded itself instead of
    /// calling base.Load.
    /// </summary>
    public override void Load()
    {
        _titleBack = new GameObject("TitleBack").AddComponent<RectMesh>();
        _titleBack.transform.parent = transform;
        _titleBack.transform.localPosition = new Vector3(0f, 0f, 0f);

        _moneyIcon = new GameObject("Icon").AddComponent<KSprite>();
        _moneyIcon.transform.parent = _titleBack.transform;
        _moneyIcon.CollectionPath = "Atlases/Gameplay/Gameplay";
        _moneyIcon.SpritePath = "MoneyIcon";
        _moneyIcon.Load();

        _money = new GameObject("Money").AddComponent<TitledCounter>();
        _money.transform.parent = _titleBack.transform;
        _money.TextColor = Color.white;
        _money.TitleText = LangLibrary.GetText("Report.Money");
        _money.Load();

        // Vertical offset from the money counter, shared by icon, money and fee so all three sit
        // on one line.
        float offset = _money.GetCenterOffset();

        // The counter starts after the left margin, the icon width and the icon gap. With a
        // 60-wide icon it begins 25+60+10 = 95 from the left edge.
        _money.transform.localPosition = new Vector3(LR_MARGIN + _moneyIcon.Size.x + ICON_MARGIN - Help.ScreenCenter.x, offset, -0.1f);
        // MoneyUpdater is attached after layout, and FeeUpdater likewise below, so the counters
        // can follow later changes.
        _money.gameObject.AddComponent<MoneyUpdater>();

        _moneyIcon.transform.localPosition = new Vector3(LR_MARGIN - Help.ScreenCenter.x, offset, -0.1f);

        _fee = new GameObject("Fee").AddComponent<TitledCounter>();
        _fee.transform.parent = _titleBack.transform;
        _fee.TextColor = Color.black;
        _fee.TitleText = LangLibrary.GetText("Report.Fee");
        _fee.Number = Player.RealPlayer.Fee;
        _fee.Load();
        _fee.gameObject.AddComponent<FeeUpdater>();

        Vector3 size = _fee.Size;
        // Right-aligned: the fee's right edge sits LR_MARGIN inside the band's right edge.
        _fee.transform.localPosition = new Vector3(
            Help.ScreenCenter.x - LR_MARGIN - size.x, offset, -0.1f);


        // Band height is the fee counter's height plus TB_MARGIN above and below, so with 20 a
        // 60-high counter gives an 80-high band.
        _titleBack.Build(new Vector3(Help.TargetScreenSize.x, size.y + TB_MARGIN * 2, 0f), Palette.Teal);
        _isLoaded = true;
    }

    public void AnimateIn(float delay)
    {
        Animations.HorizontalFlipIn(this, 0f);
    }

    public void AnimateOut(float delay)
    {
        Animations.HorizontalFlipOut(this, 0f);
    }

    /// <summary>
    /// The band's size. ReportControl uses it to place the header and to work out the row height.
    /// </summary>
    public override Vector3 Size
    {
        get { return _titleBack.Size; }
    }

}

/// <summary>
/// Vertical list of faction rows. Row i shows faction Factions.ORDER[i] and sits
/// FactionReport.Height*i below the table origin.
/// </summary>
public class ReportTable : UnityObject
{
    private FactionReport[] _items;
   
    public ReportTable() 
    {
      
    }

    /// <summary>
    /// The setter lets UpdateWarAsync swap in a replacement row. Reading before Create fails
    /// because _items is still null.
    /// </summary>
    public FactionReport this[int i]
    {
        get { return _items[i]; }
        set { _items[i] = value; }
    }

    public int Length
    {
        get { return _items.Length; }
    }

    /// <summary>
    /// Multiplies the row height by the total number of factions, whatever the row count.
    /// </summary>
    public int Height
    {
        get { return FactionReport.Height * Factions.Instance.All.Length; }
    }

    public int Count
    {
        get 
        { 
            return _items.Length == 0 ? 0 : _items.Length;
        }
    }

    /// <summary>
    /// The free build shows 3 rows, other builds one per faction. During a war the military faction
    /// gets a WarReport row. Rows alternate white and light grey, and only the row for
    /// passionFaction is flagged for highlighting.
    /// </summary>
    public void Create(Faction passionFaction)
    {
        _items = new FactionReport[AssemblySettings.Instance.IsFree ? 3 : Factions.Instance.All.Length];

        for (int i = 0; i < _items.Length; i++)
        {
            Faction faction = Factions.Instance.All[Factions.ORDER[i]];
            if (GlobalEvents.Instance.War.IsActive && faction == Factions.Instance.Military )
            {
                _items[i] = new GameObject(i.ToString()).AddComponent<WarReport>();
            }
            else
            {
                _items[i] = new GameObject(i.ToString()).AddComponent<FactionReport>();
            }

            _items[i].transform.parent = transform;
            _items[i].transform.localPosition = new Vector3(0f, FactionReport.Height * -i, -0.1f);
            _items[i].Create(faction, i % 2 == 0 ? Color.white : Palette.LightGray, 
                passionFaction != null && passionFaction == faction);
        }
    }

    /// <summary>
    /// Row i starts at delay*(i+2), so with 0.1 the first row flips at 0.2 s and each next row 0.1
    /// s later.
    /// </summary>
    public void AnimateIn(float delay)
    {
        for (int i = 0; i < _items.Length; i++)
        {
            Animations.HorizontalFlipIn(_items[i].ActionTarget, delay * (i + 2));
        }
    }

    public void AnimateOut(float delay)
    {
        for (int i = 0; i < _items.Length; i++)
        {
            Animations.HorizontalFlipOut(_items[i].ActionTarget, delay * (i + 2));
        }
    }
}

/// <summary>
/// Row of reputation icons for every faction with a positive entry in a pattern, laid out around
/// the hint's origin. Unlike ReportTable, it indexes factions directly by i, not through ORDER.
/// </summary>
public class ReputationHint : UnityObject
{
    private System.Collections.Generic.List<ReputationIcon> _icons;

    public ReputationHint()
    {

    }

    public void Create(int[] repPattern, bool fromLeft)
    {
        _icons = new System.Collections.Generic.List<ReputationIcon>();

        // Zero and negative entries get no icon, so the hint can be empty. The shade flag
        // alternates with the faction index.
        for (int i = 0; i < Factions.Instance.All.Length; i++)
        {
            if (repPattern[i] > 0)
            {
                ReputationIcon icon = new GameObject(i.ToString()).AddComponent<ReputationIcon>();
                icon.transform.parent = transform;
                icon.transform.localPosition = new Vector3(0f, 0f, -2f);
                icon.Load(Factions.Instance.All[i], repPattern[i], i % 2 == 0);
                
                _icons.Add(icon);
            }
        }


        // With no icons there is nothing to lay out or animate.
        if (_icons.Count == 0) return;

        // Two icons are pushed apart symmetrically with a 1-unit gap, the first to the right of
        // the origin.
        if (_icons.Count == 2)
        {
            _icons[0].transform.Translate((_icons[1].Size.x + 1) * 0.5f, 0f, 0f);
            _icons[1].transform.Translate((_icons[0].Size.x + 1) * -0.5f, 0f, 0f);
        }
        else
        {
            // For one icon or three or more, the first goes to the far right and each next one one
            // width plus 1 to its left. Example with three 90-wide icons: (270+2-90)/2 = 91, then
            // 0, then -91, which centres the row. A single icon stays at 0.
            _icons[0].transform.Translate((_icons[0].Size.x * _icons.Count + _icons.Count - 1 - _icons[0].Size.x) * 0.5f, 0f, 0f);

            for (int i = 1; i < _icons.Count; i++)
            {
                _icons[i].transform.localPosition = new Vector3(_icons[i - 1].transform.localPosition.x -
                    (_icons[i - 1].Size.x + _icons[i].Size.x) * 0.5f - 1f, 0f, 0f);
            }
            
        }

        AnimateIn(fromLeft);
    }

    private void AnimateIn(bool fromLeft)
    {
        for (int i = 0; i < _icons.Count; i++)
        {
            // Each icon drops in after a random delay of 0 to 0.5 s.
            Animations.DropDown(_icons[i], (float)(Help.Random.NextDouble() * 0.5f));
        }

    }
}

/// <summary>
/// Small faction icon on a square back coloured by projected reputation, with the change printed in
/// its lower-right corner.
/// </summary>
public class ReputationIcon : KSprite
{
    /// <summary>
    /// Side of the square back, in screen units.
    /// </summary>
    public const int SIZE = 90;

    private RectMesh _mesh;
    private KText _text;

    public ReputationIcon() 
    {
    
    }

    /// <summary>
    /// An icon needs a faction and a value, so the parameterless load is blocked.
    /// </summary>
    public override void Load()
    {
        throw new NotSupportedException("Loading ReputationIcon without parameters doesn't supported!");
    }

    public void Load(Faction faction, int reputation, bool isShade)
    {
        // Negative changes are shown as 0, both in the text and in the colour check.
        reputation = reputation > 0 ? reputation : 0;

        CollectionPath = "Atlases/SmallIcons/SmallIcons";
        SpritePath = faction.KeyName;
        transform.Translate(0f, 0f, -0.1f);
        Color = Color.black;

        base.Load();

        _mesh = new GameObject("Back").AddComponent<RectMesh>();
        _mesh.transform.parent = transform;
        _mesh.transform.localPosition = new Vector3(0f, 0f, 0.1f);
        // The colour comes from the reputation after the change, using the same thresholds as the
        // report: above 10 is gold, 3 or below red, otherwise teal. Example: 9 with +2 gives 11,
        // gold.
        _mesh.Build(new Vector3(SIZE, SIZE, 0f), 
            faction.Reputation + reputation > 10 ? Palette.Gold :
            faction.Reputation + reputation <= 3 ? Palette.Red :
            Palette.Teal);

        if (isShade)
        {
            // Lightens each channel by 0.05 so neighbouring icons can be told apart. Alpha is
            // kept.
            _mesh.Color = new Color(_mesh.Color.r + 0.05f, _mesh.Color.g + 0.05f, _mesh.Color.b + 0.05f, _mesh.Color.a);
        }

        _text = new GameObject("Text").AddComponent<KText>();
        _text.transform.parent = transform;
        // Anchored lower-right at the square's corner, so the number hugs the bottom-right edge.
        // Positive values read with a sign, such as "+2".
        _text.transform.localPosition = new Vector3(SIZE * 0.5f, -SIZE * 0.5f, -0.1f);
        _text.FontPath = "Fonts/Rodchenko/Rodchenko40-regulardata";
        _text.AnchorPoint = TextAnchor.LowerRight;
        _text.Text = reputation == 0 ? "0" : reputation.ToString("+0");
    }

    /// <summary>
    /// Reads the back mesh, so it is only valid after Load(faction, ...) has built it.
    /// </summary>
    public override Vector3 Size
    {
        get
        {
            return _mesh.Size;
        }
    }

    /// <summary>
    /// Alpha set on the icon also goes to the back and the text, so fades act on the whole icon.
    /// The null checks cover Color being set in Load before those children exist.
    /// </summary>
    public override Color Color
    {
        get
        {
            return base.Color;
        }
        set
        {
            base.Color = value;
            if (_mesh != null)
                _mesh.Color = new Color(_mesh.Color.r, _mesh.Color.g, _mesh.Color.b, value.a);
            if (_text != null)
                _text.Color = new Color(_text.Color.r, _text.Color.g, _text.Color.b, value.a);
        }
    }
}

/// <summary>
/// Help cloud for the report screen, opened from the hint button.
/// </summary>
public class ReputationTutorial : TalkCloud
{

    public ReputationTutorial() { }

    /// <summary>
    /// Stacks four localized lines, keys Tutorial.RepHint1 to RepHint4, in a panel wrapped in a
    /// cloud anchored upper-left at localPosition. The cloud is animated in and returned.
    /// </summary>
    public static TalkCloud Create(GameObject parent, Vector3 localPosition)
    {
        var stack = new GameObject("Panel").AddComponent<StackPanel>();
        stack.SortingOrder = 3;
        stack.Load();

        for (int i = 1; i < 5; i++)
        {

            var text = new GameObject("Text").AddComponent<KText>();
            text.FontPath = "Fonts/Myrad/Myrad30data";
            text.Text = LangLibrary.GetText("Tutorial.RepHint" + i);

            if (i == 3)
            {
               
                // Fills in 20000 through Help.MoneyFormat. That is the same per-point bonus
                // UpdatePanelAsync pays above reputation 10.
                text.Text = string.Format(Help.MoneyFormat, text.Text, 20000);
            }

            text.Color = Color.white;
            text.AnchorPoint = TextAnchor.MiddleLeft;
            text.Formatting = true;
            // Lines wrap at 65% of the target screen width.
            text.MaxWidth = (int)(Help.TargetScreenSize.x * 0.65f);
            text.Load();

            if (i == 2)
            {
                var singleStackPanel = new GameObject("WarningHint").AddComponent<StackPanel>();
                singleStackPanel.Offset = 5;
                singleStackPanel.SortingOrder = 3;
                singleStackPanel.AddChild(text);
                var xs = new GameObject("xs").AddComponent<KText>();
                xs.AnchorPoint = TextAnchor.MiddleLeft;
                xs.FontPath = "Fonts/Rodchenko/Rodchenko40-regulardata";
                xs.Color = Palette.Red;
                xs.Text = "";
                for (int x = 0; x < 3; x++)
                {
                    xs.Text += "X";
                }
                xs.Load();

                singleStackPanel.AddChild(xs);
                singleStackPanel.Sort();

                stack.AddChild(singleStackPanel);
            }
            else if (i == 3)
            {
                var singleStackPanel = new GameObject("WarningHint").AddComponent<StackPanel>();
                singleStackPanel.Offset = 5;
                singleStackPanel.SortingOrder = 3;
                singleStackPanel.AddChild(text);
                var xs = new GameObject("xs").AddComponent<KText>();
                xs.AnchorPoint = TextAnchor.MiddleLeft;
                xs.FontPath = "Fonts/Rodchenko/Rodchenko40-regulardata";
                xs.Color = Palette.Gold;
                xs.Text = string.Format(Help.MoneyFormat, "X = {0:N0}$", 20000);
                xs.Load();

                singleStackPanel.AddChild(xs);
                singleStackPanel.Sort();

                stack.AddChild(singleStackPanel);

            }
            else
            {
                stack.AddChild(text);
            }

        }

        // Sorting after all children are added fixes their layout before the cloud measures the
        // panel.
        stack.Sort();

        TalkCloud cloud = Create(parent, stack, localPosition, "Atlases/Gameplay/Gameplay", "Cloud", Palette.Darkness, true, false, true, true, tk2dBaseSprite.Anchor.UpperLeft);
        cloud.AnimateIn();
        return cloud;
    }

}
