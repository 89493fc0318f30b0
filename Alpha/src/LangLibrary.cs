using Alpha;
using SmartLocalization;
using UnityEngine;

/// <summary>
/// Texts and the narrator's voice in the current language. The language is the one the player
/// picked (Player.Language, "ru-RU" or "en-US"), set on the LanguageManager at start and in the
/// settings.
/// </summary>
public static class LangLibrary
{
    /// <summary>
    /// Text of the key in the language loaded by the LanguageManager.
    /// </summary>
    public static string GetText(string key)
    {
        return LanguageManager.Instance.GetTextValue(key);
    }

    /// <summary>
    /// Voice clip of a tutorial step, e.g. "dictator_tutorial_01". Each language has its own
    /// recording under Audio/Tutorial/&lt;language&gt;/.
    /// </summary>
    public static AudioClip GetTutorial(string name)
    {
        // Each clip is played once, so it is not cached.
        return SceneController.Instance.AudioManager.GetAudioClip("Audio/Tutorial/" + Player.RealPlayer.Language + "/" + name, false);
    }

    /// <summary>
    /// Text of the plural form that fits the number; one, few and many are keys. Russian: 1, 21, 101
    /// take one; 2-4, 22-24 take few; 0, 5-20, 25-30, 111-114 take many. English: 1 takes one, any
    /// other number many.
    /// </summary>
    public static string GetNumeral(int number, string one, string few, string many)
    {
        if (Player.RealPlayer.Language != "ru-RU")
        {
            return GetText(number == 1 ? one : many);
        }

        int tens = number % 100;
        int units = number % 10;
        if (units == 1 && tens != 11)
        {
            return GetText(one);
        }
        if (units >= 2 && units <= 4 && (tens < 12 || tens > 14))
        {
            return GetText(few);
        }
        return GetText(many);
    }
}
