/*
 * Shows a timed revolution notice. Show stores the sound flag, reason and callback, then Load
 * builds the back, icon, smoke, title bar, text and why button, attaches the RevolutionAnimation
 * prefab and a full-screen tap gesture, and counts the revolution. Once the back flips in,
 * AnimateIn starts an auto-close timer. The timer, a tap, or returning from the why dialog hides
 * the effects, waits one second and calls Close. Close runs AnimateOut at most once; its final
 * callback calls the caller's callback and then Help.EndGame(false).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;
using Alpha;
using TouchScript.Gestures;
using TouchScript.Layers;
using Action = System.Action;

public class RevolutionDialog : Dialog {
	#region Constants
	public const int OFFSET = 25;
	
	public readonly Vector3 SIZE = new Vector3(425, 380, 0f);
	
	/// <summary>
	/// Read when AutoCloseAsync starts, after the back has flipped in, so a later change does not
	/// affect a wait already running.
	/// </summary>
	public float SECONDS_ALIVE = 4f;
	#endregion
	
	#region Fields
	private RectMesh _back;
	private StackPanel _panel;
	private KSprite _icon;
	private KSprite _smoke;
	private KMesh _titleBack;
	private KText _title;
	private KText _text;
	private KSpriteButton _whyButton;
	
	private RevolutionReason _reason;
	private RevolutionAnimation _effects;
	
	private bool _playSfx;
	
	private Action _callBack;
	#endregion
	
	#region State
	/// <summary>
	/// Set when Close starts the exit or the why dialog opens. While set, taps, LoadReasonsMessage
	/// and further Close calls do nothing.
	/// </summary>
	private bool _isClosing;
	/// <summary>
	/// Lets _effects.Hide run only once, for example when the timer has already hidden the effects
	/// and a tap then starts CloseAsync.
	/// </summary>
	private bool _isEffectClosing;
	
	/// <summary>
	/// Assigned only in AnimateIn's flip-in callback. The tap handler and LoadReasonsMessage stop
	/// it so the timer cannot also close the dialog.
	/// </summary>
	private IEnumerator _closingCoroutine;
	#endregion
	
	private Dictionary<IActionTarget, bool> _targets;
	
	public RevolutionDialog() {
	}
	
	public static RevolutionDialog Show(bool playSfx, RevolutionReason reason, Action callBack = null) {
		RevolutionDialog dialog = new GameObject("RevolutionMessage").AddComponent<RevolutionDialog>();
		dialog._playSfx = playSfx;
		dialog._reason = reason;
		dialog._callBack = callBack;
		
		dialog.Load();		
		
		return dialog;
	}
	
	//--
	
	public void Load() {
		_targets = new Dictionary<IActionTarget, bool>();
		
		// The back is a component on the dialog's own object and is built at the fixed SIZE, not
		// sized to the panel.
		_back = gameObject.AddComponent<RectMesh>();
		_back.SortingOrder = 1;
		gameObject.layer = 8;
		_back.Build(SIZE, Color.red);

		//--

		_panel = new GameObject("Panel").AddComponent<StackPanel>();
		_panel.transform.parent = transform;
		_panel.transform.localPosition = new Vector3(0f, 50f, -1f);
		_panel.Offset = OFFSET;
		_panel.SortingOrder = 1;
		_panel.gameObject.layer = 8;
		
		//--
		
		_icon = new GameObject("Icon").AddComponent<KSprite>();
		_icon.CollectionPath = "Atlases/Revolution/Revolution";
		_icon.SpritePath = "Icon";
		_icon.Color = Color.red;
		
		_icon.Load();
		
		_panel.AddChild(_icon);
		
		_targets.Add(_icon, true);
		
		//--
		
		_smoke = new GameObject("Smoke").AddComponent<KSprite>();
		_smoke.transform.parent = _back.transform;
		_smoke.SortingOrder = 1;
		_smoke.Layer = 8;
		_smoke.CollectionPath = "Atlases/Revolution/Revolution";
		_smoke.SpritePath = "Smoke";
		_smoke.Color = Color.red;
		
		_smoke.Load();
		
		_targets.Add(_smoke, false);
		
		//--
		
		_titleBack = new GameObject("TitleBack").AddComponent<KMesh>();
		_titleBack.Load(new Vector3(SIZE.x - 20f, 110f, 0f), Color.black);
		
		_panel.AddChild(_titleBack);
		
		_targets.Add(_titleBack, false);
		
		//--
		
		_title = new GameObject("Title").AddComponent<KText>();
		_title.transform.parent = _titleBack.transform;
		_title.transform.localPosition = new Vector3(0f, 0f, -0.01f);
		_title.SortingOrder = 1;
		_title.gameObject.layer = 8;
		_title.FontPath = "Fonts/Rodchenko/Rodchenko40-regulardata";
		_title.Color = Color.white;
		_title.Text = LangLibrary.GetText("Action.Revolution");
		
		_title.Formatting = true;
		_title.MaxWidth = 350f;
		
		_title.Load();
		
		//--
		
		_text = new GameObject("Text").AddComponent<KText>();
		_text.FontPath = "Fonts/Myrad/Myrad30data";
		_text.Color = Color.white;
		_text.Text = LangLibrary.GetText("Revolution.Description");
		_text.Formatting = true;
		_text.MaxWidth = SIZE.x * 0.85f;
		
		_text.Load();
		
		_panel.AddChild(_text);
		
		_targets.Add(_text, false);
		
		//--
		
		_whyButton = new GameObject("WhyButton").AddComponent<KSpriteButton>();
		_whyButton.CollectionPath = "Atlases/Revolution/Revolution";
		_whyButton.NormalSpritePath = "WhyButton";
		_whyButton.NormalColor = Color.white;
		_whyButton.Load();
		_whyButton.OnPressed += LoadReasonsMessage;
		
		_panel.AddChild(_whyButton);
		
		_targets.Add(_whyButton, true);
		
		// The smoke is a child of the back, not of the panel. After sorting it is moved to the
		// icon's world position with z 0.01 larger.
		_panel.Sort();
		
		//--
		
		_smoke.transform.position = _icon.transform.position - new Vector3(0f, 0f, -0.01f);
		
		//--
		
		_effects = ((GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/RevolutionEffects"))).GetComponent<RevolutionAnimation>();
		_effects.transform.parent = transform;
		_effects.transform.localPosition = new Vector3(0f, 0f, -0.5f);
		
		//--
		
		var boxCollider = gameObject.AddComponent<BoxCollider2D>();
		// The screen-sized collider and FullscreenLayer on this object let the tap gesture below
		// respond to a touch anywhere on screen.
		boxCollider.size = Help.ScreenSize;
		
		gameObject.AddComponent<FullscreenLayer>();
		
		var tap = gameObject.AddComponent<TapGesture>();
		tap.StateChanged += (object sender, GestureStateChangeEventArgs e) => {
			if (e.State == Gesture.GestureState.Ended && !_isClosing) {
				StopCoroutine(_closingCoroutine);
				StartCoroutine(CloseAsync());
			}
		};
		
		//--
		
		AchievementProgress.IncreaseBy(Player.RealPlayer.Achievements.FindAchievement("Anarchy"), 1);
		// Runs on every Load, so each Show adds one to the "Anarchy" achievement and to the
		// revolutions total.
		Player.RealPlayer.Revolutions++;
	}
	
	//--
	
	private void LoadReasonsMessage(object sender, EventArgs e) {
		// Sets _isClosing while the why dialog is open so that taps are ignored. When the dialog
		// returns, the flag is cleared and CloseAsync begins; Close then sets it again.
		if (_isClosing)
			return;
		
		StopCoroutine(_closingCoroutine);
		
		_isClosing = true;
		
		RevolutionWhyDialog why = new GameObject("Why").AddComponent<RevolutionWhyDialog>();
		
		why.Load(_reason, () => {
			_isClosing = false;
			StartCoroutine(CloseAsync());
		});
	}
	
	//--
	
	public override void AnimateIn() {
		foreach (KeyValuePair<IActionTarget, bool> pair in _targets) {
			if (pair.Value == true) {
				pair.Key.Scale = new Vector3(0f, 1f, 1f);
			}
			else {
				pair.Key.Scale = new Vector3(1f, 0f, 1f);
			}
		}
		
		if (_playSfx) {
			SceneController.Instance.AudioManager.PlaySfxWithFade(SceneController.Instance.AudioManager.GetAudioClip("Audio/SFX/event_revolt", true));
		}
		
		//--
		
		Animations.VerticalFlipIn(new ActionTransformTarget(_back.transform), callBack: () => {
			// Targets flip in 0.1 s apart, and base.AnimateIn rides on the last one's callback.
			// The auto-close timer starts right after the flips are scheduled.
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
			
			_closingCoroutine = AutoCloseAsync();
			StartCoroutine(_closingCoroutine);
		});
	}
	
	protected override void AnimateOut() {
		SceneController.Instance.TouchEnabled = false;
		
		float objectStep = 0.1f;
		
		// Exit delays count down from Count * 0.1, from 0.5 s for the icon to 0.1 s for the why
		// button. Delay is not reset, so the back and DropBlur use the value left after the loop.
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
		
		DropBlur(delay + objectStep);
		
		Animations.VerticalFlipOut(new ActionTransformTarget(_back.transform), delay, callBack: () => {
			if (_callBack != null)
				_callBack();
				
			Help.EndGame(false);
			
			base.AnimateOut();
		});
	}
	
	//--
	
	private void Close() {
		if (!_isClosing) {
			_isClosing = true;
			AnimateOut();
		}
	}
	
	private void HideEffects() {
		if (!_isEffectClosing) {
			_isEffectClosing = true;
			_effects.Hide();
		}
	}
	
	//--
	
	private IEnumerator AutoCloseAsync() {
		// With the default 4 s, the effects start hiding 4 s after the back flips in, and the
		// dialog closes 1 s later.
		yield return new WaitForSeconds(SECONDS_ALIVE);
		
		HideEffects();
		
		yield return new WaitForSeconds(1f);
		Close();
	}
	
	private IEnumerator CloseAsync() {
		// Skips the SECONDS_ALIVE wait but keeps the 1 s gap between hiding the effects and
		// closing.
		HideEffects();
		
		yield return new WaitForSeconds(1f);
		Close();
	}
}
