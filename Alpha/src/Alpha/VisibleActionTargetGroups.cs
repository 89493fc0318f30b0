namespace Alpha
{
	/// <summary>
	/// A Background target only fades; the other groups may also be scaled and moved.
	/// </summary>
	public enum VisibleActionTargetGroups
	{
		Default,
		Background
	}
}
