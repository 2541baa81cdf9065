/*
 * Each LateUpdate eases this object toward a point 40 units behind the target along the camera's
 * forward axis.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FollowObject : MonoBehaviour
{
    public GameObject target;

    void Start()
    {
	
    }

    void LateUpdate()
    {
        if(target != null) {
            transform.position = Vector3.Lerp(transform.position, target.transform.position - camera.transform.forward * 40, 2 * Time.deltaTime);
        }
    }
}
