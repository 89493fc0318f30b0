/// <summary>
/// The platform a build is made for, stored in AssemblySettings.
/// </summary>
public enum TargetPlatform
{
	iOS,
	Android,
	WindowsPhone
}
