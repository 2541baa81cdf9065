/*
 * Points rendering at this object's material texture and clears it to opaque black.
 */
using UnityEngine;

public class Clear : MonoBehaviour
{
	public void ClearTexture()
	{
		Graphics.SetRenderTarget(this.GetComponent<MeshRenderer>().sharedMaterial.mainTexture as RenderTexture);
		GL.Clear(true, true, new Color(0f, 0f, 0f, 1f), 0f);
	}
}
