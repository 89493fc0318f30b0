// Stands in for the engine's rendering types: cameras, renderers, meshes, materials, shaders,
// textures, sprites and particles. Nothing is drawn; each keeps the values set on it.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A 1:1 pixel camera: one world unit is one screen pixel, measured from the camera's position.
	/// </summary>
	public class Camera : Behaviour
	{
		/// <summary>
		/// Returns any Camera found, while Unity returns the first enabled camera tagged
		/// MainCamera.
		/// </summary>
		public static Camera main
		{
			get { return Object.FindObjectOfType<Camera>(); }
		}

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		public RenderTexture targetTexture { get; set; }

		public void Render()
		{
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Vector3(position.x - p.x, position.y - p.y, position.z - p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Vector3(position.x + p.x, position.y + p.y, position.z + p.z);
		}
	}

	public class Renderer : Component
	{
		private Material _material;

		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }

		/// <summary>
		/// The renderer's own copy of its shared material, made at first use, as the engine does.
		/// </summary>
		public Material material
		{
			get
			{
				if (_material == null)
				{
					_material = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
					sharedMaterial = _material;
				}
				return _material;
			}
			set
			{
				_material = value;
				sharedMaterial = value;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public class MeshFilter : Component
	{
		private Mesh _mesh;

		public Mesh sharedMesh { get; set; }

		public Mesh mesh
		{
			get
			{
				if (_mesh == null)
				{
					_mesh = sharedMesh ?? new Mesh();
					sharedMesh = _mesh;
				}
				return _mesh;
			}
			set
			{
				_mesh = value;
				sharedMesh = value;
			}
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; }
		public Vector2[] uv { get; set; }
		public int[] triangles { get; set; }
		public Color[] colors { get; set; }
		public Vector3[] normals { get; set; }
		public Vector4[] tangents { get; set; }
		public Bounds bounds { get; set; }

		public void MarkDynamic()
		{
		}

		public void RecalculateBounds()
		{
			if (vertices == null || vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Vector3 min = vertices[0], max = vertices[0];
			foreach (Vector3 v in vertices)
			{
				min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
				max = Vector3.Max(max, v);
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		/// <summary>
		/// Every normal is set to (0, 0, -1) whatever the triangles are. Unity computes normals
		/// from the triangles.
		/// </summary>
		public void RecalculateNormals()
		{
			if (vertices == null)
				return;
			normals = new Vector3[vertices.Length];
			for (int i = 0; i < normals.Length; i++)
				normals[i] = new Vector3(0, 0, -1);
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always returns a new shader with the given name. Unity returns null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		private readonly System.Collections.Generic.Dictionary<string, object> _properties = new System.Collections.Generic.Dictionary<string, object>();

		private Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			foreach (var p in source._properties)
				_properties[p.Key] = p.Value;
			name = source.name;
		}

		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = new Vector2(1, 1);

		public float GetFloat(string propertyName)
		{
			object v;
			return _properties.TryGetValue(propertyName, out v) ? (float)v : 0f;
		}

		public void SetFloat(string propertyName, float value)
		{
			_properties[propertyName] = value;
		}

		public void SetVector(string propertyName, Vector4 vector)
		{
			_properties[propertyName] = vector;
		}
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
		public FilterMode filterMode { get; set; }
	}

	/// <summary>
	/// A texture that keeps its size and pixels; reading the screen gives blank pixels.
	/// </summary>
	public class Texture2D : Texture
	{
		private Color[] _pixels = new Color[0];

		private Texture2D()
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			_pixels = new Color[Math.Max(0, width * height)];
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap)
		{
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
				_pixels[y * width + x] = color;
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps)
		{
		}

		/// <summary>
		/// A real PNG of the texture's pixels.
		/// </summary>
		public byte[] EncodeToPNG()
		{
			using (var ms = new System.IO.MemoryStream())
			{
				var raw = new System.IO.MemoryStream();
				for (int y = height - 1; y >= 0; y--)
				{
					raw.WriteByte(0);
					for (int x = 0; x < width; x++)
					{
						Color c = _pixels[y * width + x];
						raw.WriteByte(Byte(c.r)); raw.WriteByte(Byte(c.g)); raw.WriteByte(Byte(c.b)); raw.WriteByte(Byte(c.a));
					}
				}
				ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
				var header = new System.IO.MemoryStream();
				WriteInt(header, width); WriteInt(header, height);
				header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
				Chunk(ms, "IHDR", header.ToArray());
				var packed = new System.IO.MemoryStream();
				using (var z = new System.IO.Compression.ZLibStream(packed, System.IO.Compression.CompressionLevel.Fastest, true))
					raw.WriteTo(z);
				Chunk(ms, "IDAT", packed.ToArray());
				Chunk(ms, "IEND", new byte[0]);
				return ms.ToArray();
			}
		}

		static byte Byte(float f)
		{
			return (byte)Math.Round(Mathf.Clamp01(f) * 255);
		}

		static void WriteInt(System.IO.Stream s, int v)
		{
			s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
		}

		static void Chunk(System.IO.Stream s, string type, byte[] data)
		{
			WriteInt(s, data.Length);
			byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
			s.Write(t, 0, 4);
			s.Write(data, 0, data.Length);
			uint crc = 0xffffffff;
			foreach (byte b in Concat(t, data))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			WriteInt(s, (int)~crc);
		}

		static byte[] Concat(byte[] a, byte[] b)
		{
			byte[] r = new byte[a.Length + b.Length];
			a.CopyTo(r, 0);
			b.CopyTo(r, a.Length);
			return r;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public static RenderTexture active { get; set; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		/// <summary>
		/// The pivot and pixelsPerUnit are ignored here. Unity keeps both on the sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect };
		}
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
	}
}
