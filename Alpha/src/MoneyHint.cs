/*
 * Builds the hint shown in the money speech cloud: a wrapped, localized explanation line with the
 * player's fee below it in red. Load creates both lines and positions them around the origin. Size
 * and SortingOrder are computed from, or passed on to, the two lines.
 */
using System;
using UnityEngine;

[Serializable]
public class MoneyHint : KGUI {
    private KText _text;
    private KText _fee;

    /// <summary>
    /// Reports the width of the wider line and the height of both lines together.
    /// </summary>
    public override Vector3 Size {
        get {
            var textSize = _text.Size;
            var feeSize = _fee.Size;
            // Height includes the 4-unit gap between the two lines.
            return new Vector3(Mathf.Max(textSize.x, feeSize.x), textSize.y + feeSize.y + 4);
        }
    }

    public override int SortingOrder
    {
        get { return base.SortingOrder; }
        set
        {
            base.SortingOrder = value;
            // The null checks are needed because the sorting order can be set before Load has
            // created the lines.
            if (_text != null)
            {
                _text.SortingOrder = value;
            }
            if (_fee != null)
            {
                _fee.SortingOrder = value;
            }
        }
    }

    public override void Load() {
        _text = new GameObject("Text").AddComponent<KText>();
        _text.transform.parent = transform;

        _text.SortingOrder = SortingOrder;
        _text.AnchorPoint = TextAnchor.MiddleLeft;
        _text.FontPath = "Fonts/Myrad/Myrad30data";
        _text.Formatting = true;
        // Wrapping at 90% of screen width keeps the hint inside the screen.
        _text.MaxWidth = Help.ScreenSize.x * 0.9f;
        _text.Color = Color.white;
        _text.Text = LangLibrary.GetText("Game.MoneyHint");
        _text.Load();

        _fee = new GameObject("Fee").AddComponent<KText>();
        _fee.transform.parent = transform;

        _fee.SortingOrder = SortingOrder;
        _fee.AnchorPoint = TextAnchor.MiddleCenter;
        _fee.FontPath = "Fonts/Myrad/Myrad30data";
        _fee.Formatting = true;
        _fee.Color = Palette.Red;
        _fee.Text = Help.FormatMoney(Alpha.Player.RealPlayer.Fee) + "$";
        _fee.Load();

        // The fee is center-anchored and sits half its distance left of the text's center. For a
        // 200-wide text and a 50-wide fee, the fee centers at x = -75, which lines its left edge
        // up with the text's left edge at -100. It also sits 2 units below the origin.
        _fee.transform.localPosition = new Vector3((_text.Size.x - _fee.Size.x) * -0.5f, _text.Size.y * -0.5f - 2, 0);
        // The text is left-anchored at minus half its width, which centers it horizontally, and it
        // sits 2 units above the origin.
        _text.transform.localPosition = new Vector3(_text.Size.x * -0.5f, _fee.Size.y * 0.5f + 2, 0);

        base.Load();
    }
}
