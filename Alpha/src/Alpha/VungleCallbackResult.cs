/*
 * Outcome of showing an ad: a state, watch and click flags, and video and watching times. Two
 * shared static results cover the not-supported and not-inited cases.
 */
using System;

namespace Alpha
{
	public class VungleCallbackResult
	{
		public VungleCallbackState State;
		public Boolean IsWatched;
		public Boolean IsActionClicked;
		
		public Int32 VideoDuration;
		public Int32 WatchingTime;

		public VungleCallbackResult()
		{
		}

		public VungleCallbackResult(VungleCallbackState state)
		{
			State = state;
		}

		/// <summary>
		/// These shared results set only State; the flags stay false and the times stay zero.
		/// </summary>
		public static VungleCallbackResult NotSupported = new VungleCallbackResult(VungleCallbackState.NotSupported);
		public static VungleCallbackResult NotInited = new VungleCallbackResult(VungleCallbackState.NotInited);
	}
}
