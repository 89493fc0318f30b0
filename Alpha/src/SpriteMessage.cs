using System;
using UnityEngine;

/// <summary>
/// A message of several pages under a title. OK flips to the next page; on the last page it closes
/// the message as SimpleMessage does.
/// </summary>
public class SpriteMessage : SimpleMessage {
	private KText _title;
	private string[] _pages;
	private int _page;
	private bool _leftSide;

	public SpriteMessage() {
	}

	public static SpriteMessage Show(MessageMode mode, Color backColor, Action onClose, string[] pages) {
		SpriteMessage message = new GameObject("SpriteMessage").AddComponent<SpriteMessage>();
		message._pages = pages;
		message.Load(mode, Color.white, backColor, pages[0]);
		message._onClose = onClose;
		return message;
	}

	protected override void LoadContent(Color textColor) {
		_title = new GameObject("Title").AddComponent<KText>();
		_title.FontPath = "Fonts/Rodchenko/Rodchenko40-regulardata";
		_title.Color = textColor;
		_title.Text = string.Empty;
		_title.Load();
		_panel.AddChild(_title);
		_targets.Add(_title, false);
	}

	/// <summary>
	/// Sets the title and puts the title and the pages flush left.
	/// </summary>
	public SpriteMessage SetLeftSideFormatting(string title) {
		_title.Text = title;
		_title.AnchorPoint = TextAnchor.MiddleLeft;
		_text.AnchorPoint = TextAnchor.MiddleLeft;
		_leftSide = true;
		return this;
	}

	/// <summary>
	/// The panel is laid out with the tallest page, so every page fits; shorter ones are centred in
	/// its place.
	/// </summary>
	protected override void Layout() {
		string tallest = _pages[0];
		float height = 0f;
		foreach (string page in _pages) {
			_text.Text = page;
			if (_text.Size.y > height) {
				height = _text.Size.y;
				tallest = page;
			}
		}

		_text.Text = tallest;
		base.Layout();
		_text.Text = _pages[_page];

		if (_leftSide) {
			// Left-anchored texts start where a centred text of the full width would.
			_title.transform.localPosition += new Vector3(_text.MaxWidth * -0.5f, 0f, 0f);
			_text.transform.localPosition += new Vector3(_text.MaxWidth * -0.5f, 0f, 0f);
		}
	}

	protected override void YesPressed(object sender, EventArgs e) {
		if (_page < _pages.Length - 1) {
			_page++;
			Animations.HorizontalFlip(_text, () => _text.Text = _pages[_page]);
		}
		else {
			base.YesPressed(sender, e);
		}
	}
}
