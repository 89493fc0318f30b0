/*
 * Static helpers that report device orientation and interface idiom, returning
 * ScreenOrientation.Unknown and InterfaceIdiom.Unspecified on every call.
 */
using UnityEngine;

namespace Alpha.Bindings
{
	public static class MobileTools
	{
		public static ScreenOrientation InterfaceOrientation
		{
		    get
	    	{	
				return ScreenOrientation.Unknown;
		    }
		}

    	public static InterfaceIdiom InterfaceIdiom
    	{
    		get
    		{
			return InterfaceIdiom.Unspecified;
    		}
    	}
	}
}
