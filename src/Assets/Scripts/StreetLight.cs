/*
 * Turns the child light and its halo sprite on or off together. Start copies MainLight.nightTime,
 * and setting On reapplies the state.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StreetLight : MonoBehaviour {
	public bool on;
	
	// Use this for initialization
	void Start () {
		on = MainLight.nightTime;
		Light light = transform.FindChild("light").GetComponent<Light>();
		light.enabled = on;
		light.transform.FindChild("halo").GetComponent<SpriteRenderer>().enabled = on;
	}
	
	public bool On {
		get { return on; }
		set { 
			on = value; 
			updateLights();
		}
	}
	
	void updateLights() {
		Light light = transform.FindChild("light").GetComponent<Light>();
		light.enabled = on;
		light.transform.FindChild("halo").GetComponent<SpriteRenderer>().enabled = on;
	}
}
