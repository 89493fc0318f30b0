/*
 * Draws one full-width report row for a faction: an icon, a row of X marks for its reputation, and
 * a counter for the change. Create builds the row and wires press and release gestures that flip
 * it to show the faction name and flip it back. UpdateValue then animates a reputation change by
 * adding or shading crosses and recolouring at the red and gold thresholds. It returns the clamped
 * value without writing it to the faction. Crosses live under _xPanel and in Items in creation
 * order, and their spacing depends on _xSize, which the first plain cross measures.
 */
using System.Collections.Generic;
using UnityEngine;
using Alpha;
using System;
using TouchScript.Gestures;

public class FactionReport:RectMesh
{
	protected Faction _faction;
	protected GameObject _xPanel;
	private ActionMeshRendererTarget _target;
	/// <summary>
	/// Gap in pixels between adjacent crosses; one cross pitch is _xSize.x + _offset.
	/// </summary>
	protected int _offset = 6;
	/// <summary>
	/// Stays (-1,-1) until CreateCross measures a plain cross at index 0, or Create fetches a size
	/// when reputation is 0 or less.
	/// </summary>
	protected Vector2 _xSize = new Vector2(-1, -1);
	/// <summary>
	/// Gap between the cross panel and the icon on its left and the counter on its right.
	/// </summary>
	private const int MARGIN = 60;
	/// <summary>
	/// Shared by all rows and used as the background height in Create, so it must be set before
	/// Create.
	/// </summary>
	public static int Height;

	private KSprite _icon;
	private KCounterText _changes;
	private KText _name;
	private BoxCollider2D _collider;

	/// <summary>
	/// Item i matches reputation point i: points 0 to 9 are on the first line, and points from 10
	/// are gold crosses on the second line.
	/// </summary>
	public List<KGUI> Items = new List<KGUI>();

	public FactionReport()
	{
	}

	/// <summary>
	/// Background colour shown while the row is flipped to the name side; subclasses may override
	/// it.
	/// </summary>
	protected virtual Color FlipColor{
		get{ return Palette.Teal;}
	}

	/// <summary>
	/// Counter colour for positive changes.
	/// </summary>
	protected virtual Color PositiveColor{
		get { return Palette.Teal;}
	}

	public ActionMeshRendererTarget ActionTarget
	{
		get
		{ 
			// Created on first use, wrapping this row's MeshRenderer.
			if (_target == null)
			{
				_target = new ActionMeshRendererTarget( renderer as MeshRenderer );
			}

			return _target;
		}
	}

	/// <summary>
	/// Hides RectMesh.Build so callers go through Create, which calls base.Build itself.
	/// </summary>
	[Obsolete("Just hide the parent method. Use Create instead.")]
	new public void Build(Vector3 size, Color color)
	{
	}

	public virtual void Create(Faction faction, Color color, bool isPassion = false)
	{
		_faction = faction;

		//paste icon
		_icon = new GameObject("Icon").AddComponent<KSprite>();
		_icon.transform.parent = transform;
		_icon.CollectionPath = "Atlases/SmallIcons/SmallIcons";
		_icon.SpritePath = faction.KeyName;
		// Same thresholds as the buttons: 3 or less is red, above 10 is gold, otherwise black.
		_icon.Color = faction.Reputation <= 3 ? Palette.Red : faction.Reputation > 10 ? Palette.Gold : Color.black;
		
		_xPanel = new GameObject("XPanel");
		_xPanel.transform.parent = transform;

		// Above 10 there are ten black crosses, then gold ones on a second line indexed from 0.
		// The point at OVERFLOW_WARNING_ZONE is orange and later points are red. For example,
		// reputation 13 gives ten black crosses plus gold indices 0 to 2.
		if (faction.Reputation > 10)
		{
			for (int i = 0; i < 10; ++i)
			{
				CreateCross(i, Color.black);
			}

			for (int i = 10; i < faction.Reputation; ++i)
			{
				CreateCross( i - 10, i == GameConst.OVERFLOW_WARNING_ZONE ? Palette.Orange : i > GameConst.OVERFLOW_WARNING_ZONE ? Palette.Red : Palette.Gold, true);
			}
			// Shifting left by 4.5 pitches centres a ten-cross row; half a cross height up centres
			// the two lines vertically.
			_xPanel.transform.localPosition = new Vector3(-(_xSize.x + _offset)*4.5f, _xSize.y * 0.5f, -0.1f);
		}
		else
		{
			for (int i = 0; i < faction.Reputation; ++i)
			{
				// Crosses are red in the danger zone, gray while jailed, and otherwise black.
				CreateCross(i, faction.Reputation <= 3 ? Palette.Red : faction.Jailed > 0 ? Palette.MiddleGray : Color.black );
			}

			// No cross was created to measure _xSize, so the size comes from Help for later layout
			// and UpdateValue.
			if (faction.Reputation <= 0)
			{
				_xSize = Help.GetReportCrossSize();
			}

			_xPanel.transform.localPosition = new Vector3(-(_xSize.x + _offset)*4.5f, 0, -0.1f);
		}

		_icon.transform.localPosition = new Vector3(_xPanel.transform.localPosition.x - MARGIN,0,-0.1f);

		if ( faction.ActiveDisorder != null && faction.ActiveDisorder.Type == Disorder.Types.Attempt )
		{		
			// The attempt icon animates with sound only when Jailed is 0.
			CreateStatusIcon( "AttemptIcon", (faction.Jailed == 0) );		
		}

		if (_faction.Jailed > 0)
		{
			KSprite jail = new GameObject("Icon").AddComponent<KSprite>();
			jail.transform.parent = _icon.transform;
			jail.transform.localPosition = new Vector3(0,0,-0.1f);
			jail.CollectionPath = "Atlases/Gameplay/Gameplay";
			jail.SpritePath = "ReportJail";
			jail.Load();

			// The jail drop-down plays only when Jailed equals Faction.JAIL_TURNS.
			if (_faction.Jailed == Faction.JAIL_TURNS)
			{
				Animations.DropDown( jail, 1, () => { Alpha.SceneController.Instance.AudioManager.PlaySfx("Audio/SFX/ui_faction_in_jail"); } );
			}
		}

		if ( isPassion )
		{
			GameObject flame = UnityEngine.Object.Instantiate( Resources.Load<GameObject>("Particles/ReportHeart") ) as GameObject;
			flame.transform.parent = _icon.transform;
			flame.transform.localPosition = new Vector3(0,0,-0.1f);
		}

		_changes = new GameObject("Changes").AddComponent<KCounterText>();
		_changes.transform.parent = transform;
		// Five pitches from the panel origin is just past the right end of the centred row; the
		// counter sits MARGIN beyond that.
		_changes.transform.localPosition = new Vector3(5 * (_xSize.x + _offset) + MARGIN, 0, -0.1f);
		_changes.FontPath = "Fonts/Rodchenko/Rodchenko40-regulardata";
		_changes.Color = Palette.Gray;
		_changes.Number = 0;

		// The background spans the target screen width and the shared Height.
		base.Build( new Vector3(Help.TargetScreenSize.x,Height,0), color );

		// Shared by both gesture handlers. It keeps the counter colour between press and release,
		// and stays null until a press flip has reached its midpoint.
		Color? changesColor = null;

		// Gestures need this collider; SetInput toggles it.
		_collider = gameObject.AddComponent<BoxCollider2D>();

		// On press end, this stops any running flip and builds the hidden name label once. At the
		// flip midpoint it shows the name, saves the counter colour, blacks out the counter and
		// icon, applies FlipColor and hides the crosses.
		gameObject.AddComponent<PressGesture>().StateChanged += (sender, e) => 
		{
			if (e.State != Gesture.GestureState.Ended)
				return;
			
			ActionTarget.StopAllActions();
			if (_name == null)
			{
				_name = new GameObject("Name").AddComponent<KText>();
				_name.transform.parent = transform;
				// The name starts at the left edge of the first cross.
				_name.transform.localPosition = new Vector3(_xPanel.transform.localPosition.x - _xSize.x * 0.5f,0,-0.1f);
				_name.transform.localScale = new Vector3(1,1,1);
				_name.FontPath = "Fonts/Rodchenko/Rodchenko40-regulardata";
				_name.Color = Color.black;
				_name.AnchorPoint = TextAnchor.MiddleLeft;
				_name.Text = _faction.Name;
				_name.Load();
				_name.gameObject.SetActive(false);
			}

			Animations.HorizontalFlip(ActionTarget, () =>
			{
				_name.gameObject.SetActive(true);

				changesColor = _changes.Color;
				_changes.Color = Color.black;
				_icon.Color = Color.black;
				Color = FlipColor;
				_xPanel.SetActive( false );
			});
		};

		// Release reverses the press flip and restores the colour Create received.
		gameObject.AddComponent<ReleaseGesture>().StateChanged += (sender, e) => 
		{
			if (e.State != Gesture.GestureState.Ended)
				return;

			ActionTarget.StopAllActions();
			Animations.HorizontalFlip(ActionTarget, () =>
			{
				_changes.Color = changesColor ?? _changes.Color;
				// Recomputed from the faction's current reputation with the same thresholds used
				// at creation.
				_icon.Color = faction.Reputation <= 3 ? Palette.Red : faction.Reputation > 10 ? Palette.Gold : Color.black;
				Color = color;
				_xPanel.SetActive( true );
				_name.gameObject.SetActive(false);
			});
		};
	}

	/// <summary>
	/// Jailed factions return their reputation unchanged with no animation. Otherwise the result is
	/// clamped to 0 to REPUTATION_MAX_TWICE; for example, reputation 5 with delta -7 gives 0.
	/// </summary>
	public int UpdateValue(int delta)
	{
		if (_faction.Jailed > 0)
			return _faction.Reputation;
			
		int currentValue = _faction.Reputation;
		int value = _faction.Reputation + delta;

		if (value < 0)
			value = 0;

		if (value > GameConst.REPUTATION_MAX_TWICE)
			value = GameConst.REPUTATION_MAX_TWICE;

		_changes.Color = delta > 0 ? PositiveColor : (delta < 0 ? Palette.Red : Palette.Gray);

		if (delta > 0)
		{
			// The "+0" format adds a plus sign to positive counts as the counter ticks up.
			_changes.SetFormat("+0");

			// Leaving the red zone turns the icon and every existing cross black.
			if (currentValue <= 3 && value > 3)
			{
				Animations.ApplyColor(_icon, Color.black);
				for (int i = 0; i < Items.Count; ++i)
				{
					Animations.ApplyColor(Items[i], Color.black);
				}
				Alpha.SceneController.Instance.AudioManager.PlaySfx("Audio/SFX/reputation_grow");
			}

			// When the first gold point arrives, Items.Count <= 10 is still true, so the panel
			// slides up half a cross height to make room for the second line, as in Create.
			if (value > 10 && Items.Count <= 10)
			{
				new ActionTransformTarget(_xPanel.transform)
					.RunAction(
					new ActionEaseExponentialIn(
					new ActionPositionBy(0,_xSize.y * 0.5f,0,0.2f)));

				Alpha.SceneController.Instance.AudioManager.PlaySfx("Audio/SFX/reputation_grow_gold");
			}


			if (value > 10)
			{
				Animations.ApplyColor(_icon, Palette.Gold);
				Player.RealPlayer.SetWasGold (_faction);
			}

			// Overflowing gold crosses are squeezed into nine pitches. For example, with a 20 px
			// cross and a 6 px gap, toFill is 234; fifteen gold crosses then get a pitch of 234/14
			// ≈ 16.7, so the last one lands where slot 9 would be.
			float toFill = (_xSize.x + _offset) * 9;
			float crossOffset = value < 10 ? _offset : toFill / (currentValue - 10 - 1) - _xSize.x;
			float newOffset = value < 10 ? _offset : toFill / (value - 10 - 1) - _xSize.x;

			// One cross is added per point gained, each dropping 0.2s after the previous one; the
			// counter increments as each cross lands.
			for (int i = currentValue; i < value; ++i)
			{
				if (i >= 10)
				{
					Color color = i == GameConst.OVERFLOW_WARNING_ZONE ? Palette.Orange : i > GameConst.OVERFLOW_WARNING_ZONE ? Palette.Red : Palette.Gold;
					Player.RealPlayer.SetGoldCount (_faction, Player.RealPlayer.GetGoldCount (_faction) + 1);
					// The live flag places an overflowing cross at slot 9 first, and the code
					// below slides it into place.
					KGUI cross = CreateCross(i - 10, color, true, true);
					Animations.DropDown(cross, 0.2f*(i - currentValue), () =>  
						{
							_changes.Number++;
						});

					// Each new cross except the last slides left by (value - i - 1) squeezed
					// pitches to its place in the compressed line.
					if (value > GameConst.REPUTATION_MAX_TWICE)
					{
						if (i < value - 1)
						{
							cross.RunAction(new ActionPositionBy(new Vector3(-(_xSize.x + newOffset) * (value - i - 1),0,0),0.3f));
						}
					}
				}
				else
				{
					KGUI cross = CreateCross(i, Palette.Teal);
					Animations.DropDown(cross, 0.2f*(i - currentValue),
					() =>  
					{
						_changes.Number++;
						Alpha.SceneController.Instance.AudioManager.PlaySfx("Audio/SFX/ui_x_appear");
					});
				}
			}

			// Existing gold crosses slide left by amounts proportional to (i - 10), so the first
			// gold cross stays put and later ones move furthest, making room for the squeezed
			// spacing.
			if (value > GameConst.REPUTATION_MAX_TWICE)
			{
				for (int i = 10; i < currentValue; ++i)
				{
					Items[i].RunAction(
						new ActionEaseExponentialOut(new ActionPositionBy(-((crossOffset + _xSize.x)* ( value - (currentValue < GameConst.REPUTATION_MAX_TWICE ? GameConst.REPUTATION_MAX_TWICE : currentValue)) - newOffset + ( currentValue >= GameConst.REPUTATION_MAX_TWICE ? crossOffset : 0)) / (value - 10) * (i - 10),0,0,0.3f)));
				}
			}
		}

		else if (delta < 0)
		{
			for (int i = currentValue - 1; i >= value; --i)
			{
				// Lost points are shaded from the highest index down, with delays growing toward
				// the end of Items.
				Animations.ShadeVoid(Items[i], 0.05f*(Items.Count - i),
				() =>  
				{
					_changes.Number--;
					Alpha.SceneController.Instance.AudioManager.PlaySfx("Audio/SFX/ui_gray_x");
				});
			}
			
			if (value <= 10 && value > 3)
				Animations.ApplyColor(_icon, Color.black);
				
			// Falling into the danger zone reddens the remaining crosses in a stagger and reddens
			// and bubbles the icon. It also records the red state, advances the achievement and
			// plays the fall sound.
			if (currentValue > 3 && value <= 3)
			{
				for (int i = value - 1; i >= 0; --i)
				{
					Animations.ApplyColor(Items[i], Palette.Red, 0.05f * (value - i));
				}
				Animations.ApplyColor(_icon, Palette.Red);
				Player.RealPlayer.SetWasRed (_faction);
				Animations.Bubble(_icon);
				// The exact type check counts warnings only for plain Faction instances, not
				// subclasses.
				if (_faction.GetType () == typeof(Faction))
					_faction.Warnings ++;
				AchievementProgress.IncreaseBy (Player.RealPlayer.Achievements.FindAchievement("XXX"));
				Alpha.SceneController.Instance.AudioManager.PlaySfx("Audio/SFX/reputation_fall");
			}
		}

		// Landing exactly on 19 advances the "Adored" achievement.
		if (value == 19)
		{
			AchievementProgress.IncreaseBy (Player.RealPlayer.Achievements.FindAchievement("Adored"));
		}

		return value;
	}

	protected void CreateStatusIcon(string name, bool animate = false)
	{
		KSprite statusIcon = new GameObject("Status").AddComponent<KSprite>();
		statusIcon.transform.parent = transform;
		// Uses world position, so the icon sits MARGIN + 20 px left of the faction icon wherever
		// the row is.
		statusIcon.transform.position = _icon.transform.position + new Vector3(-MARGIN - 20,0,-0.1f);
		statusIcon.CollectionPath = "Atlases/Gameplay/Gameplay";
		statusIcon.SpritePath = name;
		statusIcon.Load();
		if (animate)
		{
			if (name == "AttemptIcon")
				Alpha.SceneController.Instance.AudioManager.PlaySfxWithFade("Audio/SFX/ui_faction_threat");
			Animations.DropDown(statusIcon);
		}
	}

	/// <summary>
	/// Shows the amount popping in over 0.3s and then flying away. The money is credited only in
	/// the fly-away callback, and positive amounts also add to TotalMoneyIncome. Zero or negative
	/// amounts show in red with no plus sign.
	/// </summary>
	public void ApplyMoneyBonus(int value)
	{
		KText bonus = new GameObject("Bonus").AddComponent<KText>();
		bonus.transform.parent = transform;
		bonus.transform.position = _icon.transform.position + new Vector3(27,0,-1.1f);
		bonus.AnchorPoint = TextAnchor.LowerLeft;
		bonus.FontPath = "Fonts/Rodchenko/Rodchenko58-regulardata";
		bonus.Text = Help.FormatMoney(value);
		if (value > 0)
		{
			bonus.Text = "+" + bonus.Text;
			bonus.Color = Palette.GoldBright;
		}
		else
		{
			bonus.Color = Palette.Red;
		}
		bonus.transform.localScale = new Vector3(0,0,0);
		bonus.RunAction(new ActionEaseExponentialIn(new ActionScaleTo(1,0.3f)));
		Animations.FlyAway(bonus, 1, () =>
		{
			Player.RealPlayer.Money += value;
			Alpha.SceneController.Instance.AudioManager.PlaySfx("Audio/SFX/ui_digit_bonus");
			if (value > 0)
			{
				Player.RealPlayer.TotalMoneyIncome += value;
			}
		});
	}

	/// <summary>
	/// Every cross is parented to _xPanel and appended to Items. Plain crosses sit at index × pitch
	/// on the top line; gold crosses sit one cross height plus half a gap lower.
	/// </summary>
	protected virtual KGUI CreateCross(int index, Color color, bool isGold = false, bool live = false)
	{
		KText cross = new GameObject("X").AddComponent<KText>();
		cross.transform.parent = _xPanel.transform;
		cross.FontPath = "Fonts/Rodchenko/Rodchenko40-regulardata";
		cross.AnchorPoint = TextAnchor.MiddleCenter;
		cross.Color = color;
		cross.Text = "X";
		cross.Load();
		Items.Add(cross);

		if (index == 0 && !isGold)
		{
			// Measures "X" from the first plain cross, so all later positions depend on index 0
			// being created first.
			_xSize = cross.TextMesh.GetEstimatedMeshBoundsForString( "X" ).size;
		}

		if (isGold)
		{
			// When the faction already exceeds REPUTATION_MAX_TWICE, stored gold crosses use the
			// squeezed spacing, while live ones start at slot 9 for UpdateValue to slide.
			if (_faction.Reputation > GameConst.REPUTATION_MAX_TWICE)
			{
				if ( !live)
				{
					float crossOffset = (_xSize.x + _offset) * 9 / (_faction.Reputation-10-1) - _xSize.x;
					cross.transform.localPosition = new Vector3(index * (_xSize.x + crossOffset),-_xSize.y - _offset*0.5f,0);
				}
				else
				{
					cross.transform.localPosition = new Vector3(9 * (_xSize.x + _offset),-_xSize.y - _offset*0.5f,0);
				}
			}
			else
			{
				cross.transform.localPosition = new Vector3(index * (_xSize.x + _offset),-_xSize.y - _offset*0.5f,0);
			}
		}
		else
		{
			cross.transform.localPosition = new Vector3(index * (_xSize.x + _offset),0,0);
		}

		return cross;
	}

	public void SetInput( bool value )
	{
		// Before Create has added the collider, this call does nothing.
		if (_collider != null)
			_collider.enabled = value;
	}

	/// <summary>
	/// Brings the row 1 unit along -z, then scatters crosses, icon and counter away from the row's
	/// position. The pre-explode sound starts at once. After 2s the explode sound plays, the row
	/// tilts by a random angle from Help.Random over 1s, and then callBack runs if it is not null.
	/// </summary>
	public void BlowItUp(System.Action callBack)
	{
		transform.Translate(0,0,-1);

		foreach (var item in Items)
		{
			Animations.MagneticBlowUp(item, transform.position);
		}

		Animations.MagneticBlowUp(_icon, transform.position);
		Animations.MagneticBlowUp(_changes, transform.position);

		ActionTransformTarget target = new ActionTransformTarget(transform);
		target.RunAction(new ActionSequence(new ActionDelay(2),
			new ActionCallFunc( arg => { Alpha.SceneController.Instance.AudioManager.PlaySfxWithFade("Audio/SFX/ui_faction_explode"); } ),
			new ActionEaseExponentialOut(new ActionRotateBy(new Vector3(0,0,Help.Random.Next(-10,10)),1)),
			new ActionCallFunc( arg =>
			{
				if (callBack != null)
					callBack();
			})));
		
		Alpha.SceneController.Instance.AudioManager.PlaySfxWithFade("Audio/SFX/ui_faction_pre_explode");
	}
}
