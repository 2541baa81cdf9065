/*
 * A pickup the player collects by entering its sphere trigger. It records the player, sets
 * Collected, stops bobbing, then rises and fades with its child sprites before destroying itself.
 * Cogs polls Collected to react.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SphereCollider))]
public class Collectable : MonoBehaviour
{
		public bool collected = false;
		public Player player; 
		public bool hovering = true;		
		private IsoSprite[] children;
	
		public bool Collected {
				get {
						return collected;
				}
		}

		private void Awake()
		{
				// Forced into a trigger so the player passes through and OnTriggerEnter fires.
				SphereCollider collider = GetComponent<SphereCollider>();
				collider.isTrigger = true;
		}
		
		private void Start()
		{
				children = GetComponentsInChildren<IsoSprite>();
				if (hovering) {
						// Started by name because StopCoroutine by name in OnTriggerEnter can only
						// stop coroutines started this way.
						StartCoroutine("Hover");
				}
		}
		
		public void OnTriggerEnter(Collider other)
		{
				if (other.GetComponent<Player>() != null) {
						player = other.GetComponent<Player>();
						collected = true;
		    		  	StopCoroutine("Hover");
		    		  	StartCoroutine(Disappear(0.5f));
				}
		}
		
		private IEnumerator Hover()
		{
				var sprite = GetComponent<IsoSprite>();
				var t = 0f;
				float h = sprite.hover;
				while (true) {
						t += Time.deltaTime;
		    			// Bobs 0.075 up and down around the hover height it had at start.
		    			sprite.hover = h + Mathf.Sin(t / Mathf.PI * 6) * 0.075f;
						yield return null;		
				}
		}
		
		private IEnumerator Disappear(float d)
		{
				var sprite = GetComponent<IsoSprite>();
				var t = 0f;
				var h = sprite.hover;
		  		while (t < d) {
		    		t += Time.deltaTime;
		    		// Rise and fade both follow (t/d) squared, so motion starts slowly and speeds
		    		// up; children copy the parent alpha.
		    		sprite.hover = h + (t / d) * (t / d);
					sprite.alpha = 1 - (t / d) * (t / d);
					if (children != null) {
						for (int i = 0; i < children.Length; i++) {
							children[i].alpha = sprite.alpha;
						}
					}
		    		yield return null;
		  		}
				Destroy(this.gameObject, 1);
		}
}
