namespace Alpha
{
	/// <summary>
	/// Type of Player.AchievementComplete, raised when an achievement is gained.
	/// </summary>
	public delegate void AchievementCompleteDelegate(Achievement achv);
}
