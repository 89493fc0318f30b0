/*
 * Builds and drives a quest panel that slides in from the right screen edge. A tab button toggles
 * it, and a per-frame Update mirrors QuestManager state into it. Load creates every child once.
 * SetWaitingView and SetQuestView then rebuild the StackPanel's contents whenever a quest appears
 * or is cleared. On completion, CompleteQuest chains Show, a stamp, staggered reward effects and
 * Hide, and only at the end does it clear the quest. The _isCompleting flag keeps button presses
 * from interrupting that chain.
 */
using System;
using UnityEngine;
using TouchScript.Gestures;

using Alpha;
using Alpha.WorldLibrary;
using Action = System.Action;

public class QuestControl : KGUI
{
    /// <summary>
    /// Lazily filled by Instance; holds the single control that owns the panel and its button.
    /// </summary>
    private static QuestControl _instance;

    /// <summary>
    /// Chooses the panel layout: Waiting shows a countdown until the next quest, and ActiveQuest
    /// shows the quest text, progress and reward.
    /// </summary>
    public enum Status
    {
        ActiveQuest,
        Waiting
    }

    /// <summary>
    /// Sorting order given to every sprite and text created here.
    /// </summary>
    public const int ORDER = 2;
    /// <summary>
    /// How far the control moves left when shown, so that much of the 370-wide back becomes
    /// visible.
    /// </summary>
    public const int WIDTH = 320;
    /// <summary>
    /// Left shift of the stacked content inside the back.
    /// </summary>
    public const int OFFSET = 25;

    private RectMesh _back;
    private BoxCollider2D _collider;

    private StackPanel _panel;

    private KSprite _icon;

    private KText _timer;
    private KText _text;

    private KText _progress;
    
    /// <summary>
    /// Spacer inside the stack; its height is 250 in the waiting layout and 100 in the quest
    /// layout.
    /// </summary>
    private PanelOffset _offset;

    private KText _rewardTitle;

    private KSprite _rewardIcon;

    private KSprite _rewardBack;

    private KText _rewardText;

    /// <summary>
    /// Tab button parented to this control, so it slides out together with the panel.
    /// </summary>
    public KSpriteButton _button;

    private KSprite _star;
    
    /// <summary>
    /// True while the panel is off screen. Show with autoClose leaves it true, so the back's tap
    /// handler ignores taps during a completion.
    /// </summary>
    public bool IsHidden = true;
    /// <summary>
    /// Guard for HideButton, HideButtonImmediately and ShowButton, so repeated calls don't restart
    /// the button's motion.
    /// </summary>
    public bool IsButtonHidden = false;

    // Set from CompleteQuest until its last coin has hidden the panel and cleared the quest.
    private bool _isCompleting;

    /// <summary>
    /// Compared in Update with whether QuestManager has a current quest, to decide when to switch
    /// layouts.
    /// </summary>
    public Status CurrentStatus = Status.ActiveQuest;

	public static QuestControl Instance {
		get {
			// The first access builds the whole hierarchy through Load, so any member reached
			// through Instance is already set up.
			if(_instance == null) {
                GameObject controlObject = new GameObject("QuestControl");
                _instance = controlObject.AddComponent<QuestControl>();
    
                _instance.Load();
			}

			return _instance;
		}
	}
    
    /// <summary>
    /// Creates the back, the stack, its children and the tab button. The panel starts hidden, with
    /// only the button on screen.
    /// </summary>
    public override void Load ()
    {
        base.Load();

        CurrentStatus = QuestManager.Instance.CurrentQuest == null ? Status.Waiting : Status.ActiveQuest;

        // The control's origin sits on the right screen edge at mid height, which is the hidden
        // position that Hide returns to.
        transform.position = new Vector3(Help.TargetScreenMax.x, Help.ScreenCenter.y, 0);
        
        _back = new GameObject("Back").AddComponent<RectMesh>();
        _back.transform.parent = transform;
        // The 370-wide back is centred 185 to the right, so it spans local x 0 to 370 and lies
        // entirely past the screen edge while hidden.
        _back.transform.localPosition = new Vector3(185, 0, 0);
        _back.SortingOrder = ORDER;
        _back.Build(new Vector3(370, Help.TargetScreenSize.y, 0), Palette.Red);

        _collider = _back.gameObject.AddComponent<BoxCollider2D>();
        // The collider cancels the back's 185 offset, so it is centred on the control's origin and
        // is screen-sized. It stays disabled until Show, so taps only reach it while the panel is
        // out.
        _collider.size = Help.TargetScreenSize;
        _collider.center = new Vector2(-185, 0);
        _collider.enabled = false;

        _back.gameObject.AddComponent<TapGesture>().StateChanged += delegate (object sender, GestureStateChangeEventArgs e) {
            // Only a finished tap on a visible panel closes it.
            if(IsHidden || e.State != Gesture.GestureState.Ended) {
                return;
            }
            Hide();
        };

        _panel = new GameObject("Panel").AddComponent<StackPanel>();
        _panel.transform.parent = _back.transform;
        // The slightly negative z puts the stack in front of the back.
        _panel.transform.localPosition = new Vector3(-OFFSET, 0, -0.1f);
        _panel.SortingOrder = ORDER;
        _panel.Load();

        _icon = new GameObject("Icon").AddComponent<KSprite>();
        _icon.CollectionPath = "Atlases/Gameplay/Gameplay";
        _icon.SpritePath = "Timer";

        _timer = new GameObject("Timer").AddComponent<KText>();
        _timer.FontPath = "Fonts/Rodchenko/Rodchenko40-regulardata";
        _timer.Text = "00:00:00";
        _timer.Load();

        _text = new GameObject("Text").AddComponent<KText>();
        _text.Formatting = true;
        _text.MaxWidth = 288;
        _text.FontPath = "Fonts/Myrad/Myrad30data";
        _text.Color = Color.black;
        
        _offset = new GameObject("Offset").AddComponent<PanelOffset>();

        _rewardIcon = new GameObject("RewardIcon").AddComponent<KSprite>();
        _rewardIcon.CollectionPath = "Atlases/Gameplay/Gameplay";
        _rewardIcon.SpritePath = "Reward";

        _rewardTitle = new GameObject("Title").AddComponent<KText>();
        _rewardTitle.FontPath = "Fonts/Myrad/Myrad30data";
        _rewardTitle.Text = LangLibrary.GetText("Quests.Reward");
        _rewardTitle.Color = Color.black;
        
        // Loads the children created above; the children that depend on a quest are created later
        // in SetQuestView.
        _icon.Load();
        _timer.Load();
        _text.Load();
        _offset.Load();
        _rewardIcon.Load();
        _rewardTitle.Load();

        // Fills the stack for the current state before the back is deactivated, so the panel is
        // ready on its first Show.
        if(CurrentStatus == Status.ActiveQuest) {
            SetQuestView();
        } else {
            SetWaitingView();
        }

        _back.gameObject.SetActive(false);

        _button = new GameObject("QuestButton").AddComponent<KSpriteButton>();
        _button.transform.parent = transform;
        _button.SortingOrder = ORDER;
        _button.CollectionPath = "Atlases/Gameplay/Gameplay";
        _button.NormalSpritePath = "QuestButton";
        _button.NormalColor = Palette.Red;
        _button.IsPressBounce = false;
        _button.Load();
        // Half the button's width to the left of the origin leaves its right edge flush with the
        // screen edge. Its y lines up with GameConst.GUI_BOTTOM relative to screen centre.
        _button.transform.localPosition = new Vector3(_button.Size.x * -0.5f, GameConst.GUI_BOTTOM - Help.ScreenCenter.y, 0);

        _button.OnPressed += delegate {
            // A Show or Hide would stop the completion's actions before they clear the quest.
            if(_isCompleting) {
                // A press during completion is dropped.
                return;
            }
            if(IsHidden) {
                Show();
            } else {
                Hide();
            }
        };

        FlickGesture flick = _button.gameObject.AddComponent<FlickGesture>();
        flick.StateChanged += delegate (object sender, GestureStateChangeEventArgs e) {
            if(e.State == Gesture.GestureState.Ended) {
                // A flick with negative x (toward the screen) goes through the same press handler,
                // so it toggles the panel exactly as a tap does.
                if(flick.ScreenFlickVector.x < 0) {
                    _button.SimulatePress();
                }
            }
        };
        
        _star = new GameObject("Star").AddComponent<KSprite>();
        _star.transform.parent = _button.transform;
        _star.transform.localPosition = new Vector3(0, 0, -0.1f);
        _star.SortingOrder = ORDER;
        _star.CollectionPath = "Atlases/Gameplay/Gameplay";
        _star.SpritePath = "QuestStar";
        _star.Load();
    }

    /// <summary>
    /// Pushes an order change to the children created so far. The null checks cover the progress
    /// and reward parts, which exist only after SetQuestView has run once.
    /// </summary>
    public override int SortingOrder {
		get {
            return base.SortingOrder;
        }
        set {
            if(_back != null) {
                _back.SortingOrder = value;
            }

            if(_panel != null) {
                _panel.SortingOrder = value;
            }

            if(_progress != null) {
                _progress.SortingOrder = value;
            }

            if(_rewardBack != null) {
                _rewardBack.SortingOrder = value;
            }

            if(_rewardText != null) {
                _rewardText.SortingOrder = value;
            }

            if(_rewardTitle != null) {
                _rewardTitle.SortingOrder = value;
            }

            base.SortingOrder = value;
        }
    }


    /// <summary>
    /// Runs each frame. It refreshes the countdown, switches layout when the quest appears or
    /// disappears, updates progress, starts the completion sequence and applies a new quest's text.
    /// </summary>
    public void Update ()
    {
        Status tempStatus = CurrentStatus;
        TimeSpan timeLeft = QuestManager.Instance.TimeLeft;

        // Total hours are not wrapped at 24. For example, 1 day 2 h 3 min 4 s shows as 26:03:04,
        // and the hours are not zero-padded.
        _timer.Text = string.Format("{0}:{1}:{2}", (int) timeLeft.TotalHours, timeLeft.Minutes.ToString("00"), timeLeft.Seconds.ToString("00"));

        // The layout switch comes before the progress update. Losing the quest deactivates
        // _progress first, so the block below never reads a null CurrentQuest.
        if(QuestManager.Instance.CurrentQuest == null) {
            if(CurrentStatus == Status.ActiveQuest) {
                SetWaitingView();
            }
        } else if(CurrentStatus == Status.Waiting) {
            SetQuestView();
        }

        // activeInHierarchy also depends on the back being active, so progress text is only
        // rebuilt while the panel is shown.
        if(_progress != null && _progress.gameObject.activeInHierarchy) {
            string separator = QuestManager.Instance.CurrentQuest.Separator != null ? LangLibrary.GetText(QuestManager.Instance.CurrentQuest.Separator) : "/";
            separator = "{0} " + separator + " {1}";
            // Progress counts from the quest's starting value. With start 100, current 150 and
            // target 300, the text reads "50 / 200", or uses the localised separator when the
            // quest names one.
            _progress.Text = string.Format(separator, Help.FormatMoney(QuestManager.Instance.CurrentValue - QuestManager.Instance.StartingValue), Help.FormatMoney(QuestManager.Instance.TargetValue - QuestManager.Instance.StartingValue));
        }
        if(QuestManager.Instance.QuestCompleted) {
            CompleteQuest();
        }

        // If the layout changed this frame, the flag is left set and handled on a later frame,
        // once the status matches its value from the start of the frame.
        if(QuestManager.Instance.NewQuestCreated && CurrentStatus == tempStatus && CurrentStatus == Status.ActiveQuest) {
            QuestManager.Instance.NewQuestCreated = false;

            _text.Text = string.Format(LangLibrary.GetText(QuestManager.Instance.CurrentQuest.Key), QuestManager.Instance.CurrentQuest.TargetValue);
            _rewardText.Text = string.Format("+{0} {1}", QuestManager.Instance.CurrentQuest.Reward, LangLibrary.GetNumeral(QuestManager.Instance.CurrentQuest.Reward, "Consul.OneAdvice", "Consul.FewAdvices", "Consul.ManyAdvices"));

            // The stack is re-sorted because the new text can change its height. The icon is then
            // nudged down by 20 after the sort, in the same way SetQuestView does.
            _panel.Sort();

            _icon.transform.Translate(0, -20, 0);
        }
    }

    /// <summary>
    /// Clears QuestCompleted first so that Update starts the sequence only once. The panel, button
    /// and back then turn gold and the panel slides in without marking itself open. The stamp and
    /// one effect per reward unit follow. The final effect hides the panel, restores red and clears
    /// the quest. Only the effect with index Reward - 1 does that last step, so the sequence relies
    /// on Reward being at least 1 to finish.
    /// </summary>
    private void CompleteQuest()
    {
        QuestManager.Instance.QuestCompleted = false;
        _isCompleting = true;

        _back.Color = Palette.Gold;
        _button.NormalColor = Palette.Gold;
        // Stops any slide or fade on the button before its colour is set directly.
        _button.StopAllActions();
        Animations.ApplyColor(_button, Palette.Gold, 0);
        
        Show(0, true, delegate {
            KSprite stamp = new GameObject("Stamp").AddComponent<KSprite>();
            stamp.transform.parent = _back.transform;
            stamp.SortingOrder = ORDER;
            // The stamp is placed relative to the quest text, 15 right and 50 down, and slightly
            // in front.
            stamp.transform.localPosition = _text.transform.localPosition + new Vector3(15, -50, -0.2f);
            stamp.CollectionPath = "Atlases/Gameplay/Gameplay";
            stamp.SpritePath = "Stamp";
            stamp.Load();

            Animations.Stamp(stamp, delegate {
                // Effects start 0.5 s apart. With Reward 3 they start at 0, 0.5 and 1.0 s, and
                // each starts at the reward icon's world position.
                for(int i = 0; i < QuestManager.Instance.CurrentQuest.Reward; i++) {
                    KSprite eff = new GameObject("Effect").AddComponent<KSprite>();
                    eff.CollectionPath = "Atlases/Gameplay/Gameplay";
                    eff.SpritePath = "ConsulButton";
                    eff.SortingOrder = ORDER;
                    eff.transform.position = _rewardIcon.transform.position;
                    eff.Load();

                    if(i != QuestManager.Instance.CurrentQuest.Reward - 1) {
                        // This fade runs in parallel with the scale-up below; both take 0.5 s, so
                        // the effect grows to double size while turning transparent.
                        eff.RunAction(
                            new ActionSequence(
                                new ActionDelay(0.5f * i),
                                new ActionColorTo(new Color(1, 1, 1, 0), 0.5f)
                            )
                        );
                        eff.RunAction(
                            new ActionSequence(
                                new ActionDelay(0.5f * i),
                                new ActionScaleTo(2, 0.5f),
                                new ActionCallFunc(delegate {
                                    // Restores full opacity and size before the drop, so the
                                    // effect is visible while it falls.
                                    eff.Color = new Color(1, 1, 1, 1);
                                    eff.transform.localScale = new Vector3(1, 1, 1);
                                }),
                                new ActionEaseExponentialIn(
                                    new ActionPositionDropTo(new Vector3(Help.ScreenCenter.x, Help.TargetScreenZero.y - eff.Size.y * 0.5f, eff.transform.position.z), 0.5f, 2)
                                ),
                                new ActionDelay(0.5f),
                                new ActionCallFunc(delegate {
                                    GameObject.Destroy(eff.gameObject);
                                })
                            )
                        );
                    } else {
                        // The last effect follows the same path as the others, but its final step
                        // closes the panel and resets the completion state.
                        eff.RunAction(
                            new ActionSequence(
                                new ActionDelay(0.5f * i),
                                new ActionColorTo(new Color(1, 1, 1, 0), 0.5f)
                            )
                        );
                        eff.RunAction(
                            new ActionSequence(
                                new ActionDelay(0.5f * i),
                                new ActionScaleTo(2, 0.5f),
                                new ActionCallFunc(delegate {
                                    eff.Color = new Color(1, 1, 1, 1);
                                    eff.transform.localScale = new Vector3(1, 1, 1);
                                }),
                                new ActionEaseExponentialIn(
                                    new ActionPositionDropTo(new Vector3(Help.ScreenCenter.x, Help.TargetScreenZero.y - eff.Size.y * 0.5f, eff.transform.position.z), 0.5f, 2)
                                ),
                                new ActionDelay(0.5f),
                                new ActionCallFunc(delegate {
                                    // Hide runs the callback before deactivating the back.
                                    // Clearing CurrentQuest here lets the next Update switch to
                                    // the waiting layout.
                                    Hide(delegate {
                                        GameObject.Destroy(stamp.gameObject);
                                        
                                        _back.Color = Palette.Red;
                                        _button.NormalColor = Palette.Red;
                                        Animations.ApplyColor(_button, Palette.Red, 0);
                                        
                                        QuestManager.Instance.CurrentQuest = null;
                                        _isCompleting = false;

                                        GameObject.Destroy(eff.gameObject);
                                    });
                                })
                            )
                        );
                    }
                }
            });
        });
    }

    /// <summary>
    /// Rebuilds the stack for the period between quests. The parts used only by the quest layout
    /// are hidden rather than destroyed, so SetQuestView can reuse them.
    /// </summary>
    private void SetWaitingView()
    {
        CurrentStatus = Status.Waiting;

        _panel.Clear();

        // Undoes the 0.7 scale that SetQuestView applies to the icon.
        _icon.transform.localScale = new Vector3(1, 1, 1);
        _icon.SpritePath = "Timer";

        _text.Text = LangLibrary.GetText("Quests.Wait");

        _timer.Color = Color.black;

        if(_progress != null) {
            _progress.gameObject.SetActive(false);
        }
        
        _rewardIcon.SpritePath = "Reward";

        if(_rewardBack != null) {
            _rewardBack.gameObject.SetActive(false);
        }

        _offset.Height = 250;
        
        // The order of AddChild calls sets the top-to-bottom order that Sort lays out.
        _panel.AddChild(_icon);
        _panel.AddChild(_text);
        _panel.AddChild(_timer);
        _panel.AddChild(_offset);
        _panel.AddChild(_rewardTitle);
        _panel.AddChild(_rewardIcon);
        _panel.Sort();
    }

    /// <summary>
    /// Rebuilds the stack for an active quest. It requires QuestManager.CurrentQuest to be
    /// non-null, because it reads the quest's key, target and reward. The progress text and the
    /// reward badge are created on the first call and reactivated later.
    /// </summary>
    private void SetQuestView()
    {
        CurrentStatus = Status.ActiveQuest;

        _panel.Clear();

        _icon.SpritePath = "Star";

        _text.Text = string.Format(LangLibrary.GetText(QuestManager.Instance.CurrentQuest.Key), QuestManager.Instance.CurrentQuest.TargetValue);

        _timer.Color = Color.white;

        if(_progress == null) {

            _progress = new GameObject("Progress").AddComponent<KText>();
            _progress.FontPath = "Fonts/Rodchenko/Rodchenko40-regulardata";
            _progress.Color = Color.black;
            // Placeholder only; Update rewrites it with real values while the panel is shown.
            _progress.Text = string.Format("0 / 0");
            _progress.Formatting = true;
            _progress.MaxWidth = 288;
            _progress.Load();
        
        } else {
            _progress.gameObject.SetActive(true);
        }
        _rewardIcon.SpritePath = "ConsulButton";
        
        _offset.Height = 100;

        if(_rewardBack == null) {
            _rewardBack = new GameObject("Back").AddComponent<KSprite>();
            // Parenting to the reward icon makes the badge follow the icon wherever the stack
            // places it. Its y sits 10 above the icon's bottom edge.
            _rewardBack.transform.parent = _rewardIcon.transform;
            _rewardBack.SortingOrder = ORDER;
            _rewardBack.CollectionPath = "Atlases/Gameplay/Gameplay";
            _rewardBack.SpritePath = "RewardBack";
            _rewardBack.Load();
            _rewardBack.transform.localPosition = new Vector3(7, _rewardIcon.Size.y * -0.5f + 10, -0.1f);

            _rewardText = new GameObject("Reward").AddComponent<KText>();
            _rewardText.transform.parent = _rewardBack.transform;
            _rewardText.transform.localPosition = new Vector3(0, 0, -0.1f);
            _rewardText.transform.Rotate(new Vector3(0, 0, 7.74f));
            _rewardText.SortingOrder = ORDER;
            _rewardText.FontPath = "Fonts/Rodchenko/Rodchenko29-regulardata";
            _rewardText.Text = string.Format("+{0} {1}", QuestManager.Instance.CurrentQuest.Reward, LangLibrary.GetNumeral(QuestManager.Instance.CurrentQuest.Reward, "Consul.OneAdvice", "Consul.FewAdvices", "Consul.ManyAdvices"));
            _rewardText.Color = Color.black;
            _rewardText.Load();
        } else {
            _rewardBack.gameObject.SetActive(true);
            _rewardText.Text = string.Format("+{0} {1}", QuestManager.Instance.CurrentQuest.Reward, LangLibrary.GetNumeral(QuestManager.Instance.CurrentQuest.Reward, "Consul.OneAdvice", "Consul.FewAdvices", "Consul.ManyAdvices"));
        }

        // Unlike the waiting layout, the timer goes above the text here, and progress comes right
        // after the text.
        _panel.AddChild(_icon);
        _panel.AddChild(_timer);
        _panel.AddChild(_text);
        _panel.AddChild(_progress);
        _panel.AddChild(_offset);
        _panel.AddChild(_rewardTitle);
        _panel.AddChild(_rewardIcon);
        _panel.Sort();

        // Scaling and moving after Sort changes only the icon's look, not the spacing the stack
        // computed.
        _icon.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        _icon.transform.Translate(0, -20, 0);
    }

    /// <summary>
    /// Re-reads every language-dependent string. The reward text is only touched when a quest
    /// exists, because _rewardText is created by SetQuestView.
    /// </summary>
    public void UpdateLocalization()
    {
        _text.Text = QuestManager.Instance.CurrentQuest == null ? LangLibrary.GetText("Quests.Wait") : string.Format(LangLibrary.GetText(QuestManager.Instance.CurrentQuest.Key), QuestManager.Instance.CurrentQuest.TargetValue);
        if(QuestManager.Instance.CurrentQuest != null) {
            _rewardText.Text = string.Format("+{0} {1}", QuestManager.Instance.CurrentQuest.Reward, LangLibrary.GetNumeral(QuestManager.Instance.CurrentQuest.Reward, "Consul.OneAdvice", "Consul.FewAdvices", "Consul.ManyAdvices"));
        }
        _rewardTitle.Text = LangLibrary.GetText("Quests.Reward");
    }

    /// <summary>
    /// Marks the panel closed at once and disables the back's collider. It then cancels any running
    /// slide and eases back to the origin, so the back lies past the screen edge. The callback runs
    /// before the back is deactivated.
    /// </summary>
    public void Hide(Action callBack = null) {
        IsHidden = true;
        _collider.enabled = false;
        StopAllActions();
        RunAction(
            new ActionSequence(
                new ActionEaseBackIn(
                    new ActionPositionTo(new Vector3(Help.TargetScreenMax.x, Help.ScreenCenter.y, 0), 0.3f),
                    1.70158f
                ),
                new ActionCallFunc(delegate {
                    if(callBack != null) {
                        callBack();
                    }
                    _back.gameObject.SetActive(false);
                })
            )
        );
    }

    /// <summary>
    /// Moves the origin WIDTH to the left after the delay, so the back, spanning local 0 to 370,
    /// covers the last 320 units of the screen. With autoClose, IsHidden stays true and the panel
    /// is not treated as opened.
    /// </summary>
    public void Show(float delay = 0, bool autoClose = false, Action callBack = null) {
        if(!autoClose) {
            IsHidden = false;
        }
        _back.gameObject.SetActive(true);
        _collider.enabled = true;
        // Cancels a Hide in progress. This is also why the completion chain blocks button presses.
        StopAllActions();
        RunAction(
            new ActionSequence(
                new ActionDelay(delay),
                new ActionEaseBackIn(
                    new ActionPositionTo(new Vector3(Help.TargetScreenMax.x - WIDTH, Help.ScreenCenter.y, 0), 0.3f),
                    1.70158f
                ),
                new ActionCallFunc(delegate {
                    // The first time the panel finishes sliding in, the quest tutorial flag is
                    // cleared and a tutorial step is queued, so this happens only once per player.
                    if(Player.RealPlayer.IsQuestTutorial) {
                        Player.RealPlayer.IsQuestTutorial = false;
                        TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Quests"), LangLibrary.GetTutorial("dictator_tutorial_17"));
                    }

                    if(callBack != null) {
                        callBack();
                    }
                })
            )
        );
    }

    /// <summary>
    /// Fades the button and its star to transparent over 0.5 s, keeping the button's colour. The
    /// button is disabled at once, not at the end of the fade.
    /// </summary>
    public void FadeOutButton() {
        _button.StopAllActions();
        _button.RunAction(new ActionColorTo(new Color(_button.Color.r, _button.Color.g, _button.Color.b, 0), 0.5f));
        _button.State = KButton.KButtonState.Disabled;

        _star.RunAction(new ActionColorTo(new Color(1, 1, 1, 0), 0.5f));
    }

    /// <summary>
    /// Reverses FadeOutButton: it restores full opacity and re-enables the button immediately.
    /// </summary>
    public void FadeInButton() {
        _button.StopAllActions();
        _button.RunAction(new ActionColorTo(new Color(_button.Color.r, _button.Color.g, _button.Color.b, 1), 0.5f));
        _button.State = KButton.KButtonState.Normal;

        _star.RunAction(new ActionColorTo(new Color(1, 1, 1, 1), 0.5f));
    }

    /// <summary>
    /// Places the button's centre half its width past the right screen edge, so it is fully off
    /// screen, with no animation.
    /// </summary>
    public void HideButtonImmediately() {
        if(IsButtonHidden) {
            return;
        }
        IsButtonHidden = true;
        _button.transform.position = new Vector3(Help.TargetScreenMax.x + _button.Size.x * 0.5f, _button.transform.position.y, -0.1f);
    }

    /// <summary>
    /// Slides the button to the same off-screen spot as HideButtonImmediately. It is disabled only
    /// while moving and becomes pressable again once it arrives.
    /// </summary>
    public void HideButton() {
        if(IsButtonHidden) {
            return;
        }
        IsButtonHidden = true;
        _button.StopAllActions();
        _button.State = KButton.KButtonState.Disabled;
        _button.RunAction(
            new ActionSequence(
            new ActionEaseExponentialIn(
                new ActionPositionTo(Help.TargetScreenMax.x + _button.Size.x * 0.5f, _button.transform.position.y, 0, 0.5f)
            ),
            new ActionCallFunc(delegate {
                _button.State = KButton.KButtonState.Normal;
            })
        )
        );
    }

    /// <summary>
    /// Brings the button back so its right edge meets the screen edge, with a bounce after the
    /// optional delay. Presses are blocked until the move ends.
    /// </summary>
    public void ShowButton(float delay = 0) {
        if(!IsButtonHidden) {
            return;
        }
        IsButtonHidden = false;
        _button.StopAllActions();
        _button.State = KButton.KButtonState.Disabled;
        _button.RunAction(
            new ActionSequence(
                new ActionDelay(delay),
                new ActionEaseBounceOut(
                    new ActionPositionTo(Help.TargetScreenMax.x - _button.Size.x * 0.5f, _button.transform.position.y, 0, 0.5f)
                ),
                new ActionCallFunc(delegate {
                    _button.State = KButton.KButtonState.Normal;
                })
            )
        );
    }
}
