// Stand-in for the Unity engine: rendering objects. Nothing is drawn; cameras map points as
// orthographic cameras, line renderers keep their points, textures keep their size.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// Only state that scripts read back is kept: texture sizes, a material's shader, colour and
	/// named textures, and a line renderer's points. Pixel access, blits, draws and Render do
	/// nothing.
	/// </summary>
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		public TextureFormat format = TextureFormat.ARGB32;

		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }

		// Takes the size from a PNG header; other data gives Unity's 8x8 placeholder.
		public bool LoadImage(byte[] data)
		{
			// Only the PNG signature is checked, so JPEG data, which Unity also decodes, takes the
			// 8x8 path and returns false here.
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				return true;
			}
			width = height = 8;
			return false;
		}

		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		/// <summary>
		/// Pixels are never stored: SetPixel is ignored and GetPixel always gives white, where
		/// Unity returns the colour set for that pixel.
		/// </summary>
		public void SetPixel(int x, int y, Color color) { }
		public Color GetPixel(int x, int y) { return Color.white; }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }

		// A valid white PNG of the texture's size.
		public byte[] EncodeToPNG()
		{
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] header = new byte[13];
			Int(header, 0, width);
			Int(header, 4, height);
			header[8] = 8;
			header[9] = 2;
			Chunk(png, "IHDR", header);
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true))
			{
				byte[] row = new byte[1 + width * 3];
				for (int i = 1; i < row.Length; i++)
					row[i] = 255;
				for (int y = 0; y < height; y++)
					zs.Write(row, 0, row.Length);
			}
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Int(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			Int(head, 0, data.Length);
			for (int i = 0; i < 4; i++)
				head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] tail = new byte[4];
			Int(tail, 0, (int)~crc);
			s.Write(tail, 0, 4);
		}
	}

	public class RenderTexture : Texture
	{
		bool created;

		public static RenderTexture active;
		public int depth;
		public RenderTextureFormat format;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width; this.height = height; this.depth = depth; this.format = format;
		}

		public bool Create() { created = true; return true; }
		public void Release() { created = false; }
		public bool IsCreated() { return created; }
		internal override void OnDestroyed() { created = false; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new Shader here, while Unity's Shader.Find returns null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Shader shader;
		public Color color = Color.white;

		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			textures = new Dictionary<string, Texture>(source.textures);
			name = source.name;
		}

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}
		public void SetColor(string propertyName, Color c) { if (propertyName == "_Color") color = c; }
		internal override void AfterClone() { textures = new Dictionary<string, Texture>(textures); }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera) { }
	}

	public class Renderer : Component
	{
		Material mat;

		public bool enabled = true;

		// Like Unity's renderer.material: there is always one to set.
		public Material material
		{
			get { if (mat == null) mat = new Material(); return mat; }
			set { mat = value; }
		}
		/// <summary>
		/// Both properties hand out one object here, while Unity's material getter gives each
		/// renderer its own copy of the shared material.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { mat = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	/// <summary>Keeps its points; Positions, StartWidth and the colours are there for tests.</summary>
	public class LineRenderer : Renderer
	{
		List<Vector3> points = new List<Vector3>();

		public bool useWorldSpace = true;
		public float StartWidth = 1f, EndWidth = 1f;
		public Color StartColor = Color.white, EndColor = Color.white;

		public int VertexCount { get { return points.Count; } }
		public Vector3[] Positions { get { return points.ToArray(); } }

		public void SetVertexCount(int count)
		{
			if (count < 0)
				count = 0;
			while (points.Count > count)
				points.RemoveAt(points.Count - 1);
			while (points.Count < count)
				points.Add(Vector3.zero);
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= points.Count)
			{
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
				return;
			}
			points[index] = position;
		}

		public void SetWidth(float start, float end) { StartWidth = start; EndWidth = end; }
		public void SetColors(Color start, Color end) { StartColor = start; EndColor = end; }
		internal override void AfterClone() { points = new List<Vector3>(points); }
	}

	/// <summary>An orthographic camera at its transform: orthographicSize is half the view height
	/// in world units.</summary>
	public class Camera : Behaviour
	{
		public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		public RenderTexture targetTexture;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public float orthographicSize = 5f;
		public bool orthographic;
		public float depth;
		public float fieldOfView = 60f;

		public static Camera main
		{
			get
			{
				foreach (Component c in Runtime.components)
				{
					Camera cam = c as Camera;
					if (cam != null && cam.enabledField && !cam.destroyed && cam.go.activeInHierarchy && cam.go.tag == "MainCamera")
						return cam;
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		public void Render() { }

		/// <summary>
		/// The camera's rotation and its orthographic flag are ignored. With orthographicSize 5 on
		/// a 720 by 1280 view, the view is 10 world units high and 5.625 wide, so screen point
		/// (360, 640) maps to the camera's own x and y.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float h = orthographicSize * 2f, w = h * aspect;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / pixelWidth - 0.5f) * w, c.y + (p.y / pixelHeight - 0.5f) * h, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float h = orthographicSize * 2f, w = h * aspect;
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / w + 0.5f) * pixelWidth, ((p.y - c.y) / h + 0.5f) * pixelHeight, p.z - c.z);
		}
	}
}
