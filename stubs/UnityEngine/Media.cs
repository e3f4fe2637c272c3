// Stand-in for UnityEngine (Unity engine): audio, cameras, materials, meshes, renderers, textures, quality, gizmos, animation. Not the real engine.
// Art is blank: nothing is drawn or heard; clips are silence of a set length and textures are black.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		float clipLength;

		public float length { get { return clipLength; } }

		// Host hook (not Unity API): a silent clip of the given length in seconds.
		public static AudioClip CreateBlank(string name, float length)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.clipLength = length;
			return clip;
		}
	}

	// Holds its values; nothing is heard.
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		// Playback position in seconds.
		public float time { get; set; }

		public void Play()
		{
			time = 0f;
		}

		public void Stop()
		{
			time = 0f;
		}

		// Plays the clip once alongside the source's own clip, which it leaves unchanged.
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}
	}

	// A perspective camera looking along its transform's forward axis; it renders nothing.
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float depth { get; set; }
		public float nearClipPlane { get; set; } = 0.3f;
		public RenderTexture targetTexture { get; set; }

		// Unity 4 name of fieldOfView.
		public float fov
		{
			get { return fieldOfView; }
			set { fieldOfView = value; }
		}

		// The point at screen pixel (x, y) lying position.z in front of the camera, using the
		// vertical field of view and the screen's aspect.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float w = Screen.width, h = Screen.height;
			float halfHeight = (float)Math.Tan(fieldOfView * Math.PI / 360.0) * position.z;
			float halfWidth = halfHeight * w / h;
			Vector3 local = new Vector3((position.x / w * 2f - 1f) * halfWidth, (position.y / h * 2f - 1f) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		// Nothing is drawn; a target texture stays blank.
		public void Render() { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		// The renderer this material was copied for by Renderer.materials.
		internal Renderer instanceOf;

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		// The "_Color" property; white until set.
		public Color color
		{
			get
			{
				Color c;
				return colors.TryGetValue("_Color", out c) ? c : Color.white;
			}
			set { colors["_Color"] = value; }
		}

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }

		public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Color[] colors { get; set; } = new Color[0];

		// Nothing is lit, so no normals are kept.
		public void RecalculateNormals()
		{
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class Renderer : Component
	{
		Material[] slots = new Material[0];

		public bool enabled { get; set; } = true;

		// As in Unity, reading the materials gives this renderer its own copies of shared materials
		// (once each), so changing them leaves other renderers alone.
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < slots.Length; i++)
					if (slots[i] != null && slots[i].instanceOf != this)
					{
						Material copy = new Material(slots[i]);
						copy.name = slots[i].name + " (Instance)";
						copy.instanceOf = this;
						slots[i] = copy;
					}
				return (Material[])slots.Clone();
			}
			set { slots = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		// The first material (this renderer's copy when read); setting it replaces the first slot.
		public Material material
		{
			get { return slots.Length == 0 ? null : materials[0]; }
			set
			{
				if (slots.Length == 0) slots = new Material[1];
				slots[0] = value;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat
	{
		RGB24,
	}

	// Pixels are stored bottom row first, as in Unity; all black until read into.
	public class Texture2D : Texture
	{
		readonly byte[] pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			pixels = new byte[width * height * 3];
		}

		// Copies the region of RenderTexture.active (or the screen) to (destX, destY). What the
		// cameras render is blank, so the pixels read are black.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			int w = (int)source.width, h = (int)source.height;
			for (int y = Math.Max(0, destY); y < Math.Min(height, destY + h); y++)
				for (int x = Math.Max(0, destX); x < Math.Min(width, destX + w); x++)
				{
					int i = (y * width + x) * 3;
					pixels[i] = pixels[i + 1] = pixels[i + 2] = 0;
				}
		}

		// A PNG file: 8-bit RGB, no interlace, rows from top to bottom.
		public byte[] EncodeToPNG()
		{
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);

			byte[] header = new byte[13];
			PutInt(header, 0, width);
			PutInt(header, 4, height);
			header[8] = 8;   // bit depth
			header[9] = 2;   // colour type: RGB
			WriteChunk(png, "IHDR", header);

			MemoryStream compressed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Fastest, true))
			{
				int stride = width * 3;
				byte[] row = new byte[stride + 1];   // leading 0: no filter
				for (int y = height - 1; y >= 0; y--)
				{
					Buffer.BlockCopy(pixels, y * stride, row, 1, stride);
					z.Write(row, 0, row.Length);
				}
			}
			WriteChunk(png, "IDAT", compressed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void PutInt(byte[] buffer, int at, int value)
		{
			buffer[at] = (byte)(value >> 24);
			buffer[at + 1] = (byte)(value >> 16);
			buffer[at + 2] = (byte)(value >> 8);
			buffer[at + 3] = (byte)value;
		}

		static void WriteChunk(Stream output, string type, byte[] data)
		{
			byte[] chunk = new byte[data.Length + 12];
			PutInt(chunk, 0, data.Length);
			for (int i = 0; i < 4; i++) chunk[4 + i] = (byte)type[i];
			Buffer.BlockCopy(data, 0, chunk, 8, data.Length);
			PutInt(chunk, 8 + data.Length, (int)Crc32(chunk, 4, data.Length + 4));
			output.Write(chunk, 0, chunk.Length);
		}

		static uint[] crcTable;

		// CRC-32 (polynomial 0xEDB88320) over the chunk type and data.
		static uint Crc32(byte[] data, int start, int count)
		{
			if (crcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				crcTable = table;
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = start; i < start + count; i++) crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}
	}

	public class RenderTexture : Texture
	{
		public int depth { get; private set; }

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		public static RenderTexture active { get; set; }
	}

	public static class QualitySettings
	{
		static int level;

		public static int GetQualityLevel() { return level; }

		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
	}

	// Nothing is drawn.
	public static class Gizmos
	{
		public static void DrawWireSphere(Vector3 center, float radius) { }

		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	// Holds no clips: nothing moves.
	public class Animation : Behaviour
	{
		public void Play()
		{
		}
	}
}
