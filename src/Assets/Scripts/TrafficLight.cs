using UnityEngine;

/// <summary>
/// Runs in the editor so the sprite follows stage while editing.
/// </summary>
[ExecuteInEditMode]
public class TrafficLight : MonoBehaviour {
	SpriteRenderer spriteRenderer;
	
	public Sprite[] sprites;
	public int stage;
	
	// Use this for initialization
	void Start () {
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	// Update is called once per frame
	void Update () {
		// stage must be a valid index into sprites; the crossing uses 0, 1 and 2.
		spriteRenderer.sprite = sprites[stage];
	}
}
