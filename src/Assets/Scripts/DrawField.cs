/*
 * Turns pointer drags on this mesh into brush stamps on the drawing render texture. A raycast's
 * texture coordinate gives the point, and stamps are interpolated between frames so fast strokes
 * stay continuous. Each paint is blurred into the field texture. A coroutine turns the middle half
 * of drawing into progress every half second, which ForceField compares against its goal. Start,
 * loop and end sounds frame each stroke.
 */
using UnityEngine;
using System.Collections;

public class DrawField : MonoBehaviour
{
	public RenderTexture field;
	public Texture brush;
	public RenderTexture drawing;
	
	public float scale = 0.2f;
	
	public Shader blurShader;
	private Material blurMaterial;
	public int blurIterations = 2;
	public float blurSize = 3f;
	
	public Camera shipRenderer;
	private bool shipRendered;
	
	public float progress;
	public AudioClip fieldStart, fieldLoop, fieldEnd;
	
	public bool drawable = true;
	
	private bool isDrawing, firstDown;
	private Vector2 pos;

	/// <summary>
	/// Clearing in Awake resets both textures before any Start or Update paints or samples them.
	/// </summary>
	void Awake ()
	{
		if (drawing != null)
			this.Clear();
	}
	
	// Use this for initialization
	public void Start ()
	{
		StartCoroutine("UpdateProgress");
		audio.mute = !Sound.instance.SoundEnabled;
	}
	
	private IEnumerator UpdateProgress ()
	{
		while (true)
		{
			// get the render texture data
			Graphics.SetRenderTarget(this.drawing);
			// Copies only the middle half of the columns. With width 512 that is x 128 to 383, 256
			// pixels wide.
			Texture2D region = new Texture2D(this.drawing.width / 2, this.drawing.height);
			region.ReadPixels(new Rect(this.drawing.width / 4, 0, this.drawing.width / 2, this.drawing.height), 0, 0);
			region.Apply();
			
			// Spreads the readback and the pixel loop over two frames.
			yield return null;
			
			// count amount in field
			Color[] pixels = region.GetPixels();
			int len = pixels.Length;
			float count = 0;
			for (int i = 0; i < len; i++)
			{
				count += pixels[i].r;
			}
			// Texture2D objects are not garbage collected, so each sample is destroyed to avoid
			// leaking one per half second.
			Destroy(region);
			
			// Progress is the mean red channel, 0 for an unpainted region and 1 for fully red.
			this.progress = count / len;
			
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		audio.mute = !Sound.instance.SoundEnabled;
		
		if (!shipRendered && shipRenderer != null)
		{
			// The ship camera renders once, on the first Update after it is assigned.
			shipRenderer.GetComponent<CameraFOV>().UpdateNow();
			shipRenderer.Render();
			shipRendered = true;
		}
		
		// Example: a 2048 x 1536 screen gives _Scale 2.
		renderer.material.SetFloat("_Scale", Mathf.Max(Screen.width, Screen.height) / 1024f);
		
		if (Input.GetMouseButton(0) && drawable)
		{
			// Collision detection for touchscreen or mouse click
			RaycastHit hit;
			if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 10f))
			{
				if (!isDrawing)
				{
					isDrawing = true;
					firstDown = true;
					audio.PlayOneShot(fieldStart);
					// Starts the source's own clip exactly when the fieldStart one-shot ends.
					audio.PlayScheduled(AudioSettings.dspTime + fieldStart.length);
				}
				
				// Convert uv coords to pixel coords
				Vector2 uv = new Vector2( hit.textureCoord.x * drawing.width, hit.textureCoord.y * drawing.height );
				
				Rect[] rects;
				if (firstDown)
				{
					firstDown = false;
					rects = new Rect[] { calculateRect(uv.x, uv.y, scale, drawing, brush) };
				}
				else
				{
					// pos and uv are already in pixels and the extra width factor cancels below.
					// numBrushes is ceil(2 * pixel distance), so a 10 pixel move gives 20 stamps.
					// No movement gives 0 stamps.
					float distance = Vector2.Distance(pos, uv) * drawing.width;
					int numBrushes = Mathf.CeilToInt(distance / (0.5f * drawing.width));
					
					rects = new Rect[numBrushes];
					for (int i = 0; i < numBrushes; i++)
					{
						// Stamps run at t = 1/n to n/n, so the last lands on uv and the previous
						// frame's point is not restamped.
						float t = (float)(i + 1) / numBrushes;
						rects[i] = calculateRect(pos.x + (uv.x - pos.x) * t, pos.y + (uv.y - pos.y) * t, scale, drawing, brush);
					}
				}
				
				// Paint the current mouse coords with the brush
				firstDown = false;
				Graphics.SetRenderTarget(drawing);
				// Painting builds on the existing contents, so the texture is restored without a
				// clear and Unity is told this is intended.
				drawing.MarkRestoreExpected();
				GL.PushMatrix();
				// Sets a pixel projection with y running downward from the top, matching the
				// flipped y of calculateRect.
				GL.LoadPixelMatrix(0, drawing.width, drawing.width, 0);

				if (rects.Length > 0)
				{
					for (int i = 0; i < rects.Length; i++)
					{
						Rect r = rects[i];
						Graphics.DrawTexture(r, brush);
					}
				}
				
				GL.PopMatrix();
				Blur();
				// Stores the point as the start of next frame's interpolation.
				pos = uv;
			}
			else
			{
				// Moving off the mesh ends the stroke just as releasing the button does.
				if (isDrawing)
				{
					isDrawing = false;
					audio.Stop();
					audio.PlayOneShot(fieldEnd);
				}
			}
		}
		else
		{
			if (isDrawing)
			{
				isDrawing = false;
				audio.Stop();
				audio.PlayOneShot(fieldEnd);
			}
		}
	}
	
	/// <summary>
	/// Centres a brush rect, twice as tall as scaled, and wraps it into the texture. Example: width
	/// 512, x 5, w 20 gives 507. y is negated so v runs downward: height 512, y 100, h 40 gives 904
	/// % 512 = 392.
	/// </summary>
	private Rect calculateRect(float x, float y, float scale, RenderTexture drawing, Texture brush)
	{
		float w = brush.width * scale;
		float h = brush.height * scale * 2;
		return new Rect((x - w/2 + drawing.width) % drawing.width, (-y - h/2 + 2 * drawing.height) % drawing.height, w, h);
	}
	
	public void Clear ()
	{
		Graphics.SetRenderTarget(drawing);
		GL.Clear(true, true, new Color(0f, 0f, 0f, 1f));
		Graphics.SetRenderTarget(field);
		GL.Clear(true, true, new Color(0f, 0f, 0f, 1f));
	}
	
	private void Blur ()
	{
		if (blurMaterial == null)
			blurMaterial = new Material(blurShader);
		
		// Shader pass 0 goes first into a temporary texture. Each iteration then runs passes 1 and
		// 2 with a spread growing by 1. blurSize 3 over two iterations uses 3, then 4. Each
		// temporary is released once replaced, and the last is released after copying into field.
		RenderTexture blur = RenderTexture.GetTemporary(drawing.width, drawing.height, 0, drawing.format);
		Graphics.Blit(drawing, blur, blurMaterial, 0);

		int passOffs = 0;
		for (int i = 0; i < blurIterations; i++)
		{
			float iterationOffs = (i*1.0f);
			blurMaterial.SetVector("_Parameter", new Vector4(blurSize + iterationOffs, -blurSize - iterationOffs, 0.0f, 0.0f));

			RenderTexture blur0 = RenderTexture.GetTemporary(drawing.width, drawing.height, 0, drawing.format);
			blur0.filterMode = FilterMode.Bilinear;
			Graphics.Blit(blur, blur0, blurMaterial, 1 + passOffs);
			RenderTexture.ReleaseTemporary(blur);
			blur = blur0;

			blur0 = RenderTexture.GetTemporary(drawing.width, drawing.height, 0, drawing.format);

			blur0.filterMode = FilterMode.Bilinear;
			Graphics.Blit(blur, blur0, blurMaterial, 2 + passOffs);
			RenderTexture.ReleaseTemporary(blur);
			blur = blur0;
		}

		field.DiscardContents();
		Graphics.Blit(blur, field);
		RenderTexture.ReleaseTemporary(blur);
	}
}
