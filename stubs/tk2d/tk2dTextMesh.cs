// Stand-in for 2D Toolkit's tk2dTextMesh: a text drawn with a bitmap font. Nothing is drawn.
using System;
using UnityEngine;

/// <summary>
/// A text with its look. Sizes are estimated with a fixed glyph of GLYPH_WIDTH x GLYPH_HEIGHT
/// pixels, one pixel being one world unit.
/// </summary>
public class tk2dTextMesh : MonoBehaviour
{
	private const float GLYPH_WIDTH = 16f;
	private const float GLYPH_HEIGHT = 32f;

	private string _text = "";
	private Color _color = Color.white;
	private TextAnchor _anchor = TextAnchor.LowerLeft;
	private tk2dFontData _font;
	private bool _formatting;
	private int _maxChars = 16;
	private int _wordWrapWidth;
	private Vector3 _scale = new Vector3(1f, 1f, 1f);

	void Awake()
	{
		// tk2d draws through a mesh, so the object needs a renderer and a filter.
		if (GetComponent<MeshFilter>() == null)
			gameObject.AddComponent<MeshFilter>();
		if (GetComponent<MeshRenderer>() == null)
			gameObject.AddComponent<MeshRenderer>();
	}

	/// <summary>
	/// The whole text; at most maxChars of it would be drawn.
	/// </summary>
	public string text
	{
		get { return _text; }
		set { _text = value; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public TextAnchor anchor
	{
		get { return _anchor; }
		set { _anchor = value; }
	}

	public tk2dFontData font
	{
		get { return _font; }
		set { _font = value; }
	}

	public bool formatting
	{
		get { return _formatting; }
		set { _formatting = value; }
	}

	public int maxChars
	{
		get { return _maxChars; }
		set { _maxChars = value; }
	}

	/// <summary>
	/// Lines longer than this many pixels are wrapped; 0 never wraps.
	/// </summary>
	public int wordWrapWidth
	{
		get { return _wordWrapWidth; }
		set { _wordWrapWidth = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public int SortingOrder
	{
		get { return renderer.sortingOrder; }
		set { renderer.sortingOrder = value; }
	}

	/// <summary>
	/// Applies the settings to the mesh. Nothing is drawn, so the values set are already all
	/// there is.
	/// </summary>
	public void Commit()
	{
	}

	/// <summary>
	/// Local bounds the string would take with this mesh's anchor, wrap width and scale.
	/// </summary>
	public Bounds GetEstimatedMeshBoundsForString(string str)
	{
		int lines = 0;
		int longest = 0;
		foreach (string line in (str ?? "").Split('\n'))
		{
			int length = line.Length;
			if (_wordWrapWidth > 0 && length * GLYPH_WIDTH > _wordWrapWidth)
			{
				// Wrapped into lines of as many glyphs as fit.
				int perLine = Math.Max(1, (int)(_wordWrapWidth / GLYPH_WIDTH));
				lines += (length + perLine - 1) / perLine;
				length = perLine;
			}
			else
			{
				lines++;
			}
			longest = Math.Max(longest, length);
		}
		float w = longest * GLYPH_WIDTH * _scale.x;
		float h = lines * GLYPH_HEIGHT * _scale.y;
		Vector2 corner = tk2dBaseSprite.AnchoredCorner(_anchor.ToString(), w, h);
		return new Bounds(new Vector3(corner.x + w * 0.5f, corner.y + h * 0.5f, 0f),
			new Vector3(Math.Abs(w), Math.Abs(h), 0f));
	}
}
