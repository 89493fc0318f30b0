/*
 * A persistent singleton MonoBehaviour on the camera object that holds the app's shared services
 * and drives scene switching. Instance uses an existing controller or instantiates the camera
 * prefab; Awake keeps the first instance and destroys later duplicates, and Init keeps the object
 * across scene loads and starts the AppDelegateBase lifecycle. Each Update advances the active
 * ScreenTransition and then the ActionManager, and touch input stays off from SwitchToScene until
 * the transition reports Finished. It also keeps a stack of modal dialogs with only the top one
 * shown, and offers coroutine-based HTTP requests, screenshots, and helpers that visit or destroy
 * root scene objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using TouchScript;
using TouchScript.InputSources;

namespace Alpha
{
	public class SceneController : MonoBehaviour
	{
		/// <summary>
		/// Set in OnApplicationQuit. Once true, Instance stops spawning the prefab and the input
		/// and camera getters stop searching for missing components, so teardown code cannot
		/// recreate the controller.
		/// </summary>
		static private bool _isShuttingDown = false;
		static private SceneController _instance = null;
		static public SceneController Instance	
		{
			get 
			{ 
				// Tries the cached field first, then any controller already in the scene, then a
				// new copy of the Prefabs/tk2dCamera prefab; during shutdown the result may be
				// null.
				if (!_instance)
				{
					_instance = (SceneController)GameObject.FindObjectOfType(typeof(SceneController));
					if(!_instance && !_isShuttingDown)
					{
						GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/tk2dCamera")) as GameObject;
						_instance = go.GetComponent<SceneController>();
						// Awake has already run Init when the prefab woke.
						if (!_instance._inited)
							_instance.Init();
					}
				}

				return _instance; 
			}
		}

		#region 
		bool _inited = false;
		private Camera _camera = null;
		public Camera camera
		{
			get
			{
				// A component found here is cached; a miss leaves the field null, so the next read
				// searches again.
				if(_camera == null && !_isShuttingDown)
				{
					_camera = gameObject.GetComponent<Camera>();
				}
				return _camera;
			}
		}

		private tk2dCamera _tk2dCamera = null;
		public tk2dCamera tk2dCamera			
		{
			get
			{
				if(_tk2dCamera == null && !_isShuttingDown)
				{
					_tk2dCamera = gameObject.GetComponent<tk2dCamera>();
				}
				return _tk2dCamera;
			}
		}

		private TouchManager _touchManager = null;
		public TouchManager TouchManager			
		{
			get
			{
				if(_touchManager == null && !_isShuttingDown)
				{
					_touchManager = gameObject.GetComponent<TouchManager>();
				}
				return _touchManager;
			}
		}

		private MobileInput _mobileInput = null;
		public MobileInput MobileInput			
		{
			get
			{
				if(_mobileInput == null && !_isShuttingDown)
				{
					_mobileInput = gameObject.GetComponent<MobileInput>();
				}
				return _mobileInput;
			}
		}

		private MouseInput _mouseInput = null;
		public MouseInput MouseInput			
		{
			get
			{
				if(_mouseInput == null && !_isShuttingDown)
				{
					_mouseInput = gameObject.GetComponent<MouseInput>();
				}
				return _mouseInput;
			}
		}

		private ActionManager _actionManager = null;
		public ActionManager ActionManager
		{
			get
			{
				// Unlike the other services this is a plain object rather than a component, and it
				// is created even during shutdown.
				if(_actionManager == null)
				{
					_actionManager = new ActionManager();
				}
				return _actionManager;
			}
		}

		private AudioManager _audioManager = null;
		public AudioManager AudioManager
		{
			get 
			{ 
				// Init adds this component in play mode; otherwise the getter finds whatever
				// component is already attached, or returns null.
				if (_audioManager == null)
				{
					_audioManager = gameObject.GetComponent<AudioManager>();
				}
				
				return _audioManager; 
			}
		}
		#endregion

		public readonly NotificationPool NotificationPool = new NotificationPool();
		public readonly DialogsPool DialogsPool = new DialogsPool();

		/// <summary>
		/// Stack of open modal dialogs; the last entry is the one on screen.
		/// </summary>
		private List<UIModalDialog> _modalDialogs = new List<UIModalDialog>();
		/// <summary>
		/// The running transition, or null. While it is set, SwitchToScene throws.
		/// </summary>
		private ScreenTransition _screenAction = null;
		private AppDelegateBase _appDelegate = null;
		private string _currentSceneName;

		#region AppFlow

		/// <summary>
		/// The first controller to wake becomes the singleton and initialises. Any other copy
		/// destroys its own GameObject at once, which also removes a duplicate camera. If this is
		/// already the singleton but uninitialised, it initialises now.
		/// </summary>
		void Awake()
		{
			if (!_instance)
			{
				_instance = this;
				_instance.Init();
			}
			else if (this != _instance) 
			{
				DestroyImmediate(gameObject);
			}
			else if(!_inited)
			{
				_instance.Init();
			}
		}
		
		void OnDestory()
		{
			if (this == _instance)
			{
				_instance = null;
			}
		}

		void OnApplicationQuit()
		{
			// Shutdown is flagged first so the calls below cannot respawn anything; the app then
			// goes inactive through the pause path before the quit notification.
			_isShuttingDown = true;
			OnApplicationPause(true);
			_appDelegate.ApplicationQuit();
		}

		void OnApplicationPause(bool pause)
		{
			// IsActive records the delegate's current state, so each real change fires one
			// notification and repeated pause or resume events fire nothing.
			if (pause && _appDelegate.IsActive)
			{
				_appDelegate.ApplicationResignActive();
				_appDelegate.IsActive = false;
			}

			if (!pause && !_appDelegate.IsActive)
			{
				_appDelegate.ApplicationBecomeActive();
				_appDelegate.IsActive = true;
			}
		}
		#endregion

		private void Init()
		{
			// _inited is set first so that the Instance getter, which checks it after
			// instantiating the prefab, does not run Init a second time.
			_inited = true;
			DontDestroyOnLoad(gameObject);
			if(Application.isPlaying)
			{
				_audioManager = gameObject.AddComponent<AudioManager>();
				_appDelegate = gameObject.GetComponent<AppDelegateBase>();
			}

			// ApplicationInit always runs before the first ApplicationBecomeActive.
			_appDelegate.ApplicationInit();
			_appDelegate.ApplicationBecomeActive();
		}

		private void Update()
		{
			// The transition is processed before the actions each frame. Once it reports Finished
			// it is cleared and dropped, and touch is re-enabled.
			if (_screenAction != null)
			{
				if (_screenAction.Process() == ScreenTransition.States.Finished)
				{
					_screenAction.Clear();
					_screenAction = null;
					TouchEnabled = true;
				}
			}

 			ActionManager.Update(Time.deltaTime);
		}


		#region Configuration
		
		public Vector2 CameraResolution()
		{
			// This is the native resolution configured on the tk2dCamera, not the current screen
			// size.
			return new Vector2(tk2dCamera.nativeResolutionWidth, tk2dCamera.nativeResolutionHeight);
		}

		public Vector2 CameraViewSize()
		{
			return new Vector2(tk2dCamera.ScreenExtents.width, tk2dCamera.ScreenExtents.height);
		}

		public Vector2 CameraViewCenter()
		{
			// Half of the view size, measured from the extents' origin: extents of 1024×768 give
			// (512, 384).
			Vector2 vs = CameraViewSize ();
			vs.x /= 2; vs.y /= 2;
			return vs;
		}

		public float PixelsPerMeter
		{
			get
			{
				return tk2dCamera.CameraSettings.orthographicPixelsPerMeter;
			}
		}

		public String CurrentSceneName
		{
			get
			{
				return _currentSceneName;
			}
			set
			{
				_currentSceneName = value;
			}
		}

		public static bool IsShuttingDown
		{
			get
			{
				return _isShuttingDown;
			}
		}
		#endregion

		#region Internal memory functions
		public delegate void ForEachRootGameObjectDelegate(GameObject go);
		/// <summary>
		/// Visits each active root object, found through the active Transforms, that has no parent,
		/// is not this controller's own object, is not hidden from the hierarchy, is not in
		/// exclusions, and does not have a name in SYSTEM_NAMES.
		/// </summary>
		public void ForEachRootGameObject(ICollection<GameObject> exclusions, ForEachRootGameObjectDelegate proc)
		{
			// Root objects with these names are skipped, so DestroyAllObjects leaves them in
			// place.
			string[] SYSTEM_NAMES =  {  "prime[31]", 
										"VungleManager", 
										"FlurryManager", 
										"GameCenterManager", 
										"StoreKitManager", 
										"MoPubManager",
                                        "UnityFacebookSDKPlugin"};

			var sceneObjects = GameObject.FindObjectsOfType<Transform>();

			foreach(var sceneObject in sceneObjects)
			{
				Transform t = sceneObject;

				if(t != null &&
				   t.parent == null &&
				   t != this.transform &&
				   (t.gameObject.hideFlags & HideFlags.HideInHierarchy) == 0)
				{
					if(exclusions != null && exclusions.Contains(t.gameObject))
					{
						continue;
					}

					if (Array.FindIndex(SYSTEM_NAMES, s => s == t.gameObject.name) >= 0)
					{
						continue;
					}

					proc(t.gameObject);					
				}		
			}
		}

		public void DestroyAllObjects(ICollection<GameObject> exclusions)
		{
			// Destroys each visited root immediately, so the controller and its camera always
			// survive.
			ForEachRootGameObject(exclusions, GameObject.DestroyImmediate);

		}

		public void BroadcastMessageInScene(string methodName)
		{
			// With DontRequireReceiver, objects that lack the method are skipped silently instead
			// of logging an error.
			ForEachRootGameObject (null, (go) => { go.BroadcastMessage(methodName, SendMessageOptions.DontRequireReceiver);} );
		}

		#endregion

		#region Start Screens Logic, Switching Scenes
		public bool TouchEnabled
		{
			// Reading reports only TouchManager's state. Writing sets all three input components
			// together and skips any that are missing.
			get
			{
				return TouchManager.enabled;
			}
			set
			{
				if (TouchManager != null)
				{
					TouchManager.enabled = value;
				}
				if (MobileInput != null)
				{
					MobileInput.enabled = value;
				}
				if (MouseInput != null)
				{
					MouseInput.enabled = value;
				}
			}
		}

		#region Scene Transition
		public bool IsScreenTransitionActive
		{
			get
			{
				return _screenAction != null;
			}
		}
		
		public void SwitchToScene(string sceneName, ScreenTransition action)
		{
			// Only one transition may run at a time. The one started here is cleared by Update
			// when it finishes, and touch stays off until then.
			if (_screenAction != null)
			{
				throw new Exception("Screen action already in progress");
			}
			
			_screenAction = action;
			_screenAction.Start(sceneName);
			_currentSceneName = sceneName;
			TouchEnabled = false;
		}
		#endregion
		#endregion

		#region Modal Dialogs
		internal void PopModalDialog(UIModalDialog md)
		{
			// removed from list...
			if(!_modalDialogs.Remove(md))
			{
				return;
			}

			if(_modalDialogs.Count == 0)
			{
				return;
			}

			UIModalDialog next = _modalDialogs[_modalDialogs.Count-1];
			next.gameObject.SetActive(true);
			next.InternalShow(null);
		}

		public void ShowDialog(UIModalDialog md, EventHandler resultCallback = null)
		{
			// With a dialog already open, md stays inactive while the current top animates out.
			// Only in the hide callback is the old top deactivated and md shown and pushed, so md
			// is not in the stack until that callback runs.
			if(_modalDialogs.Count != 0)
			{
				md.gameObject.SetActive(false);
				var previous = _modalDialogs[_modalDialogs.Count-1];
				previous.InternalHide(delegate (object sender, EventArgs args) 
				                         { 
					previous.gameObject.SetActive(false); 
					md.gameObject.SetActive(true);
					md.ShowModal(resultCallback);
					_modalDialogs.Add(md); });
				return;
			}

			md.ShowModal(resultCallback);
			_modalDialogs.Add(md);
		}
		#endregion

		#region Network
		public void HttpRequest(string url, Action<WWW> callback)
		{
			StartCoroutine (HttpRequestCoroutine (url, callback));
		}

		/// <summary>
		/// Yielding the WWW resumes once the request completes, and callback receives the request
		/// whether or not it succeeded.
		/// </summary>
		private IEnumerator HttpRequestCoroutine (String url, Action<WWW> callback)
		{
			WWW req = new WWW(url);
			yield return req;
			callback(req);
		}
		#endregion

		#region Screenshot
		/// <summary>
		/// A null callback makes this do nothing. Screen rects are used as given. World rects are
		/// projected corner by corner: a world rect at (1,1) with size (2,2) maps the points (1,1)
		/// and (3,3) to screen space, and its size becomes their difference. Other view types only
		/// log an error.
		/// </summary>
		public void TakeScreenshot(ViewType vt, Rect rect, Action<Texture2D> callback)
		{
			if(callback == null)
			{
				return;
			}

			switch(vt)
			{
				case ViewType.Screen:
					break;

				case ViewType.World:
					rect.size = camera.WorldToScreenPoint(rect.size + rect.position);
					rect.position = camera.WorldToScreenPoint(rect.position);
					rect.size -= rect.position;
					break;

				default: 
					Debug.LogError(vt.ToString() + "is not supported");
					return;
			}

			StartCoroutine(TakeScreenshotCoroutine(rect, callback));
		}

		public void TakeScreenshot(Action<Texture2D> callback)
		{
			if(callback == null)
			{
				return;
			}

			StartCoroutine(TakeScreenshotCoroutine(new Rect(0, 0, Screen.width, Screen.height), callback));
		}

		IEnumerator TakeScreenshotCoroutine(Rect rect, Action<Texture2D> callback)
		{
			// Waiting for the end of the frame lets ReadPixels copy the finished frame. The RGB24
			// texture's size is the rect's size truncated to whole pixels, and the texture is
			// handed to callback.
			yield return new WaitForEndOfFrame();

			Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
			tex.ReadPixels(rect, 0, 0);
			tex.Apply();

			callback(tex);
		}
		#endregion
	}
}
