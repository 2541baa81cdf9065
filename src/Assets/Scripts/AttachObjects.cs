using UnityEngine;

public class AttachObjects : MonoBehaviour {
	public Transform[] transforms;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// Only x is copied from this object; each target keeps its own y and z.
		for (int i = 0; i < transforms.Length; i++) {
			transforms[i].position = new Vector3(transform.position.x, transforms[i].position.y, transforms[i].position.z);
		}
	}
}
