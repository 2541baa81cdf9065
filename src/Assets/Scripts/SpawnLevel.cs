using UnityEngine;

[ExecuteInEditMode()]
public class SpawnLevel : MonoBehaviour {
	public Transform tile;
	// Use this for initialization
	void Start () {
		// Start also runs in the editor, so existing children stop the 10×10 grid from being built
		// again.
		if(transform.childCount > 0)
			return;
		for(int i = 0; i < 10; i++)
		for(int j = 0; j < 10; j++) {
			Transform inst = (Transform)Instantiate(tile,new Vector3(i,0,j), Quaternion.identity);
			inst.parent = transform;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
