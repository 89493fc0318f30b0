// Stands in for ChartboostSDK's CBLocation: a named place in the game where an ad is shown.
namespace ChartboostSDK
{
	public sealed class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");

		readonly string _name;

		CBLocation(string name)
		{
			_name = name;
		}

		public override string ToString()
		{
			return _name;
		}
	}
}
