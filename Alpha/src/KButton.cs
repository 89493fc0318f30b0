/*
 * A touch button that builds on KGUI. Load can create a KText label child and attaches press,
 * release and tap gestures and a 2D collider. A press that ends puts the button in the Pressed
 * state. A release that ends puts it back to Normal and plays a click sound. A completed tap
 * raises OnPressed. While Disabled, all three are ignored except that a press can play an optional
 * inactive sound. FontPath, Text, colors and offsets must be set before Load, because the label is
 * built from them only at that point.
 */
using System;
using Alpha;
using tk2dRuntime.TileMap;
using TouchScript.Gestures;
using TouchScript.Utils;
using UnityEngine;

public class KButton : KGUI
{
    /// <summary>
    /// A class-based enumeration with three shared instances. States are compared by reference, and
    /// the protected constructor lets subclasses define more states.
    /// </summary>
    public class KButtonState
    {
        public static readonly KButtonState Normal = new KButtonState("Normal");
        public static readonly KButtonState Pressed = new KButtonState("Pressed");
        public static readonly KButtonState Disabled = new KButtonState("Disabled");

        protected KButtonState(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }

        public override string ToString()
        {
            return Value;
        }
    }

    /// <summary>
    /// Assigned directly rather than through State, so no tint is applied until State is first set.
    /// </summary>
    protected KButtonState _state = KButtonState.Normal;
    /// <summary>
    /// When left empty, Load creates no label, and TextMesh and Label stay null.
    /// </summary>
    public string FontPath = string.Empty;
    public float TextOffsetX;
    /// <summary>
    /// Holds text assigned before a label exists. After Load, Text reads and writes the label's
    /// mesh instead.
    /// </summary>
    private string _text = string.Empty;
    public Color TextColor = new Color(1f, 1f, 1f, 1f);
    public TextAnchor TextAnchor = TextAnchor.MiddleCenter;
    public float ScaleFactor = 0.92f;
    /// <summary>
    /// Alpha used for both the sprite and the text while the button is Disabled.
    /// </summary>
    public float TransparencyFactor = 0.6f;
    /// <summary>
    /// TextOffsetX and TextOffsetY become the label's local x and y inside the button.
    /// </summary>
    public float TextOffsetY = 0.08f;
    protected tk2dTextMesh _textMesh;
    private KText _label;
    private PressGesture _pressGesture;
    private ReleaseGesture _releaseGesture;
    private TapGesture _tapGesture;
    public AudioClip ClickSfx;
    public AudioClip InactiveClickSfx;

    /// <summary>
    /// Fallback sound played on release when ClickSfx is null.
    /// </summary>
    public static AudioClip ClickDefaultSfx = null;

    /// <summary>
    /// Forwards to the label so its text draws with the button. Before Load, or when there is no
    /// FontPath, the label is null and only the base value changes.
    /// </summary>
    public override int SortingOrder
    {
        get
        {
            return base.SortingOrder;
        }
        set
        {
            base.SortingOrder = value;
            if (this.Label != null)
                this.Label.SortingOrder = value;
        }
    }

    public override int Layer
    {
        get
        {
            return base.Layer;
        }
        set
        {
            base.Layer = value;
            if (this.Label != null)
                this.Label.Layer = value;
        }
    }

    /// <summary>
    /// Disabled sets the sprite to white at TransparencyFactor alpha (0.6 by default) and keeps the
    /// text RGB while changing only its alpha. Any other state restores alpha 1. The sprite RGB is
    /// reset to white either way, which overwrites any other tint set through Color.
    /// </summary>
    public virtual KButtonState State
    {
        get
        {
            return this._state;
        }
        set
        {
            this._state = value;
            if (this._state == KButtonState.Disabled)
            {
                this.Color = new Color(1f, 1f, 1f, this.TransparencyFactor);
                if (this._textMesh != null)
                    this._textMesh.color = new Color(this._textMesh.color.r, this._textMesh.color.g, this._textMesh.color.b, this.TransparencyFactor);
            }
            else
            {
                this.Color = new Color(1f, 1f, 1f, 1f);
                if (this._textMesh != null)
                    this._textMesh.color = new Color(this._textMesh.color.r, this._textMesh.color.g, this._textMesh.color.b, 1f);
            }
        }
    }

    public string Text
    {
        get
        {
            // Before the label exists, this returns the cached text.
            return this._textMesh == null ? this._text : this._textMesh.text;
        }
        set
        {
            if (this._textMesh == null)
                this._text = value;
            else
            {
                // Raises maxChars to the new length so the mesh can show the whole string. Here
                // value must be non-null, whereas before Load a null is simply stored.
                this._textMesh.maxChars = value.Length;
                this._textMesh.text = value;
            }
        }
    }

    public tk2dTextMesh TextMesh
    {
        get
        {
            return this._textMesh;
        }
    }

    public KText Label
    {
        get
        {
            return this._label;
        }
    }

    /// <summary>
    /// Raised by a completed tap while the button is not Disabled, or by SimulatePress.
    /// </summary>
    public event EventHandler OnPressed;

    public override void Load()
    {
        if (this.FontPath != string.Empty)
        {
            // The label is built only now, from FontPath, the cached text, TextColor and
            // TextAnchor. Its local z of -0.02 puts it in front of the button surface.
            this._label = new GameObject("Label").AddComponent<KText>();
            this._label.Layer = this.Layer;
            this._label.transform.parent = this.gameObject.transform;
            this._label.SortingOrder = this.SortingOrder;
            this._label.transform.localPosition = new Vector3(this.TextOffsetX, this.TextOffsetY, -0.02f);
            this._label.FontPath = this.FontPath;
            this._label.Text = this._text;
            this._label.Color = this.TextColor;
            this._label.AnchorPoint = this.TextAnchor;
            this._label.Load();
            // Capturing the mesh switches Text and State over to acting on the label.
            this._textMesh = this._label.TextMesh;
        }
        this._pressGesture = this.gameObject.AddComponent<PressGesture>();
        this._releaseGesture = this.gameObject.AddComponent<ReleaseGesture>();
        this._tapGesture = this.gameObject.AddComponent<TapGesture>();
        BoxCollider2D boxCollider2D = this.gameObject.AddComponent<BoxCollider2D>();
        // Grows the collider per axis to at least Help.TouchAreaMinSize. For example, a size of
        // (40, 20) with a minimum of (60, 60) becomes (60, 60).
        boxCollider2D.size = Vector3.Max(boxCollider2D.size, Help.TouchAreaMinSize);
        // Only the Ended state of each gesture is acted on. The inactive hook and sound run only
        // when InactiveClickSfx is assigned.
        this._pressGesture.StateChanged += (sender, args) =>
                                           {
                                               if (args.State != Gesture.GestureState.Ended)
                                                   return;
                                               if (this.State != KButtonState.Disabled)
                                               {
                                                   this.OnPress();
                                               }
                                               else if (this.InactiveClickSfx != null)
                                               {
                                                   this.OnInactivePress();
                                                   SceneController.Instance.AudioManager.PlaySfx(this.InactiveClickSfx, 1f);
                                               }
                                           };
        this._releaseGesture.StateChanged += (sender, args) =>
                                             {
                                                 if (args.State != Gesture.GestureState.Ended || this.State == KButtonState.Disabled)
                                                     return;
                                                 this.OnUnpress();
                                             };
        // OnPressed comes from the tap gesture, not from the press/release pair. The pressed look
        // and the click sound are therefore driven separately from the action.
        this._tapGesture.StateChanged += (sender, args) =>
                                         {
                                             if (args.State != Gesture.GestureState.Ended || this.OnPressed == null || this.State == KButtonState.Disabled)
                                                 return;
                                             this.OnPressed(this, EventArgs.Empty);
                                         };
        base.Load();
    }

    /// <summary>
    /// Raises OnPressed without checking Disabled, without changing state and without playing a
    /// sound.
    /// </summary>
    public void SimulatePress()
    {
        if (this.OnPressed == null)
            return;
        this.OnPressed(this, EventArgs.Empty);
    }

    /// <summary>
    /// Override hook for press visuals. The base implementation shows the Pressed state.
    /// </summary>
    protected virtual void OnPress()
    {
        this.State = KButtonState.Pressed;
    }

    /// <summary>
    /// Empty hook, run only when a disabled button is pressed and InactiveClickSfx is set.
    /// </summary>
    protected virtual void OnInactivePress()
    {
    }

    protected virtual void OnUnpress()
    {
        this.State = KButtonState.Normal;
        // The click sound plays on release. It uses this button's clip, or else the shared
        // default.
        SceneController.Instance.AudioManager.PlaySfx(this.ClickSfx != null ? this.ClickSfx : KButton.ClickDefaultSfx, 1f);
    }
}
