// Stand-in for TouchScript's TouchScript.Utils namespace, which the game imports but does not use.
namespace TouchScript.Utils
{
	/// <summary>
	/// Keeps the namespace in the assembly; its helpers are not used.
	/// </summary>
	internal static class UtilsNamespace
	{
	}
}
