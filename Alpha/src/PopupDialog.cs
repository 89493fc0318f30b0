/*
 * Builds two modal popups out of sprites, text and buttons, and plays their entry and exit as flip
 * animations. Each popup records its animated elements in a dictionary whose flag picks the flip
 * direction. On entry the background flips in first, then each element starts 0.1 s after the
 * previous one in enumeration order, and the last element's completion calls the base Dialog's
 * AnimateIn. Exit reverses the stagger, flips the background out, runs the popup's callbacks and
 * then calls the base AnimateOut. Both popups add a screen-sized collider and a FullscreenLayer so
 * that touch input covers the whole screen.
 */
using UnityEngine;
using Alpha;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using TouchScript.Gestures;
using TouchScript.Layers;
using Action = System.Action;

/// <summary>
/// Popup with a fixed column of feature panels, an install button and a close button. Both buttons
/// end in AnimateOut, and the install button first calls Help.GetFullVersion.
/// </summary>
public class FullVersionDialog : Dialog {

	private KSprite _back;
	private StackPanel _panel;
	private KSpriteButton _okButton;
	private KSpriteButton _closeButton;
	/// <summary>
	/// Runs inside the background's flip-out callback, just before the base AnimateOut.
	/// </summary>
	protected Action _closeAction;

	/// <summary>
	/// Elements to animate, in enumeration order. A true flag means the element starts with x scale
	/// 0 and uses VerticalFlip. A false flag means it starts with y scale 0 and uses
	/// HorizontalFlip.
	/// </summary>
	private Dictionary<IActionTarget, bool> _targets;
	
	public FullVersionDialog() {
	}

	/// <summary>
	/// Load runs before the callback is stored, which is harmless because nothing in Load reads
	/// _closeAction. The dialog is returned without any animation started.
	/// </summary>
	public static FullVersionDialog Show(Action closeAction = null) {
		var message = new GameObject("FullVersionPopup").AddComponent<FullVersionDialog>();
		message.Load();
		message._closeAction = closeAction;
		return message;
	}

	/// <summary>
	/// The order of _targets sets the animation order: the six panels, then the install button,
	/// then the close button. The close button being last means its flip-in completion is what
	/// calls base.AnimateIn.
	/// </summary>
	public void Load() {

		_targets = new Dictionary<IActionTarget, bool>();

		_back = new GameObject("Back").AddComponent<KSprite>();
		_back.transform.parent = this.transform;
		_back.transform.localPosition = new Vector3(0, 0);
		_back.gameObject.layer = 8;
		_back.SortingOrder = 1;
		_back.CollectionPath = "Atlases/Free/Free";
		_back.SpritePath = "Popup";
		_back.Load();

		_panel = new GameObject("Panel").AddComponent<StackPanel>();
		_panel.SortingOrder = 1;
		_panel.Layer = 8;
		_panel.Offset = -12;
		_panel.ZOffset = -0.1f;
		_panel.transform.parent = this.transform;
		_panel.transform.localPosition = new Vector3(10, -30, -1);
		_panel.Load();

		// The sprite name doubles as the atlas sprite path. The third argument tilts the label in
		// degrees, and the last panel tilts the other way.
		LoadPanel("Money", "1.500.000$", 4);
		LoadPanel("Solutions", LangLibrary.GetText("Free.Solutions"));
		LoadPanel("Factions", LangLibrary.GetText("Free.Factions"), 3);
		LoadPanel("AdsFree", LangLibrary.GetText("Free.Ad"));
		LoadPanel("Consul", LangLibrary.GetText("Free.Consul"), 2);
		LoadPanel("Achievements", LangLibrary.GetText("Free.Achievements"), -1);

		_okButton = new GameObject("GetFullButton").AddComponent<KSpriteButton>();
		_okButton.CollectionPath = "Atlases/Free/Free";
		_okButton.NormalSpritePath = "Install";
		_okButton.NormalColor = Color.white;
		_okButton.PressedColor = Palette.LightGray;
		_okButton.IsPressBounce = false;
		_okButton.OnPressed += YesClose;
		_okButton.FontPath = "Fonts/Rodchenko/Rodchenko29-regulardata";
		_okButton.Text = LangLibrary.GetText("Free.Install");
		_okButton.TextColor = Color.black;
		_okButton.Load();
		_okButton.TextMesh.transform.localRotation = Quaternion.Euler(0, 0, 2);
		_panel.AddChild(_okButton);
		_targets.Add(_okButton, false);
		// Sort runs only after all seven children are added, so the stack lays them out together.
		_panel.Sort();

		_closeButton = new GameObject("CloseButton").AddComponent<KSpriteButton>();
		_closeButton.transform.parent = this.transform;
		// Uses _back.Size, so it must come after _back.Load. With a back 400 wide and 300 high,
		// the button sits at (88, 15), near the top-right corner.
		_closeButton.transform.localPosition = new Vector3(-112 + _back.Size.x * 0.5f, -135 + _back.Size.y * 0.5f, -2f);
		_closeButton.SortingOrder = 1;
		_closeButton.Layer = 8;
		_closeButton.NormalColor = Color.white;
		_closeButton.PressedColor = Palette.Gold;
		_closeButton.CollectionPath = "Atlases/Free/Free";
		_closeButton.NormalSpritePath = "Close";
		_closeButton.IsPressBounce = false;
		_closeButton.OnPressed += Close;
		_closeButton.Load();
		// The only true entry here, so the close button flips on the other axis from every other
		// element.
		_targets.Add(_closeButton, true);
		
		// The collider is sized to the whole screen, not to the popup.
		var col = this.gameObject.AddComponent<BoxCollider2D>();
		col.size = Help.ScreenSize;
		this.gameObject.AddComponent<FullscreenLayer>();
	}

	/// <summary>
	/// Creates an atlas sprite, adds it to the stack panel and to _targets with a false flag, then
	/// parents a centred label to it. The sprite is returned, but Load ignores the return value.
	/// </summary>
	private KSprite LoadPanel(string name, string text = "", float angle = 0) { 
		var sprite = new GameObject(name).AddComponent<KSprite>();
		sprite.CollectionPath = "Atlases/Free/Free";
		sprite.SpritePath = name;
		sprite.Load();
		_panel.AddChild(sprite);
		_targets.Add(sprite, false);
		
		var label = new GameObject("text").AddComponent<KText>();
		label.transform.parent = sprite.transform;
		label.transform.localPosition = new Vector3(0, 0, -0.1f);
		
		// An angle of zero leaves the label's default rotation untouched.
		if (angle != 0) {
			label.transform.localRotation = Quaternion.Euler(0, 0, angle);				
		}
		
		// The label takes its sorting order and layer from the sprite so that it draws on the same
		// layer.
		label.SortingOrder = sprite.SortingOrder;
		label.gameObject.layer = sprite.gameObject.layer;
		label.AnchorPoint = TextAnchor.MiddleCenter;
		label.FontPath = "Fonts/Rodchenko/Rodchenko40-regulardata";
		label.Text = text;
		
		return sprite;
	}
	
	/// <summary>
	/// Collapses every element first so that nothing shows until its own flip starts. This relies
	/// on Load having filled _targets.
	/// </summary>
	public override void AnimateIn() {

		foreach (var target in _targets) {
			if (target.Value) {
				target.Key.Scale = new Vector3(0, 1, 1); 
			} else {
				target.Key.Scale = new Vector3(1, 0, 1);
			}
		}
		
		// The null delay starts the background flip at once, and every element's flip is scheduled
		// only once that flip has finished.
		Animations.VerticalFlipIn(_back, null, () => {
			var time = 0.0f;
			var interval = 0.1f;
			
			// Element i starts after i × 0.1 s. With eight targets the last one starts at 0.7 s,
			// and only its completion calls base.AnimateIn.
			for (int i = 0; i < _targets.Count; i++) {
				if (_targets.ElementAt(i).Value) {
					if (i == _targets.Count - 1) { //последний
						Animations.VerticalFlipIn(_targets.ElementAt(i).Key, time, () => { 
							base.AnimateIn(); 
						}); //кнопка закрытия
					} else {
						Animations.VerticalFlipIn(_targets.ElementAt(i).Key, time); //кнопка закрытия
					}
				} else {
					if (i == _targets.Count - 1) { //последний
						Animations.HorizontalFlipIn(_targets.ElementAt(i).Key, time, () => { 
							base.AnimateIn(); 
						});
					} else {
						Animations.HorizontalFlipIn(_targets.ElementAt(i).Key, time);
					}
				}
				
				time += interval;
			}
			
		});
	}

	/// <summary>
	/// Touch input is switched off for the whole exit. The delays count down from Count × 0.1, so
	/// the first enumerated element waits longest. With eight targets the delays run 0.8, 0.7 …
	/// 0.1.
	/// </summary>
	protected override void AnimateOut() {
		SceneController.Instance.TouchEnabled = false;
		
		var interval = 0.1f;
		var time = _targets.Count * interval;
		
		foreach (var target in _targets) {
			if (target.Value) {
				Animations.VerticalFlipOut(target.Key, time);
			} else {
				Animations.HorizontalFlipOut(target.Key, time);
			}
			time -= interval;
		}
		
		// The background uses the largest delay, the same as the first element. The blur drop
		// waits one interval longer.
		time = _targets.Count * interval;
		
		DropBlur(time + interval);
		Animations.VerticalFlipOut(_back, time, false, () => { 
			if (_closeAction != null) {
				_closeAction();
			}
			
			base.AnimateOut();
		});
	}
	
	/// <summary>
	/// Asks Help for the full version, then runs the same exit as the close button.
	/// </summary>
	private void YesClose(object sender, EventArgs e) {
		Help.GetFullVersion("GameResult_OpenFullVersion");
		Close(sender, e);
	}
	
	/// <summary>
	/// Starts AnimateOut directly. Unlike PopupDialog.Close, there is no flag here that ignores
	/// repeated presses.
	/// </summary>
	private void Close(object sender, EventArgs e) {
		AnimateOut();
	}
}
/// <summary>
/// Generic message popup. Its buttons, header layout and height are derived from MessageMode and
/// HeaderStyle. The yes or no outcome chooses which callback runs after the exit animation.
/// </summary>
public class PopupDialog : Dialog {

	/// <summary>
	/// Yes-button heights: 130 in Ask mode, 175 in Buy and OkOnly.
	/// </summary>
	private const int COST_BUTTON_HEIGHT = 175;
	private const int YES_BUTTON_HEIGHT = 130;
	private const int NO_BUTTON_OFFSET = 35;
	private const int MARGIN = 20;
	private const int HIGHLIGHTER_OFFSET = 40;

	/// <summary>
	/// The header band's height. It stays 80 for Left style and is recomputed in Load for Center
	/// style.
	/// </summary>
	private int _headerHeight = 80;
	/// <summary>
	/// How long an AutoClose popup waits before closing itself.
	/// </summary>
	private float _secondsAlive = 10;
	/// <summary>
	/// Set by the first Close call. Any later Close call, and the tap handler, do nothing once it
	/// is set.
	/// </summary>
	private bool _isClosing;
	/// <summary>
	/// Kept so that a tap can stop the auto-close timer before it fires.
	/// </summary>
	private IEnumerator _closingCoroutine;
	private AudioClip _openSFX;

	private RectMesh _back;
	private KText _title;
	private KText _shareLabel;
	private KText _shareBonus;

	/// <summary>
	/// Same flag meaning as in FullVersionDialog. Here the order is icon, title, content, then the
	/// mode-specific elements.
	/// </summary>
	private Dictionary<IActionTarget, bool> _targets;

	public float Height;
	public float Width;
	public MessageMode Mode;
	public KSprite TitleIcon;
	public KSimpleButton YesButton;
	public KSimpleButton NoButton;
	public SocialButton FacebookButton;
	public SocialButton VkButton;
	public SocialButton TwitterButton;

	protected int _cost;
	protected KGUI _content;
	protected Action _yesAction;
	protected Action _noAction;
	protected Action _onClose;

	/// <summary>
	/// Only YesClose sets this. NoClose, a tap, the timer and a direct Close all leave it false, so
	/// they run the no action.
	/// </summary>
	private bool _isPositiveAnswer; //Либо да, либо нет
	
	private EventHandler _onYesPressed;
	/// <summary>
	/// The setter subscribes to YesButton, so YesButton must exist. In Share and AutoClose modes it
	/// is null and assigning throws. Assigning null unsubscribes the stored handler.
	/// </summary>
	public EventHandler OnYesPressed {
		get {
			return _onYesPressed;
		}
		set {
			if (value != null) {
				YesButton.OnPressed += value;
			} else {
				YesButton.OnPressed -= _onYesPressed;
			}
			_onYesPressed = value;
		}
	}
	
	private EventHandler _onNoPressed;
	/// <summary>
	/// Subscribes to NoButton, which is null in OkOnly and AutoClose modes.
	/// </summary>
	public EventHandler OnNoPressed {
		get {
			return _onNoPressed;
		}
		set {
			if (value != null) {
				NoButton.OnPressed += value;
			} else {
				NoButton.OnPressed -= _onNoPressed;
			}
			_onNoPressed = value;
		}
	}

	public Vector3 Size {
		get {
			return _back.Size;
		}
	}
	
	/// <summary>
	/// Share gets a Continue button plus share buttons. Buy and Ask get yes and no. OkOnly gets
	/// only yes. AutoClose gets no buttons and closes on a tap or on the timer.
	/// </summary>
	public enum MessageMode {
		Share, Buy, Ask, OkOnly, AutoClose
	}
	
	public enum HeaderStyle {
		Left, Center
	}
	
	/// <summary>
	/// Load builds the whole layout before the callbacks and sound are stored. The clip is only
	/// looked up here and is played at the end of AnimateIn.
	/// </summary>
	public static PopupDialog Show(MessageMode mode, KGUI content, string title, string icon, Color iconColor, Color titleColor, int headerAdditionalHeight, HeaderStyle headerStyle, Color backColor, int cost = 0, Action onYes = null, Action onNo = null, Action onClose = null, string openSFX = null) {
		var message = new GameObject("Message").AddComponent<PopupDialog>();
		message.Load(mode, content, title, icon, iconColor, titleColor, headerAdditionalHeight, headerStyle, backColor, cost);
		message._yesAction = onYes;
		message._noAction = onNo;
		message._onClose = onClose;
		if (openSFX != null) {
			message._openSFX = SceneController.Instance.AudioManager.GetAudioClip(openSFX);
		}
		return message;
	}


	/// <summary>
	/// Builds the parts, computes Height from their sizes, builds the background at that size, and
	/// only then positions the parts relative to its centre. Positions depend on Height, so the
	/// order cannot be swapped.
	/// </summary>
	private void Load(MessageMode mode, KGUI content, string title, string icon, Color iconColor, Color titleColor, int headerAdditionalHeight, HeaderStyle headerStyle, Color backColor, int cost = 0) {
		
		_targets = new Dictionary<IActionTarget, bool>();

		_back = this.gameObject.AddComponent<RectMesh>();
		_back.SortingOrder = 1;
		this.gameObject.layer = 8;
		_content = content;
		Mode = mode;

		// The popup is 90% of the screen width, and the yes button uses the same width.
		Width = Help.ScreenSize.x * 0.9f;
		
		TitleIcon = new GameObject("Icon").AddComponent<KSprite>();
		TitleIcon.gameObject.layer = 8;
		TitleIcon.transform.parent = this.transform;
		TitleIcon.SortingOrder = 1;
		TitleIcon.CollectionPath = "Atlases/Gameplay/Gameplay";
		TitleIcon.SpritePath = icon;
		TitleIcon.Color = iconColor;
		TitleIcon.Load();

		_title = new GameObject("Title").AddComponent<KText>();
		_title.gameObject.layer = 8;
		_title.transform.parent = this.transform;
		_title.SortingOrder = 1;
		_title.FontPath = "Fonts/Rodchenko/Rodchenko40-regulardata";
		_title.Color = titleColor;
		_title.Text = title;
		_title.Load();

		_content.transform.parent = this.transform;
		_content.transform.localPosition = new Vector3(0, 0, -0.1f);
		_content.Layer = 8;							   
		_content.SortingOrder = 1;

		_targets.Add(TitleIcon, true);
		_targets.Add(_title, false);
		_targets.Add(_content, false);
		
		// True when either VK or Twitter is disabled. The three-button share row therefore needs
		// both of them enabled.
		var facebookOnly = !AssemblySettings.Instance.VkEnabled || !AssemblySettings.Instance.TwitterEnabled;

		if (mode != MessageMode.OkOnly && mode != MessageMode.AutoClose) {
			NoButton = new GameObject("NoButton").AddComponent<KSimpleButton>();
			NoButton.gameObject.layer = 8;
			NoButton.gameObject.transform.parent = this.transform;
			NoButton.SortingOrder = 1;
			NoButton.FontPath = "Fonts/Rodchenko/Rodchenko29-regulardata";
			NoButton.Text = Mode == MessageMode.Share ? LangLibrary.GetText("Message.Continue") : LangLibrary.GetText("Message.No");
			NoButton.Size = KSimpleButton.DEFAULT_SIZE;
			NoButton.NormalColor = Color.black;
			NoButton.TextColor = Color.white;
			NoButton.Load();
			if (OnNoPressed != null) {
				NoButton.OnPressed += OnNoPressed;
			}
			// NoClose leaves _isPositiveAnswer false, so pressing this button runs the no action.
			NoButton.OnPressed += NoClose;
		} 
		
		if (headerStyle == HeaderStyle.Center) {
			// In Center style the icon and title are stacked, so the header is their combined
			// height plus 10.
			_headerHeight = (int)(TitleIcon.Size.y + _title.Size.y + 10);
		}
		
		if (mode != MessageMode.Share && mode != MessageMode.AutoClose) { //когда есть кнопка "да"
			YesButton = new GameObject("YesButton").AddComponent<KSimpleButton>();
			YesButton.gameObject.layer = 8;
			YesButton.gameObject.transform.parent = this.transform;
			YesButton.SortingOrder = 1;
			YesButton.FontPath = "Fonts/Rodchenko/Rodchenko58-regulardata";
			if (OnYesPressed != null) {
				YesButton.OnPressed += OnYesPressed;
			}
			// In Buy mode pressing yes does not close the popup through this class. Only handlers
			// added through OnYesPressed react to it.
			if (mode != MessageMode.Buy) {
				YesButton.OnPressed += YesClose;
			}
			YesButton.Size = new Vector3(Width, Mode == MessageMode.Ask ? YES_BUTTON_HEIGHT : COST_BUTTON_HEIGHT, 0);
			// The yes button is added before the no button, so the no button flips in after it.
			_targets.Add(YesButton, false);

			if (NoButton != null) {
				_targets.Add(NoButton, false);
				// With header 80, no extra header height, content 200, yes 130 and a no button 100
				// high, Height is 80+0+200+80+130+100+70 = 660.
				Height = _headerHeight + headerAdditionalHeight + _content.Size.y + 80 + YesButton.Size.y + NoButton.Size.y + 70;	
			} else {
				Height = _headerHeight + headerAdditionalHeight + _content.Size.y + 80 + YesButton.Size.y;
			}			
		} else { //когда есть кнопки для шаринга
  			if (mode == MessageMode.Share) {
				_shareLabel = new GameObject("Share").AddComponent<KText>();
				_shareLabel.gameObject.layer = 8;
				_shareLabel.transform.parent = this.transform;
				_shareLabel.SortingOrder = 1;
				_shareLabel.FontPath = "Fonts/Rodchenko/Rodchenko29-regulardata";
				_shareLabel.Color = Color.black;
				_shareLabel.Text = LangLibrary.GetText("Game.Share");
				_shareLabel.Load();
				_targets.Add(_shareLabel, false);
				
				_shareBonus = new GameObject("ShareCost").AddComponent<KText>();
				_shareBonus.gameObject.layer = 8;
				_shareBonus.transform.parent = this.transform;
				_shareBonus.SortingOrder = 1;
				_shareBonus.FontPath = "Fonts/Rodchenko/Rodchenko80-regulardata";
				_shareBonus.Color = Palette.LightGray;
				// A fixed bonus formatted with Help.MoneyFormat as the format provider.
				_shareBonus.Text = string.Format(Help.MoneyFormat, "+{0:N0}$", 100000);
				_shareBonus.Load();
				_targets.Add(_shareBonus, false);
				
				// VK and Twitter are true entries, so they flip on the other axis from the
				// Facebook button.
				if (!facebookOnly) {
					VkButton = new GameObject("VK").AddComponent<SocialButton>();
					VkButton.transform.parent = this.transform;
					VkButton.gameObject.layer = 8;
					VkButton.SortingOrder = 1;
					VkButton.Type = SocialButton.Socials.VK;
					VkButton.SortingOrder = 1;
					VkButton.gameObject.layer = 8;
					VkButton.Load();
					_targets.Add(VkButton, true);
				
					TwitterButton = new GameObject("Twitter").AddComponent<SocialButton>();
					TwitterButton.transform.parent = this.transform;
					TwitterButton.gameObject.layer = 8;
					TwitterButton.SortingOrder = 1;
					TwitterButton.Type = SocialButton.Socials.Twitter;
					TwitterButton.SortingOrder = 1;
					TwitterButton.gameObject.layer = 8;
					TwitterButton.Load();
					_targets.Add(TwitterButton, true);
				}
				
				FacebookButton = new GameObject("Facebook").AddComponent<SocialButton>();
				FacebookButton.transform.parent = this.transform;
				FacebookButton.gameObject.layer = 8;
				FacebookButton.SortingOrder = 1;
				FacebookButton.Type = SocialButton.Socials.Facebook;
				FacebookButton.SortingOrder = 1;
				FacebookButton.gameObject.layer = 8;
				FacebookButton.Load();
				// When Facebook is the only share button, it is widened to 350 and its icon is
				// shifted 115 left. A label with the first word of the localized share text fills
				// the freed space.
				if (facebookOnly) {
					FacebookButton.Size = new Vector3(350, SocialButton.SIZE);
					FacebookButton.Icon.transform.Translate(-115, 0, 0);

					FacebookButton.CustomLabel = new GameObject("label").AddComponent<KText>();
					FacebookButton.CustomLabel.Layer = 8;
					FacebookButton.CustomLabel.SortingOrder = 1;
					FacebookButton.CustomLabel.transform.parent = FacebookButton.transform;
					FacebookButton.CustomLabel.transform.localPosition = new Vector3(35, 0, -0.1f);
					FacebookButton.CustomLabel.AnchorPoint = TextAnchor.MiddleCenter;
					FacebookButton.CustomLabel.Color = Color.white;
					FacebookButton.CustomLabel.FontPath = "Fonts/Rodchenko/Rodchenko40-regulardata";
					FacebookButton.CustomLabel.Text = LangLibrary.GetText("Result.Share").Split(' ')[0];
					FacebookButton.CustomLabel.Load();
				}
				_targets.Add(FacebookButton, false);
				// NoButton always exists in Share mode, since only OkOnly and AutoClose skip it.
				// SocialButton.SIZE (114) is the social button height; 70 and 60 are gaps.
				Height = _headerHeight + headerAdditionalHeight + _content.Size.y + 80 + SocialButton.SIZE + NoButton.Size.y + _shareLabel.Size.y + _shareBonus.Size.y + 70 + 60;
			} else {
				// AutoClose has no buttons, so only the header, content and an 80 gap count.
				Height = _headerHeight + headerAdditionalHeight + _content.Size.y + 80;
			}
		}
		// The background can only be built here, once Height is final.
		_back.Build(new Vector3(Width, Height), backColor);
		

		var halfHeight   = Height * 0.5f;
		var halfWidth    = Width  * 0.5f;
		// The centre of the header band. With Height 660 and a header of 80, this is 330 − 40 =
		// 290.
		var headerOffset = halfHeight - (_headerHeight * 0.5f); //центр заголовка
		
		if (headerStyle == HeaderStyle.Left) {
			// Left style places the icon and title side by side around x = 0. Each is offset by
			// half of the other's width plus 5.
			TitleIcon.transform.localPosition = new Vector3(-_title.Size.x * 0.5f - 5, headerOffset, -0.1f);
			_title.transform.localPosition = new Vector3(TitleIcon.Size.x * 0.5f + 5, headerOffset, -0.1f);
		} else {
			// Center style puts the icon above the header centre and the title below it, moving
			// the title further down by the extra header height.
			TitleIcon.transform.localPosition = new Vector3(0, headerOffset + _title.Size.y * 0.5f + 5, -0.1f);
			_title.transform.localPosition = new Vector3(0, headerOffset - TitleIcon.Size.y * 0.5f - headerAdditionalHeight - 5, -0.1f);
		}

		// Places the content 40 below the header. With the 660 example and content 200, y = 330 −
		// 80 − 0 − 100 − 40 = 110.
		_content.transform.localPosition = new Vector3(0, halfHeight - _headerHeight - headerAdditionalHeight - _content.Size.y * 0.5f - 40, -0.1f);

		if (NoButton != null) {
			// The no button's bottom edge sits 35 above the popup's bottom edge.
			NoButton.transform.localPosition = new Vector3(0, -halfHeight + NoButton.Size.y * 0.5f + NO_BUTTON_OFFSET, -0.1f);	
		}
		
		if (Mode == MessageMode.Share) { //если просто написать mode == MessageMode.Share, то ловит предупреждение
			// Places the share row 57 + 70 + the no button's height above the bottom.
			var socialOffset = -halfHeight + 57 + 70 + NoButton.Size.y;
			if (facebookOnly) {
				FacebookButton.transform.localPosition = new Vector3(0, socialOffset, -0.1f);
			} else if (VkController.Visibility) {
				VkButton.transform.localPosition = new Vector3(0, socialOffset, -0.1f);
				FacebookButton.transform.localPosition = new Vector3(134, socialOffset, -0.1f);
				TwitterButton.transform.localPosition = new Vector3(-134, socialOffset, -0.1f);
			} else {
				VkButton.gameObject.SetActive(false);
				FacebookButton.transform.localPosition = new Vector3(67, socialOffset, -0.1f);
				TwitterButton.transform.localPosition = new Vector3(-67, socialOffset, -0.1f);
			}
			_shareLabel.transform.localPosition = new Vector3(0, halfHeight - _headerHeight - headerAdditionalHeight - _content.Size.y - 80  - _shareLabel.Size.y * 0.5f - 20, -0.1f);
			_shareBonus.transform.localPosition = new Vector3(0, _shareLabel.transform.localPosition.y - (_shareLabel.Size.y + _shareBonus.Size.y) * 0.5f - 20, -0.1f);
		} else if (mode != MessageMode.AutoClose) {
			if (NoButton != null) {
				// The yes button's bottom is noHeight + 70 above the popup bottom. The no button's
				// top is at 35 + noHeight, which leaves a 35 gap between them.
				YesButton.transform.localPosition = new Vector3(0, -halfHeight + NoButton.Size.y + 70 + YesButton.Size.y * 0.5f, -0.1f);
			} else {
				// With no no button (OkOnly mode), the yes button sits flush with the popup
				// bottom.
				YesButton.transform.localPosition = new Vector3(0, -halfHeight + YesButton.Size.y * 0.5f, -0.1f);
			}
		} else {
			// A tap that ends stops the pending timer and closes the popup. The _isClosing check
			// skips this once closing has begun.
			var tapGesture = this.gameObject.AddComponent<TapGesture>();
			tapGesture.StateChanged += (sender, e) => {
				if (e.State == Gesture.GestureState.Ended) {
					if (!this._isClosing) {
						this.StopCoroutine(this._closingCoroutine);
						Close();
					}
				}
			};
		}
		
		// The collider is sized to the whole screen, not to the popup's Width and Height.
		var col = this.gameObject.AddComponent<BoxCollider2D>();
		col.size = Help.ScreenSize;
		this.gameObject.AddComponent<FullscreenLayer>();
	}

	/// <summary>
	/// Same staggered flip-in as FullVersionDialog. The difference is that the RectMesh background
	/// is animated through an ActionTransformTarget wrapping its transform.
	/// </summary>
	public override void AnimateIn() {
		foreach (var target in _targets) {
			if (target.Value) {
				target.Key.Scale = new Vector3(0, 1, 1); 
			} else {
				target.Key.Scale = new Vector3(1, 0, 1);
			}
		}
		
		Animations.VerticalFlipIn(new ActionTransformTarget(_back.transform, true), null, () => {
			var time = 0.0f;
			var interval = 0.1f;
			
			for (int i = 0; i < _targets.Count; i++) {
				if (_targets.ElementAt(i).Value) {
					if (i == _targets.Count - 1) { //последний
						Animations.VerticalFlipIn(_targets.ElementAt(i).Key, time, () => { 
							base.AnimateIn(); 
						});
					} else {
						Animations.VerticalFlipIn(_targets.ElementAt(i).Key, time);
					}
				} else {
					if (i == _targets.Count - 1) { //последний
						Animations.HorizontalFlipIn(_targets.ElementAt(i).Key, time, () => { 
							base.AnimateIn(); 

						});
					} else {
						Animations.HorizontalFlipIn(_targets.ElementAt(i).Key, time);
					}
				}
				
				time += interval;
			}
			
			//закрывалка на таймер
			if(Mode == MessageMode.AutoClose) {
				// The 10-second timer starts only after the background flip-in completes, so the
				// wait is measured from that point.
				_closingCoroutine = CloseAsync();
				StartCoroutine(_closingCoroutine);
			}
		
			// The sound plays when the background flip-in finishes.
			if (_openSFX != null) {
				SceneController.Instance.AudioManager.PlaySfxWithFade(_openSFX);
			}
		});
	}

	/// <summary>
	/// Same reversed stagger as FullVersionDialog. After the background flips out, exactly one of
	/// the yes or no actions runs, then _onClose, then the base AnimateOut.
	/// </summary>
	protected override void AnimateOut() {
		SceneController.Instance.TouchEnabled = false;
		
		var interval = 0.1f;
		var time = _targets.Count * interval;
		
		foreach (var target in _targets) {
			if (target.Value) {
				Animations.VerticalFlipOut(target.Key, time);
			} else {
				Animations.HorizontalFlipOut(target.Key, time);
			}
			time -= interval;
		}
		
		time = _targets.Count * interval;
		
		DropBlur(time + interval);
		Animations.VerticalFlipOut(new ActionTransformTarget(_back.transform, true), time, false, () => { 
			if (_isPositiveAnswer && _yesAction != null) {
				_yesAction();
			}
			if (!_isPositiveAnswer && _noAction != null) {
				_noAction();
			}
			if (_onClose != null) {
				_onClose();
			}
			
			base.AnimateOut();
		});
	}
	
	/// <summary>
	/// The guard keeps AnimateOut, and so the callbacks, from running more than once through Close.
	/// </summary>
	public void Close() {
		if (!this._isClosing) {
			this._isClosing = true;
			this.AnimateOut();
		}
	}

	public void YesClose(object sender, EventArgs e) {
		_isPositiveAnswer = true;
		Close();
	}

	public void NoClose(object sender, EventArgs e) {
		Close();
	}
	
	/// <summary>
	/// Waits _secondsAlive, then calls Close, which does nothing if closing has already started.
	/// </summary>
	private IEnumerator CloseAsync() {
		yield return new WaitForSeconds(this._secondsAlive);
		Close();
	}

}
