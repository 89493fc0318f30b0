/*
 * Shows an integer in a text mesh and animates changes to it. Number holds the target value and
 * formats it at once. UpdateCounter and IncreaseCounterBy start a coroutine that first sets Number
 * to the target and then overwrites Text with interpolated values over about twenty frames. Those
 * values use the current format string and provider.
 */
using UnityEngine;

using System.Collections;
using SmartLocalization;
using System.Globalization;

[AddComponentMenu("K HUD/KCounterText")]
public class KCounterText : KText
{
    private int _number = 0;
    /// <summary>
    /// Null until SetFormat(format, provider) supplies one; ToString then falls back to the current
    /// culture.
    /// </summary>
    private NumberFormatInfo _provider;
    private string _format = "0";

    public int Number
    {
        get { return _number; }
        set
        {
            _number = value;
            Text = value.ToString(_format, _provider);
        }
    }

    /// <summary>
    /// Returns the displayed string, which during an animation is the interpolated figure rather
    /// than Number.
    /// </summary>
    public string GetText()
    {
        return Text;
    }

    #region Updation Methods

    public void SetFormat(string format, NumberFormatInfo provider)
    {
        _format = format;
        _provider = provider;
    }

    public void SetFormat(string format)
    {
        _format = format;
    }

    public void UpdateCounter(int newValue)
    {
        this.StartCoroutine(AnimateCounter(newValue, UpdateMode.Replace));
    }

    public void IncreaseCounterBy(int value)
    {
        this.StartCoroutine(AnimateCounter(value, UpdateMode.Increase));
    }

    public void IncreaseCounterBy(int value, string format)
    {
        _format = format;
        IncreaseCounterBy(value);
    }

    IEnumerator AnimateCounter(int value, UpdateMode mode)
    {
        float progress = 0.0f;

        int startingValue = Number;
        int finalValue;

        if (mode == UpdateMode.Increase)
        {
            finalValue = startingValue + value;
        }
        else
        {
            finalValue = value;
        }

        // Number takes the final value before any frame is drawn, so a second call made
        // mid-animation starts from this target rather than from the figure on screen.
        Number = finalValue;

        while (progress <= 1.0f)
        {
            // Progress rises by 0.05 before the first draw, so going from 100 to 200 the first
            // frame shows 105; Mathf.Lerp clamps progress above 1 to the final value.
            progress += 0.05f;

            float shown = Mathf.Lerp(startingValue, finalValue, progress);

            // A negative interpolated value is shown as "0" instead of being formatted.
            Text = shown < 0 ? "0" : shown.ToString(_format, _provider);
            yield return null;
        }
    }

    private enum UpdateMode
    {
        Replace,
        Increase,
    }

    #endregion
}
