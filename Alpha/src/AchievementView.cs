/*
 * Builds one achievement row: a tinted back sprite with the achievement's icon on it, a caption
 * above and a wrapped description below. The texts sit either to the right of the back or centered
 * with it around the origin. The row must be filled through Load(achievement, setCentered),
 * because the parameterless Load throws. The Layer and SortingOrder setters copy values to the
 * four child parts only once loading has created them, and Size combines their sizes, so Size
 * needs a loaded view. In the non-centered layout a tap on the description bounces the whole row.
 */
using System;
using TouchScript.Gestures;
using UnityEngine;
using global::Alpha;

public class AchievementView : KGUI {

    private const float OFFSET = 5F;

    private KSprite _back = null;
    private KSprite _icon = null;
    private KText _caption = null;
    private KText _description = null;

    /// <summary>
    /// The child parts exist only after Load. Before that, the value is only stored on the base,
    /// and each child picks it up from there in Load.
    /// </summary>
    public override int Layer {
        get {
            return base.Layer;
        }
        set {
            base.Layer = value;

            if (_isLoaded) {
                _back.Layer = value;
                _icon.Layer = value;
                _caption.Layer = value;
                _description.Layer = value;
            }
        }
    }

    public override int SortingOrder {
        get {
            return base.SortingOrder;
        }
        set {
            base.SortingOrder = value;

            if (_isLoaded) {
                _back.SortingOrder = value;
                _icon.SortingOrder = value;
                _caption.SortingOrder = value;
                _description.SortingOrder = value;
            }
        }
    }

    public override void Load() {
        throw new NotSupportedException("Loading AchievementView without parameters doesn't supported!");
    }

    public void Load(Achievement achievement, bool setCentered = false) {
        _back = new GameObject("Back").AddComponent<KSprite>();
        _back.transform.parent = transform;
        _back.Layer = Layer;
        _back.SortingOrder = SortingOrder;
        _back.CollectionPath = "Atlases/Achievements/Achievements";
        _back.SpritePath = "Back";
        // Gained achievements get the gold back; all others get the gray one.
        _back.Color = achievement.IsGained ? Palette.GoldBright : Palette.AchievementGray;

        _icon = new GameObject("Icon").AddComponent<KSprite>();
        _icon.transform.parent = _back.transform;
        // The icon is parented to the back so it moves with it, and it is offset by -0.1 on z
        // relative to the back.
        _icon.transform.localPosition = new Vector3(0, 0, -0.1F);
        _icon.Layer = Layer;
        _icon.SortingOrder = SortingOrder;
        _icon.CollectionPath = "Atlases/Achievements/Achievements";
        _icon.SpritePath = achievement.Name;
        _icon.Color = Color.black;

        _caption = new GameObject("Caption").AddComponent<KText>();
        _caption.transform.parent = transform;
        _caption.Layer = Layer;
        _caption.SortingOrder = SortingOrder;
        _caption.AnchorPoint = TextAnchor.LowerLeft;
        _caption.FontPath = "Fonts/Rodchenko/Rodchenko29-regulardata";
        _caption.Color = Color.black;
        _caption.Text = LangLibrary.GetText(achievement.Caption);
        _caption.Load();

        _description = new GameObject("Description").AddComponent<KText>();
        _description.transform.parent = transform;
        _description.Layer = Layer;
        _description.SortingOrder = SortingOrder;
        _description.AnchorPoint = TextAnchor.LowerLeft;
        _description.Formatting = true;
        // The wrap width leaves room for the back sprite. With a 1000-wide screen and a 100-wide
        // back, lines break at 750.
        _description.MaxWidth = Help.ScreenSize.x * 0.85F - _back.Size.x;
        _description.FontPath = "Fonts/Myrad/Myrad30data";
        _description.Color = Color.white;
        _description.Text = LangLibrary.GetText(achievement.Description);
        _description.Load();

        if (setCentered) {
            // The back shifts left by half the description width and the texts shift right by half
            // the back width, so the pair straddles the origin.
            _back.transform.localPosition = new Vector3(_description.Size.x * -0.5F - OFFSET, 0, 0);
            _description.transform.localPosition = new Vector3(((_back.Size.x - _description.Size.x) * 0.5F) + OFFSET, _caption.Size.y * -0.5F, -1);
            _caption.transform.localPosition = new Vector3(_description.transform.localPosition.x, _description.Size.y * 0.5F, 0);
        } else {
            // The back ends OFFSET to the left of the origin and the texts start OFFSET to the
            // right of it. A 100-wide back spans -105 to -5.
            _back.transform.localPosition = new Vector3(-OFFSET - _back.Size.x * 0.5F, 0, 0);
            _description.transform.localPosition = new Vector3(OFFSET, _caption.Size.y * -0.5F, -1);
            _caption.transform.localPosition = new Vector3(OFFSET, _description.Size.y * 0.5F, 0);

            BoxCollider2D collider = _description.gameObject.AddComponent<BoxCollider2D>();
            collider.size = Size;
            // The row spans from -OFFSET minus the back width to OFFSET plus the widest text, so
            // its midpoint is (text - back) / 2. Subtracting OFFSET converts that to the
            // description's local space, since the description sits at x = OFFSET. Example: back
            // 100 and text 300 span -105 to 305, the midpoint is 100 and the local center is 95.
            collider.center = new Vector2(((Mathf.Max(_caption.Size.x, _description.Size.x) - _back.Size.x)) * 0.5F - OFFSET, 0);
            _description.gameObject.AddComponent<PressGesture>().StateChanged += (object sender, GestureStateChangeEventArgs e) => {
                // Scale is reset and running actions are stopped first, so a tap during a bounce
                // starts from normal size rather than a mid-bounce scale.
                if (e.State == Gesture.GestureState.Ended) {
                    transform.localScale = new Vector3(1, 1, 1);
                    StopAllActions();
                    Animations.XBounce(this, 0.1F);
                }
            };
        }

        base.Load();
    }

    /// <summary>
    /// Width is the back plus the gap plus the wider text. Height is the larger of the back height
    /// and the caption and description stacked.
    /// </summary>
    public override Vector3 Size {
        get {
            return new Vector3() {
                x = _back.Size.x + OFFSET + Mathf.Max(_caption.Size.x, _description.Size.x), 
                y = Mathf.Max(_back.Size.y, _caption.Size.y + _description.Size.y)
            };
        }
    }

}
