/*
 * Shows the player's money as a counter with a red icon to its left, and opens a speech cloud
 * holding a MoneyHint when the icon or the area to its right is tapped. Load builds the children,
 * and the Color setter and the popup toggles need those children to exist, so they only work after
 * Load has run. DisablePopup and EnablePopup switch tap handling by turning the icon's collider
 * off and on.
 */
using UnityEngine;
using TouchScript.Gestures;

public class MoneyCounter : KGUI
{
	/// <summary>
	/// Gap in units between the icon's right side and the start of the left-anchored text.
	/// </summary>
	private const int OFFSET = 20;
	
	private KCounterText _text;
	private KSprite _icon;
	
	public MoneyCounter () 
	{
	}

	public override void Load ()
	{
		_text = new GameObject("Text").AddComponent<KCounterText>();
		_text.transform.parent = this.transform;
		// The small negative z puts the text just in front of the rest of the counter.
		_text.transform.localPosition = new Vector3(0, 0, -0.1f);
		
		_text.FontPath = "Fonts/Rodchenko/Rodchenko58-regulardata";
		_text.AnchorPoint = TextAnchor.MiddleLeft;
		_text.Color = Palette.DarkGray;
		_text.Load();
		
		_icon = new GameObject("MoneyIcon").AddComponent<KSprite>();
		_icon.transform.parent = this.gameObject.transform;
		_icon.CollectionPath = "Atlases/Gameplay/Gameplay";
		_icon.SpritePath = "MoneyIcon";
		_icon.Color = Palette.Red;
		// The icon's center sits half its width plus OFFSET left of the origin, where the text
		// begins. A 40-wide icon, for example, centers at x = -40.
		_icon.transform.localPosition = new Vector3(-_icon.Size.x*0.5f - OFFSET, _icon.Size.y*0.5f + 3, 0);


	    _text.gameObject.AddComponent<MoneyUpdater>();
		
		BoxCollider2D collider = _icon.gameObject.AddComponent<BoxCollider2D>();
		// The box is much wider than the icon and is shifted right by 150, so taps on the counter
		// text also hit it.
		collider.size = new Vector2(300, 80);
		collider.center = new Vector2(150, -7);

		_icon.gameObject.AddComponent<TapGesture>().
			StateChanged += delegate(object sender, GestureStateChangeEventArgs e) {
				// The cloud is built only when the tap has Ended, so one tap opens one hint.
				if (e.State == Gesture.GestureState.Ended) {
					Alpha.Bindings.Flurry.LogEvent ("Gameplay_TapMoney");
					MoneyHint hint = new GameObject("Hint").AddComponent<MoneyHint>();
					hint.Load();
					// The cloud is anchored at its upper left, at the icon's right edge and 50
					// units down.
					TalkCloud.Create (gameObject, 
						hint,
                        new Vector3(_icon.transform.localPosition.x + _icon.Size.x * 0.5f, -50, 0),
						"Atlases/Gameplay/Gameplay", 
						"Cloud", 
						Palette.Darkness,
						false, true, true, true, tk2dBaseSprite.Anchor.UpperLeft).AnimateIn (null);
				} 
			};
		
		base.Load ();
	}


	public override Color Color
	{
		get { return _text.Color;  }
		// Only the incoming alpha is used, so the text and the icon keep their own RGB and the
		// counter can be faded as one.
		set {
			_text.Color = new Color(_text.Color.r, _text.Color.g, _text.Color.b, value.a);
			_icon.Color = new Color(_icon.Color.r, _icon.Color.g, _icon.Color.b, value.a);
		}
	}

	public void DisablePopup() {
		// The tap gesture is attached to the icon's object, and turning off that collider stops
		// taps from opening the hint.
		_icon.gameObject.GetComponent<Collider2D>().enabled = false;
	}

	public void EnablePopup() {
		_icon.gameObject.GetComponent<Collider2D>().enabled = true;
	}
}
