using UnityEngine;

/// <summary>
/// Removes its GameObject once the particle system has no live particles left.
/// </summary>
public class ParticleSystemAutoDestroy : MonoBehaviour {

	ParticleSystem ps;

	// Use this for initialization
	public void Start ()
    {
        this.ps = this.GetComponent<ParticleSystem>();
        // Draws the particles on the "Over" sorting layer.
        this.ps.renderer.sortingLayerName = "Over";
	}
	
	// Update is called once per frame
	public void Update ()
    {
        // Checking ps first means a missing ParticleSystem never destroys the object.
        if (this.ps && !this.ps.IsAlive())
        {
			Destroy (this.gameObject);
		}
	}
}
