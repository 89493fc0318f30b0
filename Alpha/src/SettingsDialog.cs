/*
 * A modal settings dialog, created through Show, for choosing Russian or English, toggling sound
 * effects and music, and closing with OK. Load creates every element at the origin, then computes
 * a total height and translates each row into a column. The rows are the title, the two language
 * buttons side by side, a gold highlighter holding the audio toggles and their labels, and OK; a
 * red background is sized to fit behind them. _targets maps each animated element to a flag
 * choosing its flip style, and its enumeration order drives the staggered entry and exit. Closing
 * reverses the stagger, runs the close action straight away and hands over to Dialog's AnimateOut
 * once the background has flipped out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alpha;
using static Alpha.Player;
using SmartLocalization;
using TouchScript.Layers;
using UnityEngine;
using Action = System.Action;

public class SettingsDialog : Dialog
{
    /// <summary>
    /// Gap between stacked rows and between side-by-side buttons.
    /// </summary>
    public const float OFFSET = 40;
    /// <summary>
    /// Padding added to each language icon's size to get its button size.
    /// </summary>
    public const float LANG_BORDER = 16;

    private RectMesh _back;

    private KText _title;

    private KComboButton _ruButton;
    private KComboButton _enButton;

    private RectMesh _highlighter;
    private SettingsButton _sfxButton;
    private SettingsButton _bgmButton;

    private KText _sfxLabel;
    private KText _bgmLabel;

    private KSimpleButton _okButton;

    /// <summary>
    /// A true value means the element is collapsed to zero x scale and uses VerticalFlipIn/Out. A
    /// false value means zero y scale and the horizontal flips. Keys must be unique, since Add
    /// throws on duplicates.
    /// </summary>
    private Dictionary<IActionTarget, bool> _targets;
    protected Action _okAction;

    private EventHandler _onOkPressed;

    /// <summary>
    /// A non-null value is subscribed to the OK button, and null unsubscribes the stored handler.
    /// It needs _okButton, so it can only be used after Load.
    /// </summary>
    public EventHandler OnOkPressed
    {
        get { return _onOkPressed; }
        set
        {
            if (value != null)
                _okButton.OnPressed += value;
            else
                _okButton.OnPressed -= _onOkPressed;
            _onOkPressed = value;
        }
    }

    /// <summary>
    /// Builds the dialog fully before storing onClose, which AnimateOut later invokes.
    /// </summary>
    public static SettingsDialog Show(Action onClose = null)
    {
        SettingsDialog dialog = new GameObject("SettingsPopup").AddComponent<SettingsDialog>();
        dialog.Load();
        dialog._okAction = onClose;
        return dialog;
    }

    public void Load()
    {
        _targets = new Dictionary<IActionTarget, bool>();

        gameObject.layer = 8;
        _back = gameObject.AddComponent<RectMesh>();
        _back.SortingOrder = 1;

        _title = new GameObject("Title").AddComponent<KText>();
        _title.gameObject.layer = 8;
        _title.transform.parent = transform;
        _title.transform.localPosition = new Vector3(0, 0, 0);
        _title.SortingOrder = 1;
        _title.FontPath = "Fonts/Rodchenko/Rodchenko40-regulardata";
        _title.Color = Color.white;
        _title.Text = LangLibrary.GetText("Settings.Title");
        _title.Formatting = true;
        _title.MaxWidth = 350;
        _title.Load();
        _targets.Add(_title, false);

        _ruButton = new GameObject("RU").AddComponent<KComboButton>();
        _ruButton.transform.parent = transform;
        _ruButton.transform.localPosition = new Vector3(0, 0, 0);
        _ruButton.gameObject.layer = 8;
        _ruButton.SortingOrder = 1;
        _ruButton.NormalColor = Palette.DarkRed;
        _ruButton.PressedColor = Palette.Gold;
        _ruButton.IconName = "Ru";
        _ruButton.CollectionPath = "Atlases/Settings/Settings";
        // Choosing Russian releases the English button, stores the language on the player,
        // switches the localization manager and refreshes the dialog's texts.
        _ruButton.OnPressed += (sender, e) =>
                                   {
                                       _enButton.State = KButton.KButtonState.Normal;
                                       RealPlayer.Language = "ru-RU";
                                       LanguageManager.Instance.ChangeLanguage(RealPlayer.Language);
                                       UpdateMessage();
                                   };

        _enButton = new GameObject("EN").AddComponent<KComboButton>();
        _enButton.transform.parent = transform;
        _enButton.transform.localPosition = new Vector3(0, 0, 0);
        _enButton.gameObject.layer = 8;
        _enButton.SortingOrder = 1;
        _enButton.NormalColor = Palette.DarkRed;
        _enButton.PressedColor = Palette.Gold;
        _enButton.IconName = "En";
        _enButton.CollectionPath = "Atlases/Settings/Settings";
        _enButton.OnPressed += (sender, e) =>
                                   {
                                       _ruButton.State = KButton.KButtonState.Normal;
                                       RealPlayer.Language = "en-US";
                                       LanguageManager.Instance.ChangeLanguage(RealPlayer.Language);
                                       UpdateMessage();
                                   };

        // Initial selection: any stored language other than "ru-RU" marks English as pressed.
        if (RealPlayer.Language == "ru-RU")
            _ruButton.State = KButton.KButtonState.Pressed;
        else
            _enButton.State = KButton.KButtonState.Pressed;

        _ruButton.Load();
        // Sized after Load because the icon's size is only known once loaded.
        _ruButton.Size = _ruButton.Icon.Size + new Vector3(LANG_BORDER, LANG_BORDER, 0);
        _targets.Add(_ruButton, true);

        _enButton.Load();
        _enButton.Size = _enButton.Icon.Size + new Vector3(LANG_BORDER, LANG_BORDER, 0);
        _targets.Add(_enButton, true);

        _highlighter = new GameObject("Highlighter").AddComponent<RectMesh>();
        _highlighter.transform.parent = transform;
        _highlighter.SortingOrder = 1;
        _highlighter.gameObject.layer = 8;
        _highlighter.transform.localPosition = new Vector3(0, 0, 0);
        // The highlighter is 80% of the target screen width and 200 units tall. The audio buttons
        // and labels are its children, so they move with it.
        _highlighter.Build(new Vector3(Help.TargetScreenSize.x * 0.8f, 200, 0), Palette.Gold);
        // Wrapped in ActionTransformTarget so the RectMesh can be animated through its transform.
        _targets.Add(new ActionTransformTarget(_highlighter.transform, true), false);

        _sfxButton = new GameObject("Sfx").AddComponent<SettingsButton>();
        _sfxButton.transform.parent = _highlighter.transform;
        _sfxButton.transform.localPosition = new Vector3(0, 0, 0);
        _sfxButton.SortingOrder = 1;
        _sfxButton.gameObject.layer = 8;
        _sfxButton.CollectionPath = "Atlases/Settings/Settings";
        _sfxButton.NormalSpritePath = "SFX";
        // Each press flips the mute flag. A Pressed button state means that channel is muted.
        _sfxButton.OnPressed += (sender, e) => SceneController.Instance.AudioManager.MuteSfx = !SceneController.Instance.AudioManager.MuteSfx;
        _sfxButton.Load();
        if (SceneController.Instance.AudioManager.MuteSfx) _sfxButton.State = KButton.KButtonState.Pressed;
        _targets.Add(_sfxButton, true);

        _sfxLabel = new GameObject("SfxLabel").AddComponent<KText>();
        _sfxLabel.gameObject.layer = 8;
        _sfxLabel.transform.parent = _highlighter.transform;
        _sfxLabel.transform.localPosition = new Vector3(0, 0, 0);
        _sfxLabel.SortingOrder = 1;
        _sfxLabel.FontPath = "Fonts/Myrad/Myrad30data";
        _sfxLabel.Color = Color.black;
        _sfxLabel.Text = LangLibrary.GetText("Settings.SFX");
        _sfxLabel.Load();
        _targets.Add(_sfxLabel, false);

        _bgmButton = new GameObject("Bgm").AddComponent<SettingsButton>();
        _bgmButton.transform.parent = _highlighter.transform;
        _bgmButton.transform.localPosition = new Vector3(0, 0, 0);
        _bgmButton.SortingOrder = 1;
        _bgmButton.gameObject.layer = 8;
        _bgmButton.CollectionPath = "Atlases/Settings/Settings";
        _bgmButton.NormalSpritePath = "BGM";
        _bgmButton.OnPressed += (sender, e) => SceneController.Instance.AudioManager.MuteMusic = !SceneController.Instance.AudioManager.MuteMusic;
        _bgmButton.Load();
        if (SceneController.Instance.AudioManager.MuteMusic) _bgmButton.State = KButton.KButtonState.Pressed;
        _targets.Add(_bgmButton, true);

        _bgmLabel = new GameObject("SfxLabel").AddComponent<KText>();
        _bgmLabel.gameObject.layer = 8;
        _bgmLabel.transform.parent = _highlighter.transform;
        _bgmLabel.transform.localPosition = new Vector3(0, 0, 0);
        _bgmLabel.SortingOrder = 1;
        _bgmLabel.FontPath = "Fonts/Myrad/Myrad30data";
        _bgmLabel.Color = Color.black;
        _bgmLabel.Text = LangLibrary.GetText("Settings.BGM");
        _bgmLabel.Load();
        _targets.Add(_bgmLabel, false);

        _okButton = new GameObject("Ok").AddComponent<KSimpleButton>();
        _okButton.gameObject.layer = 8;
        _okButton.gameObject.transform.parent = transform;
        _okButton.transform.localPosition = new Vector3(0, 0, 0);
        _okButton.SortingOrder = 1;
        _okButton.FontPath = "Fonts/Rodchenko/Rodchenko29-regulardata";
        _okButton.Text = "OK";
        _okButton.Size = KSimpleButton.DEFAULT_SIZE;
        _okButton.NormalColor = Color.black;
        _okButton.TextColor = Color.white;
        _okButton.Load();
        if (OnOkPressed != null) _okButton.OnPressed += OnOkPressed;
        // Close is subscribed after any handler already assigned, and starts the exit animation.
        _okButton.OnPressed += Close;
        _targets.Add(_okButton, false);
       
        // Sums the four row heights plus 200 for margins. For example, a title of 50, languages of
        // 80, the highlighter of 200 and OK of 60 give 590.
        float totalHeight = _title.Size.y + _ruButton.Size.y + _highlighter.Size.y + _okButton.Size.y + 200f;

        // Every element starts at local (0, 0, 0), so each Translate acts as an absolute
        // placement. The title's top edge ends OFFSET below the top: with 590 and a 50-tall title,
        // y = 270 - 40 = 230.
        _title.transform.Translate(0, (totalHeight - _title.Size.y) * 0.5f - OFFSET, -1);
        // The language buttons sit at x = ∓(other width + OFFSET) / 2. With equal widths w, this
        // leaves exactly OFFSET between their edges. The row is placed below the title by half of
        // both heights plus OFFSET.
        _ruButton.transform.Translate((_enButton.Size.x + OFFSET) * -0.5f, _title.transform.localPosition.y - (_title.Size.y + _ruButton.Size.y) * 0.5f - OFFSET, -1);
        _enButton.transform.Translate((_ruButton.Size.x + OFFSET) * 0.5f, _ruButton.transform.localPosition.y, -1);
        // Each row is chained to the previous row's already-translated y, so the order of these
        // lines matters.
        _highlighter.transform.Translate(0, _ruButton.transform.localPosition.y - (_highlighter.Size.y + _ruButton.Size.y) * 0.5f - OFFSET, -1);

        // The audio buttons mirror each other around the highlighter center and are raised by half
        // a label height plus 5. The labels then take their button's x and drop half a button
        // height plus 5, so they must be placed after the buttons.
        _sfxButton.transform.Translate(_bgmButton.Size.x * -0.5f - OFFSET, _sfxLabel.Size.y * 0.5f + 5, -0.1f);
        _bgmButton.transform.Translate(_sfxButton.Size.x * 0.5f + OFFSET, _bgmLabel.Size.y * 0.5f + 5, -0.1f);
        _sfxLabel.transform.Translate(_sfxButton.transform.localPosition.x, _sfxButton.Size.y * -0.5f - 5, -0.1f);
        _bgmLabel.transform.Translate(_bgmButton.transform.localPosition.x, _bgmButton.Size.y * -0.5f - 5, -0.1f);
        
        _okButton.transform.Translate(0, _highlighter.transform.localPosition.y - (_okButton.Size.y + _highlighter.Size.y) * 0.5f - OFFSET, -1);

        // Built after layout, at 80% of the target screen width and the computed total height.
        _back.Build(new Vector3(Help.TargetScreenSize.x * 0.8f, totalHeight, 0), Palette.Red);

        KText version = new GameObject("Version").AddComponent<KText>();
        version.transform.parent = transform;
        version.SortingOrder = 1;
        version.Layer = 8;
        // Placed in world space, 10 units inside the background's lower-right corner, with a
        // lower-right anchor.
        version.transform.position = new Vector3(_back.Size.x * 0.5f - 10, _back.Size.y * -0.5f + 10, -2);
        version.AnchorPoint = TextAnchor.LowerRight;
        version.FontPath = "Fonts/Rodchenko/Rodchenko22-regulardata";
        version.Text = "v 1.3";
        version.Load();
        _targets.Add(version, false);

        // A collider the size of the screen, together with FullscreenLayer, makes touches anywhere
        // on screen land on this dialog.
        BoxCollider2D collider = gameObject.AddComponent<BoxCollider2D>();
        collider.size = Help.ScreenSize;

        gameObject.AddComponent<FullscreenLayer>();
    }

    /// <summary>
    /// Collapses each target on the axis given by its flag. Once the background has flipped in, the
    /// targets flip in 0.1 s apart, so the ten entries run from 0 s to 0.9 s. Only the last entry's
    /// animation calls Dialog's AnimateIn when it completes.
    /// </summary>
    public override void AnimateIn()
    {
        foreach (KeyValuePair<IActionTarget, bool> target in _targets)
        {
            if(target.Value)
                target.Key.Scale = new Vector3(0, 1, 1);
            else
                target.Key.Scale = new Vector3(1, 0, 1);
        }

        Animations.VerticalFlipIn(new ActionTransformTarget(_back.transform, true), null, () =>
        {
            float delay = 0.00f;
            float frame = 0.1f;

            for (int i = 0; i < _targets.Count; i++)
            {
                if (_targets.ElementAt(i).Value)
                {
                    if (i == _targets.Count - 1)
                    {
                        Animations.VerticalFlipIn(_targets.ElementAt(i).Key, delay, () => { base.AnimateIn(); });
                    }
                    else
                    {
                        Animations.VerticalFlipIn(_targets.ElementAt(i).Key, delay);
                    }
                }
                else
                {
                    if (i == _targets.Count - 1)
                    {
                        Animations.HorizontalFlipIn(_targets.ElementAt(i).Key, delay, () => { base.AnimateIn(); });
                    }
                    else
                    {
                        Animations.HorizontalFlipIn(_targets.ElementAt(i).Key, delay);
                    }
                }

                delay += frame;
            }
        });
    }

    /// <summary>
    /// Disables touch scene-wide. Delays count down from Count × 0.1: with ten entries, the title
    /// goes at 1.0 s and the version at 0.1 s. The background flips at 1.0 s and the blur drops at
    /// 1.1 s. Dialog's AnimateOut runs after the background finishes.
    /// </summary>
    protected override void AnimateOut()
    {
        Alpha.SceneController.Instance.TouchEnabled = false;
        float delta = 0.1f;

        float delay = _targets.Count * delta;
        foreach (KeyValuePair<IActionTarget, bool> target in _targets)
        {
            if (target.Value)
                Animations.VerticalFlipOut(target.Key, delay, false);
            else
                Animations.HorizontalFlipOut(target.Key, delay);

            delay -= delta;
        }

        delay = _targets.Count * delta;

        DropBlur(delay + delta);
        Animations.VerticalFlipOut(new ActionTransformTarget(_back.transform, true), delay, false,
            () => { base.AnimateOut(); });

        // The close action runs immediately, before any of the exit animations have played.
        if (_okAction != null)
            _okAction();

    }

    /// <summary>
    /// Re-reads only the title and the two audio labels after a language change. The OK and version
    /// texts are left as they are.
    /// </summary>
    private void UpdateMessage()
    {
        _title.Text = LangLibrary.GetText("Settings.Title");
        _sfxLabel.Text = LangLibrary.GetText("Settings.SFX");
        _bgmLabel.Text = LangLibrary.GetText("Settings.BGM");
    }

    /// <summary>
    /// Adapts AnimateOut to the EventHandler signature so it can be subscribed to OnPressed.
    /// </summary>
    private void Close(object sender, EventArgs e)
    {
        AnimateOut();
    }
}
