/*
 * Builds a square faction button whose look depends on the faction's state at load time.
 * Load(Faction) picks the background colour from war status or reputation, loads the icon through
 * the base class, and adds a name label. It then layers the overlays: a jail sprite with a turn
 * counter, or the visuals for a plot, revolution or attempt disorder. A faction with jail turns
 * left disables the button and returns before any disorder visuals are drawn. LoadCounter draws
 * the corner badge, FlipInactive later turns the button into a timer, and the Color override keeps
 * the alpha of the child elements in step with the background.
 */
using UnityEngine;
using System;

public class FactionButton:KIconButton
{
	/// <summary>
	/// Side length in pixels, used for Size, the camouflage mesh and the status icon offset.
	/// </summary>
	public const int SIZE = 200;
	/// <summary>
	/// Created only by CreateStatusIcon, so it stays null unless a war or attempt icon applies.
	/// </summary>
	public KSprite Status;

	KText _label;
	Triangle _triangle;
	KText _counter;

	KSprite _overlayIcon;
	/// <summary>
	/// Gates OnInactivePress; it is false while the jail drop-down animation plays, so taps cannot
	/// interrupt it.
	/// </summary>
	bool _overlayReady = false;
	/// <summary>
	/// Set only in Load; FlipInactive grays war buttons the same way it grays mid-reputation ones.
	/// </summary>
	bool _isWar = false;

	public FactionButton()
	{	
	}	

	public override void Load ()
	{
		throw new NotSupportedException("Loading FractionButton without parameters doesn't supported!");
	}

	public Faction Faction;

	/// <summary>
	/// The only supported entry point; the parameterless Load throws.
	/// </summary>
	public void Load(Faction faction)
	{
		Faction = faction;

		Size = new Vector3(SIZE,SIZE,0);
		// A military faction during an active war gets war styling instead of a reputation colour.
		if (GlobalEvents.Instance.War.IsActive && Faction == Factions.Instance.Military)
		{
			_isWar = true;
			NormalColor = Palette.Military;
			CreateStatusIcon("WarIcon");

			RectMesh diagonals = new GameObject("Camouflage").AddComponent<RectMesh>();
			diagonals.transform.parent = transform;
			diagonals.transform.localPosition = new Vector3(0,0,-0.05f);
			// The material is instantiated so each button works on its own copy of Camouflage.
			diagonals.Build(UnityEngine.Object.Instantiate(Resources.Load<Material>("Materials/Camouflage")) as Material,new Vector3(FactionButton.SIZE,FactionButton.SIZE,0));

			// The status icon drops in only on the turn the war started; later turns show it
			// static.
			if (GlobalEvents.Instance.War.FirstTurn == Alpha.Player.RealPlayer.Turns)
			{
				Animations.DropDown(Status);
			}
		}
		else
		{
			// Thresholds: above 10 is gold, 3 or less is red, 4 to 10 is light teal; for example,
			// reputation 3 turns red and may start the warning music.
			if (Faction.Reputation > 10)
				NormalColor = Palette.Gold;
			else if (Faction.Reputation <= 3)
			{
				NormalColor = Palette.Red;
				// The music switches only while the default track is selected.
				if (Gameplay.Instance.Bgm == Gameplay.BGM.Default)
					Gameplay.Instance.PlayWarningMusic();
			}
			else
				NormalColor = Palette.LightTeal;
		}



		// Assigned before base.Load(), which builds Icon; Icon is shifted right afterwards.
		CollectionPath = "Atlases/Audience/Audience";
		IconName = Faction.KeyName;
		base.Load();

		_label = new GameObject("Label").AddComponent<KText>();
		_label.transform.parent = transform;
		// The label sits 40% of the height below the centre, which is -80 for a 200 button.
		_label.transform.localPosition = new Vector3(0, Size.y * -0.4f, -0.1f);
		_label.FontPath = "Fonts/Myrad/Myrad25data";
		_label.AnchorPoint = TextAnchor.MiddleCenter;
		_label.Text = Faction.Name;
		_label.Color = Color.black;
		_label.Load();

		// Raises the icon by half the label height so the icon and label stay centred as a pair.
		Icon.transform.Translate(0, _label.Size.y * 0.5f, 0);

		// -1 means no jail state; 0 fades the overlay out and destroys it; any positive value
		// keeps it, disables the button and shows the remaining turns.
		if (Faction.Jailed > -1)
		{
			_overlayReady = true;
			_overlayIcon = new GameObject("Jail").AddComponent<KSprite>();
			_overlayIcon.transform.parent = transform;
			_overlayIcon.transform.localPosition = new Vector3(0,0,-1);
			_overlayIcon.CollectionPath = "Atlases/Gameplay/Gameplay";
			_overlayIcon.SpritePath = "Jail";
			_overlayIcon.Load();

			// The tutorial flag is cleared before the step is queued, so this step appears only
			// once.
			if (Alpha.Player.RealPlayer.IsJailTutorial)
			{
				Alpha.Player.RealPlayer.IsJailTutorial = false;
				TutorialControl.Instance.AddStep( LangLibrary.GetText("Tutorial.Jail"), LangLibrary.GetTutorial("dictator_tutorial_16"), null, null, false );
			}
				
			if (Faction.Jailed == 0)
			{
				Animations.FadeOut(_overlayIcon, 1, 2, () => 
				{ 
					GameObject.Destroy(_overlayIcon.gameObject); 
				});
			}
			else
			{
				// The Disabled state sends taps to OnInactivePress and plays the jail click sound.
				State = KButtonState.Disabled;
				InactiveClickSfx = Alpha.SceneController.Instance.AudioManager.GetAudioClip("Audio/SFX/ui_faction_jail_click");
				// At 3 the overlay drops in; the sound and counter come in the first callback, and
				// taps stay ignored until the second callback sets _overlayReady.
				if (Faction.Jailed == 3)
				{
					_overlayReady = false;
					Animations.DropDown(_overlayIcon, 1, () => 
					{
						Alpha.SceneController.Instance.AudioManager.PlaySfx("Audio/SFX/ui_faction_in_jail");
						LoadCounter(faction.Jailed,Palette.Red);
					}, () =>
					{
						_overlayReady = true;
					});
				}
				else
				{
					LoadCounter(faction.Jailed, Palette.Red);
				}

				// Jailed factions skip all disorder visuals.
				return;
			}
		}

		if (Faction.ActiveDisorder != null)
		{
			switch (Faction.ActiveDisorder.Type)
			{
			case Disorder.Types.Plot:
				LoadCounter(Faction.ActiveDisorder.TurnsLeft, Palette.DarkRed);
				break;
			case Disorder.Types.Revolution:
				LoadCounter(Faction.ActiveDisorder.TurnsLeft, Palette.DarkRed);
				// Revolution adds a red overlay with two endless pulses: the scale resets to 1 and
				// grows to 1.1 over 0.8s, and the alpha resets to 1 and fades to 0 over 0.8s.
				RectMesh mesh = new GameObject("RectMesh").AddComponent<RectMesh>();
				mesh.transform.parent = transform;
				mesh.transform.localPosition = new Vector3(0, 0, -0.01f);
				mesh.Build(Size,Palette.Red);
				mesh.renderer.material.shader = Shader.Find("Sprites/Default");
				var meshTarget = new Alpha.ActionMeshRendererTarget(mesh.renderer as MeshRenderer);
				meshTarget.RunAction(new Alpha.ActionRepeatForever(new Alpha.ActionSequence( new Alpha.ActionCallFunc( (target) => { meshTarget.Scale = new Vector3(1,1,1); } ), new Alpha.ActionScaleTo(1.1f, 0.8f) ) ) );
				meshTarget.RunAction(new Alpha.ActionRepeatForever(new Alpha.ActionSequence( new Alpha.ActionCallFunc( (target) => { meshTarget.Color = new Color(meshTarget.Color.r,meshTarget.Color.g,meshTarget.Color.b,1f); } ), new Alpha.ActionColorTo(new Color(meshTarget.Color.r,meshTarget.Color.g,meshTarget.Color.b,0),0.8f) ) ) );
				// The repeat-forever actions never end on their own, so they are stopped when the
				// button is destroyed.
				_onDestroy += () => 
				{
					meshTarget.StopAllActions();
				};
				break;
			case Disorder.Types.Attempt:
				CreateStatusIcon("AttemptIcon");
				// Only Jailed == -1 or 0 reach this point; the drop-down, threat sound and
				// tutorials run only at 0.
				if (Faction.Jailed == 0)
				{
					Animations.DropDown(Status);
					Alpha.SceneController.Instance.AudioManager.PlaySfxWithFade("Audio/SFX/ui_faction_threat");
					if (Alpha.Player.RealPlayer.AttemptTutorial)
					{
						Alpha.Player.RealPlayer.AttemptTutorial = false;
						TutorialControl.Instance.AddStep( LangLibrary.GetText("Tutorial.Attempt"), LangLibrary.GetTutorial("dictator_tutorial_19"), null, null, false );
						// The security tutorial chains only when the attempt tutorial is shown and
						// the player can afford SECURITY_COST.
						if (Alpha.Player.RealPlayer.BuySecurityTutorial && Alpha.Player.RealPlayer.Money >= Dialogs.SECURITY_COST)
						{
							Alpha.Player.RealPlayer.BuySecurityTutorial = false;
							TutorialControl.Instance.AddStep( LangLibrary.GetText("Tutorial.BuySecurity"), LangLibrary.GetTutorial("dictator_tutorial_21"), null, null, false );
						}
					}
				}
				break;
			}
		}
	}

	void CreateStatusIcon(string name)
	{
		Status = new GameObject("Status").AddComponent<KSprite>();
		Status.transform.parent = transform;
		// This places the icon at the upper-left, 60 px left of and 60 px above the centre.
		Status.transform.localPosition = new Vector3(-SIZE * 0.3f,SIZE * 0.3f,-0.2f);
		Status.CollectionPath = "Atlases/Gameplay/Gameplay";
		Status.SpritePath = name;
		Status.Load();
	}

	protected override void OnInactivePress()
	{
		// Ignores taps when there is no overlay or while the drop-down is still running.
		if (_overlayIcon == null || !_overlayReady) return;

		// Stops any running shake and resets the rotation so a new shake does not start from a
		// tilted angle.
		_overlayIcon.StopAllActions();
		_overlayIcon.transform.rotation = Quaternion.identity;
		Animations.Shake(_overlayIcon);
	}

	/// <summary>
	/// The triangle is anchored at the top-right corner (100,100 for SIZE 200), with legs 70 px
	/// left and down. The number is right-aligned 5 px in and 3 px down. Each call creates new
	/// objects, and the fields keep the latest ones.
	/// </summary>
	public void LoadCounter(int count, Color color)
	{
		_triangle = new GameObject("Triangle").AddComponent<Triangle>();
		_triangle.transform.parent = transform;
		_triangle.transform.localPosition = new Vector3(Size.x * 0.5f,Size.y * 0.5f,-1.5f);
		_triangle.Build(new Vector2(-70,0),new Vector2(0,-70),color);
			
		_counter = new GameObject("Disorder").AddComponent<KText>();
		_counter.transform.parent = transform;
		_counter.transform.localPosition = new Vector3(Size.x * 0.5f - 5, Size.y * 0.5f - 3, -2);
		_counter.FontPath = "Fonts/Rodchenko/Rodchenko40-regulardata";
		_counter.AnchorPoint = TextAnchor.UpperRight;
		_counter.Text = count.ToString();
		_counter.Color = Color.white;
		_counter.Load();
	}

	/// <summary>
	/// After 0.5s the button squashes to zero width over 0.3s. At that edge it swaps to the Timer
	/// icon, and grays the background only for mid-reputation or war buttons. It then expands back
	/// over 0.3s.
	/// </summary>
	public void FlipInactive()
	{
		InactiveClickSfx = Alpha.SceneController.Instance.AudioManager.GetAudioClip("Audio/SFX/ui_can_not_select");
		RunAction(new Alpha.ActionSequence(new Alpha.ActionDelay(0.5f),
			new Alpha.ActionEaseExponentialIn( new Alpha.ActionScaleTo(new Vector3(0,1,1), 0.3f)),
			new Alpha.ActionCallFunc( target => 
			{ 
				Icon.SpritePath = "Timer";
				if ((Faction.Reputation > 3 && Faction.Reputation <= 10) || _isWar)
				{
					base.Color = Palette.MiddleGray; 
				}
			}),
			new Alpha.ActionEaseExponentialOut(new Alpha.ActionScaleTo(new Vector3(1,1,1), 0.3f))));		
	
		// This one-time tutorial flag is cleared before the step is added.
		if (Alpha.Player.RealPlayer.IsSecondAudienceTutorial)
		{
			Alpha.Player.RealPlayer.IsSecondAudienceTutorial = false;
			TutorialControl.Instance.AddStep( LangLibrary.GetText("Tutorial.SecondAudience"), LangLibrary.GetTutorial("dictator_tutorial_09"), null, null, false );
		}
	}

	/// <summary>
	/// The getter reads the background mesh. The setter applies the full colour to the mesh but
	/// copies only the alpha to the label, triangle and counter. For example, setting
	/// (0.5,0.5,0.5,0.4) leaves the label black at alpha 0.4.
	/// </summary>
	public override Color Color
	{
		get
		{
			return _mesh.Color;
		}
		set
		{
			_mesh.Color = value;
			_label.Color = new Color(_label.Color.r,_label.Color.g,_label.Color.b,value.a);
			if (_triangle != null)
				_triangle.Color = new Color(_triangle.Color.r,_triangle.Color.g,_triangle.Color.b,value.a);
			if (_counter != null)
				_counter.Color = new Color(_counter.Color.r,_counter.Color.g,_counter.Color.b,value.a);
		}
	}

}
