/*
 * Runs a pedestrian crossing. Trigger events register the player and cars. BeginCycle starts a
 * coroutine that walks the player to the near kerb, steps the lights from stage 0 to 1 to 2 and
 * back, and sends the player to the far kerb. Safe, Waiting and On expose the current phase to
 * other scripts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrafficLightCrossing : MonoBehaviour {
	public TrafficLight[] trafficLights;
	/// <summary>
	/// Counts player trigger entries minus exits. The player's crossing is cleared only when this
	/// count returns to 0.
	/// </summary>
	int on = 0;
	List<Car> cars;
	bool inCycle;
	bool amber;
	Player player;
	bool safe;
	
	public Vector3 from, to;
	
	bool waiting;
	
	public bool Safe {
		get { return safe; }
	}
	
	public bool Waiting {
		get { return waiting; }	
	}
	
	public bool On {
		get { return on > 0 && amber; }
	}

	// Use this for initialization
	void Start () {
		cars = new List<Car>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void BeginCycle() {
		if (!inCycle) {
			StartCoroutine(Cycle());
		}
	}
	
	void OnDrawGizmos() {
		Gizmos.DrawSphere(transform.TransformPoint(from), 0.1f);
		Gizmos.DrawSphere(transform.TransformPoint(to), 0.1f);
	}
	
	public void OnTriggerEnter(Collider other) {
		Player player = other.GetComponent<Player>();
		if (player != null) {
			this.player = player;
			on++;
			player.crossing = this;
		}
		
		Car car = other.GetComponent<Car>();
		// Cars are recorded only while On is true, which means the player is inside and the lights
		// have left stage 0.
		if (On && car != null) {
			if (!cars.Contains(car)) {
				cars.Add(car);
			}
		}
	}
	
	public void OnTriggerExit(Collider other) {
		Player player = other.GetComponent<Player>();
		if (player != null) {
			this.player = player;
			on--;
			if (on == 0) {
				player.crossing = null;
			}
		}
		
		Car car = other.GetComponent<Car>();
		if (car != null) {
			cars.Remove(car);
		}
	}
	
	
	IEnumerator Cycle() {
		inCycle = true;

		// player must already be set by OnTriggerEnter, because Cycle uses it at once.
		player.Lock();
		
		waiting = true;
		Vector3 closest, furthest;
		// The kerb point nearer the player becomes the start, and on a tie from is used.
		if (Vector3.Distance(player.transform.position, transform.TransformPoint(from)) > Vector3.Distance(player.transform.position, transform.TransformPoint(to))) {
			closest = transform.TransformPoint(to);
			furthest = transform.TransformPoint(from);
		} else {
			closest = transform.TransformPoint(from);
			furthest = transform.TransformPoint(to);
		}
		
		player.MoveTo(closest);
		
		yield return new WaitForSeconds(1);
		
		amber = true;
		
		for (int i = 0; i < trafficLights.Length; i++) {
			trafficLights[i].stage = 1;
		}
		
		yield return new WaitForSeconds(2);
		
		for (int i = 0; i < trafficLights.Length; i++) {
			trafficLights[i].stage = 2;
		}
		
		safe = true;
		waiting = false;

		player.MoveTo(furthest);
		player.Unlock();
		
		yield return new WaitForSeconds(5);
		
		safe = false;
		
		for (int i = 0; i < trafficLights.Length; i++) {
			trafficLights[i].stage = 1;
		}
		
		yield return new WaitForSeconds(1);
		
		amber = false;
		
		// When the lights return to stage 0, each car still recorded gets OnTriggerExit with this
		// crossing's collider.
		cars.ForEach(c => c.OnTriggerExit(collider));
		
		for (int i = 0; i < trafficLights.Length; i++) {
			trafficLights[i].stage = 0;
		}
		
		yield return new WaitForSeconds(5);
		
		inCycle = false;
	}
}
