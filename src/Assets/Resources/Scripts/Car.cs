/*
 * Drives a car along a chain of waypoints in the map's traffic network. InitLocation must run
 * before Start: it picks a start waypoint and a first target and places the car, and Start
 * launches Move only if a target was found. The trigger callbacks on the car's field-of-view box
 * record cars it may meet and whether a crosswalk or light blocks it. Move reads that shared state
 * each frame to brake, slow or speed up, steer toward the target and choose the next waypoint.
 * When there is no next waypoint, the car coasts for two seconds and is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Car : MonoBehaviour
{
		public IsoMap map;
		private BoxCollider fov;
		private TrafficPath.Waypoint from;
		private TrafficPath.Waypoint to;
		private Vector3 fromPosition;
		private Vector3 toPosition;
		private float velocity;
		private float acceleration;
		private static float MAX_SPEED = 2.5f;
		private static float MIN_SPEED = 1.5f;
		private static float SPEED_DROPOFF_THRESHOLD = 5f;
		public Color[] colors;
		private List<Car> colliders = new List<Car>();
		private bool blocked = false;
		
		public AudioClip horn;
		
		public float Velocity {
			get {
				return velocity;
			}
		}
		
		private void Start()
		{			
				// Takes the second BoxCollider on the object as the field-of-view trigger that
				// Move resizes with speed, so the object needs at least two BoxColliders or this
				// index throws.
				fov = GetComponents<BoxCollider>()[1];
				if (to != null) {
					StartCoroutine(Move());
				}

				// Random.Range with int bounds excludes the upper bound, so every entry of colors
				// can be picked; colors must not be empty.
				GetComponentInChildren<Renderer>().material.SetColor("_PaintColor", colors[Random.Range(0, colors.Length)]);
		}
		/// <summary>
		/// Move turns by velocity / cornerRadius radians per second, so a smaller radius turns
		/// faster; Move recomputes it at each waypoint.
		/// </summary>
		private float cornerRadius = 1.0f;

		public void InitLocation(bool random = false)
		{
				if (map != null) {
					if (random) {
						from = map.traffic.GetRandomPoint();	
					} else {
						from = map.traffic.GetStartingPoint();
					}
					// Passing null as the previous point lets the network choose any waypoint
					// connected to from; if it returns null the car stays unplaced and Start never
					// moves it.
					to = map.traffic.GetRandomConnectedWaypoint(null, from);
					if (to != null) {
							// The true and false offset positions give the start and end of the
							// lane segment, and both are raised 0.2 above the map.
							fromPosition = map.transform.TransformPoint(map.traffic.GetOffsetPosition(from, to, true));
							fromPosition.y += 0.2f;
							toPosition = map.transform.TransformPoint(map.traffic.GetOffsetPosition(from, to, false));
							toPosition.y += 0.2f;
							transform.position = fromPosition;
							transform.rotation = Quaternion.LookRotation((toPosition - transform.position), Vector3.up);
					}
				}
		}
		
		public void SetRandom()
		{
				// t lies in [0.2, 0.5), so the car sits 20% to 50% of the way along its first
				// segment; for example, Random.value 0.5 gives t = 0.35.
				var t = 0.2f + Random.value * 0.3f;
				transform.position = fromPosition + t * (toPosition - fromPosition);
		}
		
		private void Update()
		{
				audio.mute = !Sound.instance.SoundEnabled;	
		}
		
		public void OnTriggerEnter(Collider other)
		{
				var otherCar = other.GetComponent<Car>();
				if (otherCar != null) {
						var pos1 = transform.position;
						var vel1 = velocity * transform.forward;
						var pos2 = otherCar.transform.position;
						var vel2 = otherCar.Velocity * otherCar.transform.forward;
						var pos3 = transform.position;
						var pos4 = otherCar.transform.position;
						// A car ahead heading roughly the same way is tracked at once; otherwise
						// it is tracked only if the two straight paths meet at a point both cars
						// are still moving toward.
						if (Vector3.Dot(transform.forward, otherCar.transform.forward) > 0 &&
							Vector3.Dot(transform.forward, pos2 - pos1) > 0) {
							colliders.Add(otherCar);
						} else {
							var isCol = Math3d.ClosestPointsOnTwoLines(out pos3, out pos4, pos1, vel1, pos2, vel2);
							if (isCol && Vector3.Dot(pos3 - pos1, vel1) > 0 && Vector3.Dot(pos4 - pos2, vel2) > 0) {
								colliders.Add(otherCar);
							}
						}
				} else {
						var crossWalk = other.GetComponent<CrossWalk>();
						if (crossWalk != null) {
								// Blocking is taken from the crosswalk only when the car is more
								// than 2.5 away or already slower than 2.0; a fast, close car
								// keeps its current blocked state and drives through.
								if (Vector3.Distance(crossWalk.transform.position, transform.position) > 2.5f || velocity < 2.0f) {
									blocked = crossWalk.Occupied;
								} else {
								}
						}
						var crossing = other.GetComponent<TrafficLightCrossing>();
						if (crossing != null) {
								if (Vector3.Distance(crossing.transform.position, transform.position) > 2.5f || velocity < 2.0f) {
									blocked = crossing.On;
								}								
						}
				}
		}
		
		public void OnTriggerExit(Collider other)
		{
				var car = other.GetComponent<Car>();
				if (car != null) {
						colliders.Remove(car);
				} else {
						// Leaving any trigger that isn't a car clears blocked, whichever trigger
						// it was.
						blocked = false;
				}
		}
		
		private IEnumerator Move()
		{
				while (to != null) {
					var target = Quaternion.LookRotation(toPosition - transform.position, Vector3.up);
					var dist = Vector3.Distance(transform.position, toPosition);
					var angle = Quaternion.Angle(transform.rotation, target);
					var givingWay = false;
					// Cars destroyed while still listed compare equal to null in Unity and are
					// dropped before use.
					colliders.RemoveAll((Car car) => car == null);
					colliders.ForEach((Car car) => {						
							var pos1 = transform.position;
							var vel1 = velocity * transform.forward;
							var pos2 = car.transform.position;
							var vel2 = car.Velocity * car.transform.forward;
							// A car in front heading within about 63 degrees of this one (dot
							// above 0.45) always makes this car give way.
							if (Vector3.Dot(transform.forward, car.transform.forward) > 0.45f) {
								if (Vector3.Dot(transform.forward, (pos2 - pos1).normalized) > 0.45f) {
									givingWay = true;
									return;	
								}
							} 
							var pos3 = transform.position;
							var pos4 = car.transform.position;
							var isCol = Math3d.ClosestPointsOnTwoLines(out pos3, out pos4, pos1, vel1, pos2, vel2);
							if (isCol && Vector3.Dot(pos3 - pos1, vel1) > 0 && Vector3.Dot(pos4 - pos2, vel2) > 0) {
								// Where paths cross, the car that would reach the meeting point
								// later gives way. Time is distance over speed, with speed floored
								// at 0.1; for example, 3 away at speed 1 (3 s) yields to 2 away at
								// speed 2 (1 s).
								if ((pos3 - pos1).magnitude / Mathf.Max(0.1f, vel1.magnitude) > (pos4 - pos2).magnitude / Mathf.Max(0.1f, vel2.magnitude)) {
									givingWay = true;
								}
							} 
					});
					// Order of checks: giving way or blocked brakes at 5.5 per second squared.
					// Otherwise the car slows at 1 while turning or within 5 of the target, but
					// only above MIN_SPEED; in all other cases it speeds up at 1.
					if (givingWay || blocked) {
						acceleration = -5.5f;
					} else if ((angle > 0 || dist < SPEED_DROPOFF_THRESHOLD) && velocity > MIN_SPEED) {
						acceleration = -1;
					} else {
						acceleration = 1;
					}
					velocity = Mathf.Clamp(velocity + acceleration * Time.deltaTime, 0, MAX_SPEED);
					// The radian turn rate is converted to degrees for RotateTowards, so a stopped
					// car does not turn.
					transform.rotation = Quaternion.RotateTowards(transform.rotation, target, velocity / cornerRadius * Time.deltaTime * Mathf.Rad2Deg);
					transform.position += transform.forward * velocity * Time.deltaTime;
					// The view box reaches further ahead with speed: at 2.5 it is centred 1.5
					// ahead and is 2 long.
					fov.center = new Vector3(0, 0, 1 + velocity * 0.2f);
					fov.size = new Vector3(3, 1, 1 + velocity * 0.4f);
					// The car advances within 0.1 of the target without snapping to it, so any
					// small overshoot carries into the next segment.
					if (Vector3.Distance(transform.position, toPosition) < 0.1f) {
							var next = map.traffic.GetRandomConnectedWaypoint(from, to);
							if (next != null) {
									var nextPosition = map.transform.TransformPoint(map.traffic.GetOffsetPosition(to, next, false));
									var turnEndPosition = map.transform.TransformPoint(map.traffic.GetOffsetPosition(to, next, true));
									Vector3 pos1, pos2;
									// The corner radius is the distance from the reached point to
									// where the incoming and outgoing lane lines come closest, so
									// a wider turn steers more slowly.
									Math3d.ClosestPointsOnTwoLines(out pos1, out pos2, fromPosition, toPosition - fromPosition, turnEndPosition, nextPosition - turnEndPosition);
									cornerRadius = (pos1 - toPosition).magnitude;
									from = to;
									fromPosition = toPosition;
									to = next;
									toPosition = nextPosition;
									toPosition.y += 0.25f;
									yield return null;
							} else {
									// Clearing to ends the loop after the wait, while Coast keeps
									// the last velocity until the object is destroyed two seconds
									// later.
									to = null;
									StartCoroutine(Coast());
									yield return new WaitForSeconds(2);
									Destroy(this.gameObject);
							}
					} else {
							yield return null;
					}					
				}
		}
		
		private IEnumerator Coast()
		{
				while (true) {
					transform.position += transform.forward * velocity * Time.deltaTime;
					yield return null;
				}
		}
}
