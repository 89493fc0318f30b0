// Stand-in for 2D Toolkit's tk2dClippedSprite: a sprite showing only part of itself.
using UnityEngine;

/// <summary>
/// A centred sprite cut to ClipRect, given in fractions of the sprite: (0, 0, 1, 1) is whole.
/// </summary>
public class tk2dClippedSprite : tk2dBaseSprite
{
	private Rect _clipRect = new Rect(0f, 0f, 1f, 1f);

	public Rect ClipRect
	{
		get { return _clipRect; }
		set { _clipRect = value; }
	}

	protected override Rect LocalRect()
	{
		return new Rect(BLANK_SIZE * (_clipRect.x - 0.5f), BLANK_SIZE * (_clipRect.y - 0.5f),
			BLANK_SIZE * _clipRect.width, BLANK_SIZE * _clipRect.height);
	}
}
