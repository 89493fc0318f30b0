namespace Alpha.Bindings.InAppPurchase
{
	/// <summary>
	/// Why a billing call failed. None for a success or a cancel.
	/// </summary>
	public enum InAppPurchaseErrorType
	{
		None,
		NotInited,
		NotSupported,
		Busy,
		Denied,
		Unknown
	}
}
