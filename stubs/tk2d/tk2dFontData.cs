// Stand-in for 2D Toolkit's tk2dFontData: a bitmap font loaded from Resources.
using UnityEngine;

/// <summary>
/// A font. The stand-in draws nothing, so it holds nothing: text sizes use a fixed glyph.
/// </summary>
public class tk2dFontData : MonoBehaviour
{
}
