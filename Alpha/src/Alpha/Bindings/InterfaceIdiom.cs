namespace Alpha.Bindings
{
	/// <summary>
	/// Kind of the device interface
	/// </summary>
	public enum InterfaceIdiom
	{
		Unspecified
	}
}
