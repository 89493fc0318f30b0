/*
 * Wraps the Chartboost SDK's static interstitial API behind IAdInterstitial and keeps one record
 * per location holding its load state and its pending load and show callbacks. Init reads the
 * Android app ID and secret, creates a GameObject hosting the SDK component, and hooks five SDK
 * events to handlers on the singleton; until it succeeds, every load or show reports NotSupported.
 * LoadInterstitial and ShowInterstitial move a location's record between Empty, Pending and Ready
 * and queue callbacks, and the SDK event handlers later fire and clear them. A show requested
 * before the ad is cached is remembered and replayed from OnCacheInterstitial. A separate
 * module-wide state tracks whether an ad is on screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ChartboostSDK;
using Alpha.Adware;

namespace Alpha.Bindings
{
	public class Chartboost : IAdInterstitial
	{
		/// <summary>
		/// Per-location bookkeeping: the callbacks waiting on caching and on display, whether a
		/// show was requested before the ad was ready, and the location's load state, which starts
		/// at Empty.
		/// </summary>
		class InterstitialsRecord
		{
			public AdInterstitialCallback CacheCallback = null;
			public AdInterstitialCallback ShowCallback = null;
			public bool ShowInvoked = false;
			public AdAsyncState State = AdAsyncState.Empty;
		}


		#region Singleton
		protected Chartboost() {}

		private static Chartboost _instance = null;
		#endregion

		static string _appID;
		static string _appSignature;
		/// <summary>
		/// Module-wide state: None until Init succeeds and again after Destroy, Empty right after
		/// Init, then Ready or Show as SDK events arrive.
		/// </summary>
		static AdAsyncState _state = AdAsyncState.None;
		static ChartboostSDK.Chartboost _listener;

		/// <summary>
		/// A record is created on the first load or show for a location. It is removed after a
		/// failed load while Pending or Empty, or on click or dismiss while its state is Show.
		/// </summary>
		static Dictionary<CBLocation, InterstitialsRecord> _interstitialsData = new Dictionary<CBLocation, InterstitialsRecord>();


		#region Instance

		/// <summary>
		/// Created lazily; Init reads it to subscribe the handlers, so it exists after any
		/// successful Init.
		/// </summary>
		public static Chartboost Instance {
			get {
				if (_instance == null) _instance = new Chartboost();

				return _instance;
			}
		}

		#endregion
		#region Static

		public static void Init(GameObject parent = null) 
		{
			if (_state != AdAsyncState.None) return; // Already initialized

			_appID = null;
			_appSignature = null;
			_appID = CBSettings.getAndroidAppId();
			_appSignature = CBSettings.getAndroidAppSecret();
			
			// A missing ID or secret, or one equal to "0", stops Init with _state still None, so
			// later loads and shows answer NotSupported and Init can be called again.
			if (string.IsNullOrEmpty(_appID) || _appID == "0")
			{
				Debug.LogWarning("Chartboost Interstitial ID is empty");
				return;
			}
			
			if (string.IsNullOrEmpty(_appSignature) || _appSignature == "0")
			{
				Debug.LogWarning("Chartboost Signature ID is empty");
				return;
			}
			
			// The SDK component lives on its own GameObject, optionally parented to the caller's
			// object; Destroy removes that object.
			_listener = new GameObject("Charboost").AddComponent<ChartboostSDK.Chartboost>();
			if (parent != null) _listener.gameObject.transform.parent = parent.transform;
			
			// The handlers are instance methods on the singleton, so Destroy has to unsubscribe
			// delegates built from the same Instance for the -= to match.
			ChartboostSDK.Chartboost.didCacheInterstitial += Instance.OnCacheInterstitial;
			ChartboostSDK.Chartboost.didFailToLoadInterstitial += Instance.OnFailToLoadInterstitial;
			ChartboostSDK.Chartboost.didDisplayInterstitial += Instance.OnDisplayInterstitial ;
			ChartboostSDK.Chartboost.didClickInterstitial += Instance.OnClickInterstitial;
			ChartboostSDK.Chartboost.didDismissInterstitial += Instance.OnDismissInterstitial;
			
			_state = AdAsyncState.Empty;
		}
		
		public static void Destroy()
		{
			if (_state == AdAsyncState.None) return;

			// _state is reset first, so a callback fired below that calls Load or Show gets
			// NotSupported instead of queuing on a module being torn down.
			_state = AdAsyncState.None;
			
			ChartboostSDK.Chartboost.didCacheInterstitial -= Instance.OnCacheInterstitial;
			ChartboostSDK.Chartboost.didFailToLoadInterstitial -= Instance.OnFailToLoadInterstitial;
			ChartboostSDK.Chartboost.didDisplayInterstitial -= Instance.OnDisplayInterstitial ;
			ChartboostSDK.Chartboost.didClickInterstitial -= Instance.OnClickInterstitial;
			ChartboostSDK.Chartboost.didDismissInterstitial -= Instance.OnDismissInterstitial;
			
			UnityEngine.Object.Destroy(_listener.gameObject);

			// Every waiting caller is answered with Aborted before the records are dropped.
			foreach (var keyVal in _interstitialsData)
			{
				InvokeCallback(ref keyVal.Value.CacheCallback, new AdChartboostInterstitialCallbackArgs(keyVal.Key, AdErrorCodes.Aborted));
				InvokeCallback(ref keyVal.Value.ShowCallback, new AdChartboostInterstitialCallbackArgs(keyVal.Key, AdErrorCodes.Aborted));
			}

			_interstitialsData.Clear();
		}

		/// <summary>
		/// Returns the record for location, or null when it is absent, unless createIfNotExists
		/// adds a fresh Empty record.
		/// </summary>
		static InterstitialsRecord GetInterstitialsRecord(CBLocation location, bool createIfNotExists = false)
		{
			InterstitialsRecord ret = null;
			
			_interstitialsData.TryGetValue(location, out ret);
			
			if (createIfNotExists && ret == null)
			{
				ret = new InterstitialsRecord();
				_interstitialsData.Add(location, ret);
			}
			
			return ret;
		}
		
		static void RemoveInterstitialsRecord(CBLocation location)
		{
			_interstitialsData.Remove(location);
		}

		/// <summary>
		/// Chains callbacks onto the record's multicast delegates, creating the record if needed,
		/// so several callers waiting on one location are all answered by a single SDK event; when
		/// both callbacks are null, nothing is created.
		/// </summary>
		static void AddCallback(CBLocation location, AdInterstitialCallback cacheCallback = null, AdInterstitialCallback showCallback = null)
		{
			if (cacheCallback == null && showCallback == null) return;

			InterstitialsRecord rec = GetInterstitialsRecord(location, true);

			if (cacheCallback != null) {
				if (rec.CacheCallback == null)
					rec.CacheCallback = cacheCallback;
				else
					rec.CacheCallback += cacheCallback;
			}

			if (showCallback != null) {
				if (rec.ShowCallback == null)
					rec.ShowCallback = showCallback;
				else
					rec.ShowCallback += showCallback;
			}
		}

		/// <summary>
		/// Fires callback once with the singleton as sender, then clears the caller's variable
		/// through ref, so a record's queued callbacks cannot fire again on a later event.
		/// </summary>
		static void InvokeCallback(ref AdInterstitialCallback callback, AdInterstitialCallbackArgs e) 
		{
			if (callback != null) callback(_instance, e);
			
			callback = null;
		}
		#endregion



		public AdAsyncState AsyncState { get { return _state; }}

		/// <summary>
		/// The interface entry points use the default location.
		/// </summary>
		public void LoadInterstitial(AdInterstitialCallback callback = null) 
		{
			LoadInterstitial((CBLocation) null, callback);
		}

		public void ShowInterstitial(AdInterstitialCallback callback = null)
		{
			ShowInterstitial((CBLocation) null, callback);
		}
		
		/// <summary>
		/// Asks the SDK directly whether an ad is cached, ignoring the record state.
		/// </summary>
		static public bool HasInterstitial(CBLocation location = null)
		{
			if (location == null)
				location = CBLocation.Default;

			return ChartboostSDK.Chartboost.hasInterstitial(location);
		}

		/// <summary>
		/// Example path: the first call for a location creates an Empty record. If the SDK already
		/// holds an ad, the record turns Ready and the callback fires at once with None; otherwise
		/// the record goes Pending, the callback is queued and caching is requested. A repeated
		/// call while Pending, with nothing cached yet, queues another callback and asks the SDK to
		/// cache again.
		/// </summary>
		static public void LoadInterstitial(CBLocation location, AdInterstitialCallback callback = null)
		{
			if (location == null)
				location = CBLocation.Default;

			// Первым делом, проверяем инициализировался ли модуль
			if (_state == AdAsyncState.None) {
				InvokeCallback (ref callback, new AdChartboostInterstitialCallbackArgs (location, AdErrorCodes.NotSupported));
				return;
			}

			// Запрашиваем рекорд, при первой попытке загрузить картинку для этой позиции, создаём новый рекорд и размещаем его в словаре
			InterstitialsRecord rec = GetInterstitialsRecord(location, true);

			// Если мы пытаемся загрузить интерстишел для текущей позиции, когда он уже в состоянии возможности его показать, то стоит вернуть ошибку
			// и вызвать обратный вызов с ошибкой
			if (rec.State == AdAsyncState.Show) {
				InvokeCallback(ref callback, new AdChartboostInterstitialCallbackArgs(location, AdErrorCodes.InvalidOperationDueCurrentState));
				return;
			} 

			// Если мы пытаемся загрузить интерстишел, когда мы его уже загружали, но ещё не воспроизводили, то проверяем его наличие с помощью Chartboost.HasInterstitial()
			// если интерстишел всё ещё загружен и доступен, то мы можем сразу сделать обратный вызов (callback) с очевидным результатом
			if (rec.State == AdAsyncState.Empty || rec.State == AdAsyncState.Pending) {
				if (HasInterstitial(location))
					rec.State = AdAsyncState.Ready;
			}
			if (rec.State == AdAsyncState.Ready) {
				InvokeCallback(ref callback, new AdChartboostInterstitialCallbackArgs(location, AdErrorCodes.None));
				return;
			}

			// В остальных случаях мы переходим в состояние ожидания и попробовать прокэшировать интерстишел
			rec.State = AdAsyncState.Pending;
			AddCallback(location, callback); // Добавляем обработчик загрузки
			ChartboostSDK.Chartboost.cacheInterstitial(location);
		}

		/// <summary>
		/// Unlike Load, this also refuses while any ad is on screen module-wide. A Ready record is
		/// shown immediately with ShowInvoked cleared.
		/// </summary>
		static public void ShowInterstitial(CBLocation location, AdInterstitialCallback callback = null)
		{
			if (location == null)
				location = CBLocation.Default;
			
			if (_state == AdAsyncState.None)
			{
				InvokeCallback(ref callback, new AdChartboostInterstitialCallbackArgs(location, AdErrorCodes.NotSupported));
				return;
			}
			
			// Интерстишел уже в режиме отображения, вот и нет возможности выполнить этот запрос
			if (_state == AdAsyncState.Show)
			{
				InvokeCallback(ref callback, new AdChartboostInterstitialCallbackArgs(location, AdErrorCodes.InvalidOperationDueCurrentState));
				return;
			}

			// Запрашиваем рекорд для этой локации. Если нет то добавляем сразу
			InterstitialsRecord rec = GetInterstitialsRecord(location, true);

			if (rec.State == AdAsyncState.Empty)
			{
				// В случае, если кэш не загружен, то выставляем маркер того что воспроизведение интерстишела запрошено
				rec.ShowInvoked = true;
				AddCallback(location, null, callback);

				// Load gets no callback here, so the show callback queued above is the one
				// answered, either by the display events or with LoadingFailed from
				// OnFailToLoadInterstitial.
				LoadInterstitial(location, null);
				return;
			}

			// Кэш ещё загружается
			if (rec.State == AdAsyncState.Pending)
			{
				rec.ShowInvoked = true;
				AddCallback(location, null, callback);
				return;
			}

			if (rec.State == AdAsyncState.Show)
			{
				AddCallback(location, null, callback);
				return;
			}

			// Иначе стартуем показ интерстишела

			rec.ShowInvoked = false;
			AddCallback(location, null, callback);
			// The queued show callback is fired later by OnClickInterstitial or
			// OnDismissInterstitial.
			ChartboostSDK.Chartboost.showInterstitial(location);
		}

		#region Listeners handlers

		/// <summary>
		/// Because the record is created here, a cache event for a location never requested still
		/// gets an entry, which becomes Ready.
		/// </summary>
		void OnCacheInterstitial(CBLocation loc)
		{
			if (_state != AdAsyncState.Show) _state = AdAsyncState.Ready;

			InterstitialsRecord rec = GetInterstitialsRecord(loc, true);

			if (rec != null)
			{
				// The record must be Ready before the replayed ShowInterstitial below runs;
				// otherwise that call would see Pending and only queue itself again.
				if (rec.State == AdAsyncState.Pending || rec.State == AdAsyncState.Empty)
					rec.State = AdAsyncState.Ready;

				InvokeCallback (ref rec.CacheCallback, new AdChartboostInterstitialCallbackArgs (loc, AdErrorCodes.None));
				
				// Пора выполнить запрошенный ShowInterstitial
				if (rec.ShowInvoked) ShowInterstitial(loc);
			}
		}

		/// <summary>
		/// Unlike caching, a failure creates no record. A Pending or Empty record is removed from
		/// the dictionary, but the local reference still lets both its load and show callbacks be
		/// answered with LoadingFailed, so a show queued before caching also ends here.
		/// </summary>
		void OnFailToLoadInterstitial(CBLocation loc, CBImpressionError error)
		{
			InterstitialsRecord rec = GetInterstitialsRecord(loc, false);

			if (_state != AdAsyncState.Show) _state = AdAsyncState.Ready;

			if (rec != null)
			{
				if (rec.State == AdAsyncState.Pending || rec.State == AdAsyncState.Empty)
				{
					rec.State = AdAsyncState.Empty;
					RemoveInterstitialsRecord(loc);
				}

				InvokeCallback(ref rec.CacheCallback, new AdChartboostInterstitialCallbackArgs(loc, AdErrorCodes.LoadingFailed));
				InvokeCallback(ref rec.ShowCallback, new AdChartboostInterstitialCallbackArgs(loc, AdErrorCodes.LoadingFailed));
			}
		}
		
		void OnDisplayInterstitial(CBLocation loc) 
		{
			// Попадаем сюда при старте показа
			_state = AdAsyncState.Show;
		}
		
		/// <summary>
		/// A click answers the show callback with IsOpen set; since InvokeCallback clears it, a
		/// dismiss that follows finds no callback left to fire.
		/// </summary>
		void OnClickInterstitial(CBLocation loc) 
		{
			_state = AdAsyncState.Ready;
				
			InterstitialsRecord rec = GetInterstitialsRecord(loc, false);

			if (rec != null)
			{
				if (rec.State == AdAsyncState.Show)
				{
					rec.State = AdAsyncState.Empty;
					RemoveInterstitialsRecord(loc);
				}
				
				AdChartboostInterstitialCallbackArgs args = new AdChartboostInterstitialCallbackArgs(loc, AdErrorCodes.None);
				args.IsOpen = true;

				InvokeCallback(ref rec.ShowCallback, args);
			}
		}

		/// <summary>
		/// Both display-ending events return the module to Ready, so a new ShowInterstitial is
		/// accepted again.
		/// </summary>
		void OnDismissInterstitial(CBLocation loc) 
		{
			_state = AdAsyncState.Ready;

			InterstitialsRecord rec = GetInterstitialsRecord(loc, false);

			if (rec != null)
			{
				if (rec.State == AdAsyncState.Show)
				{
					rec.State = AdAsyncState.Empty;
					RemoveInterstitialsRecord(loc);
				}
				
				InvokeCallback(ref rec.ShowCallback, new AdChartboostInterstitialCallbackArgs(loc, AdErrorCodes.None));
			}
		}

		#endregion

		/// <summary>
		/// Writes the module state and each location's record state as one log entry.
		/// </summary>
		public static void LogDebug()
		{
			string debugInfo = string.Format(">>> Chartboost instance state: {0}\nCached interstitials:", _state);

			foreach (var keyVal in _interstitialsData) {
				debugInfo += "\n>>>    " + keyVal.Key.ToString() + " state: " + keyVal.Value.State.ToString();
			}

			Debug.Log(debugInfo);
		}
	}
}
