/// <summary>
/// The iOS devices a build runs on, stored in AssemblySettings.
/// </summary>
public enum iOSTargetDevice
{
	iPhoneOnly,
	iPadOnly,
	iPhoneAndiPad
}
