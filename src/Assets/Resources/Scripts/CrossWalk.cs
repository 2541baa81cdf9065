/*
 * A crosswalk zone that tells cars whether the player is on it and walks the player across. A
 * player entering sets Occupied and links the crosswalk to the player. Cars that enter while it is
 * occupied are remembered, and when the player leaves, each gets an OnTriggerExit, which clears
 * its blocked flag. StartCrossing lets only one Cross run at a time: it locks the player, moves
 * them to the nearer end, then the farther one, and unlocks them. ExecuteInEditMode with Update
 * keeps the collider size in step with size while editing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
[ExecuteInEditMode]
public class CrossWalk : MonoBehaviour
{
		private bool occupied = false;
		private List<Car> cars;
		public IsoSprite[] messages;
		private IsoSprite message;
		private int messageIndex;

		public Vector3 size = new Vector3(5, 0.25f, 2);
		public Vector3 from;
		public Vector3 to;
		public Player player;
		private bool crossing;
		private BoxCollider boxCollider;

		public bool Occupied {
				get {
						return occupied;
				}
		}
	
		/**
		 * Note that you can set the size from the Inspector. It updates in-game.
		 */
		public void Awake ()
		{
				boxCollider = GetComponent<BoxCollider>();
				boxCollider.isTrigger = true;
				boxCollider.size = size;
				cars = new List<Car>();
		}

		public void OnTriggerEnter (Collider other)
		{
				var p = other.GetComponent<Player>();
				if (p != null) {
						player = p;
						player.crossWalk = this;
						occupied = true;
				} 
				var car = other.GetComponent<Car>();
				if (occupied && car != null && (!cars.Contains(car))) {
						cars.Add(car);
				}
		}

		public void OnTriggerExit (Collider other)
		{
				var p = other.GetComponent<Player>();
				if (p != null) {
						player.crossWalk = null;
						player = p;
						occupied = false;
						cars.ForEach((Car c) => {
							// Passing this crosswalk's own collider makes each car treat it as a
							// non-car trigger, which clears that car's blocked flag.
							c.OnTriggerExit(collider);
						});
				}
				var car = other.GetComponent<Car>();
				if (car != null) {
						cars.Remove(car);
				}
		}
    
		/**
		 * Manually start the crossing process.
		 */
		public void StartCrossing ()
		{
				if (!crossing) {
						StartCoroutine(Cross());
				}
		}

		public IEnumerator Cross ()
		{
				crossing = true;
				player.Lock ();
				var closest = Vector3.zero;
				var furthest = Vector3.zero;
				// from and to are local points; the end nearer the player becomes the first stop,
				// so the player crosses away from where they stand.
				if (Vector3.Distance (player.transform.position, transform.TransformPoint (from)) > Vector3.Distance (player.transform.position, transform.TransformPoint (to))) {
						closest = transform.TransformPoint (to);
						furthest = transform.TransformPoint (from);
				} else {
						closest = transform.TransformPoint (from);
						furthest = transform.TransformPoint (to);
				}
				player.MoveTo (closest);
				yield return new WaitForSeconds (1);
				player.MoveTo (furthest);
				player.Unlock ();
				// crossing stays true for two seconds after unlocking, so StartCrossing calls in
				// that window are ignored.
				yield return new WaitForSeconds (2);
				crossing = false;
		}
		
		public void Start ()
		{
		}

		public void Update ()
		{
				//we need to do this for edit mode
				boxCollider.size = size;
		}
		
		public void OnDrawGizmos()
		{
				// Gizmos use local space, so the box and the from and to spheres follow the
				// object's transform.
				Gizmos.matrix = transform.localToWorldMatrix;
				Gizmos.DrawWireCube(Vector3.zero, size);
				Gizmos.DrawSphere(from, 0.1f);
				Gizmos.DrawSphere(to, 0.1f);				
		}
}
