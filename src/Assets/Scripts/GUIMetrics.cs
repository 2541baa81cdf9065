/*
 * Maps a 2048 x 1536 design canvas onto the screen with one uniform scale, the smaller of the two
 * axis ratios. Width and Height give the screen in canvas units, so extra room appears on the
 * longer axis. Example: 1920 x 1080 gives scale 0.703, Width ≈ 2731 and Height 1536. DrawSprite
 * crops a sprite's texture coordinates around its centre so it fills any rect without distortion.
 */
using UnityEngine;

public class GUIMetrics : MonoBehaviour
{
	private static float nativeWidth = 2048f;
	private static float nativeHeight = 1536f;
	private static float screenDiagonal;
	
	public static Matrix4x4 Matrix
	{
		get {
			return Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(GUIMetrics.Scale, GUIMetrics.Scale, 1.0f));
		}
	}
	
	public static float Scale
	{
		get { return Mathf.Min(Screen.width / nativeWidth, Screen.height / nativeHeight); }
	}
	
	public static float Height
	{
		get { return Screen.height / GUIMetrics.Scale; }
	}
	
	public static float Width
	{
		get { return Screen.width / GUIMetrics.Scale; }
	}
	
	public static bool IsHandheld
	{
		get
		{
			// The diagonal is computed once and cached, using 0 to mean not yet set.
			if (screenDiagonal == 0f)
				screenDiagonal = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
			
			return screenDiagonal < 6f;	 // Smaller than a 6 inch screen
		}
	}
	
	public static void DrawSprite (Rect rect, Sprite sprite)
	{
		float extentsX = rect.width / sprite.rect.width;
		float extentsY = rect.height / sprite.rect.height;

		float scale;
		Rect newRect;
		// The axis needing more stretch keeps its full span, and the other is cropped around the
		// centre to match. Example: a 69 x 768 sprite in a 69 x 1536 rect gives scale 0.5. It
		// keeps the middle half of the width, so both axes stretch 2 times.
		if (extentsX > extentsY)
		{
			scale = extentsY / extentsX;
			newRect = new Rect(sprite.textureRect.x, sprite.textureRect.y + 0.5f * sprite.textureRect.height * (1f - scale), sprite.textureRect.width, sprite.textureRect.height * scale);
		}
		else
		{
			scale = extentsX / extentsY;
			newRect = new Rect(sprite.textureRect.x + 0.5f * sprite.textureRect.width * (1f - scale), sprite.textureRect.y, sprite.textureRect.width * scale, sprite.textureRect.height);
		}

		GUI.DrawTextureWithTexCoords(rect, sprite.texture, new Rect(newRect.x / sprite.texture.width, newRect.y / sprite.texture.height, newRect.width / sprite.texture.width, newRect.height / sprite.texture.height), true);
	}
	
	
}
