/// <summary>
/// Screen classes told apart by AssemblySettings.DeviceFamily from the screen's pixel size.
/// </summary>
public enum DeviceFamily
{
	Unknown,
	iPhone4,
	iPhone5,
	iPhone6,
	HdReady,
	FullHd
}
