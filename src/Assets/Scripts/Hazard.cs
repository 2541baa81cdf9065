/*
 * Handles the visual reaction of one clickable hazard or safety icon. Hit restarts two pause-aware
 * coroutines: a glow that flashes white and fades back toward glowColor, and a full spin about the
 * y axis. It also marks the object as hit so callers can read WasHit.
 */
using UnityEngine;
using System.Collections;

public class Hazard : Pausable {

	public SpriteRenderer sprite;
	public SpriteRenderer glow;
	
	public Color glowColor;

	/// <summary>
	/// False marks a non-hazard target; HazardZapper fails the round when one is hit.
	/// </summary>
	public bool hazard = true;
	
	bool right = false;
	
	bool wasHit = false;
	public bool WasHit {
		get {
			return wasHit;
		}
	}
	
	// Use this for initialization
	void Start () {
		glow.color = glowColor;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Hit(float duration, bool right) {
		this.right = right;
		
		// Coroutines are started by name so that StopCoroutine with the same string cancels a
		// running one before it restarts.
		StopCoroutine("Glow");
		StartCoroutine("Glow",duration);
		
		StopCoroutine("Flip");
		StartCoroutine("Flip",duration*1.5f);
		
		wasHit = true;
	}
	
	IEnumerator Glow(float duration) {
		float opacity = 1f;
		glow.color = new Color(1,1,1,opacity);
		
		yield return new WaitForSeconds(duration);
		
		while(opacity > 0.05f) {
			if(!paused) {
				// Lerping toward 0 by deltaTime/duration gives an exponential fade: with duration
				// 0.4 and 20 ms frames, opacity shrinks by 5% a frame and drops below 0.05 after
				// 59 frames.
				opacity = Mathf.Lerp(opacity,0f,Time.deltaTime/duration);
				glow.color = new Color((1-glowColor.r)*opacity + glowColor.r,(1-glowColor.g)*opacity + glowColor.g,(1-glowColor.b)*opacity + glowColor.b,opacity);
			}
			yield return null;
		}
		
		glow.color = new Color(1,1,1,0);
	}
	
	IEnumerator Flip(float duration) {
		float t = 0;
		float yRot = right ? 360 : -360;
		while(t < 1f) {
			if(!paused) {
				t += Time.deltaTime / duration;
				
				// t*(t-2) runs from 0 to -1 with an ease-out, so the sprite turns a full circle,
				// opposite in sign to yRot, and slows to a stop.
				sprite.transform.rotation = Quaternion.Euler(new Vector3(0, yRot * t * (t - 2), 0));
			}
			yield return null;
		}
		
		sprite.transform.rotation = Quaternion.identity;
	}

}
