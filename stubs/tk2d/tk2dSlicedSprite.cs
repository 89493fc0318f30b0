// Stand-in for 2D Toolkit's tk2dSlicedSprite: a nine-sliced sprite stretched to any size.
using UnityEngine;

/// <summary>
/// A sprite stretched to dimensions (pixels) with borders (fractions of the sprite) that keep
/// their size, placed on its anchor.
/// </summary>
public class tk2dSlicedSprite : tk2dBaseSprite
{
	public float borderLeft = 0.2f;
	public float borderBottom = 0.2f;
	public float borderRight = 0.2f;
	public float borderTop = 0.2f;

	private Vector2 _dimensions = new Vector2(BLANK_SIZE, BLANK_SIZE);
	private Anchor _anchor = Anchor.LowerLeft;

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; }
	}

	public Anchor anchor
	{
		get { return _anchor; }
		set { _anchor = value; }
	}

	public void SetBorder(float left, float bottom, float right, float top)
	{
		borderLeft = left;
		borderBottom = bottom;
		borderRight = right;
		borderTop = top;
	}

	protected override Rect LocalRect()
	{
		Vector2 corner = AnchoredCorner(_anchor.ToString(), _dimensions.x, _dimensions.y);
		return new Rect(corner.x, corner.y, _dimensions.x, _dimensions.y);
	}
}
