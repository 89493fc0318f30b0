/*
 * Draws the result header: a title above a panel holding a randomly chosen status icon and two
 * counters, for turns and money spent, each with an icon to its right. After Load, AnimateIn
 * positions the panel and flips the parts in. LoadFriend or LoadCrown may then add a friend
 * portrait and a crown, and both rely on the panel and icon that Load creates.
 */
using UnityEngine;
using Alpha;

public class ResultStatus: KGUI
{
	/// <summary>
	/// Public so the owner can stop the crown's actions; stays null until LoadCrown runs.
	/// </summary>
	public KSprite RecordCrown;
	private readonly string[] ICONS = new string[]{"Abdulla","Castro","Chaves", "Cheushesku","Mao","Mussolini","Pinochet","Stalin","Sukharto" };

	private const int STATUS_ICON_SIZE = 145;
	private const int PANEL_INNER_OFFSET = 20;
	private const int STATUS_PANEL_OFFSET = 80;

	private KText _status;
	private RectIcon _statusIcon;
	private TitledCounter _totalTurns;
	private TitledCounter _totalMoney;
	private KSprite _turnsIcon;
	private KSprite _moneyIcon;
	private FriendControl _friend;
	private GameObject _panel;
	/// <summary>
	/// Extra height added to Size, set by the owner before the stack is sorted.
	/// </summary>
	public int BottomOffset;

	public override Vector3 Size {
		get {
			var turns = _totalTurns.Size;
			var money = _totalMoney.Size;
			// Width is the icon, plus the wider of the two counter-and-icon pairs, plus the inner
			// offset on both sides. Height is the icon, the title and one inner offset, plus
			// BottomOffset.
			float width = STATUS_ICON_SIZE + Mathf.Max (turns.x + _turnsIcon.Size.x, money.x + _moneyIcon.Size.x) + PANEL_INNER_OFFSET * 2;
			return new Vector3 (width, STATUS_ICON_SIZE + _status.Size.y + PANEL_INNER_OFFSET + BottomOffset);
		}
	}

	public override void Load() {

		// Half the icon width, 72.5. The icon is centred at the panel origin, so its right edge is
		// at x=72.5 and the counters start 20 further, at 92.5.
		float panelOffset = STATUS_ICON_SIZE * 0.5f;

        _status = new GameObject("Title").AddComponent<KText>();
        _status.transform.parent = transform;
		// The title sits (145+20)/2=82.5 above the centre.
		_status.transform.localPosition = new Vector3(0, (STATUS_ICON_SIZE + PANEL_INNER_OFFSET) * 0.5f, 0);
        _status.Text = LangLibrary.GetText("Result.Title");
        _status.Color = Color.black;
        _status.FontPath = "Fonts/Rodchenko/Rodchenko58-regulardata";
        _status.Load();

		_panel = new GameObject ("Panel");
		_panel.transform.parent = transform;

		_statusIcon = new GameObject ("Status").AddComponent<RectIcon>();
		_statusIcon.transform.parent = _panel.transform;
		_statusIcon.transform.localPosition = new Vector3 (0, 0, 0);
		// Picks one sprite name from ICONS at random on each Load.
		_statusIcon.Build(new Vector3 (STATUS_ICON_SIZE,STATUS_ICON_SIZE),Palette.Red, "Atlases/Result/Result", ICONS[Help.Random.Next(ICONS.Length)]);

		_totalTurns = new GameObject ("Turns").AddComponent<TitledCounter>();
		_totalTurns.transform.parent = _panel.transform;
		_totalTurns.TextColor = Palette.Red;
        _totalTurns.TitleColor = Palette.Red;
		_totalTurns.TitleText = LangLibrary.GetText("Result.Turns");
		_totalTurns.Number = Player.RealPlayer.Turns;
		_totalTurns.Load();
		_totalTurns.transform.localPosition = new Vector3 (panelOffset + PANEL_INNER_OFFSET, 56, 0);

		_totalMoney = new GameObject ("Money").AddComponent<TitledCounter>();
		_totalMoney.transform.parent = _panel.transform;
		_totalMoney.TitleText = LangLibrary.GetText("Result.Money");
		_totalMoney.Number = Player.RealPlayer.MoneySpend;
		_totalMoney.Load();
		_totalMoney.transform.localPosition = new Vector3 (panelOffset + PANEL_INNER_OFFSET, -28, 0);

		_turnsIcon = new GameObject ("TurnsIcon").AddComponent<KSprite>();
		// The icons are parented to their counters, so they move with the counters' flip-in
		// animations. Each sits 20 past its counter's inner width.
		_turnsIcon.transform.parent = _totalTurns.transform;
		_turnsIcon.transform.localPosition = new Vector3 (_totalTurns.InnerSize.x + PANEL_INNER_OFFSET, -5,0);
		_turnsIcon.CollectionPath = "Atlases/Result/Result";
		_turnsIcon.SpritePath = "TurnsIcon";

		_moneyIcon = new GameObject ("MoneyIcon").AddComponent<KSprite>();
		_moneyIcon.transform.parent = _totalMoney.transform;
		_moneyIcon.transform.localPosition = new Vector3 (_totalMoney.InnerSize.x + PANEL_INNER_OFFSET, 0,0);
		_moneyIcon.CollectionPath = "Atlases/Gameplay/Gameplay";
		_moneyIcon.SpritePath = "MoneyIcon";
		_moneyIcon.Color = Color.black;

		base.Load ();
	}

    /// <summary>
    /// Places the portrait 65 left of the status icon and 2 forward in z, slides the whole panel
    /// right by half the portrait width over 0.3 s, then adds the crown over the portrait.
    /// </summary>
    public void LoadFriend(Texture2D friendPhoto, int turns)
    {
		_friend = new GameObject("Friend").AddComponent<FriendControl>();
        _friend.transform.parent = _panel.transform;

		var offset = 130 * 0.5f;

		_friend.transform.localPosition = new Vector3 (-offset,0, -2);
        _friend.Load(friendPhoto, turns);

       new ActionTransformTarget(_panel.transform).RunAction(new ActionEaseExponentialOut(new ActionPositionBy(new Vector3(_friend.Size.x * 0.5f,0,0),0.3f)));
       LoadCrown();
    }

    public void LoadCrown(bool onMe = false)
    {
        // The crown stays hidden for one second, then appears at its target with a +0.1 z offset.
        // It rises 70 over 0.3 s, shifts -5 in z, and bounces down 25, ending 45 above its start.
        // With onMe false the target comes from _friend, so LoadFriend must have run first.
        RecordCrown = new GameObject("Crown").AddComponent<KSprite>();
        RecordCrown.transform.parent = transform;
        RecordCrown.CollectionPath = "Atlases/Result/Result";
        RecordCrown.SpritePath = "FriendCrown";
        RecordCrown.Load();
        RecordCrown.renderer.enabled = false;
        RecordCrown.RunAction(new ActionSequence(new ActionDelay(1), new ActionCallFunc(f =>
        {
            RecordCrown.renderer.enabled = true;
            RecordCrown.transform.position = (onMe ? _statusIcon.transform.position+new Vector3(0,15,0) : _friend.GetCrownPosition()) + new Vector3(0, 0, 0.1f);
        }), new ActionEaseExponentialOut(new ActionPositionBy(new Vector3(0, 70, 0), 0.3f)), new ActionCallFunc(f=>{
            RecordCrown.transform.Translate(0,0,-5);
        }),  new ActionEaseBounceOut(new ActionPositionBy(new Vector3(0, -25, 0), 0.3f))));
    }

    public void AnimateIn(float timeStep)
    {
		// The screen-width terms cancel, leaving x=(145-Size.x)/2, which puts the icon's left edge
		// at -Size.x/2. The y position drops by half the title height plus the inner offset.
		_panel.transform.localPosition = new Vector3((Help.TargetScreenSize.x + STATUS_ICON_SIZE - Help.TargetScreenSize.x - Size.x) * 0.5f,(_status.Size.y + PANEL_INNER_OFFSET) * -0.5f, 0);

		// The title starts at once, and the icon and counters follow at 2, 3 and 4 time steps.
		// These are the slots ResultControl reserves ahead of its list.
		Animations.HorizontalFlipIn(_status, 0);
		Animations.VerticalFlipIn(new ActionMeshRendererTarget(_statusIcon.renderer as MeshRenderer),timeStep * 2);
		Animations.HorizontalFlipIn(_totalTurns, timeStep * 3);
		Animations.HorizontalFlipIn(_totalMoney, timeStep * 4);
    }
}
