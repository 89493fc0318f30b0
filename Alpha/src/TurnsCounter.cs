/*
 * Turns HUD: a red count right-aligned to the origin with the turns icon to its right, and a
 * TurnsUpdater component attached to the text. Tapping the icon area logs a Flurry event and opens
 * a TalkCloud hint. LoadSecurity adds a two-piece shield over the icon with an animation, sound
 * and pulse, and KillSecurity breaks it. IncreaseEffect pulses the counter and spawns a second
 * TurnsCounter that grows, fades and deletes itself.
 */
using TouchScript.Gestures;
using UnityEngine;

using Alpha;
using Alpha.Bindings;

public class TurnsCounter : KGUI {
    /// <summary>
    /// Gap between the count's right edge and the icon's left edge.
    /// </summary>
    private const int OFFSET = 10;

    private KSprite _icon;
    private KText   _text;
    
    private GameObject _security;
    private KSprite    _lSecurity;
    private KSprite    _rSecurity;
    
    public override void Load() {
        // count
        _text = new GameObject("Text").AddComponent<KText>();
        _text.transform.parent = transform;
        _text.transform.localPosition = new Vector3(0.0f, 0.0f, -0.1f);
        _text.FontPath        = "Fonts/Rodchenko/Rodchenko58-regulardata";
        _text.AnchorPoint     = TextAnchor.MiddleRight;
        _text.Color           = Palette.Red;
        // icon
        _text.Load();
        _icon   = new GameObject("TurnsIcon").AddComponent<KSprite>();
        _icon.transform.parent = transform;
        _icon.CollectionPath   = "Atlases/Gameplay/Gameplay";
        _icon.SpritePath       = "TurnsIcon";
        // The text is anchored MiddleRight at the origin, so placing the icon centre half its
        // width plus OFFSET to the right leaves an OFFSET gap between them.
        _icon.transform.localPosition = new Vector3(_icon.Size.x * 0.5f + OFFSET, 0.0f, 0.0f);
        
        _text.gameObject.AddComponent<TurnsUpdater>();
        
        // hint popup
        BoxCollider2D box = _icon.gameObject.AddComponent<BoxCollider2D>();
        // The 200×70 tap area is centred 50 left of the icon, so it also reaches over the count.
        box.size = new Vector2(200.0f, 70.0f);
        box.center = new Vector2(-50.0f, 0.0f);
        // Each tap builds a new hint and flipped cloud at the icon's x, 50 below. That cloud uses
        // its default screen collider, so any press closes it.
        _icon.gameObject.AddComponent<TapGesture>().StateChanged += (sender, e) => {
            if (e.State == Gesture.GestureState.Ended) {
                Flurry.LogEvent("Gameplay_TapTurns");
                KText hint = new GameObject("Hint").AddComponent<KText>();
                hint.transform.parent   = transform;
                hint.SortingOrder         = SortingOrder;
                hint.AnchorPoint        = TextAnchor.MiddleCenter;
                hint.FontPath           = "Fonts/Myrad/Myrad30data";
                hint.Formatting         = true;
                hint.Color              = Color.white;
                hint.Text               = LangLibrary.GetText("Game.TurnsHint");
                hint.Load();
                
                TalkCloud cloud = TalkCloud.Create(gameObject, hint, new Vector3(_icon.transform.localPosition.x, -50.0f, 0.0f), "Atlases/Gameplay/Gameplay", "Cloud", Palette.Darkness, true);
                cloud.AnimateIn();
            }
        };

        base.Load();
    }
    
    /// <summary>
    /// The shield is parented to the icon, so it moves with it. Each call builds a new container
    /// and replaces the stored references, then plays the pulse effect and the appear sound.
    /// </summary>
    public void LoadSecurity() {
        _security = new GameObject("Security");
        _security.transform.parent = _icon.transform;
        _security.transform.localPosition = new Vector3(0.0f, 0.0f, 0.1f);

        _lSecurity = new GameObject("Left").AddComponent<KSprite>();
        _lSecurity.transform.parent = _security.transform;
        _lSecurity.CollectionPath   = "Atlases/Gameplay/Gameplay";
        _lSecurity.SpritePath       = "LSecurity";
        _lSecurity.transform.localPosition = new Vector3(3.0f, -8.0f, 0.0f);
        _lSecurity.Load();

        _rSecurity = new GameObject("Right").AddComponent<KSprite>();
        _rSecurity.transform.parent = _security.transform;
        _rSecurity.CollectionPath   = "Atlases/Gameplay/Gameplay";
        _rSecurity.SpritePath       = "RSecurity";
        _rSecurity.transform.localPosition = new Vector3(-7.0f, -8.0f, 0.0f);
        _rSecurity.Load();
        
        Animations.Shield(new ActionTransformTarget(_security.transform, true), 0.5f, null);
        
        IncreaseEffect();
        SceneController.Instance.AudioManager.PlaySfxWithFade("Audio/SFX/ui_shield_appear");
    }
    
    /// <summary>
    /// Does nothing if no shield was built. The container is destroyed only after the right half's
    /// break animation calls back.
    /// </summary>
    public void KillSecurity() {
        if (_security == null)
            return;
        
        Animations.BreakShield(_lSecurity, false);
        Animations.BreakShield(_rSecurity, true, 0.0f, () => Destroy(_security));
        
        SceneController.Instance.AudioManager.PlaySfxWithFade("Audio/SFX/ui_shield_destroyed");
    }

    /// <summary>
    /// Switching the icon collider turns the tap hint on or off.
    /// </summary>
    public void DisablePopup() {
        _icon.collider2D.enabled = false;
    }

    public void EnablePopup() {
        _icon.collider2D.enabled = true;
    }
    
    /// <summary>
    /// Briefly scales the counter, then eases it back to scale 1.
    /// </summary>
    public void IncreaseEffect() {
        RunAction(
            new ActionSequence(
                new ActionScaleBy(0.2f, 0.2f),
                new ActionEaseExponentialOut(
                    new ActionScaleTo(
                        1.0f, 0.2f
                    )
                )
            )
        );

        // The ghost is a fully loaded TurnsCounter at the same position, with its own updater and
        // tap gesture. It scales to 2 over 0.5 s while its alpha fades to 0, then it is destroyed.
        TurnsCounter effect = new GameObject("TurnsEffect").AddComponent<TurnsCounter>();
        effect.transform.parent = gameObject.transform;
        effect.transform.position = transform.position;
        effect.Load();
        
        effect.RunAction(
            new ActionScaleTo(
                2.0f, 0.5f
            )
        );

        effect.RunAction(
            new ActionSequence(
                new ActionColorTo(
                    new Color(1.0f, 1.0f, 1.0f, 0.0f), 0.5f
                ),
                new ActionCallFunc(
                    (target) => Destroy(effect.gameObject)
                )
            )
        );
    }
    
    /// <summary>
    /// Returns the text colour. Setting it changes only alpha, on the text, the icon and, once
    /// built, the shield halves; colour actions on this counter therefore only fade it.
    /// </summary>
    public override Color Color {
        get {
            return _text.Color;
        }
        set {
            _text.Color = new Color(_text.Color.r, _text.Color.g, _text.Color.b, value.a);
            _icon.Color = new Color(_icon.Color.r, _icon.Color.g, _icon.Color.b, value.a);
            if (_lSecurity != null)
                _lSecurity.Color = new Color(_lSecurity.Color.r, _lSecurity.Color.g, _lSecurity.Color.b, value.a);
            if (_rSecurity != null)
                _rSecurity.Color = new Color(_rSecurity.Color.r, _rSecurity.Color.g, _rSecurity.Color.b, value.a);
        }
    }
}
