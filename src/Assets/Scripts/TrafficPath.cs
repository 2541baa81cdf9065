/*
 * Holds a directed waypoint graph for traffic, with each link stored as an index into waypoints.
 * The editor functions add and remove waypoints and one-way connections. The runtime queries pick
 * a next waypoint at random, compute lane-offset positions and choose starting points. Because
 * links are indices, removing a waypoint renumbers every link above it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TrafficPath {
	
	[System.Serializable]
	public class Waypoint {
		public Vector3 position;
		public List<int> links;
		public float offset = 1f;
	
		public Waypoint(Vector3 position) {
			this.position = position;
			this.links = new List<int>();
		}
	}

	public List<Waypoint> waypoints;
	
	#region Editor Functions
	public Waypoint AddWayPoint(Vector3 position) {
		Waypoint waypoint = new Waypoint(position);
		
		waypoints.Add(waypoint);
	
		return waypoint;
	}
	
	public void RemoveWayPoint(Waypoint waypoint) {
		int index = waypoints.IndexOf(waypoint);

		// Links to the removed index are dropped, then higher indices shift down by one to match
		// the list after removal. For example, removing index 2 turns a link 3 into 2.
		for (int i = 0; i < waypoints.Count; i++) {
			Waypoint point = waypoints[i];
			point.links.Remove(index);
			
			for (int j = 0; j < point.links.Count; j++) {
				if (point.links[j] > index) {
					point.links[j]--;
				}
			}
		}
		
		waypoints.Remove(waypoint);
	}
	
	public void AddConnection(Waypoint from, Waypoint to) {
		// Removing the reverse link first keeps each pair joined in one direction only.
		RemoveConnection(to, from);
		
		int toIndex = waypoints.IndexOf(to);
		
		if (!from.links.Contains(toIndex)) {
			from.links.Add(toIndex);
		}
	}
	
	public void RemoveConnection(Waypoint from, Waypoint to) {
		int toIndex = waypoints.IndexOf(to);
		
		if (from.links.Contains(toIndex)) {
			from.links.Remove(toIndex);
		}
	}
	
	#endregion
	
	public List<Waypoint> GetConnectedWaypoints(Waypoint from) {
		List<Waypoint> connected = new List<Waypoint>(from.links.Count);
		
		for (int i = 0; i < from.links.Count; i++) {
			connected.Add(waypoints[from.links[i]]);
		}
		
		return connected;
	}
	
	public Waypoint GetRandomConnectedWaypoint(Waypoint from, Waypoint to) {
		int fromIndex = waypoints.IndexOf(from);
		
		int toIndex = waypoints.IndexOf(to);
		
		List<Waypoint> pool = new List<Waypoint>();
		
		// Candidates are to's outgoing links plus every waypoint linking into to, except from, so
		// travel can follow a link either way. It returns null at a dead end.
		for (int i = 0; i < to.links.Count; i++) {
			if (to.links[i] != fromIndex) {
				pool.Add(waypoints[to.links[i]]);
			}
		}
		
		for (int i = 0; i < waypoints.Count; i++) {
			if (waypoints[i].links.Contains(toIndex)) {
				if (waypoints[i] != from) {
					pool.Add(waypoints[i]);
				}
			}	
		}
		
		if (pool.Count > 0) {
			return pool[Random.Range(0, pool.Count)];
		} else {
			return null;
		}
	}
	
	public Vector3 GetOffsetPosition(Waypoint from, Waypoint to, bool start = false) {
		Vector3 position1 = from.position;
		Vector3 position2 = to.position;
		
		Vector3 offsetVector;
		float offsetDirection = start ? from.offset : to.offset;
		
		// The cross product with up gives the side of the segment, and offset sets the distance
		// and sign. The result is also moved 2 units against the from-to direction.
		offsetVector = offsetDirection * Vector3.Cross(position2-position1, Vector3.up).normalized;
		offsetVector -= 2 * (position2-position1).normalized;
		
		if (start) {
			return from.position + offsetVector;
		} else {
			return to.position + offsetVector;
		}
	}
	
	List<Waypoint> startingPoints;
	public Waypoint GetStartingPoint() {
		
		// Starting points are computed once and cached. They are the waypoints whose outgoing and
		// incoming links total exactly 1, which are the ends of the graph.
		if (startingPoints == null) {
			startingPoints = new List<Waypoint>();
			
			waypoints.ForEach(waypoint => {
				int connections = waypoint.links.Count;
				
				if (connections <= 1) {
					int index = waypoints.IndexOf(waypoint);
					
					for (int i = 0; i < waypoints.Count && connections <= 1; i++) {
						if (waypoints[i].links.Contains(index)) {
							connections++;
						}
					}
					
					if (connections == 1) {
						startingPoints.Add(waypoint);	
					}
				}
			});
		}
		
		if (startingPoints.Count > 0) {
			return startingPoints[Random.Range(0, startingPoints.Count)];
		} else {
			return null;
		}
	}
	
	public Waypoint GetRandomPoint() {
		return waypoints[Random.Range(0, waypoints.Count)];
	}
}
