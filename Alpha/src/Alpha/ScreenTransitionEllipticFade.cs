/*
 * Transition that covers the old scene with an elliptical shader effect on a full-screen quad,
 * swaps scenes, and reveals the new one. Process walks steps 0 to 5: build the quad, set its
 * shader parameters and notify the scene; animate _velocity from 1 to 0; destroy every root object
 * except the quad and show loading text; load the target scene additively; wait two frames and
 * then animate _velocity from 0 to 1; and destroy the quad. The call after that clears state,
 * reports Finished and notifies the new scene. The material is static and shared by all instances.
 */
using System;

using UnityEngine;

namespace Alpha
{
	public class ScreenTransitionEllipticFade : ScreenTransition
	{
		/// <summary>
		/// Created by the first instance and reused afterwards, so Smooth and the per-step
		/// parameters affect every instance.
		/// </summary>
		static private Material _material = null;
		public ScreenTransitionEllipticFade(float duration) : base(duration)
		{
			if (_material != null)
			{
				return;
			}
			_material = new Material (Shader.Find ("ScreenTransitions/Elliptic"));
			_material.mainTexture = RuntimeTools.WhiteTexture2D;
		}

		public float Smooth
		{
			get
			{
				return _material.GetFloat("_smooth");
			}
			set
			{
				_material.SetFloat("_smooth", value);
			}
		}

		KText _loadingText;
		GameObject _gameObject;
		protected internal override States Process ()
		{
			float v = 0f;

			if(_ignoreProcess)
			{
				return _state;
			}

			switch(_step)
			{
				case 0:	// create compound object
				{
					_gameObject = new GameObject("Plane");

					_gameObject.transform.Translate(0, 0, -9f);
					MeshRenderer meshRenderer = _gameObject.AddComponent<MeshRenderer>();
					MeshFilter meshFilter = _gameObject.AddComponent<MeshFilter>();
					meshRenderer.sharedMaterial = _material;
					meshFilter.sharedMesh = RuntimeTools.CreateFullScreenMesh();

					// update the shader
					Vector3 center = meshFilter.sharedMesh.bounds.center;
					Vector3 size = meshFilter.sharedMesh.bounds.size;
					// _viewrect receives the quad's centre and size, and _ratio its aspect:
					// extents of 1024×768 give 1.333.
					_material.SetVector("_viewrect", new Vector4(center.x, center.y, size.x, size.y));
					_material.SetFloat("_ratio", size.x / size.y);
					_material.SetFloat("_smooth", 0.3f);

					// Every visited root object receives OnExitTransitionStart before the fade-out
					// starts.
					SceneController.Instance.BroadcastMessageInScene("OnExitTransitionStart");
					NextStep();
					break;
				}
				
				case 1: // luminate...
					v = Progress;
					// Falls from 1 to 0 as Progress rises. _dt is advanced after the test, so the
					// step ends on the first frame on which the accumulated time has reached the
					// duration.
					_material.SetFloat("_velocity", 1 - v);
					if(v >= 1)
					{
						NextStep();
					}
					_dt += Time.deltaTime;
					break;
					
				case 2:
					// The quad is excluded so it keeps covering the screen while the old scene is
					// destroyed.
					SceneController.Instance.DestroyAllObjects(new GameObject[]{_gameObject});
					ShowLoadingText();
					NextStep();
					break;
				
				case 3:	// WILL LOAD
					// Negative _dt acts as a frame countdown for step 4: -2 and -1 each use up one
					// frame, and the reveal starts at _dt 0.
					_dt = -2f;
					LoadLevelAdditive(_sceneName);
					break;

				case 4:
					if(_dt < 0)
					{
						_dt ++;
					}
					else
					{
						// Runs on every reveal frame; after the text object is destroyed, Unity's
						// null check makes later calls return early.
						HideLoadingText();
						v = Progress;
						_material.SetFloat("_velocity", v);
						if (v >= 1)
						{
							NextStep();
						}
						_dt += Time.deltaTime;
					}
					break;

				case 5: // delete compound object
					UnityEngine.Object.Destroy(_gameObject);
					NextStep();
					break;

				// Reached after step 5. Clear releases the state, Finished lets SceneController
				// drop the transition, and the new scene's roots receive
				// OnEnterTransitionDidFinish.
				default:
					Clear();
					_state = States.Finished;
					SceneController.Instance.BroadcastMessageInScene("OnEnterTransitionDidFinish");
					break;
			}
			
			return _state;
		}

		void ShowLoadingText()
		{
			// The text is placed at CameraViewCenter with a sorting order of 50.
			_loadingText = new GameObject("Loading").AddComponent<KText>();
			_loadingText.transform.position = SceneController.Instance.CameraViewCenter();
			_loadingText.AnchorPoint = TextAnchor.MiddleCenter;
			_loadingText.FontPath = "Fonts/Rodchenko/Rodchenko58-regulardata";
			_loadingText.Text = "Loading...";
			_loadingText.SortingOrder = 50;
		}

		void HideLoadingText()
		{
			if(_loadingText == null) return;
			UnityEngine.Object.Destroy(_loadingText.gameObject);
		}
	}

}
