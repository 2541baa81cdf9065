// Stand-in for Unity 4's textures and the few drawing calls the game makes on them: textures hold
// pixels (rows from the bottom), Graphics.DrawTexture copies through GL's pixel matrix, Blit copies
// (its material is not run), ReadPixels and GetPixels read back. No shading anywhere else.
namespace UnityEngine
{
	public enum FilterMode
	{
		Bilinear
	}

	public enum RenderTextureFormat
	{
		Default
	}

	public class Texture : Object
	{
		public FilterMode filterMode;
		internal Color[] pixels = new Color[0];
		internal int w, h;

		public virtual int width
		{
			get { return w; }
		}

		public virtual int height
		{
			get { return h; }
		}

		internal void Allocate(int width, int height, Color fill)
		{
			w = width;
			h = height;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = fill;
		}

		internal Color Sample(float u, float v)
		{
			int x = Mathf.Clamp((int)(u * w), 0, w - 1), y = Mathf.Clamp((int)(v * h), 0, h - 1);
			return pixels[y * w + x];
		}
	}

	public class Texture2D : Texture
	{
		// A blank placeholder: white, as the game's art is not here.
		public Texture2D(int width, int height)
		{
			Allocate(width, height, Color.white);
			name = "Texture2D";
		}

		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture from = RenderTexture.active;
			if (from == null)
				return;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
					if (sx < from.w && sy < from.h && dx < w && dy < h && sx >= 0 && sy >= 0)
						pixels[dy * w + dx] = from.pixels[sy * from.w + sx];
				}
		}

		/// <summary>
		/// The pixel array is already what drawing and GetPixels read, so this does nothing, unlike
		/// Unity, which uploads the texture to the graphics card.
		/// </summary>
		public void Apply()
		{
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public RenderTextureFormat format;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			Allocate(width, height, Color.clear);
			this.format = format;
			name = "RenderTexture";
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			return new RenderTexture(width, height, depthBuffer, format);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
		}

		public void MarkRestoreExpected()
		{
		}

		public void DiscardContents()
		{
		}
	}

	public static class GL
	{
		// The pixel matrix as left, right, bottom, top.
		static Vector4 pixelMatrix;

		public static void PushMatrix()
		{
		}

		/// <summary>
		/// The pixel matrix from LoadPixelMatrix is not restored here, unlike Unity, where
		/// PopMatrix brings back the matrices saved by PushMatrix.
		/// </summary>
		public static void PopMatrix()
		{
		}

		public static void LoadPixelMatrix(float left, float right, float bottom, float top)
		{
			pixelMatrix = new Vector4(left, right, bottom, top);
		}

		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
		{
			RenderTexture target = RenderTexture.active;
			if (target != null && clearColor)
				target.Allocate(target.w, target.h, backgroundColor);
		}

		// Maps a point in the pixel matrix to the target's pixels (x from the left, y from the bottom).
		internal static Vector2 ToTarget(float x, float y, Texture target)
		{
			Vector4 m = pixelMatrix.x == pixelMatrix.y ? new Vector4(0, target.width, 0, target.height) : pixelMatrix;
			return new Vector2((x - m.x) / (m.y - m.x) * target.width, (y - m.z) / (m.w - m.z) * target.height);
		}
	}

	public static class Graphics
	{
		public static void SetRenderTarget(RenderTexture rt)
		{
			RenderTexture.active = rt;
		}

		public static void DrawTexture(Rect screenRect, Texture texture)
		{
			RenderTexture target = RenderTexture.active;
			if (target == null || texture == null)
				return;
			Vector2 a = GL.ToTarget(screenRect.xMin, screenRect.yMin, target), b = GL.ToTarget(screenRect.xMax, screenRect.yMax, target);
			float x0 = Mathf.Min(a.x, b.x), x1 = Mathf.Max(a.x, b.x), y0 = Mathf.Min(a.y, b.y), y1 = Mathf.Max(a.y, b.y);
			for (int y = Mathf.Max(0, Mathf.FloorToInt(y0)); y < Mathf.Min(target.h, Mathf.CeilToInt(y1)); y++)
				for (int x = Mathf.Max(0, Mathf.FloorToInt(x0)); x < Mathf.Min(target.w, Mathf.CeilToInt(x1)); x++)
				{
					if (x + 0.5f < x0 || x + 0.5f > x1 || y + 0.5f < y0 || y + 0.5f > y1)
						continue;
					Color src = texture.Sample((x + 0.5f - x0) / (x1 - x0), (y + 0.5f - y0) / (y1 - y0));
					Color dst = target.pixels[y * target.w + x];
					target.pixels[y * target.w + x] = src * src.a + dst * (1 - src.a);
				}
		}

		public static void Blit(Texture source, RenderTexture dest)
		{
			if (dest == null || source == null)
				return;
			// RenderTexture.active is left unchanged here, whereas Unity's Blit makes dest the
			// active render target.
			for (int y = 0; y < dest.h; y++)
				for (int x = 0; x < dest.w; x++)
					dest.pixels[y * dest.w + x] = source.Sample((x + 0.5f) / dest.w, (y + 0.5f) / dest.h);
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
		{
			Blit(source, dest);
		}
	}
}
