/*
 * Builds and runs a full-screen rating prompt. Show creates the object and calls Load. Load stacks
 * a title, star, text and rate button in a panel over a red back, adds a close button, and records
 * each animated element in _targets. AnimateIn flips the back in and then each target in turn;
 * AnimateOut flips the targets out in reverse, then the back, then runs the close action. Both
 * buttons end in Close, which logs a cancel event unless the rate button was used.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Alpha;
using Action = System.Action;

public class RateItDialog : Dialog {
	private RectMesh _back;
	private StackPanel _panel;
	private KText _title;
	private KSprite _star;
	private KText _text;
	private KSimpleButton _okButton;
	private KSpriteButton _closeButton;
	
	protected Action _closeAction;
	
	/// <summary>
	/// Maps each animated element to its flip axis. True starts with x scale 0 and uses the
	/// vertical flip; false starts with y scale 0 and uses the horizontal flip.
	/// </summary>
	private Dictionary<IActionTarget, bool> _targets;

	/// <summary>
	/// Set by YesClose so that Close skips the "Canceled" event once the review link has been
	/// opened.
	/// </summary>
	private bool _flurryLogged = false;
	
	public RateItDialog() {
	}
	
	public static RateItDialog Show(Action closeAction = null) {
		RateItDialog dialog = new GameObject("RateItPopup").AddComponent<RateItDialog>();
		dialog.Load();
		
		dialog._closeAction = closeAction;
		
		return dialog;
	}
	
	public void Load() {
		_targets = new Dictionary<IActionTarget, bool>();
		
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
		
		_title = new GameObject("Title").AddComponent<KText>();
		_title.FontPath = "Fonts/Rodchenko/Rodchenko40-regulardata";
		_title.Color = Color.white;
		_title.Text = LangLibrary.GetText("Rate.Title");
		_title.Load();
		_panel.AddChild(_title);
		
		_targets.Add(_title, false);
		
		_star = new GameObject("Star").AddComponent<KSprite>();
			
		_star.CollectionPath = "Atlases/Gameplay/Gameplay";
		_star.SpritePath = "Star";
		_star.Load();
			
		_panel.AddChild(_star);
			
		_targets.Add(_star, true);
		
		_text = new GameObject("Text").AddComponent<KText>();
		_text.Text = LangLibrary.GetText("Rate.Text");
		_text.FontPath = "Fonts/Myrad/Myrad30data";
		_text.Color = Color.black;
		_text.Formatting = true;
		_text.MaxWidth = Help.ScreenSize.x * 0.8f;
		_text.Load();
		_panel.AddChild(_text);
		
		_targets.Add(_text, false);
		
		_okButton = new GameObject("RateButton").AddComponent<KSimpleButton>();
		_okButton.FontPath = "Fonts/Rodchenko/Rodchenko29-regulardata";
		_okButton.Text = LangLibrary.GetText("Rate.Button");
		_okButton.Size = KSimpleButton.DEFAULT_SIZE;
		_okButton.NormalColor = Color.black;
		_okButton.TextColor = Color.white;
		_okButton.OnPressed += YesClose;
		_okButton.Load();
		_panel.AddChild(_okButton);
		
		_targets.Add(_okButton, false);
		
		_panel.Sort();
		
		// The back is 90% of the screen wide and 50 units taller than the panel, so it is built
		// after _panel.Sort() and uses the sorted height.
		_back.Build(new Vector3(Help.ScreenSize.x * 0.9f, _panel.Size.y + 50, 0f), Palette.Red);
		
		_closeButton = new GameObject("CloseButton").AddComponent<KSpriteButton>();
		_closeButton.transform.parent = transform;
		// Places the button 50 units in from the back's top-right corner. For a 600 by 400 back it
		// lands at (250, 150), in front of the panel at z -2.
		_closeButton.transform.localPosition = new Vector3(_back.Size.x * 0.5f - 50, _back.Size.y * 0.5f - 50, -2f);
		_closeButton.SortingOrder = 1;
		_closeButton.Layer = 8;
		_closeButton.NormalColor = Palette.DarkRed;
		_closeButton.PressedColor = Palette.Gold;
		_closeButton.CollectionPath = "Atlases/Result/Result";
		_closeButton.NormalSpritePath = "Close";
		_closeButton.IsPressBounce = false;
		_closeButton.OnPressed += Close;
		_closeButton.Load();
		
		_targets.Add(_closeButton, true);
		
		var boxCollider = gameObject.AddComponent<BoxCollider2D>();
		boxCollider.size = Help.ScreenSize;
		
		gameObject.AddComponent<TouchScript.Layers.FullscreenLayer>();
	}
	
	public override void AnimateIn() {
		foreach (KeyValuePair<IActionTarget, bool> pair in _targets) {
			if (pair.Value == true) {
				pair.Key.Scale = new Vector3(0f, 1f, 1f);
			}
			else {
				pair.Key.Scale = new Vector3(1f, 0f, 1f);
			}
		}
		
		//--
		
		Animations.VerticalFlipIn(new ActionTransformTarget(_back.transform), callBack: () => {
			// Targets start 0.1 s apart in dictionary order, at 0 to 0.4 s for the five here.
			// base.AnimateIn is passed only to the last target's flip, as its callback.
			float delay = 0f;
			float step = 0.1f;
			
			for (int i = 0; i < _targets.Count; i++) {
				if (_targets.ElementAt(i).Value == true) {
					if (i == _targets.Count - 1) {
						Animations.VerticalFlipIn(_targets.ElementAt(i).Key, delay, () => {
							base.AnimateIn();
						});
					}
					else {
						Animations.VerticalFlipIn(_targets.ElementAt(i).Key, delay);
					}
				}
				else {
					if (i == _targets.Count - 1) {
						Animations.HorizontalFlipIn(_targets.ElementAt(i).Key, delay, () => {
							base.AnimateIn();
						});
					}
					else {
						Animations.HorizontalFlipIn(_targets.ElementAt(i).Key, delay);
					}
				}
				
				delay += step;
			}
		});
	}
	
	protected override void AnimateOut() {
		SceneController.Instance.TouchEnabled = false;
		
		float objectStep = 0.1f;
		
		// Delays count down from Count * 0.1. With five targets the title flips out at 0.5 s and
		// the close button at 0.1 s.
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
		
		// Reset after the loop, so the back flips out at 0.5 s and the blur is dropped one step
		// later, at 0.6 s.
		delay = _targets.Count * objectStep;
		
		DropBlur(delay + objectStep);
		
		Animations.VerticalFlipOut(new ActionTransformTarget(_back.transform), delay, callBack: () => {
			if (_closeAction != null) {
				_closeAction();
			}
			
			base.AnimateOut();
		});
	}
	
	private void YesClose(object sender, EventArgs e) {
		// The player is flagged as rated as soon as the link is opened, before the dialog animates
		// out.
		string appUrl = AssemblySettings.Instance.GetITunesReviewHTTPUrl(AssemblySettings.Instance.ITunes_AppID);
		Application.OpenURL(appUrl);
		
		Player.RealPlayer.IsApplicationRated = true;
		_flurryLogged = true;
		
		Close(sender, e);
	}
	
	private void Close(object sender, EventArgs e) {
		if (!_flurryLogged) {
			Alpha.Bindings.Flurry.LogEvent("RateIt", new string[] { "Result", "Canceled" });
		}
					
		AnimateOut();
	}
}
