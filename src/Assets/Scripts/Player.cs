/*
 * Moves the player across an IsoMap. Update turns a left click outside the control areas, at most
 * every 0.25 s, into a map point kept off blocked tile edges. It asks PathFinder for a route and
 * restarts ConsumePath with it; MoveTo does the same for scripted moves that may cross unsafe
 * tiles. ConsumePath steers and animates the character along the waypoints. On reaching an unsafe
 * tile, it sets mistake and walks back to the last safe tile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[SelectionBase]
public class Player : Pausable {
	
	public IsoMap map;
	
	public bool blocked;
	
	[System.NonSerialized]
	public CrossWalk crossWalk;
	public TrafficLightCrossing crossing;
	
	public Transform torso;
	public Transform legs;
	
	public bool mistake;
	
	public Animation moveAnimations;
	
	private Quaternion lookingDirection;
	
	private bool turning = false;
	private bool locked = false;
	
	/// <summary>
	/// Asks for locked to be cleared when the current ConsumePath finishes.
	/// </summary>
	private bool unlock = false;
	
	/// <summary>
	/// Set by MoveTo so scripted routes may enter unsafe tiles; cleared when a route ends.
	/// </summary>
	private bool ignoreDanger = false;
	
	public AudioClip start;
	public AudioClip stop;
	public AudioClip[] bleeps;
	private bool playing = false;

	private float speed = 0;
	
	float lastUpdate = 0;
	public Rect trafficLightRect = new Rect(0,0,0,0);
	public Rect crossingRect = new Rect(0,0,0,0);
	
	// Use this for initialization
	void Start () {
		lookingDirection = transform.localRotation;
		
		moveAnimations.wrapMode = WrapMode.PingPong;
		moveAnimations.Play("Move");
		moveAnimations["Move"].speed = 0;
		moveAnimations["Turn"].speed = 0;
	}
	// Update is called once per frame
	void Update () {
		lastUpdate += Time.deltaTime;
		if(!locked && !paused && Input.GetMouseButton(0) && lastUpdate > 0.25f) {
			// The mouse position is divided by GUIMetrics.Scale so it compares with the fixed box
			// and the two rects in unscaled GUI units.
			if(!new Rect(GUIMetrics.Width - 192,GUIMetrics.Height - 197,137,142).Contains(Input.mousePosition/GUIMetrics.Scale) && 
			   !crossingRect.Contains(Input.mousePosition/GUIMetrics.Scale) &&
			   !trafficLightRect.Contains(Input.mousePosition/GUIMetrics.Scale) && !blocked)
			{
				lastUpdate = 0;
				RaycastHit hit;
				if(map.GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue))
				{
					Vector3 p = ClipPointToTile(map.transform.InverseTransformPoint(hit.point), 0.25f);
					List<Vector3> path = GetComponent<PathFinder>().FindPath(transform.position, map.transform.TransformPoint(p));
					
					
					if(path.Count > 0)
					{
						// Stopping by name first keeps a single ConsumePath running; this needs it
						// to be started by name as well.
						StopCoroutine("ConsumePath");
						StartCoroutine("ConsumePath", path);
					}
					if(Random.value > 0.99f)
						audio.PlayOneShot(bleeps[Random.Range(0,bleeps.Length)],4);
				}
			}
		}
		torso.rotation = lookingDirection * Quaternion.LookRotation(Vector3.left);
	}

	/// <summary>
	/// Lock stops walking and blocks clicks at once; Unlock defers release to the end of the
	/// current route, UnlockImmediate releases now.
	/// </summary>
	public void Lock()
	{
		this.locked = true;
		StopCoroutine("ConsumePath");
	}

	public void Unlock()
	{
		this.unlock = true;
	}

	public void UnlockImmediate()
	{
		this.locked = false;
	}

	public void MoveTo(Vector3 point)
	{
		this.ignoreDanger = true;
		Vector3 p = ClipPointToTile(map.transform.InverseTransformPoint(point), 0.25f);
		List<Vector3> path = GetComponent<PathFinder>().FindPath(transform.position, map.transform.TransformPoint(p));
		
		
		
		StopCoroutine("ConsumePath");
		if(path.Count > 0)
		{
			StartCoroutine("ConsumePath",path);
		}
	}

	/// <summary>
	/// Keeps the point inside its tile but at least margin from each edge shared with an unwalkable
	/// orthogonal tile; e.g. with margin 0.25 and the +x tile blocked, an x fraction of 0.9 becomes
	/// 0.75.
	/// </summary>
	private Vector3 ClipPointToTile(Vector3 point, float margin)
	{
		float minX = 0;
		float maxX = 1;
		
		float minY = 0;
		float maxY = 1;
		
		IsoMap.Tile t = map.GetTile((int)point.x, (int)point.z);
		float x = point.x%1;
		float z = point.z%1;
		IsoMap.Tile[] ts = new IsoMap.Tile[]{map.GetTile(t.x, t.y-1),
											 map.GetTile(t.x+1, t.y),
											 map.GetTile(t.x, t.y+1),
											 map.GetTile(t.x-1, t.y),
											 map.GetTile(t.x+1, t.y-1),
											 map.GetTile(t.x+1, t.y+1),
											 map.GetTile(t.x-1, t.y+1),
											 map.GetTile(t.x-1, t.y-1)};
		if(ts[0] != null)
		{
			if(!ts[0].walkable)
			{
				minY = margin;
			}
		}
		
		if(ts[1] != null)
		{
			if(!ts[1].walkable)
			{
				maxX = 1 - margin;
			}
		}
		
		if(ts[2] != null)
		{
			if(!ts[2].walkable)
			{
				maxY = 1 - margin;
			}
		}
		
		if(ts[3] != null)
		{
			if(!ts[3].walkable)
			{
				minX = margin;
			}
		}
		
		x = Mathf.Clamp(x,minX,maxX);
		z = Mathf.Clamp(z,minY,maxY);
		
		// Corner cases
		if(ts[4] != null)
		{
			// A blocked diagonal whose two flanking tiles are open leaves the edge clamps
			// unchanged, so only a point inside that corner square is pushed out on both axes.
			if(!ts[4].walkable && ts[0] != null && ts[1] != null)
			{
				if(ts[0].walkable && ts[1].walkable)
				{
					if(x > 1 - margin && z < margin)
					{
						x = 1 - margin;
						z = margin;
					}
				}
			}
		}
		
		if(ts[5] != null)
		{
			if(!ts[5].walkable && ts[1] != null && ts[2] != null)
			{
				if(ts[1].walkable && ts[2].walkable)
				{
					if(x > 1 - margin && z > 1 - margin)
					{
						x = 1 - margin;
						z = 1 - margin;
					}
				}
			}
		}
		
		if(ts[6] != null)
		{
			if(!ts[6].walkable && ts[2] != null && ts[3] != null)
			{
				if(ts[2].walkable && ts[3].walkable)
				{
					if(x < margin && z > 1 - margin)
					{
						x = margin;
						z = 1 - margin;
					}
				}
			}
		}
		
		if(ts[7] != null)
		{
			if(!ts[7].walkable && ts[3] != null && ts[0] != null)
			{
				if(ts[3].walkable && ts[0].walkable)
				{
					if(x < margin && z < margin)
					{
						x = margin;
						z = margin;
					}
				}
			}
		}
		
		return new Vector3(t.x + x, point.y, t.y + z);
	}
	void OnDrawGizmos() {
		if(path!=null)
		{
			Gizmos.DrawLine(transform.position, map.transform.TransformPoint(target));
			Gizmos.DrawSphere(map.transform.TransformPoint(target), 0.1f);
			if(path.Count > 0)
			{
				Gizmos.DrawLine(map.transform.TransformPoint(target), map.transform.TransformPoint(path[0]));
				
			}
			for(int i = 0; i < path.Count; i++)
			{
				if(i < path.Count - 1)
				{
					Gizmos.DrawLine(map.transform.TransformPoint(path[i]), map.transform.TransformPoint(path[i+1]));
				}
				Gizmos.DrawSphere(map.transform.TransformPoint(path[i]), 0.1f);
			}
		}
	}

	/// <summary>
	/// Shares its list with the running ConsumePath, so OnDrawGizmos shows the waypoints still
	/// left.
	/// </summary>
	private List<Vector3> path;

	private Vector3 target;

	// AI for character is done here
	IEnumerator ConsumePath(List<Vector3> path){
		// The first waypoint becomes the target. Later ones are taken within 0.25 of it, and the
		// loop ends when none remain and the target is within 0.1.
		this.path = path;
		target = new Vector3(path[0].x,path[0].y,path[0].z);
		path.RemoveAt(0);
		float distance = Vector3.Distance(transform.localPosition, target);
		float s = 0;
		if(!playing)
		{
			audio.PlayOneShot(start);
			audio.PlayScheduled(AudioSettings.dspTime+start.length);
		}
		playing = true;
		Vector3 velocity = Vector3.zero;
		IsoMap.Tile tile = map.GetTile((int)transform.localPosition.x,(int)transform.localPosition.z);
		IsoMap.Tile returnTile = null;
		// returnTile is where a retreat leads; afterwards it tracks the last tile both walkable
		// and safe.
		if(tile.walkable)
		{
			returnTile = tile;
		}
		while(path.Count > 0 || distance > 0.1f)
		{
			if(Vector3.Distance(transform.localPosition, target) <= 0.25f && path.Count > 0)
			{
				target = new Vector3(path[0].x,path[0].y,path[0].z);
				path.RemoveAt(0);
			}
			float dot = Vector3.Dot(transform.forward, (target - transform.localPosition).normalized);
			// Moving forward needs facing within about 41° of the target; s = 3·dot² then ranges
			// about 1.69 to 3 and is also the turn rate in rad/s. Otherwise the body turns in
			// place at 5 rad/s.
			if(dot > 0.75)
			{
				s = dot*dot*3;
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(target - transform.localPosition, Vector3.up), s/1 * Time.deltaTime * Mathf.Rad2Deg);
				if(turning)
				{
					turning = false;
					moveAnimations.Play("Move", PlayMode.StopAll);
					moveAnimations["Turn"].speed = 0;
				}
			}
			else
			{
				s = 0;
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(target - transform.localPosition, Vector3.up), 5 * Time.deltaTime * Mathf.Rad2Deg);
				if(!turning)
				{
					turning = true;
					moveAnimations.Play("Turn", PlayMode.StopAll);
					moveAnimations["Turn"].speed = 1;
				}
			}
			if(dot > 0.95f)
			{
				lookingDirection = Quaternion.RotateTowards(lookingDirection, Quaternion.LookRotation(target - transform.localPosition, Vector3.up), 0.1f * Time.deltaTime * Mathf.Rad2Deg);
			}
			// On the last leg speed eases toward 0 once it exceeds the remaining distance, so the
			// character slows into the final point.
			if(path.Count == 0 && speed > distance)
			{
				speed = Mathf.Lerp(speed,0,Time.deltaTime*3);
			}
			else
			{
				speed = Mathf.Lerp(speed, 1, Time.deltaTime*1.5f);
			}
			velocity = transform.forward*s*Time.deltaTime*speed;
			Vector3 newPosition = transform.localPosition + velocity;


			IsoMap.Tile newTile = map.GetTile((int)newPosition.x,(int)newPosition.z);
			// Without ignoreDanger an unsafe tile aborts the step. It sets mistake, locks input
			// with a deferred unlock, and replaces this coroutine with a one-point route to
			// returnTile's centre.
			if(ignoreDanger || newTile.safe)
			{
				transform.localPosition = newPosition;
				tile = newTile;
				if(tile.walkable && tile.safe)
				{
					returnTile = tile;
				}
			}
			else
			{
				List<Vector3> returnPath = new List<Vector3>();
				returnPath.Add(new Vector3(returnTile.x + 0.5f, map.GetHeightAt(returnTile.x + 0.5f, returnTile.y + 0.5f), returnTile.y + 0.5f));
				mistake = true;
				locked = true;
				unlock = true;
				StartCoroutine("ConsumePath", returnPath);
				yield break;
			}
			distance = Vector3.Distance(transform.localPosition, target);
			moveAnimations["Move"].speed = 50*velocity.magnitude;
			yield return null;
		}
		playing = false;
		audio.Stop();
		audio.PlayOneShot(stop);
		moveAnimations["Move"].speed = 0;
		moveAnimations["Turn"].speed = 0;
		ignoreDanger = false;
		// Applies a pending Unlock now that walking has stopped.
		locked = unlock ? false : locked;
		unlock = false;
		path = null;
	}
}
