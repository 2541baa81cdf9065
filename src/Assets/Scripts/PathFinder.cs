/*
 * Plans a walking route across an IsoMap's tiles, in map-local space. FindPath runs A* with
 * straight-line step cost and heuristic. buildPath turns the resulting parent links into
 * tile-centre waypoints, and SimplifyPath thins them. If the goal is not reached within maxDepth
 * steps and maxDistance cost, the route ends at the closed tile nearest the goal.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathFinder : MonoBehaviour {
	
	public IsoMap map;
	
	public float maxDistance = 100;
	public int maxDepth = 8;
	
	/// <summary>
	/// Perpendicular distance, in tile units, a waypoint may stray from a straight segment before
	/// SimplifyPath keeps it.
	/// </summary>
	private static float EPSILON = 0.7f;
	/// <summary>
	/// Only the first four pairs are read, the orthogonal steps (y-1, x+1, y+1, x-1); diagonals are
	/// computed in GetAvailableNeighbourNodes.
	/// </summary>
	private int[] xOffsets = new int[]{0, 1, 0,-1, 1,-1,-1, 1};
	private int[] yOffsets = new int[]{-1, 0, 1, 0, 1, 1,-1,-1};
	
	public List<Vector3> FindPath(Vector3 from, Vector3 to)
	{
		if(map != null)
		{
			//		 Convert world-space to local-space
			from = map.transform.InverseTransformPoint(from);
			to = map.transform.InverseTransformPoint(to);
			
			List<IsoMap.Tile>	closed 	= new List<IsoMap.Tile>();
			List<IsoMap.Tile>	open	= new List<IsoMap.Tile>();
			
			Dictionary<IsoMap.Tile, IsoMap.Tile>	path	= new Dictionary<IsoMap.Tile, IsoMap.Tile>();
			Dictionary<IsoMap.Tile, int> 			d		= new Dictionary<IsoMap.Tile, int>();
			Dictionary<IsoMap.Tile, float>			g		= new Dictionary<IsoMap.Tile, float>();
			Dictionary<IsoMap.Tile, float>			f		= new Dictionary<IsoMap.Tile, float>();
			
			// Tiles come from truncating x and z; an unwalkable goal yields an empty list.
			IsoMap.Tile start = map.GetTile((int)from.x,(int)from.z);
			IsoMap.Tile goal = map.GetTile((int)to.x,(int)to.z);
			
			if(!goal.walkable)
			{
				return new List<Vector3>();
			}
			
			open.Add(start);
			d[start] = 0;
			
			g[start] = 0;
			f[start] = g[start] + distance(start, goal);
			
			while(open.Count > 0)
			{
				open.Sort((x,y)=>(f[x]>f[y])?1:((f[x]<f[y])?-1:0));
				
				IsoMap.Tile current = open[0];
				open.RemoveAt(0);
				closed.Add(current);
				if(current == goal)
				{	
					if(g[current] < maxDistance)
					{
						return buildPath(path, start, goal, from, to, true);
					}		
					else{
						break;
					}
				}
				
				if(d[current] < maxDepth)
				{
					GetAvailableNeighbourNodes(map, current, closed).ForEach((neighbour) => { 
						float newG = g[current] + distance(current, neighbour); 
						// A neighbour gets parent, depth and cost when first seen or when this
						// route to it is cheaper.
						if(!open.Contains(neighbour) || newG < g[neighbour])
						{
							path[neighbour] = current;
							d[neighbour] = d[current] + 1;
							g[neighbour] = newG;
							f[neighbour] = newG + distance(neighbour, goal);
							if(!open.Contains(neighbour))
							{
								open.Add(neighbour);
							}
						}
					});
				} 
			}
			
			// f - g is the straight-line distance to the goal, so the closed tile nearest the goal
			// comes first, skipping any whose cost exceeds maxDistance.
			closed.Sort((x,y)=>(f[x]-g[x]>f[y]-g[y])?1:((f[x]-g[x]<f[y]-g[y])?-1:0));
			
			int iNearest = 0;
			for(; iNearest < closed.Count && g[closed[iNearest]] > maxDistance; iNearest++);
			if(iNearest < closed.Count)
			{
				return buildPath(path, start, closed[iNearest], from, to, false);
			}
			
			return new List<Vector3>();
		}
		return null;
	}
	
	private float distance(IsoMap.Tile from, IsoMap.Tile to)
	{
		float dx = to.x - from.x;
		float dy = to.y - from.y;
		
		return Mathf.Sqrt(dx*dx+dy*dy);
	}
	
	
	
	/// <summary>
	/// A diagonal is offered only when both orthogonal tiles beside it are walkable, so routes
	/// never cut a blocked corner.
	/// </summary>
	public List<IsoMap.Tile> GetAvailableNeighbourNodes(IsoMap map, IsoMap.Tile tile, 
	                                                    List<IsoMap.Tile> closed)
	{
		List<IsoMap.Tile> neighbours = new List<IsoMap.Tile>();
		
		IsoMap.Tile[] ts = new IsoMap.Tile[4];
		IsoMap.Tile   t = null;
		
		for(int i = 0; i < 4; ++i)
		{	
			ts[i] = t = map.GetTile(tile.x + xOffsets[i], tile.y + yOffsets[i]);
			
			// Check if neighbour is walkable and is not on closed list
			if(t != null && t.walkable && !closed.Contains(t))
			{
				neighbours.Add(t);
			}
		}
		
		if(ts[0] != null && ts[0].walkable)
		{
			if(ts[1] != null && ts[1].walkable)
			{
				t = map.GetTile(tile.x + 1,tile.y - 1);
				
				if(t != null && t.walkable && !closed.Contains(t))
				{
					neighbours.Add(t);
				}
				
			}
			
			if(ts[3] != null && ts[3].walkable)
			{
				t = map.GetTile(tile.x - 1,tile.y - 1);
				
				if(t != null && t.walkable && !closed.Contains(t))
				{
					neighbours.Add(t);
				}
			}
		}
		
		if(ts[2] != null && ts[2].walkable)
		{
			
			if(ts[1] != null && ts[1].walkable)
			{
				t = map.GetTile(tile.x + 1,tile.y + 1);
				
				if(t != null && t.walkable && !closed.Contains(t))
				{
					neighbours.Add(t);
				}
				
			}
			
			if(ts[3] != null && ts[3].walkable)
			{
				t = map.GetTile(tile.x - 1,tile.y + 1);
				
				if(t != null && t.walkable && !closed.Contains(t))
				{
					neighbours.Add(t);
				}
			}
		}
		
		return neighbours;
	}
	
	
	/// <summary>
	/// Emits from, then the centres of the tiles between start and goal at map height, then to.
	/// When walkable is false, the goal tile's centre is kept and to is dropped.
	/// </summary>
	public List<Vector3> buildPath(Dictionary<IsoMap.Tile, IsoMap.Tile> path, IsoMap.Tile start, IsoMap.Tile goal, Vector3 from, Vector3 to, bool walkable)
	{
		IsoMap.Tile current = goal;
		
		List<IsoMap.Tile> indexPath = new List<IsoMap.Tile>();
		while(current != start)
		{
			indexPath.Add(current);
			current = path[current];
		}
		indexPath.Add(current);
		
		var waypoints = new List<Vector3>(indexPath.Count);
		
		indexPath.Reverse();
		
		waypoints.Add(from);
		for(int i = 0; i < indexPath.Count; ++i)
		{
			if(i != 0 && (i != indexPath.Count - 1 || !walkable))
			{
				waypoints.Add(new Vector3(indexPath[i].x + 0.5f, map.GetHeightAt(indexPath[i].x + 0.5f, indexPath[i].y + 0.5f), indexPath[i].y + 0.5f));
			}
		}
		if(walkable)
			waypoints.Add(to);
		
		if(waypoints.Count > 0)
		{
			waypoints = SimplifyPath(waypoints);
		}
		
		return waypoints;
	}
	
	/// <summary>
	/// Douglas-Peucker thinning: if the point farthest from the end-to-end line lies beyond
	/// EPSILON, split there and recurse; otherwise keep only the two ends.
	/// </summary>
	private List<Vector3> SimplifyPath(List<Vector3> waypoints)
	{
		int iMax = 0;
		float maxErr = 0;
		Vector3 p1 = waypoints[0];
		Vector3 p2 = waypoints[waypoints.Count - 1];
		
		for(int i = 1; i < waypoints.Count - 1; ++i)
		{
			// Cross length over segment length is the perpendicular distance; e.g. ends (0,0,0)
			// and (2,0,0) with (1,0,0.2) give 0.2, so that point is dropped.
			float err = Vector3.Cross(waypoints[i] - p1,waypoints[i] - p2).magnitude / (p2 - p1).magnitude;
			if(err > maxErr)
			{
				iMax = i;
				maxErr = err;
			}
		}
		
		List<Vector3> res;
		if(maxErr > EPSILON)
		{	
			List<Vector3> r1 = SimplifyPath(waypoints.GetRange(0, iMax + 1));
			List<Vector3> r2 = SimplifyPath(waypoints.GetRange(iMax,waypoints.Count - iMax));
			
			// The split point ends r1 and starts r2, so r1's copy is removed.
			res = r1.GetRange(0, r1.Count - 1);
			res.AddRange(r2);
			
		}
		else
		{
			res = new List<Vector3>();
			res.Add(waypoints[0]);
			res.Add(waypoints[waypoints.Count - 1]);
		}
		
		return res;
	}
}
