/*
 * Base class for scene transitions driven by SceneController. Start resets the timer and step
 * counter and marks the transition started; Update then calls Process once per frame until it
 * returns Finished, and Clear drops the state and destroys any captured texture. Subclasses run a
 * step machine on _step, where NextStep advances the step and turns processing back on. Helpers
 * capture the screen into a texture, show a texture as a full-screen sprite, and load a level
 * additively, while Progress turns elapsed _dt into a 0..1 fraction of _duration.
 */
using System;
using System.Collections;

using UnityEngine;

namespace Alpha
{
	public class ScreenTransition
	{
		public const float defaultDuration = 0.4f; 

		protected string _sceneName;
		protected States _state = States.None;
		protected Texture2D _texture;
		protected int _step = 0;
		protected float _dt = -1;
		protected float _duration = 0.5f;
		/// <summary>
		/// Starts true, so a subclass's Process does nothing before Start; Start and NextStep clear
		/// it.
		/// </summary>
		protected bool _ignoreProcess = true;

		protected ScreenTransition(float duration)
		{
			_duration = duration;
			// A negative duration falls back to 0.4 s; zero is kept as given.
			if (_duration < 0)
			{
				_duration = defaultDuration;
			}
		}

		static public string SortingLayerName = "Modal";
		public States State
		{
			get
			{
				return _state;
			}
		}

		protected internal virtual void Start(string sceneName)
		{
			_dt = 0;
			_step = 0;
			_sceneName = sceneName;
			_state = States.Started;
			_ignoreProcess = false;
		}

		protected internal virtual States Process()
		{
			return _state;
		}

		protected internal virtual void Clear()
		{
			_state = States.None;
			_sceneName = null;
			if(_texture != null)
			{
				UnityEngine.Object.DestroyImmediate(_texture);
			}
			_texture = null;
		}

		protected float Progress
		{
			get
			{
				// The value is capped at 1, so steps can end on v >= 1: _dt 0.2 with a duration of
				// 0.4 gives 0.5.
				return Mathf.Min(1, _dt / _duration);
			}
		}

		/// <summary>
		/// Coroutine that renders the camera once into a temporary render texture the size of
		/// Help.ScreenSize and copies it into _texture. _texture is sized up to powers of two, so
		/// 1136×640 becomes 2048×1024. The camera target and active render texture are reset before
		/// the temporary texture is destroyed, and NextStep runs last so the step machine continues
		/// only once the capture is done.
		/// </summary>
		protected IEnumerator MakeScreenshot()
		{
			yield return new WaitForEndOfFrame();

			int w = Mathf.NextPowerOfTwo(Screen.width);
			int h = Mathf.NextPowerOfTwo(Screen.height);
			Debug.Log (String.Format("Screen ({0}, {1}) to texture ({2}, {3})", Screen.width, Screen.height, w, h));

			_texture = new Texture2D(w, h, TextureFormat.RGB24, false, true);
			_texture.filterMode = FilterMode.Point;
			
			RenderTexture rt = new RenderTexture((int)Help.ScreenSize.x, (int)Help.ScreenSize.y, 24);
			SceneController.Instance.camera.targetTexture = rt;
			SceneController.Instance.camera.Render();
			RenderTexture.active = rt;
			_texture.ReadPixels(new Rect(0, 0, Help.ScreenSize.x, Help.ScreenSize.y), 0, 0);
			SceneController.Instance.camera.targetTexture = null;
			RenderTexture.active = null;
			MonoBehaviour.Destroy(rt);
			_texture.Apply(false);
			NextStep ();
		}
		
		protected SpriteRenderer MakeFullscreenSplash(Texture2D tex)
		{
			Vector3 bl = SceneController.Instance.camera.ScreenToWorldPoint(new Vector3(0, 0, 0));
			Vector3 tr = SceneController.Instance.camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
			bl.z = 0; tr.z = 0;
			// Scale is the world height of the view divided by the screen height in meters, so one
			// pixel of tex covers one screen pixel.
			float scale = (tr.y - bl.y) / ((float)Screen.height / SceneController.Instance.PixelsPerMeter);

			// create new plane with desired texture
            GameObject plane = new GameObject("Plane");
			float ppm = SceneController.Instance.PixelsPerMeter;
			// Truncates the corner to a whole pixel at the current pixels per meter.
			bl.x = (int)((bl.x * ppm)) / ppm;
			bl.y = (int)((bl.y * ppm)) / ppm;
			plane.transform.position = bl;
			plane.transform.localScale = new Vector3(scale, scale, scale);
			SpriteRenderer renderer = plane.AddComponent<SpriteRenderer>();
			// Only the screen-sized region of tex is used, pivoted at its bottom-left, so any
			// padding from power-of-two sizing is cut off.
			renderer.sprite = Sprite.Create(tex, new Rect(0, 0, Screen.width, Screen.height), new Vector2(0, 0), ppm);
            renderer.sortingLayerName = ScreenTransition.SortingLayerName;
			return renderer;
		}

		protected void NextStep()
		{
			_step ++;
			_ignoreProcess = false;
		}

		protected void LoadLevelAdditive(String name)
		{
			// Loads the named scene on top of the current objects instead of replacing them, then
			// advances to the next step.
			Application.LoadLevelAdditive(name);
			NextStep ();
		}

		#region Member reference
		public enum States
		{
			None = 0,
			Started = 1,
			InProgress = 2,
			Finished = 3,
		}
		#endregion
	}
}
