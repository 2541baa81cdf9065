/*
 * Shows this object where the mouse ray meets the sphere collider, placed at the hit's texture
 * coordinates shifted by -0.5, and hides it on a miss.
 */
using UnityEngine;

public class AttachToMouse : MonoBehaviour {
	public MeshCollider sphere;
	bool on = false;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		RaycastHit hit;
		if (sphere.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000.0f)) {
			renderer.enabled = true;
			Vector3 reposition = new Vector3(hit.textureCoord.x - 0.5f, hit.textureCoord.y - 0.5f, -0.1f);
			// A fresh hit snaps into place, and later hits ease toward the new point.
			if (on) {
				transform.position = Vector3.Lerp(transform.position, reposition, 20*Time.deltaTime);
			} else {
				transform.position = reposition;
			}
			on = true;
		} else {
			renderer.enabled = false;
			
			on = false;
		}
	}
}
