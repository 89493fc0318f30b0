using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Alpha;

using Action = System.Action;

/// <summary>
/// A text with Yes and No buttons, or with a single OK. The close callback runs once the dialog has
/// flipped out and reads Answer to learn which button closed it.
/// </summary>
public class SimpleMessage : Dialog {
	private RectMesh _back;
	protected StackPanel _panel;
	protected KText _text;
	private KSimpleButton _yesButton;
	private KSimpleButton _noButton;
	private Color _backColor;

	protected Action _onClose;

	/// <summary>
	/// Elements to animate, in stagger order. True means a vertical flip (starts at x scale 0);
	/// false means a horizontal flip (starts at y scale 0).
	/// </summary>
	protected Dictionary<IActionTarget, bool> _targets;

	/// <summary>
	/// Both buttons can be pressed during the flip-out; only the first press counts.
	/// </summary>
	private bool _isClosing;

	/// <summary>
	/// True when Yes (or OK) closed the message, false for No.
	/// </summary>
	public bool Answer;

	public SimpleMessage() {
	}

	public static SimpleMessage Show(MessageMode mode, Color textColor, Color backColor, Action onClose, string text) {
		SimpleMessage message = new GameObject("SimpleMessage").AddComponent<SimpleMessage>();
		message.Load(mode, textColor, backColor, text);
		message._onClose = onClose;
		return message;
	}

	public void Load(MessageMode mode, Color textColor, Color backColor, string text) {
		_targets = new Dictionary<IActionTarget, bool>();
		_backColor = backColor;

		_back = new GameObject("Back").AddComponent<RectMesh>();
		_back.transform.parent = transform;
		_back.transform.localPosition = new Vector3(0f, 0f, 0f);
		_back.gameObject.layer = 8;
		_back.SortingOrder = 1;

		_panel = new GameObject("Panel").AddComponent<StackPanel>();
		_panel.SortingOrder = 1;
		_panel.Layer = 8;
		_panel.Offset = 30;
		_panel.transform.parent = transform;
		_panel.transform.localPosition = new Vector3(0f, 0f, -1f);
		_panel.Load();

		LoadContent(textColor);

		_text = new GameObject("Text").AddComponent<KText>();
		_text.FontPath = "Fonts/Myrad/Myrad30data";
		_text.Color = textColor;
		_text.Text = text;
		_text.Formatting = true;
		_text.MaxWidth = Help.ScreenSize.x * 0.8f;
		_text.Load();
		_panel.AddChild(_text);
		_targets.Add(_text, false);

		_yesButton = LoadButton("YesButton", mode == MessageMode.YesNoMessage ? LangLibrary.GetText("Message.Yes") : "OK");
		_yesButton.OnPressed += YesPressed;

		if (mode == MessageMode.YesNoMessage) {
			_noButton = LoadButton("NoButton", LangLibrary.GetText("Message.No"));
			_noButton.OnPressed += (sender, e) => Close(false);
		}

		// The collider covers the whole screen, so a touch anywhere lands on this dialog.
		var boxCollider = gameObject.AddComponent<BoxCollider2D>();
		boxCollider.size = Help.ScreenSize;

		gameObject.AddComponent<TouchScript.Layers.FullscreenLayer>();
	}

	/// <summary>
	/// Adds what goes above the text; a plain message has nothing there.
	/// </summary>
	protected virtual void LoadContent(Color textColor) {
	}

	private KSimpleButton LoadButton(string name, string text) {
		KSimpleButton button = new GameObject(name).AddComponent<KSimpleButton>();
		button.FontPath = "Fonts/Rodchenko/Rodchenko29-regulardata";
		button.Text = text;
		button.Size = KSimpleButton.DEFAULT_SIZE;
		button.NormalColor = Color.black;
		button.TextColor = Color.white;
		button.Load();
		_panel.AddChild(button);
		_targets.Add(button, false);
		return button;
	}

	/// <summary>
	/// Runs when the message is shown, so whatever the caller changed after Show is laid out too.
	/// The back is the sorted panel plus 50.
	/// </summary>
	protected virtual void Layout() {
		_panel.Sort();
		_back.Build(new Vector3(Help.ScreenSize.x * 0.9f, _panel.Size.y + 50, 0f), _backColor);
	}

	public override void AnimateIn() {
		Layout();

		foreach (KeyValuePair<IActionTarget, bool> pair in _targets) {
			if (pair.Value == true) {
				pair.Key.Scale = new Vector3(0f, 1f, 1f);
			}
			else {
				pair.Key.Scale = new Vector3(1f, 0f, 1f);
			}
		}

		Animations.VerticalFlipIn(new ActionTransformTarget(_back.transform), callBack: () => {
			float delay = 0f;
			float step = 0.1f;

			// Only the last target's callback calls base.AnimateIn, which turns touch back on.
			for (int i = 0; i < _targets.Count; i++) {
				Action done = null;
				if (i == _targets.Count - 1) {
					done = () => base.AnimateIn();
				}

				if (_targets.ElementAt(i).Value == true) {
					Animations.VerticalFlipIn(_targets.ElementAt(i).Key, delay, done);
				}
				else {
					Animations.HorizontalFlipIn(_targets.ElementAt(i).Key, delay, done);
				}

				delay += step;
			}
		});
	}

	protected override void AnimateOut() {
		SceneController.Instance.TouchEnabled = false;

		float objectStep = 0.1f;

		// Reverses the stagger: the first entry waits longest, the last 0.1 s.
		float delay = _targets.Count * objectStep;
		foreach (KeyValuePair<IActionTarget, bool> pair in _targets) {
			if (pair.Value == true) {
				Animations.VerticalFlipOut(pair.Key, delay);
			}
			else {
				Animations.HorizontalFlipOut(pair.Key, delay);
			}

			delay -= objectStep;
		}

		delay = _targets.Count * objectStep;

		DropBlur(delay + objectStep);

		Animations.VerticalFlipOut(new ActionTransformTarget(_back.transform), delay, callBack: () => {
			// Runs before base.AnimateOut, so Answer is read while the message still exists.
			if (_onClose != null) {
				_onClose();
			}

			base.AnimateOut();
		});
	}

	protected virtual void YesPressed(object sender, EventArgs e) {
		Close(true);
	}

	protected void Close(bool answer) {
		if (!_isClosing) {
			_isClosing = true;
			Answer = answer;
			AnimateOut();
		}
	}
}
