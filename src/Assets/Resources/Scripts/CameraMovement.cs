/*
 * Pans this object by dragging with the left mouse button. The press records the screen position.
 * Each held frame turns the screen movement since then into a world-space shift the opposite way,
 * scaled by 11, and resets the origin so each move is only that frame's change.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour {

		private Vector3 dragOrigin;
		
		private void Update()
		{
				if(Input.GetMouseButtonDown(0)) {
					dragOrigin = Input.mousePosition;
					return;
				}
				
				if(!Input.GetMouseButton(0)) {
					return;
				}
				
				var pos = Camera.main.ScreenToViewportPoint((Input.mousePosition - dragOrigin));
				pos = Camera.main.cameraToWorldMatrix.MultiplyVector(pos);
				dragOrigin = Input.mousePosition;
				transform.Translate(-new Vector3(pos.x - (pos.y * Mathf.Cos(Camera.main.transform.rotation.x)), 0, pos.z - (pos.y * Mathf.Cos(Camera.main.transform.rotation.x))) * 11, Space.World);
		}
}
