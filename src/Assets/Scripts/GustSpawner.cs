/*
 * Spawns a Gust copy every 1/frequency seconds at a random point in a box of the given size around
 * this object, parents it here, and gives its GustRenderer a random thin width.
 */
using UnityEngine;

public class GustSpawner : MonoBehaviour {
	public Gust gust;
	public Vector3 size = new Vector3(1f, 1f, 1f);
	public float frequency = 1f;	
	
	float last;
	// Use this for initialization
	void Start () {
		last = Time.time;
	}
	
	public void OnDrawGizmos() {
		Gizmos.DrawWireCube(transform.position, size);
	}
	
	// Update is called once per frame
	void Update () {
		// A frequency of 0 makes the interval infinite, so no gust spawns.
		if (Time.time - last > (1/frequency)) {
			Gust t = Instantiate(gust, transform.position +
				new Vector3(
					Random.Range(-size.x/2,size.x/2), 
					Random.Range(-size.y/2,size.y/2), 
					Random.Range(-size.z/2,size.z/2)
				), Quaternion.identity) as Gust;
				
			t.GetComponent<GustRenderer>().width = Random.Range(0.005f, 0.0075f);

			t.transform.parent = transform;
	
			last = Time.time;
		}
	}
}
