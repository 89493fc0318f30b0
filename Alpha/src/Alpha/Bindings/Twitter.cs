/*
 * A Unity singleton component that exposes a Twitter-style API and reports every outcome through a
 * TwitterCallback rather than a return value. Init leaves the bridge uninitialised and
 * IsAuthorized reports false. As a result, Login answers NotInited. PostTweet answers
 * NotAuthorized, either directly or, when LoginOnPost is set, through a failed Login. The pending
 * login and post callbacks are stored in fields that double as busy flags, and the two private
 * handlers invoke them and then clear them.
 */
using System;
using UnityEngine;

namespace Alpha.Bindings
{
	/// <summary>
	/// Bridge between twitter and Unity
	/// </summary>
	public class Twitter : UnityBridge
	{
		/// <summary>
		/// Read through IsInited, and Init assigns it false.
		/// </summary>
		private bool _inited;
		private bool _loginOnPost;

		/// <summary>
		/// A non-null value marks an operation as pending, so Login or PostTweet refuse with
		/// AlreadyBusy until a handler or Logout clears it.
		/// </summary>
		private TwitterCallback _postTweetCallback;
		private TwitterCallback _loginCallback;

		/// <summary>
		/// Default constructor
		/// </summary>
		public Twitter() {}

		private static Twitter _instance = null;

		/// <summary>
		/// Instance of twitter
		/// </summary>
		public static Twitter Instance
		{
			get 
			{
				if (_instance == null) {
					// Created lazily on a new GameObject named "Twitter". Unity's null comparison
					// also treats a destroyed component as null, so a destroyed instance is
					// recreated here.
					_instance = new GameObject("Twitter").AddComponent<Twitter> ();
				}

				return _instance;
			}
		}

		/// <summary>
		/// No native object exists, so the base class receives IntPtr.Zero.
		/// </summary>
		protected override System.IntPtr CreateUnmanagedObject()
		{
			return System.IntPtr.Zero;
		}

		protected override void DestroyUnmanagedInstance (IntPtr ptr)
		{
			
		}

		/// <summary>
		/// True if bridge has been inited
		/// </summary>
		public bool IsInited
		{
			get {
				return _inited;
			}
		}

		/// <summary>
		/// True if user is authorized in twitter
		/// </summary>
		public bool IsAuthorized
		{
			get 
			{ 
				// Both branches return false, so authorization is never reported.
				if (!IsInited) return false;
				return false; 
			}
		}

		/// <summary>
		/// Authorized username
		/// </summary>
		public string AuthenticatedUsername
		{
			get 
			{ 
				if (!IsInited) return null;
				return null; 
			}
		}

		/// <summary>
		/// Automatically run login when posting twit
		/// </summary>
		public bool LoginOnPost
		{ 
			get {
				return _loginOnPost;	
			}

			set {
				_loginOnPost = value;
			}
		}

		/// <summary>
		/// Init twitter
		/// </summary>
		/// <param name="consumerKey">Consumer key</param>
		/// <param name="consumerSecret">Consumer key secret</param>
		public void Init(string consumerKey, string consumerSecret)
		{
			// The consumer key and secret are ignored.
			_inited = false;

			Debug.Log ("Twitter is not supported");
		}

		/// <summary>
		/// Login in twit
		/// </summary>
		public void Login(TwitterCallback callback)
		{
			if (!IsInited) {
				if (callback != null) {
					callback (new TwitterCallbackArgs(TwitterErrorCodes.NotInited));
				}
				return;
			}

			if (_loginCallback != null) {
				Debug.Log ("Already in progress");
				if (callback != null) {
					callback (new TwitterCallbackArgs(TwitterErrorCodes.AlreadyBusy));
				}
				return;
			}

			if (IsAuthorized) {
				if (callback != null) {
					callback (new TwitterCallbackArgs(TwitterErrorCodes.None));
				}
				return;
			}

			// Stored before the NotSupported report, so the callback stays registered and a later
			// Login gets AlreadyBusy until Logout or FHSTwitterUnityBinging_OnLogin resets it.
			_loginCallback = callback;

			Debug.Log ("Twitter is not supported");
			if (callback != null) {
				callback (new TwitterCallbackArgs(TwitterErrorCodes.NotSupported));
			}
		}

		/// <summary>
		/// Logout from twitter. Erase authorized username
		/// </summary>
		public void Logout()
		{
			if (!IsInited) {
				Debug.Log ("Twitter is not inited");
				return;
			}

			// Dropping the pending callback lets the next Login pass the busy check.
			_loginCallback = null;

			Debug.Log ("Twitter is not supported");
		}

		/// <summary>
		/// Post tweet with image
		/// </summary>
		/// <param name="message">Twit message</param>
		/// <param name="image">Twit image</param>
		public void PostTweet(string message, Texture2D image, TwitterCallback callback = null)
		{
			if (!IsAuthorized)
			{
				Debug.Log ("User is not authorized in twitter");

				if (LoginOnPost) 
				{ 
					// On success this re-enters PostTweet with the same arguments, which checks
					// authorization again.
					Login((args) => {
						if (args.Succeeded) {
							PostTweet(message, image, callback);
						} else 
						if (callback != null) {
							// The login's own error code is replaced by NotAuthorized.
							callback (new TwitterCallbackArgs(TwitterErrorCodes.NotAuthorized));
						}
					});
				} else if (callback != null) {
					callback (new TwitterCallbackArgs(TwitterErrorCodes.NotAuthorized));
				}

				return;
			}

			if (_postTweetCallback != null) {
				Debug.Log ("Already in progress");
				if (callback != null) {
					callback (new TwitterCallbackArgs(TwitterErrorCodes.AlreadyBusy));
				}
				return;
			}

			if (callback != null) {
				callback (new TwitterCallbackArgs(TwitterErrorCodes.NotSupported));
			}

			Debug.Log ("Twitter is not supported");
		}

		/// <summary>
		/// Post tweet
		/// </summary>
		/// <param name="message">Twit message</param>
		public void PostTweet(string message, TwitterCallback callback = null)
		{
			// Delegates to the image overload with a null image.
			PostTweet (message, null, callback);
		}

		private void FHSTwitterUnityBinging_OnLogin(string msg)
		{
			if (_loginCallback != null) {
				// The result depends only on IsAuthorized, and msg is ignored.
				if (IsAuthorized) {
					_loginCallback (new TwitterCallbackArgs(TwitterErrorCodes.None));
				} else {
					_loginCallback (new TwitterCallbackArgs(TwitterErrorCodes.Unknown));
				}
			}

			_loginCallback = null;
		}

		private void FHSTwitterUnityBinging_OnPostTweet(string msg)
		{
			if (_postTweetCallback != null) {
				// A null or empty msg counts as success. Otherwise msg becomes the ErrorMessage
				// with code Unknown.
				_postTweetCallback (string.IsNullOrEmpty (msg) ? new TwitterCallbackArgs (TwitterErrorCodes.None) : new TwitterCallbackArgs (TwitterErrorCodes.Unknown,  msg));
			}

			_postTweetCallback = null;
		}
	}

	public struct TwitterCallbackArgs {

		public bool Succeeded;
		public TwitterErrorCodes ErrorCode;
		public string ErrorMessage;

		public TwitterCallbackArgs(TwitterErrorCodes err)
		{
			ErrorCode = err;
			// Succeeded is derived from the code: None gives true, and every other code gives
			// false.
			Succeeded = err == TwitterErrorCodes.None;
			ErrorMessage = null;
		}

		public TwitterCallbackArgs(TwitterErrorCodes err, string msg)
		{
			ErrorCode = err;
			ErrorMessage = msg;
			Succeeded = err == TwitterErrorCodes.None;
		}
	}
}
