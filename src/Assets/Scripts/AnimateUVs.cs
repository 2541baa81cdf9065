/*
 * Scrolls a material's texture each frame by adding velocity times elapsed time to its offset.
 */
using UnityEngine;

public class AnimateUVs : MonoBehaviour
{
	private Vector2 offset;
	public Vector2 velocity = new Vector2(-0.04f, 0.025f);
	public string textureName = "_MainTex";

	void Update()
	{
		offset += Time.deltaTime * velocity;
		renderer.material.SetTextureOffset(textureName, offset);
	}
}
