namespace Alpha
{
	/// <summary>
	/// Whether a local score or achievement has reached the game service. Stored as a byte, so
	/// NotSynchronized must stay 0, the value a missing key reads as.
	/// </summary>
	public enum SynchronizationState : byte
	{
		NotSynchronized = 0
	}
}
