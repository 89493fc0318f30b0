using UnityEngine;
using Alpha;

/// <summary>
/// The motions the screens share. Each builds its actions on the target it is given, starts them
/// after the delay and calls the callback when the motion ends. A target that starts hidden (a
/// flip in, a drop, a fade in) is hidden at once, so it stays out of sight during the delay.
/// "Vertical" flips turn about the vertical axis and work on the x scale, "horizontal" flips turn
/// about the horizontal axis and work on the y scale.
/// </summary>
public static class Animations
{
    private const float FLIP_TIME = 0.2f;
    private const float COLOR_TIME = 0.3f;
    private const float DROP_TIME = 0.3f;
    private const float DROP_SCALE = 2f;
    private const float STAMP_SCALE = 3f;
    private const float FLY_HEIGHT = 100f;

    #region Flips

    /// <summary>
    /// Unfolds the x scale from 0 to 1. A null delay means no delay.
    /// </summary>
    public static void VerticalFlipIn(IActionTarget target, float? delay = null, System.Action callBack = null)
    {
        Vector3 scale = target.Scale;
        target.Scale = new Vector3(0, scale.y, scale.z);
        target.RunAction(new ActionSequence(
            new ActionDelay(delay ?? 0),
            new ActionEaseExponentialOut(new ActionFlip(false, 1, FLIP_TIME)),
            Call(callBack)));
    }

    /// <summary>
    /// Folds the x scale to 0. With destroy set the target's object is destroyed after the
    /// callback; pass false for a target that is shown again later.
    /// </summary>
    public static void VerticalFlipOut(IActionTarget target, float delay = 0, bool destroy = true, System.Action callBack = null)
    {
        target.RunAction(new ActionSequence(
            new ActionDelay(delay),
            new ActionEaseExponentialIn(new ActionFlip(false, 0, FLIP_TIME)),
            new ActionCallFunc(t =>
            {
                if (callBack != null)
                    callBack();

                if (destroy)
                    Object.Destroy(GameObjectOf(target));
            })));
    }

    /// <summary>
    /// Unfolds the y scale from 0 to scale; the x scale is set to scale at once. A scale above 1
    /// leaves the target enlarged for the caller to settle.
    /// </summary>
    public static void HorizontalFlipIn(IActionTarget target, float delay = 0, System.Action callBack = null, float scale = 1)
    {
        target.Scale = new Vector3(scale, 0, target.Scale.z);
        target.RunAction(new ActionSequence(
            new ActionDelay(delay),
            new ActionEaseExponentialOut(new ActionFlip(true, scale, FLIP_TIME)),
            Call(callBack)));
    }

    /// <summary>
    /// Folds the y scale to 0. The target stays, folded.
    /// </summary>
    public static void HorizontalFlipOut(IActionTarget target, float delay = 0, System.Action callBack = null)
    {
        target.RunAction(new ActionSequence(
            new ActionDelay(delay),
            new ActionEaseExponentialIn(new ActionFlip(true, 0, FLIP_TIME)),
            Call(callBack)));
    }

    /// <summary>
    /// Turns the target over about its horizontal axis: folds the y scale to 0, calls the callback
    /// while it is edge-on, so the callback can swap what the target shows, and unfolds to 1.
    /// </summary>
    public static void HorizontalFlip(IActionTarget target, System.Action callBack = null)
    {
        target.RunAction(new ActionSequence(
            new ActionEaseExponentialIn(new ActionFlip(true, 0, FLIP_TIME)),
            Call(callBack),
            new ActionEaseExponentialOut(new ActionFlip(true, 1, FLIP_TIME))));
    }

    /// <summary>
    /// Mirrors the target left to right through a fold of the x scale, turning 1 into -1 and -1
    /// into 1.
    /// </summary>
    public static void VerticalFlip(IActionTarget target, float delay = 0)
    {
        float mirrored = target.Scale.x < 0 ? 1 : -1;
        target.RunAction(new ActionSequence(
            new ActionDelay(delay),
            new ActionEaseExponentialIn(new ActionFlip(false, 0, FLIP_TIME)),
            new ActionEaseExponentialOut(new ActionFlip(false, mirrored, FLIP_TIME))));
    }

    /// <summary>
    /// Turns a card over about its vertical axis after the delay. halfTurnCallBack runs at the half-turn,
    /// while the card is edge-on, so it can change the card's face; callBack runs once the card
    /// is open again.
    /// </summary>
    public static void CardFlip(IActionTarget target, float delay, System.Action callBack = null, System.Action halfTurnCallBack = null)
    {
        target.RunAction(new ActionSequence(
            new ActionDelay(delay),
            new ActionEaseExponentialIn(new ActionFlip(false, 0, FLIP_TIME)),
            Call(halfTurnCallBack),
            new ActionEaseExponentialOut(new ActionFlip(false, 1, FLIP_TIME)),
            Call(callBack)));
    }

    #endregion

    #region Colour

    /// <summary>
    /// Tints the target to the colour over 0.3 s after the delay.
    /// </summary>
    public static void ApplyColor(IActionTarget target, Color color, float delay = 0)
    {
        target.RunAction(new ActionSequence(
            new ActionDelay(delay),
            new ActionColorTo(color, COLOR_TIME)));
    }

    /// <summary>
    /// Makes the target transparent at once and brings its alpha to 1 over duration, after the
    /// delay.
    /// </summary>
    public static void FadeIn(IActionTarget target, float delay, float duration, System.Action callBack = null)
    {
        Color color = target.Color;
        target.Color = new Color(color.r, color.g, color.b, 0);
        target.RunAction(new ActionSequence(
            new ActionDelay(delay),
            new ActionColorTo(new Color(color.r, color.g, color.b, 1), duration),
            Call(callBack)));
    }

    /// <summary>
    /// Brings the target's alpha to 0 over duration, after the delay.
    /// </summary>
    public static void FadeOut(IActionTarget target, float delay, float duration, System.Action callBack = null)
    {
        Color color = target.Color;
        target.RunAction(new ActionSequence(
            new ActionDelay(delay),
            new ActionColorTo(new Color(color.r, color.g, color.b, 0), duration),
            Call(callBack)));
    }

    /// <summary>
    /// Greys a reputation mark out after the delay, then calls the callback.
    /// </summary>
    public static void ShadeVoid(IActionTarget target, float delay, System.Action callBack = null)
    {
        target.RunAction(new ActionSequence(
            new ActionDelay(delay),
            new ActionColorTo(Palette.LightGray, COLOR_TIME),
            Call(callBack)));
    }

    #endregion

    #region Arrivals

    /// <summary>
    /// Drops the target onto the screen after the delay: it starts twice its size and
    /// transparent, and lands at scale 1 and full alpha. callBack runs when it lands and settledCallBack
    /// once it has settled after a short squash.
    /// </summary>
    public static void DropDown(IActionTarget target, float delay = 0, System.Action callBack = null, System.Action settledCallBack = null)
    {
        Color color = target.Color;
        target.Scale = new Vector3(DROP_SCALE, DROP_SCALE, 1);
        target.Color = new Color(color.r, color.g, color.b, 0);
        target.RunAction(new ActionSequence(
            new ActionDelay(delay),
            new ActionColorTo(new Color(color.r, color.g, color.b, 1), DROP_TIME)));
        target.RunAction(new ActionSequence(
            new ActionDelay(delay),
            new ActionEaseExponentialIn(new ActionScaleTo(1, 1, DROP_TIME)),
            Call(callBack),
            new ActionScaleTo(1.1f, 0.9f, 0.05f),
            new ActionEaseBackOut(new ActionScaleTo(1, 1, 0.15f)),
            Call(settledCallBack)));
    }

    /// <summary>
    /// Slams the target down like a rubber stamp: from three times its size and transparent to
    /// scale 1 and full alpha, then calls the callback.
    /// </summary>
    public static void Stamp(IActionTarget target, System.Action callBack = null)
    {
        Color color = target.Color;
        target.Scale = new Vector3(STAMP_SCALE, STAMP_SCALE, 1);
        target.Color = new Color(color.r, color.g, color.b, 0);
        target.RunAction(new ActionColorTo(new Color(color.r, color.g, color.b, 1), DROP_TIME));
        target.RunAction(new ActionSequence(
            new ActionEaseExponentialIn(new ActionScaleTo(1, 1, DROP_TIME)),
            Call(callBack)));
    }

    /// <summary>
    /// Grows the target from nothing to scale 1 with a small overshoot, after the delay.
    /// </summary>
    public static void MMBubble(IActionTarget target, float delay)
    {
        target.Scale = new Vector3(0, 0, 1);
        target.RunAction(new ActionSequence(
            new ActionDelay(delay),
            new ActionEaseBackOut(new ActionScaleTo(1, 1, 0.4f))));
    }

    /// <summary>
    /// Slides the target in from the left by width while it fades in, after the delay.
    /// </summary>
    public static void MMFlyIn(IActionTarget target, float width, float delay)
    {
        Vector3 position = target.Position;
        Color color = target.Color;
        target.Position = position - new Vector3(width, 0, 0);
        target.Color = new Color(color.r, color.g, color.b, 0);
        target.RunAction(new ActionSequence(
            new ActionDelay(delay),
            new ActionEaseExponentialOut(new ActionPositionTo(position, 0.5f))));
        target.RunAction(new ActionSequence(
            new ActionDelay(delay),
            new ActionColorTo(new Color(color.r, color.g, color.b, 1), 0.5f)));
    }

    /// <summary>
    /// Grows the shield from nothing to scale 1 after the delay, then calls the callback.
    /// </summary>
    public static void Shield(IActionTarget target, float delay, System.Action callBack)
    {
        target.Scale = new Vector3(0, 0, 1);
        target.RunAction(new ActionSequence(
            new ActionDelay(delay),
            new ActionEaseBackOut(new ActionScaleTo(1, 1, 0.5f)),
            Call(callBack)));
    }

    #endregion

    #region Accents

    /// <summary>
    /// Squeezes the x scale by amount (0.25 is a quarter) and lets it spring back to where it
    /// was.
    /// </summary>
    public static void XBounce(IActionTarget target, float amount)
    {
        Vector3 scale = target.Scale;
        target.RunAction(new ActionSequence(
            new ActionScaleTo(scale.x * (1 - amount), scale.y, 0.05f),
            new ActionEaseElasticOut(new ActionScaleTo(scale.x, scale.y, 0.4f))));
    }

    /// <summary>
    /// Swells the target by a third and bounces it back to scale 1.
    /// </summary>
    public static void Bubble(IActionTarget target)
    {
        target.RunAction(new ActionSequence(
            new ActionEaseExponentialOut(new ActionScaleTo(1.3f, 1.3f, 0.15f)),
            new ActionEaseBounceOut(new ActionScaleTo(1, 1, 0.3f))));
    }

    /// <summary>
    /// Wags the target about its centre and leaves it upright.
    /// </summary>
    public static void Shake(IActionTarget target)
    {
        target.RunAction(new ActionSequence(
            new ActionRotateTo(new Vector3(0, 0, 15), 0.05f),
            new ActionRotateTo(new Vector3(0, 0, -15), 0.1f),
            new ActionRotateTo(new Vector3(0, 0, 8), 0.08f),
            new ActionRotateTo(new Vector3(0, 0, 0), 0.05f)));
    }

    #endregion

    #region Departures

    /// <summary>
    /// Shrinks the target to nothing while it fades out.
    /// </summary>
    public static void Void(IActionTarget target)
    {
        Color color = target.Color;
        target.RunAction(new ActionColorTo(new Color(color.r, color.g, color.b, 0), DROP_TIME));
        target.RunAction(new ActionEaseBackIn(new ActionScaleTo(0, 0, DROP_TIME)));
    }

    /// <summary>
    /// After the delay the target rises and fades out; the callback runs when it is gone.
    /// </summary>
    public static void FlyAway(IActionTarget target, float delay, System.Action callBack = null)
    {
        Color color = target.Color;
        target.RunAction(new ActionSequence(
            new ActionDelay(delay),
            new ActionColorTo(new Color(color.r, color.g, color.b, 0), 0.5f)));
        target.RunAction(new ActionSequence(
            new ActionDelay(delay),
            new ActionEaseExponentialIn(new ActionPositionBy(0, FLY_HEIGHT, 0, 0.5f)),
            Call(callBack)));
    }

    /// <summary>
    /// One half of the security shield falls away after the delay: the right half to the right,
    /// the left half to the left, tilting and fading out. The callback runs when it is gone.
    /// </summary>
    public static void BreakShield(IActionTarget target, bool right, float delay = 0, System.Action callBack = null)
    {
        float side = right ? 1 : -1;
        Color color = target.Color;
        target.RunAction(new ActionSequence(
            new ActionDelay(delay),
            new ActionRotateBy(new Vector3(0, 0, -30 * side), 0.5f)));
        target.RunAction(new ActionSequence(
            new ActionDelay(delay),
            new ActionColorTo(new Color(color.r, color.g, color.b, 0), 0.5f)));
        target.RunAction(new ActionSequence(
            new ActionDelay(delay),
            new ActionEaseExponentialIn(new ActionPositionBy(30 * side, -40, 0, 0.5f)),
            Call(callBack)));
    }

    /// <summary>
    /// Pulls the target towards center for 2 s, then blows it outwards with a random spin over
    /// 1 s. center is in the target's space (world space for a KGUI in its default mode).
    /// </summary>
    public static void MagneticBlowUp(IActionTarget target, Vector3 center)
    {
        Vector3 position = target.Position;
        Vector3 away = position - center;
        Vector3 scatter = new Vector3(Help.Random.Next(-100, 100), Help.Random.Next(-100, 100), 0);
        target.RunAction(new ActionSequence(
            new ActionEaseExponentialIn(new ActionPositionTo(center + away * 0.8f, 2)),
            new ActionEaseExponentialOut(new ActionPositionTo(position + away * 3 + scatter, 1))));
        target.RunAction(new ActionSequence(
            new ActionDelay(2),
            new ActionRotateBy(new Vector3(0, 0, Help.Random.Next(-180, 180)), 1)));
    }

    /// <summary>
    /// Shrinks the tutorial hand away and destroys it. A hand that is already gone is left alone.
    /// </summary>
    public static void DestroyHand(TutorialHand hand)
    {
        if (hand == null)
            return;

        hand.StopAllActions();
        hand.RunAction(new ActionSequence(
            new ActionEaseBackIn(new ActionScaleTo(0, 0, 0.3f)),
            new ActionCallFunc(t => Object.Destroy(hand.gameObject))));
    }

    #endregion

    private static ActionCallFunc Call(System.Action callBack)
    {
        return new ActionCallFunc(t =>
        {
            if (callBack != null)
                callBack();
        });
    }

    private static GameObject GameObjectOf(IActionTarget target)
    {
        ActionTransformTarget wrapper = target as ActionTransformTarget;
        return wrapper != null ? wrapper.Transform.gameObject : ((Component)target).gameObject;
    }

    /// <summary>
    /// Scales one axis, y when horizontal and x otherwise, to a value and keeps the other axes
    /// as they are when the flip starts, so a flip does not undo a scale running beside it.
    /// </summary>
    private sealed class ActionFlip : ActionScaleTo
    {
        private bool _horizontal;
        private float _value;

        public ActionFlip(bool horizontal, float value, float duration) :
            base(value, duration)
        {
            _horizontal = horizontal;
            _value = value;
        }

        internal override void Start(IActionTarget target)
        {
            base.Start(target);
            _endValue = _horizontal
                ? new Vector3(_startValue.x, _value, _startValue.z)
                : new Vector3(_value, _startValue.y, _startValue.z);
            _delta = _endValue - _startValue;
        }
    }
}
