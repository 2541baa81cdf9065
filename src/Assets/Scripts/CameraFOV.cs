using UnityEngine;

public class CameraFOV : MonoBehaviour {
    public float fov = 45f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void LateUpdate () {
        // Multiplies fov by 16/9 (1.7777778), divided by pixel width over height.
        camera.fieldOfView = fov*1.7777778f/(camera.pixelWidth/camera.pixelHeight);
	}
    public void UpdateNow()
    {
        camera.fieldOfView = fov * 1.7777778f / (camera.pixelWidth / camera.pixelHeight);
    }
}
