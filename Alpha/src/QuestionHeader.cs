using System;
using UnityEngine;

using Alpha;

/// <summary>
/// Question window header control
/// </summary>
public class QuestionHeader : KText
{
	/* CONSTANTS */

	/// <summary>
	/// Margin between icon and name
	/// </summary>
	private const int MARGIN = 30;

	/* FIELDS */
	/// <summary>
	/// Icon of consul or faction
	/// </summary>
	private KSprite _icon;

	/* METHODS */
	/// <summary>
	/// Loads the control from base params only.
	/// </summary>
	public override void Load()
	{
		throw new NotSupportedException("Loading QuestionHeader without parameters doesn't supported!");
	}

	public void Load(Target target = null)
	{
		AnchorPoint = TextAnchor.MiddleCenter;
		FontPath = "Fonts/Rodchenko/Rodchenko80-regulardata";
		// base.Color is used because the overridden setter touches _icon, which is still null at
		// this point.
		base.Color = Palette.DarkRed;

		if (target == null)
		{
			Text = LangLibrary.GetText("Game.Consul");
		} 
        else if (target.GetType() == typeof(Faction) && ((target as Faction).ActiveDisorder != null && (target as Faction).ActiveDisorder.TurnsLeft <= 0))
        {
            // A faction with a disorder that has run out of turns shows the disorder's name in
            // lower case.
            Text = (target as Faction).ActiveDisorder.Name.ToLower();    
        }
        else if (target.GetType() == typeof(Faction))
        {
			Text = LangLibrary.GetText("Action.Audience").ToLower();
		}
		else
		{
			Text = target.Name;
		}

		base.Load();

		// Measured after base.Load so the icon can be placed left of the rendered text.
		var size = TextMesh.GetEstimatedMeshBoundsForString(Text).size;

		// Инициализируем иконку
		_icon = new GameObject("Icon").AddComponent<KSprite>();
		_icon.transform.parent = transform;
		_icon.CollectionPath = "Atlases/SmallIcons/SmallIcons";
		_icon.Color = Palette.DarkRed;
		_icon.SpritePath = target == null ? "Consul" : target.KeyName;
		// The icon's centre sits half the text width, half the icon width and MARGIN left of
		// centre. For text 400 wide and icon 60 wide: -200 - 30 - 30 = -260.
		_icon.transform.localPosition = new Vector3(-size.x * 0.5f - _icon.Size.x * 0.5f - MARGIN, 0, 0);

		// Shift right by half of icon plus margin so icon and text are centred together. In the
		// example, the group spans -290 to 200, and (60+30)/2 = 45 re-centres it.
		transform.Translate((_icon.Size.x + MARGIN) * 0.5f, 0, 0);

		AnimateIn();
	}

	public void Reload(Target target = null)
	{
		RunAction(new ActionSequence(
			new ActionColorTo(new Color(Color.r, Color.g, Color.b, 0), 0.3f),
			new ActionCallFunc(arg =>
				{
					// Translate accumulates, so the position is reset before shifting again.
					NativePosition(0.5f, 0.83f, transform.position.z);

					if (target == null)
					{
						Text = LangLibrary.GetText("Game.Consul");
					}
					else if (target.GetType() == typeof(Faction) && ((target as Faction).ActiveDisorder != null && (target as Faction).ActiveDisorder.TurnsLeft <= 0))
					{
						Text = (target as Faction).ActiveDisorder.Name.ToLower();
					}
					else if (target.GetType() == typeof(Faction))
					{
						Text = LangLibrary.GetText("Action.Audience").ToLower();
					}
					else
					{
						Text = target.Name;
					}

					var size = TextMesh.GetEstimatedMeshBoundsForString(Text).size;
					_icon.SpritePath = target == null ? "Consul" : target.KeyName;
					_icon.transform.localPosition = new Vector3(-size.x * 0.5f - _icon.Size.x * 0.5f - MARGIN, 0, 0);

					transform.Translate((_icon.Size.x + MARGIN) * 0.5f, 0, 0);
				}),
			new ActionColorTo(new Color(Color.r, Color.g, Color.b, 1), 0.3f)));
	}

	/// <summary>
	/// Gets or sets the color for the text and icon. <seealso cref="KText.Color"/>
	/// </summary>
	public override Color Color
	{
		get
		{
			return base.Color;
		}

		set
		{
			// Only alpha is taken from value; the text and icon keep their RGB. This is why
			// AnimateIn and AnimateOut can pass white.
			base.Color = new Color(Color.r, Color.g, Color.b, value.a);
			_icon.Color = new Color(_icon.Color.r, _icon.Color.g, _icon.Color.b, value.a);
		}
	}

	/// <summary>
	/// Animates the control in by color lerping.
	/// </summary>
	private void AnimateIn()
	{
		Color = new Color(1, 1, 1, 0);
		RunAction(new ActionColorTo(new Color(1, 1, 1, 1), 0.5f));
	}

	/// <summary>
	/// Animate the control out.
	/// </summary>
	/// <param name="length">Length of animation in seconds.</param>
	public void AnimateOut(float length)
	{
		RunAction(new ActionColorTo(new Color(1, 1, 1, 0), length));
	}
}
