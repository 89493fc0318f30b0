using System;
using UnityEngine;

namespace Alpha.Bindings
{
	/// <summary>
	/// Vk. social network bridge
	/// </summary>
	public class Vk : UnityBridge
	{
		private bool _inited;
		private bool _loginOnPost;

		private VkCallback _loginCallback;
		private VkCallback _requestCallback;

		/// <summary>
		/// Default constructor
		/// </summary>
		public Vk() {}

		private static Vk _instance = null;

		/// <summary>
		/// Instance of vk
		/// </summary>
		public static Vk Instance
		{
			get 
			{
				if (_instance == null) {
					// Created lazily on first access, the same way as the Twitter singleton.
					_instance = new GameObject("Vk").AddComponent<Vk> ();
				}

				return _instance;
			}
		}

		protected override System.IntPtr CreateUnmanagedObject()
		{
			// No unmanaged object exists on this platform, so a zero pointer is returned.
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
		/// True if user is authorized in vk
		/// </summary>
		public bool IsLoggedIn
		{
			get 
			{ 
				// Always false on this platform; unlike Twitter it does not check init first.
				return false; 
			}
		}

		/// <summary>
		/// Automatically run login when posting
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
		/// Init application
		/// </summary>
		/// <param name="appId">Application id</param>
		public void Init(string appId, VkPermissions permissions)
		{
			// Init never sets the flag, so IsInited stays false.
			_inited = false;

			Debug.Log ("Vk is not supported");
		}

		/// <summary>
		/// Login in vk
		/// </summary>
		/// <param name="callback">Callback on login</param>
		public void Login(VkCallback callback = null)
		{

			// Login stores no callback, so the token and denial handlers find none and do nothing.
			Debug.Log ("Vk is not supported");
			if (callback != null) {
				callback (new VkCallbackArgs(VkErrorCodes.NotSupported));
			}
		}

		/// <summary>
		/// Logout from vk. Erase auth key
		/// </summary>
		public void Logout()
		{
			Debug.Log ("Vk is not supported");
		}

		/// <summary>
		/// Update permissions
		/// </summary>
		public void UpdatePermissions(VkCallback callback = null)
		{
			Debug.Log ("Vk is not supported");
			if (callback != null) {
				callback (new VkCallbackArgs (VkErrorCodes.NotSupported));
			}
		}

		/// <summary>
		/// Post message with image
		/// </summary>
		public void Post(string message, Texture2D image, VkCallback callback = null)
		{
			Debug.Log ("Vk is not supported");
			if (callback != null) {
				callback (new VkCallbackArgs(VkErrorCodes.NotSupported));
			}
		}

		/// <summary>
		/// Post with no image
		/// </summary>
		public void Post(string message, VkCallback callback = null)
		{
			Post (message, null, callback);
		}

		/// <summary>
		/// Callback is called when new token is received
		/// </summary>
		private void AVk_OnReceivedNewToken(string msg)
		{
			if (_loginCallback != null) {
				_loginCallback (new VkCallbackArgs(VkErrorCodes.None));
				// Cleared after the call, so each login callback runs at most once.
				_loginCallback = null;
			}
		}

		/// <summary>
		/// Callback is called when user denied access
		/// </summary>
		private void AVk_OnUserDeniedAccess(string msg)
		{
			if (_loginCallback != null) {
				_loginCallback (new VkCallbackArgs(VkErrorCodes.AccessDenied));
				_loginCallback = null;
			}
		}

		/// <summary>
		/// Callback is called when VK request completes successfully
		/// </summary>
		private void AVk_OnRequestComplete(string msg)
		{
			if (_requestCallback != null) {
				_requestCallback (new VkCallbackArgs(VkErrorCodes.None));
				_requestCallback = null;
			}
		}

		/// <summary>
		/// Callback is called when VK request fails
		/// </summary>
		private void AVk_OnRequestError(string msg)
		{
			if (_requestCallback != null) {

				var args = new VkCallbackArgs (VkErrorCodes.Unknown);

				// The expected format is "code|text", for example "15|Access denied" gives code 15
				// with text "Access denied". Anything else, including a null message, leaves
				// Unknown with no message.
				var parts = msg != null ? msg.Split ('|') : null;
				// Exactly two parts are required, so a '|' inside the text makes the whole message
				// fall back to Unknown.
				if (parts != null && parts.Length == 2) {
					int code = 0;
					if (int.TryParse (parts [0], out code)) {
						// The parsed number is cast without a range check, so values with no named
						// code pass through as they are. A zero code counts as success.
						args = new VkCallbackArgs ((VkErrorCodes)code, parts [1]);
					}
				}
					
				_requestCallback (args);
				// Cleared after the call so a late duplicate result is ignored.
				_requestCallback = null;
			}
		}
	}

	public struct VkCallbackArgs {

		public bool Succeeded;
		public VkErrorCodes ErrorCode;
		public string ErrorMessage;

		public VkCallbackArgs(VkErrorCodes err)
		{
			ErrorCode = err;
			Succeeded = err == VkErrorCodes.None;
			ErrorMessage = null;
		}

		public VkCallbackArgs(VkErrorCodes err, string msg)
		{
			ErrorCode = err;
			ErrorMessage = msg;
			// Succeeded is derived only from the code, so any message is kept as extra text and
			// does not make the result a failure.
			Succeeded = err == VkErrorCodes.None;
		}
	}
}
