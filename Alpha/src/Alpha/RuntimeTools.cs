/*
 * Static helpers shared by the scene code: cached 2×2 solid-colour textures and a shading sprite
 * material, quad meshes that are built once and reshaped in place, Resources loaders for sprite
 * collections and fonts that log and can throw, depth setup for sprite attach points, a
 * meters-to-points conversion based on screen DPI, a repeating pulse action, and a polled web
 * fetch. The full-screen mesh and the unit conversion read the camera and pixels-per-meter through
 * SceneController.Instance, so that singleton must be reachable when they run. The cached textures
 * and material live in static fields and are rebuilt on the next read after Unity reports them
 * destroyed.
 */
using System;
using System.Threading;

using UnityEngine;
using System.IO;

namespace Alpha
{
	public static class RuntimeTools
	{
		static private Texture2D _shadeTexture2D = null;
		static public Texture2D ShadeTexture2D
		{
			get
			{
				// Unity's bool conversion is false for both null and a destroyed texture, so a
				// texture destroyed elsewhere is recreated on the next read.
				if (!_shadeTexture2D)
				{
					_shadeTexture2D = ColorPlaneTexture2D (new Color(0f, 0f, 0f, 0.6f), TextureFormat.Alpha8);
				}
					
				return _shadeTexture2D;
			}
		}

		static private Material _shadeMaterial = null;
		static public Material ShadeMaterial
		{
			get 
			{
				if(!_shadeMaterial)
				{
					_shadeMaterial = new Material(Shader.Find("Sprites/Default"));
					// Reading ShadeTexture2D here also builds the shade texture if it does not
					// exist yet.
					_shadeMaterial.mainTexture = ShadeTexture2D;
				}

				return _shadeMaterial;
			}
		}

		static private Texture2D _whiteTexture2D = null;
		static public Texture2D WhiteTexture2D
		{
			get
			{
				if (!_whiteTexture2D)
				{
					_whiteTexture2D = ColorPlaneTexture2D (new Color(1f, 1f, 1f, 1f), TextureFormat.Alpha8);
				}
					
				return _whiteTexture2D;
			}
		}

		/// <summary>
		/// Fills all four pixels of a 2×2 texture with one colour; Apply(false) uploads them
		/// without generating mip levels. How much of c is kept depends on tf: Alpha8 keeps only
		/// the alpha value.
		/// </summary>
		static public Texture2D ColorPlaneTexture2D(Color c, TextureFormat tf)
		{
			Texture2D tx = new Texture2D(2, 2, tf, false);
			tx.SetPixel(0, 0, c);
			tx.SetPixel(0, 1, c);
			tx.SetPixel(1, 0, c);
			tx.SetPixel(1, 1, c);
			tx.Apply(false);
			return tx;
		}

		/// <summary>
		/// Builds a new quad over the tk2d camera's ScreenExtents at z 0. Vertices run bottom-left,
		/// top-left, top-right, bottom-right, with UVs (0,0) to (1,1) in the same order, and
		/// triangles 0,1,2 and 0,2,3 split the quad along its bottom-left to top-right diagonal.
		/// </summary>
		static public Mesh CreateFullScreenMesh()
		{
			Rect rc = SceneController.Instance.tk2dCamera.ScreenExtents;
			return new Mesh {
				vertices = new Vector3[]{ new Vector3(rc.x, rc.y),
					new Vector3(rc.x, rc.y + rc.height),
					new Vector3(rc.x + rc.width, rc.y + rc.height),
					new Vector3(rc.x + rc.width, rc.y) },
				colors = new Color[]{ new Color(1f, 1f, 1f, 1f),
					new Color(1f, 1f, 1f, 1f),
					new Color(1f, 1f, 1f, 1f),
					new Color(1f, 1f, 1f, 1f) },
				uv = new Vector2[] {
					new Vector2(0f, 0f),  new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f)
				},
				triangles = new int[]{ 0, 1, 2, 0, 2, 3 }
			};
		}

		/// <summary>
		/// Uses the same vertex order, UVs and triangles as the full-screen quad, placed at (x, y)
		/// with size w×h and one vertex colour. MarkDynamic tells Unity the vertices will change
		/// often, as the UpdateQuadMesh overloads do. Normals point along -Z.
		/// </summary>
		static public Mesh CreateQuadMesh(float x, float y, float w, float h, Color c)
		{
			Mesh mesh = new Mesh ();
			mesh.MarkDynamic ();
            mesh.vertices = new Vector3[]{ new Vector3(x, y),
						       new Vector3(x, y + h),
						       new Vector3(x + w, y + h),
						       new Vector3(x + w, y) };
            mesh.colors = new Color[] {c, c, c, c};
            mesh.uv = new Vector2[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f) };
			mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
			mesh.tangents = new Vector4[] { new Vector4(1f, 0f, 0f, -1f), new Vector4(1f, 0f, 0f, -1f), new Vector4(1f, 0f, 0f, -1f), new Vector4(1f, 0f, 0f, -1f) };
			mesh.normals = new Vector3[] { new Vector3(0f, 0f, -1f), new Vector3(0f, 0f, -1f), new Vector3(0f, 0f, -1f), new Vector3(0f, 0f, -1f) };
			mesh.RecalculateBounds ();
            return mesh;
		}

		/// <summary>
		/// Replaces only the four positions, in CreateQuadMesh's order, so colours, UVs and
		/// triangles still match them; bounds are recomputed so culling follows the new rectangle.
		/// </summary>
		static public void UpdateQuadMesh(Mesh mesh, float x, float y, float w, float h)
		{
			mesh.vertices = new Vector3[]{ new Vector3(x, y),
				new Vector3(x, y + h),
				new Vector3(x + w, y + h),
				new Vector3(x + w, y) };
			mesh.RecalculateBounds ();
		}

		static public void UpdateQuadMesh(Mesh mesh, Vector2 contentSize, Vector2 anchorPoint)
		{
			// Puts the anchor point of the content on the local origin: contentSize (200, 100)
			// with anchor (0.5, 0.5) gives x = -100 and y = -50, so the quad spans -100..100 by
			// -50..50.
			float x = -contentSize.x * anchorPoint.x;
			float y = -contentSize.y * anchorPoint.y;
			mesh.vertices = new Vector3[]{ new Vector3(x, y),
				new Vector3(x, y + contentSize.y),
				new Vector3(x + contentSize.x, y + contentSize.y),
				new Vector3(x + contentSize.x, y) };
			mesh.RecalculateBounds ();
		}

		static public void UpdateQuadMesh(Mesh mesh, Color color)
		{
			// The colour array has four entries, so the mesh must have exactly four vertices, as
			// quads built here do.
			mesh.colors = new Color[] { color, color, color, color };
		}

		/// <summary>
		/// On a miss this logs an error and then either throws FileNotFoundException or, with
		/// throwException false, returns null for the caller to check.
		/// </summary>
		static public tk2dSpriteCollectionData LoadSpriteCollectionData(string path, bool throwException=true)
		{
			tk2dSpriteCollectionData colData = Resources.Load<tk2dSpriteCollectionData>(path);
            if (colData == null)
			{
				Debug.LogError(String.Format("Atlas '{0}' is not found", path));
				if(throwException)
				{
					throw new FileNotFoundException(String.Format("Atlas '{0}' is not found", path));
				}
			}
			return colData;
		}

		/// <summary>
		/// Handles a missing font in the same way as LoadSpriteCollectionData.
		/// </summary>
		static public tk2dFontData LoadFontData(string path, bool throwException=true)
		{
			tk2dFontData fontData = Resources.Load<tk2dFontData>(path);
			if (fontData == null)
			{
				Debug.LogError(String.Format("Font '{0}' is not found", path));
				if(throwException)
				{
					throw new FileNotFoundException(String.Format("Font '{0}' is not found", path));
				}
			}
			return fontData;
		}

		/// <summary>
		/// Writes depths into the attach points of the sprite's current definition, starting at z
		/// and stepping by dz: z 1 and dz 0.5 give 1, 1.5 and 2 for three points. A z of 0 leaves
		/// the existing depths alone. A new component is added on every call.
		/// </summary>
		static public tk2dSpriteAttachPoint CreateSpriteAttachPoints(tk2dSprite sprite, float z, float dz = 0f)
		{
			if (z != 0f)
			{
				tk2dSpriteDefinition.AttachPoint[] attachPoints = sprite.GetCurrentSpriteDef().attachPoints;
				foreach (tk2dSpriteDefinition.AttachPoint p in attachPoints) 
				{
					p.position.z = z;
					z += dz;
				}
			}
			return sprite.gameObject.AddComponent<tk2dSpriteAttachPoint>();
		}

		/// <summary>
		/// Steps the attach-point depths the same way as CreateSpriteAttachPoints, for a sprite
		/// that already has its component, then rebuilds the sprite.
		/// </summary>
		static public void UpdateSpriteAttachPoints(tk2dSprite sprite, float z, float dz = 0f)
		{
			if (z != 0f)
			{
				tk2dSpriteDefinition.AttachPoint[] attachPoints = sprite.GetCurrentSpriteDef().attachPoints;
				foreach (tk2dSpriteDefinition.AttachPoint p in attachPoints) 
				{
					p.position.z = z;
					z += dz;
				}
			}

			sprite.ForceBuild ();
		}

		static public float GetDPI()
		{
			// Screen.dpi is 0 when the platform cannot report it, so 160 is used as a fallback.
			return Screen.dpi > 0 ? Screen.dpi : 160.0f;
		}

		static public float MetersToPoints(float m)
		{
			// Converts meters to inches (÷0.0254), then to pixels (×DPI), then divides by the
			// camera's pixels per meter: 0.0254 m at 160 DPI and 100 pixels per meter gives 1 ×
			// 160 / 100 = 1.6.
			return m / 0.0254f * GetDPI() / SceneController.Instance.PixelsPerMeter;
		}

		static public Action CreatePulseAction(int tag = 0, float scaleBy = 0f, float period = 0f)
		{
			// A zero argument selects the default (0.05 scale, 0.8 s period), so zero itself can
			// never be requested.
			if(scaleBy == 0)
			{
				scaleBy = 0.05f;
			}
			if(period == 0)
			{
				period = 0.8f;
			}
			// One cycle is a sine-eased grow by scaleBy followed by a shrink by the same amount,
			// so each cycle ends at the starting scale; the cycle repeats forever and the tag is
			// set on the outer repeating action.
			Action action = new ActionSequence(
				new ActionFiniteTime[]{new ActionEaseSinInOut(new ActionScaleBy(scaleBy, period)),
									   new ActionEaseSinInOut(new ActionScaleBy(-scaleBy, period))});
			action = new ActionRepeatForever((ActionInterval)action);
			action.Tag = tag;
			return action;
		}

		/// <summary>
		/// Polls isDone every 50 ms on the calling thread until the request finishes or timeout_ms
		/// runs out, so the default of 1000 ms allows about 20 polls. Returns null on timeout and
		/// the response text otherwise.
		/// </summary>
		public static string WebRequest(string url, float timeout_ms = 1000.0f)
		{
			WWW www = new WWW(url);
			while(!www.isDone && timeout_ms > 0f)
			{
				Thread.Sleep(50);
				timeout_ms -= 50;
			}
			if(!www.isDone)
			{
				return null;
			}
			return www.text;
		}
	}
}
