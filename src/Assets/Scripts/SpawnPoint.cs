/*
 * Owns at most one live hazard at a time. Spawn creates a random prefab under this object and
 * slides it in from spawnOffset to the local origin. Update counts time and starts Despawn once
 * the hazard is hit (after 0.75 s) or after spawnTime plus despawnTime. Despawn slides the hazard
 * back out, destroys it and frees the point. Motion and timing stop while paused.
 */
using UnityEngine;
using System.Collections;

public class SpawnPoint : Pausable {
	public Hazard[] hazards;

	bool spawned = false;
	public bool Spawned {
		get {
			return spawned;
		}
	}
	
	Hazard hazard;
	
	float t = 0;
	
	public Vector3 spawnOffset;
	
	public float spawnTime = 1f;
	public float despawnTime = 5f;
	
	/// <summary>
	/// Keeps Update from starting Despawn again while one is already running.
	/// </summary>
	bool despawning = false;
	
	// Use this for initialization
	void Start () {
		spawned = false;
	}
	
	public override void Pause (bool pause) {
		base.Pause (pause);
		if(hazard != null)
			hazard.Pause(pause);
	}	
	
	// Update is called once per frame
	void Update () {
		if(hazard != null && !paused) {
			t += Time.deltaTime;
			
			if(hazard.WasHit && !this.despawning) {
				StartCoroutine(Despawn(0.75f));
			} else if(t > spawnTime + despawnTime && !this.despawning) {
				StartCoroutine(Despawn(0f));
			}
		}
	}
	
	public void Spawn() {
		t = 0;
		spawned = true;
		
		hazard = Instantiate(hazards[Random.Range(0,hazards.Length)],new Vector3(0,0,0),Quaternion.identity) as Hazard;
		
		hazard.transform.parent = transform;
		hazard.transform.localPosition = spawnOffset;
		
		StartCoroutine(SpawnIn(spawnTime));
	}
	
	IEnumerator SpawnIn(float dt) {
		float t = 0;
		while(t < dt) {
			if(!paused) {
				t += Time.deltaTime;
						
				// n = 1-(1-u)^2 eases out: at u 0.5, n is 0.75 and the hazard sits at a quarter of
				// spawnOffset.
				float n = -(t/dt) * ((t/dt) - 2);
				hazard.transform.localPosition = ((1-n) * spawnOffset);
			}
			yield return null;
		}
		// Snaps to the exact origin, since the last step can overshoot.
		hazard.transform.localPosition = Vector3.zero;
	}
	
	IEnumerator Despawn(float delay) {
		despawning = true;
		yield return new WaitForSeconds(delay);
		float t = 0;
		float dt = spawnTime;
		while(t < dt) {
			if(!paused) {
				t += Time.deltaTime;
						
				float n = -(t/dt) * ((t/dt) - 2);
				hazard.transform.localPosition = (n * spawnOffset);
			}
			yield return null;
		}
		// Spawned clears only after the slide-out, so HazardZapper does not reuse the point
		// mid-animation.
		spawned = false;
		Destroy(hazard.gameObject);
		hazard = null;
		despawning = false;
	}
	
	public void OnDrawGizmos() {
		Gizmos.DrawWireSphere(transform.position,1f);
	}
}
