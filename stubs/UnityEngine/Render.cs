// Stand-in for the Unity engine, which can't be had: rendering is state only (visibility,
// sprites, colours, texts); images keep their real sizes.
using System;
using System.IO;

namespace UnityEngine
{
	public class Material : Object { public Color color = Color.white; }

	public class Renderer : Component
	{
		/// <summary>The visibility flag that FW_StandScript.Show/HideGameObject toggle.</summary>
		public bool enabled = true;
		Material m_material;
		public Material material { get { return m_material ?? (m_material = new Material()); } set { m_material = value; } }
		internal override Component Copy() { Renderer r = (Renderer)base.Copy(); r.m_material = null; return r; }
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
	public class MeshRenderer : Renderer { }

	public enum TextAlignment { Left, Center, Right }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public float characterSize = 1;
		public TextAnchor anchor;
		public TextAlignment alignment;
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>Reads the size of a PNG or JPEG image; other data leaves the texture as it was.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				// Only the size is taken from the header and no pixels are kept, unlike Unity,
				// which decodes the image into the texture.
				width = Big(data, 16); height = Big(data, 20);
				return true;
			}
			if (data[0] == 0xFF && data[1] == 0xD8)
				for (int i = 2; i + 9 < data.Length;)
				{
					if (data[i] != 0xFF) { i++; continue; }
					int marker = data[i + 1], len = (data[i + 2] << 8) | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						height = (data[i + 5] << 8) | data[i + 6]; width = (data[i + 7] << 8) | data[i + 8];
						return true;
					}
					i += 2 + len;
				}
			return false;
		}
		static int Big(byte[] d, int i) { return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3]; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture.name };
		}
		internal static Sprite Blank(string name) { return Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f)); }
		internal Sprite Named(string n) { name = n; return this; }
	}
}
