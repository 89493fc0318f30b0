using UnityEngine;

/// <summary>
/// The rect with icon control.
/// </summary>
public class RectIcon : RectMesh
{
	/// <summary>
	/// Gets or sets value that shows that difference layer containing this control.
	/// </summary>
	/// <value>The layer.</value>
	public int Layer
	{
		get { return gameObject.layer; }

		set
		{
			gameObject.layer = value;

			// The icon exists only after Build, so the layer reaches it only once it is created.
			if (_icon != null)
				_icon.Layer = value;
		}
	}

	/// <summary>
	/// Gets or sets the rendered sorting order.
	/// </summary>
	/// <value>
	/// <c>0</c> for bottom, the greater, the top.
	/// </value>
	public override int SortingOrder
	{
		get
		{
			return base.SortingOrder;
		}

		set
		{
			if (_icon != null)
				_icon.SortingOrder = value;

			base.SortingOrder = value;
		}
	}

	private KSprite _icon;

	/// <summary>
	/// Build the control.
	/// </summary>
	/// <param name="size">Size of the control(text included).</param>
	/// <param name="color">Color of the rect.</param>
	/// <param name="iconName">The new icon sprite.</param>
	public void Build(Vector3 size, Color color, string collection, string iconName)
	{
		// Строим ректангл
		base.Build(size, color);

		// Строим иконку
		_icon = new GameObject("Icon").AddComponent<KSprite>();
		_icon.transform.parent = transform;
		// The icon copies the layer and sorting order current at build time; later changes reach
		// it through the setters.
		_icon.gameObject.layer = Layer;
		_icon.SortingOrder = SortingOrder;
		_icon.transform.localPosition = new Vector3(0, 0, -0.1f);
		_icon.CollectionPath = collection;
		_icon.SpritePath = iconName;
	}
}
