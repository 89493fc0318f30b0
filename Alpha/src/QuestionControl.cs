using System;
using System.Collections;
using UnityEngine;

using Alpha;
using Alpha.Bindings;
using Action = System.Action;

/// <summary>
/// The question control contains header, text and that buttons that are getting appear on the window.
/// </summary>
public class QuestionControl : KText
{
	/// <summary>
	/// Multicast hooks. LoadQuestion adds to them with += and this class never resets them. Each
	/// runs before payment, and only when Help.IsEnoughMoney accepts the answer.
	/// </summary>
	public Action YesAction;
	public Action NoAction;

	/* CONSTANTS */
	/// <summary>
	/// The height of the buttons.
	/// </summary>
	private const int BUTTONS_HEIGHT = 190;

	/* FIELDS */
	/* PRIVATE */
	/// <summary>
	/// The header.
	/// </summary>
	private QuestionHeader _header;
	/// <summary>
	/// The yes button.
	/// </summary>
	private KFullwidthButton _yesButton;
	/// <summary>
	/// The no button.
	/// </summary>
	private KFullwidthButton _noButton;
	/// <summary>
	/// The consul's button
	/// </summary>
	private ConsulButton _consul;
	/// <summary>
	/// Hint that shows reputation grow, lose
	/// </summary>
	private ReputationHint _yesHint, _noHint;
	/// <summary>
	/// The target from question.
	/// </summary>
	private Target _target;
	/// <summary>
	/// The question representing by control.
	/// </summary>
	private Question _question;
	/// <summary>
	/// The is question runned from consul.
	/// </summary>
	private bool _isActiveConsul;
	/// <summary>
	/// The is question without reputation changing on window.
	/// </summary>
	private bool _withoutReputation;
	/// <summary>
	/// The is question runs without fee.
	/// </summary>
	private bool _withoutFee;
	/// <summary>
	/// The is question from plot.
	/// </summary>
	private bool _isPlot;

	/* METHODS */
	/// <summary>
	/// Loads the control from base params only.
	/// </summary>
	/// <exception cref="System.NotSupportedException">Loading QuestionControl without parameters doesn't supported!</exception>
	public override void Load()
	{
		// Only the parameterised Load overloads are supported, because this control needs a
		// question to build.
		throw new NotSupportedException("Loading QuestionControl without parameters doesn't supported!");
	}

	/// <summary>
	/// Loads the question control with params.
	/// </summary>
	/// <param name="question">The question for representing from.</param>
	/// <param name="target">The target of the question or null if it is a consul's question.</param>
	/// <param name="withoutReputation">If set to <c>true</c> window closing is animationed simularly and the reputation change message will be not appeared.</param>
	/// <param name="withActiveConsul">If set to <c>true</c> the question is runned from consul and the special effects will be occured.</param>
	/// <param name="withoutFee">If set to <c>true</c> the question will be runned without fee.</param>
	public void Load(Question question, Target target = null, bool withoutReputation = false, bool withActiveConsul = false, bool withoutFee = false)
	{
		_question = question;
		_withoutReputation = withoutReputation;
		_withoutFee = withoutFee;
		_isActiveConsul = withActiveConsul;

		NativePosition(0.5f, 0.65f, -2f);
		AnchorPoint = TextAnchor.MiddleCenter;
		FontPath = "Fonts/Myrad/Myrad36data";
		Formatting = true;
		// Text wraps at 90% of the screen width.
		MaxWidth = Help.ScreenSize.x * 0.9f;
		Color = Color.black;

		// Создаем шапку
		_header = new GameObject("Header").AddComponent<QuestionHeader>();
		_header.transform.parent = transform;
		_header.transform.localPosition = new Vector3(0, 150, 0);
		_header.Load(target);

		// Создаем кнопку да
		_yesButton = new GameObject("YesButton").AddComponent<KFullwidthButton>();
		_yesButton.transform.parent = transform;
		_yesButton.transform.localPosition = new Vector3(0, -205, 0);
		_yesButton.Size = new Vector3(Help.TargetScreenSize.x, BUTTONS_HEIGHT, 0);
		_yesButton.FontPath = "Fonts/Myrad/Myrad40data";
		_yesButton.ScaleFactor = 0.97f;
		_yesButton.OnPressed += YesButtonPressed;
		_yesButton.ClickSfx = SceneController.Instance.AudioManager.GetAudioClip("Audio/SFX/ui_decision_accept", true);
		_yesButton.Load();
		_yesButton.IsManualFlip = true;

		// Создаем отрицательную кнопку
		_noButton = new GameObject("NoButton").AddComponent<KFullwidthButton>();
		_noButton.transform.parent = transform;
		// Place the no button one button height (BUTTONS_HEIGHT, 190) below the yes button, which
		// sits at y = -205.
		_noButton.transform.localPosition = _yesButton.transform.localPosition;
		_noButton.transform.Translate(0, -_yesButton.Size.y, 0);
		_noButton.Size = new Vector3(Help.TargetScreenSize.x, BUTTONS_HEIGHT, 0);
		_noButton.FontPath = "Fonts/Myrad/Myrad40data";
		_noButton.ScaleFactor = 0.97f;
		_noButton.NormalColor = Palette.DarkRed;
		_noButton.OnPressed += NoButtonPressed;
		_noButton.ClickSfx = SceneController.Instance.AudioManager.GetAudioClip("Audio/SFX/ui_decision_deny", true);
		_noButton.Load();
		_noButton.IsManualFlip = true;
        
        // The consul button is not created during the question tutorial, so later code has to
        // handle _consul being null.
        if (!Player.RealPlayer.IsQuestionTutorial)
        {
            _consul = new GameObject("Consul").AddComponent<ConsulButton>();
            _consul.transform.parent = transform;
            _consul.NativePosition(0.5f, GameConst.GUI_BOTTOM, -1f);
            _consul.Load();
            // X scale 0 keeps the button collapsed until _consul.Show() runs.
            _consul.transform.localScale = new Vector3(0, 1, 1);
        }

		// Вопрос
		Text = LangLibrary.GetText(_question.Text);

		// A positive cost is labelled as a cost and a negative one as profit, showing the absolute
		// value. For example, Cost -500 adds a "Profit" line with FormatMoney(500). A cost of 0
		// adds no second line.
		_yesButton.Text = LangLibrary.GetText(_question.Positive.Text) + (_question.Positive.Cost != 0 ? string.Format("\n{0}: {1}", _question.Positive.Cost > 0 ? LangLibrary.GetText("Game.Cost") : LangLibrary.GetText("Game.Profit"), Help.FormatMoney(Math.Abs(_question.Positive.Cost))) : string.Empty);
		_noButton.Text = LangLibrary.GetText(_question.Negative.Text) + (_question.Negative.Cost != 0 ? string.Format("\n{0}: {1}", _question.Negative.Cost > 0 ? LangLibrary.GetText("Game.Cost") : LangLibrary.GetText("Game.Profit"), Help.FormatMoney(Math.Abs(_question.Negative.Cost))) : string.Empty);
		
		base.Load();

		// Отслеживаем событие срабатывания консула
		Events.Instance.AddListener<ConsulChangedEvent>(OnConsulCalled);

		// Touch is enabled again only when the fade-in ends.
		AnimateIn();

		// Устанавливаем контролл в ГУИ игры
		Gameplay.Instance.RootControl = this;

		SceneController.Instance.AudioManager.PlaySfx("Audio/SFX/ui_decision_window_appear", true);

        //Проверка обучения
        if (Player.RealPlayer.IsQuestionTutorial)
        {
            // Clear the flag so this step is shown only once.
            Player.RealPlayer.IsQuestionTutorial = false;
            TutorialControl.Instance.AddStep(
                LangLibrary.GetText("Tutorial.Question"),
                LangLibrary.GetTutorial("dictator_tutorial_07"));
        }
        else if (Player.RealPlayer.IsConsulTutorial && !Player.RealPlayer.IsSecondAudienceTutorial)
        {            
            // This branch runs only when IsQuestionTutorial was false, so _consul was created
            // above and the lambda can use it.
            TutorialControl.Instance.AddStep(
                LangLibrary.GetText("Tutorial.Consul"),
                LangLibrary.GetTutorial("dictator_tutorial_10"),
                            () =>
                            {
                                _consul.OnPressed += (sender, e) =>
                                {
                                    Animations.DestroyHand(TutorialHand.Instance);

                                    _yesButton.State = KButton.KButtonState.Normal;
                                    _noButton.State = KButton.KButtonState.Normal;

                                    QuestControl.Instance.gameObject.SetActive(true);
                                    QuestControl.Instance.HideButtonImmediately();
                                };
                            },
                            _consul.transform.position + new Vector3(0,20),
                            true);

            // The answers stay disabled until the consul button is pressed; its handler re-enables
            // them.
            _yesButton.State = KButton.KButtonState.Disabled;
            _noButton.State = KButton.KButtonState.Disabled;
        }

	    // The plot tutorial step is shown once, and only for the target with Id 2000.
	    if (target != null && target.Id == 2000 && Player.RealPlayer.IsPlotTutorial)
	    {
	        Player.RealPlayer.IsPlotTutorial = false;
	        TutorialControl.Instance.AddStep(
                LangLibrary.GetText("Tutorial.Plot"),
                LangLibrary.GetTutorial("dictator_tutorial_14"));
	    }

		// Попробуем вывести рекламу
		AdHelper.ShowStagedInterstitial(1f);
	}

	/// <summary>
	/// Loads the control from the target.
	/// </summary>
	/// <param name="target">The target.</param>
	public void Load(Target target)
	{
		// LoadQuestion always returns false, so withoutFee is false here.
		var mix = LoadQuestion(target);
		Load(_question, target, false, false, mix);
	}

	public void Reload(Target target, bool withoutFee = false)
	{
		var mix = LoadQuestion(target);
		// Here the returned flag goes to withActiveConsul, so that parameter is false.
		Reload(_question, target, false, mix, withoutFee);
	}

	public void Reload(Question question, Target target = null, bool withoutReputation = false, bool withActiveConsul = false, bool withoutFee = false)
	{
		// Order of steps: swap the header and button texts, fade out over 0.3 s, remove the old
		// hints and store the new state while hidden, fade in over 0.3 s, then re-enable the touch
		// that the answer handlers disabled.
		RunAction(new ActionSequence(
			new ActionCallFunc(arg =>
				{
					_header.Reload(target);

					Animations.HorizontalFlip(_yesButton, () =>
						{
							_yesButton.Text = LangLibrary.GetText(question.Positive.Text) + (question.Positive.Cost != 0 ? string.Format("\n{0}: {1}", question.Positive.Cost > 0 ? LangLibrary.GetText("Game.Cost") : LangLibrary.GetText("Game.Profit"), Help.FormatMoney(Math.Abs(question.Positive.Cost))) : string.Empty);
						});

					Animations.HorizontalFlip(_noButton, () =>
						{
							_noButton.Text = LangLibrary.GetText(question.Negative.Text) + (question.Negative.Cost != 0 ? string.Format("\n{0}: {1}", question.Negative.Cost > 0 ? LangLibrary.GetText("Game.Cost") : LangLibrary.GetText("Game.Profit"), Help.FormatMoney(Math.Abs(question.Negative.Cost))) : string.Empty);
						});
				}),
			new ActionColorTo(new Color(Color.r, Color.g, Color.b, 0), 0.3f),
			new ActionCallFunc(arg =>
				{
				    // The hints show the previous question's reputation, so they must go before
				    // the new question is stored.
				    if (_yesHint != null)
				    {
						Destroy(_yesHint.gameObject);
					}

                    if (_noHint != null)
				    {
						Destroy(_noHint.gameObject);
					}

					_question = question;
					_withoutReputation = withoutReputation;
					_withoutFee = withoutFee;
					_isActiveConsul = withActiveConsul;

					Text = LangLibrary.GetText(_question.Text);

					_yesButton.State = KButton.KButtonState.Normal;
					_noButton.State = KButton.KButtonState.Normal;
				}),
			new ActionColorTo(new Color(Color.r, Color.g, Color.b, 1), 0.3f),
			new ActionCallFunc(arg => SceneController.Instance.TouchEnabled = true)));
	}

	/// <summary>
	/// Sets _target and _question. Only the exact types Faction and Disorder are matched, because
	/// GetType compares exactly and subclasses fall through; for any other type, _question keeps
	/// its previous value.
	/// </summary>
	private bool LoadQuestion(Target target)
	{
		_target = target;

        if (target.GetType() == typeof(Faction))
        {
            var faction = target as Faction;
            // A faction whose disorder has run out of turns gets the disorder's plot question. Yes
            // jails the faction and no counts a bribe.
            if (faction.ActiveDisorder != null && faction.ActiveDisorder.TurnsLeft <= 0)
            {
                _isPlot = true;
                _question = faction.ActiveDisorder.Question;
                YesAction = () => faction.SetJailed();
                NoAction = () => Player.RealPlayer.TotalBribes++;
            }
            else
            {
                _question = GetFactionQuestion(faction);
            }
        }
        else if (target.GetType() == typeof(Disorder))
            _question = (target as Disorder).Question;

	    return false;
	}

	protected override void OnDestroy()
	{
		Events.Instance.RemoveListener<ConsulChangedEvent>(OnConsulCalled);
		base.OnDestroy();
	}

	/// <summary>
	/// Called when consul called.
	/// </summary>
	/// <param name="e">The event's args.</param>
	private void OnConsulCalled(ConsulChangedEvent e)
	{
		// Hints are added only when the event's Left is below the player's current Consul value.
		if (e.Left < Player.RealPlayer.Consul)
		{
			_isActiveConsul = true;

			// Создаем хинт
			_yesHint = new GameObject("ConsulHint").AddComponent<ReputationHint>();
			_yesHint.transform.parent = _yesButton.transform;
			_yesHint.transform.localPosition = new Vector3(0, 95, -1);
			_yesHint.Create(_question.Positive.Reputation, true);

			_noHint = new GameObject("ConsulHint").AddComponent<ReputationHint>();
			_noHint.transform.parent = _noButton.transform;
			_noHint.transform.localPosition = new Vector3(0, 95, -1);
			_noHint.Create(_question.Negative.Reputation, false);
		}
	}

	/// <summary>
	/// Called yes button pressed.
	/// </summary>
	/// <param name="sender">The yes button.</param>
	/// <param name="e">Args.</param>
	private void YesButtonPressed(object sender, EventArgs e)
	{
		// Touch stays off until Reload finishes or the control is destroyed.
		SceneController.Instance.TouchEnabled = false;

		// The answer is encoded by sign: a positive Id means yes, and the negated Id means no.
		Events.Instance.Raise(new AnswerEvent(_question.Id));

	    if (_target != null)
	    {
	        if (_target.Id == 3)
	        {
	            // Achievement progress is counted on every press, before payment and whatever its
	            // outcome.
	            AchievementProgress.IncreaseBy(Player.RealPlayer.Achievements.FindAchievement("ForThePeople"), 1);
	        }
	        else if (_target.Id == 5)
	        {
	            AchievementProgress.IncreaseBy(Player.RealPlayer.Achievements.FindAchievement("ForTheFreedom"), 1);
	        }
	    }

	    if (YesAction != null && Help.IsEnoughMoney(_question.Positive, _withoutFee))
			YesAction();

		// Without fee the answer still pays its cost, and is counted and closed as any other.
		if (TryToPay(_question.Positive, true, _withoutFee))
		{
			var faction = _target as Faction;
			if (faction != null)
				Alpha.Bindings.Flurry.LogEvent("Gameplay_Decision", faction.KeyName, "Yes");

			Player.RealPlayer.YesAnswers++;
		}
	}

	/// <summary>
	/// Called no button pressed.
	/// </summary>
	/// <param name="sender">The no button.</param>
	/// <param name="e">Args.</param>
	private void NoButtonPressed(object sender, EventArgs e)
	{
		SceneController.Instance.TouchEnabled = false;

		Events.Instance.Raise(new AnswerEvent(-_question.Id));

		if (NoAction != null && Help.IsEnoughMoney(_question.Negative, _withoutFee))
			NoAction();

		if (TryToPay(_question.Negative, false, _withoutFee))
		{
			var faction = _target as Faction;
			if (faction != null)
				Alpha.Bindings.Flurry.LogEvent("Gameplay_Decision", faction.KeyName, "No");

			Player.RealPlayer.NoAnswers++;
		}
	}

	/// <summary>
	/// Gets the random question from the faction. Faction's question are removed after calling to prevent repeating.
	/// </summary>
	/// <returns>The faction question.</returns>
	/// <param name="faction">The faction.</param>
	private Question GetFactionQuestion(Faction faction)
	{
	    Question question;

        // An empty Questions list leaves no index to read, which throws, so the faction must have
        // at least one question.
        if (faction.Questions.Count == 1)
        {
            question = faction.Questions[0];
        }
        else
        {
            question = faction.Questions[Help.Random.Next(0, faction.Questions.Count)];
        }

        // The question is removed so the same faction does not ask it again.
        faction.Questions.Remove(question);

	    return question;
	}

	/// <summary>
	/// Animates the control in.
	/// </summary>
	private void AnimateIn()
	{
		// Start transparent; the sequence below fades to opaque over 0.5 s.
		Color = new Color(Color.r, Color.g, Color.b, 0); // Прячем надпись
		Animations.HorizontalFlipIn(_yesButton, 0);
		Animations.HorizontalFlipIn(_noButton, 0);

		RunAction(new ActionSequence(
				new ActionColorTo(new Color(Color.r, Color.g, Color.b, 1), 0.5f),
				new ActionCallFunc(arg =>
					{
						SceneController.Instance.TouchEnabled = true;

						// The consul button is offered only for an ordinary question: one with
						// reputation, not consul-run, not a plot, and only when the button exists.
						if (!_withoutReputation && !_isActiveConsul && !_isPlot && _consul != null)
							_consul.Show();
					}),
				new ActionCallFunc(arg =>
					{
						if (_isActiveConsul)
							Events.Instance.Raise(new ConsulChangedEvent(Player.RealPlayer.Consul));
					})));
	}

	/// <summary>
	/// Tries to pay answer to answer's target.
	/// </summary>
	/// <returns><c>true</c>, if to pay was done, <c>false</c> otherwise.</returns>
	/// <param name="answer">The answer.</param>
	/// <param name="positive">If set to <c>true</c> means this is a positive answer.</param>
	/// <param name="withoutFee">If set to <c>true</c> question asked without fee.</param>
	private bool TryToPay(Answer answer, bool positive, bool withoutFee)
	{
		return Help.TryToPay(answer, withoutFee, res =>
			{
				switch (res)
				{
					case Help.TryToPayResult.Secceded:
						
						if (_consul != null)
							_consul.Hide();

						if (positive)
							Animations.HorizontalFlip(_yesButton);
						else
							Animations.HorizontalFlip(_noButton);
						
						// Only answers that pay the player (negative cost) reach the income
						// statistics.
						if (answer.Cost < 0)
							Player.RealPlayer.TotalMoneyIncome -= answer.Cost; // Добавляем к статистическим расчетам
					
						if (!_withoutReputation)
						{
	                        var report = new GameObject("Report").AddComponent<ReportControl>();
	                        report.transform.parent = transform.parent;
	                        report.Load(answer, _withoutFee, _isActiveConsul);

							StartCoroutine(CDestroy(1f));

						    Gameplay.Instance.HideGui();
						}
					    else
					    {
					        // With no reputation report, the next event is chosen right away.
					        Help.ChooseNextEvent();
					    }

                        StartCoroutine(CDestroy(1f));
						break;
					// After an in-app purchase the same answer is pressed again, so payment is
					// retried.
					case Help.TryToPayResult.InAppBought:
						if (positive)
							_yesButton.SimulatePress();
						else
							_noButton.SimulatePress();
						break;
					case Help.TryToPayResult.NotEnough:
						SceneController.Instance.DialogsPool.ShowDialog(RevolutionDialog.Show(true, RevolutionReason.NotEnoughMoney));
						// A zero delay makes CDestroy hide with animation first.
						Destroy(0f);
						break;
				}
			});
	}

	/// <summary>
	/// Hides this control from the screen
	/// </summary>
	/// <param name="callBack">Called when hidden method end</param>
	/// <param name="destroy">If set to <c>true</c> destroy control after hidding.</param>
	private void Hide(Action callBack = null, bool destroy = false)
	{
		RunAction(new ActionColorTo(new Color(Color.r, Color.g, Color.b, 0), 0.3f));
		_header.AnimateOut(0.3f);
		Animations.HorizontalFlipOut(_yesButton, 0);
		Animations.HorizontalFlipOut(_noButton, 0, () =>
			{
				if (callBack != null)
					callBack();

				// Destruction happens in the last flip-out callback, so it waits for the
				// animation.
				if (destroy)
					Destroy(gameObject);
			});

		if (_consul != null)
			_consul.Hide();
	}

	/// <summary>
	/// Destroy this control with the delay.
	/// </summary>
	/// <param name="delay">Delay.</param>
	/// <param name="callBack">Call back.</param>
	public void Destroy(float delay, Action callBack = null)
	{
		StartCoroutine(CDestroy(delay, callBack));
	}

	/// <summary>
	/// CDestroy the  object with delay.
	/// </summary>
	/// <param name="delay">The delay.</param>
	/// <param name="callBack">The call back.</param>
	private IEnumerator CDestroy(float delay = 0, Action callBack = null)
	{
		yield return new WaitForSeconds(delay);

		// Only a zero delay runs the animated Hide and its callback, then waits 1.5 s. A non-zero
		// delay destroys without hiding, and the callback is never called.
		if (delay == 0)
		{
			Hide(callBack);

			yield return new WaitForSeconds(1.5f);
		}

		Destroy(gameObject); 
	}

	/// <summary>
	/// Close the control and IDispose it.
	/// </summary>
	/// <param name="callBack">Called when hide action end</param>
	public override void Close(Action callBack)
	{
		Hide(callBack, true);
	}
}
