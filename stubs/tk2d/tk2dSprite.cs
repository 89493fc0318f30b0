// Stand-in for 2D Toolkit's tk2dSprite: a plain sprite, centred on its object.
/// <summary>
/// A plain sprite: the blank sprite of the base class, centred on its object.
/// </summary>
public class tk2dSprite : tk2dBaseSprite
{
}
