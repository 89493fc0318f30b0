using UnityEngine;

namespace Alpha.Bindings
{
	/// <summary>
	/// Both queries return fixed values, Unknown and Unspecified, whatever the device.
	/// </summary>
	public static class MobileTools
	{
		public static ScreenOrientation InterfaceOrientation
		{
		    get
	    	{	
				ScreenOrientation orientation = ScreenOrientation.Unknown;

				return orientation;
		    }
		}

    	public static InterfaceIdiom InterfaceIdiom
    	{
    		get
    		{
			InterfaceIdiom idiom = InterfaceIdiom.Unspecified;

			return idiom;
    		}
    	}
	}
}
