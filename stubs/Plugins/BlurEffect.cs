// Stand-in for the Standard Assets BlurEffect image effect: a renderer effect, so it keeps its
// settings and blurs nothing.
using UnityEngine;

public class BlurEffect : MonoBehaviour
{
	public float blurSpread = 0.6f;
}
