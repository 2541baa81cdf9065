/*
 * Builds and maintains a tile-grid terrain mesh in which every tile is a quad on the XZ plane,
 * with corner heights averaged from the neighbouring tiles and two UV layers taken from cells of a
 * texture atlas. Start fills the row-major tile array and calls generateMesh. generateMesh has
 * every Tile append its quads to the shared vertex, normal, UV and triangle lists, then computes
 * the corner normals. Tiles later edit those lists through ListProxy views indexed by their
 * location, and call Invalidate. Update copies the lists into the Mesh once per frame.
 * Deserialization only flags a rebuild, which Update then performs.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
[RequireComponent(typeof(MeshCollider))]
[RequireComponent(typeof(MeshFilter))]
public class IsoMap : MonoBehaviour, ISerializationCallbackReceiver
{
	/// <summary>
	/// Grid size in tiles; the tiles array must hold width*height entries, indexed x + y*width.
	/// </summary>
	public int width = 1, height = 1;
	/// <summary>
	/// Atlas size in cells; a tile index n selects column n % tileMapWidth.
	/// </summary>
	public int tileMapWidth = 8, tileMapHeight = 8;
	MeshFilter meshFilter;
	MeshRenderer meshRenderer;
	MeshCollider meshCollider;
	Mesh mesh;
	/// <summary>
	/// These lists are rebuilt by generateMesh rather than serialized, and tiles write into them
	/// through ListProxy views.
	/// </summary>
	[System.NonSerialized]
	public List<Vector3> vertices;
	[System.NonSerialized]
	public List<Vector2> uv;
	[System.NonSerialized]
	public List<Vector2> uv2;
	[System.NonSerialized]
	public List<int> triangles;
	[System.NonSerialized]
	public List<Vector3> normals;
	bool started = false;
	[SerializeField]
	protected Tile[] tiles;
	/// <summary>
	/// valid is false while the lists hold changes not yet copied to the mesh; refreshTriangles
	/// marks a change in quad count; rebuild is set after deserialization.
	/// </summary>
	bool valid = false;
	bool refreshTriangles = false;
	bool rebuild = false;
	
	public GameObject sprites;
	public TrafficPath traffic;
	
	void Awake()
	{
	
	}
	
	// Use this for initialization
	void Start ()
	{
		// Marks that Start has run, so OnAfterDeserialize only schedules a rebuild once the mesh
		// exists.
		started = true;
		// When final is set, no mesh, material or collider is created here, and Update leaves the
		// mesh alone as well.
		if (!final)
		{
			mesh = new Mesh();
			// The vertex arrays are reassigned whenever a tile is invalidated.
			mesh.MarkDynamic();
			MeshRenderer mr = GetComponent<MeshRenderer>();
			// The material must be assigned before generateMesh, because Tile.Build reads its
			// mainTexture size.
			mr.material = Resources.Load<Material>("isoMap");
			mr.castShadows = false;
			// A size mismatch regenerates with old size 0 by 0, so every tile is new at height 0;
			// e.g. 4 saved tiles for a 3 by 2 map give 6 fresh tiles.
			if (tiles == null || tiles.Length != width * height)
			{
				generateTileData(0,0);
			}
			generateMesh();
			
			meshFilter = GetComponent<MeshFilter>();
			meshCollider = GetComponent<MeshCollider>();
			
			meshFilter.sharedMesh = mesh;
			
			updateColliderMesh();
		}
		if (sprites == null)
		{
			sprites = new GameObject();
			sprites.name = "sprites";
			sprites.transform.parent = transform;
			sprites.transform.localPosition = Vector3.zero;
		}
		
		if (traffic == null)
		{
			traffic = new TrafficPath();
		}
	}
	
	public bool final = false;
	bool updateCollider = false;
	void Update ()
	{
		// Tile edits only change the lists; the lists reach the mesh here, at most once per frame.
		if (!valid && !final)
		{
			if (rebuild)
			{
				rebuild = false;
				generateMesh();
			}
			// When the quad count changed, the mesh is cleared first so the new triangle list
			// never refers to vertices missing from the old arrays; otherwise the triangles are
			// kept and only the per-vertex arrays are replaced.
			if (refreshTriangles)
			{
				mesh.Clear();
				mesh.vertices = vertices.ToArray();
				mesh.uv = uv.ToArray();
				mesh.uv2 = uv2.ToArray();
				mesh.triangles = triangles.ToArray();
				// These are the corner normals written by UpdateNormals, and they replace the ones
				// from RecalculateNormals in generateMesh.
				mesh.normals = normals.ToArray();
				refreshTriangles = false;
			}
			else
			{
				mesh.vertices = vertices.ToArray();
				mesh.uv = uv.ToArray();
				mesh.uv2 = uv2.ToArray();
				mesh.normals = normals.ToArray();
			}
			meshFilter.sharedMesh = mesh;
			if (updateCollider)
			{
				updateColliderMesh();
				updateCollider = false;
			}
			valid = true;
		}
	}
	
	/// <summary>
	/// Call after changing width or height, passing the old sizes so overlapping tiles keep their
	/// place; e.g. growing 2 by 2 to 3 by 2 copies the four old tiles and adds column 2. Needs
	/// Start to have run on a map that is not final.
	/// </summary>
	public void UpdateDimensions(int oldWidth, int oldHeight)
	{
		generateTileData(oldWidth, oldHeight);
		generateMesh();
		meshFilter.sharedMesh = mesh;
		updateColliderMesh();
	}
	
	/// <summary>
	/// The collider is a flat rectangle at y = 0 covering the whole grid; tile heights are ignored.
	/// </summary>
	void updateColliderMesh()
	{
		Mesh collider = new Mesh();
		
		collider.vertices = new Vector3[]
		{
			new Vector3(0, 0, 0),
			new Vector3(0, 0, height),
			new Vector3(width, 0, height),
			new Vector3(width, 0, 0)
		};
		
		collider.triangles = new int[] {
			0, 1, 2, 0, 2, 3
		};
		
		meshCollider.sharedMesh = null;
		meshCollider.sharedMesh = collider;
	}
	
	/// <summary>
	/// Copies tiles from the overlap of the old and new rectangles, reading the old array with the
	/// old row width; cells outside the overlap get new tiles at height 0.
	/// </summary>
	public void generateTileData(int oldWidth, int oldHeight)
	{
		Tile[] oldTiles = tiles;
		tiles = new Tile[width*height];
		for(int h = 0; h < height; h++)
		{
			for(int w = 0; w < width; w++)
			{
				if (w < oldWidth && h < oldHeight)
				{
					tiles[w + h*width] = oldTiles[w + h*oldWidth];
				}
				else
				{
					tiles[w + h*width] = new Tile(w, h, 0, this);
				}
			}
		}
	}
	
	/// <summary>
	/// Uses two passes. The first assigns each tile its location as the running sum of earlier
	/// quads and builds it. The second computes normals, because a corner normal reads the
	/// rawNormals of neighbouring tiles, which exist only once every tile is built.
	/// </summary>
	void generateMesh()
	{
		vertices = new List<Vector3>(width*height*4);
		normals = new List<Vector3>(width*height*4);
		uv = new List<Vector2>(width*height*4);
		uv2 = new List<Vector2>(width*height*4);
		triangles = new List<int>(width*height*2*3);
		
		int location = 0;
		
		// Tiles must be built in array order so each tile's appended vertices start exactly at
		// location*4.
		for (int i = 0; i < tiles.Length; i++)
		{
			Tile p = tiles[i];
			p.location = location;
			p.map = this;
			p.Build();
			location += p.quads;
		}
		
		for (int i = 0; i < tiles.Length; i++)
		{
			Tile p = tiles[i];
			p.UpdateNormals();
		}
		
		// Clearing first keeps the new triangles from being checked against the old vertex count.
		mesh.Clear();
		mesh.vertices = vertices.ToArray();
		mesh.uv = uv.ToArray();
		mesh.uv2 = uv2.ToArray();
		mesh.triangles = triangles.ToArray();
		mesh.RecalculateNormals();
	}
	
	/// <summary>
	/// Returns null outside the grid; the neighbour checks in Tile rely on this.
	/// </summary>
	public Tile GetTile(int x, int y)
	{
		if (x < 0 || x >= width || y < 0 || y >= height)
		{
			return null;
		}
		return tiles[x + y*width];
	}
	
	/// <summary>
	/// Clamping makes corners on the border reuse the edge tiles' heights.
	/// </summary>
	public float GetTileHeight(int x, int y)
	{
		x = Mathf.Clamp(x, 0, width-1);
		y = Mathf.Clamp(y, 0, height-1);
		return GetTile(x, y).height;
	}
	
	/// <summary>
	/// A corner is shared by the four tiles around it, and its height is their mean; e.g. tile
	/// heights 0, 0, 2, 2 give 1.
	/// </summary>
	public float GetCornerHeight(int x, int y)
	{
		float tl = GetTileHeight(x-1, y-1),
			  tr = GetTileHeight(x-1, y),
			  bl = GetTileHeight(x, y-1),
			  br = GetTileHeight(x, y);
		return (tl+tr+bl+br)/4f;
	}
	
	/// <summary>
	/// Averages one raw normal from each of the four tiles around the corner, with out-of-range
	/// tiles clamped to the edge.
	/// </summary>
	public Vector3 GetCornerNormal(int x, int y)
	{
		Vector3 tl = GetTileNormal(x-1, y-1, 2),
			  tr = GetTileNormal(x-1, y, 1),
			  bl = GetTileNormal(x, y-1, 3),
			  br = GetTileNormal(x, y, 0);
		return (tl+tr+bl+br)/4f;
	}
	
	/// <summary>
	/// corner indexes rawNormals in the tile's vertex order, so the tile must already be built.
	/// </summary>
	public Vector3 GetTileNormal(int x, int y, int corner)
	{
		x = Mathf.Clamp(x, 0, width-1);
		y = Mathf.Clamp(y, 0, height-1);
		return GetTile(x, y).rawNormals[corner];
	}
	
	/// <summary>
	/// Returns 0 outside the grid. Inside, it blends the tile's four corner heights by the position
	/// within the tile; for a flat tile with every corner at 2, the difference terms cancel and the
	/// result is 2 everywhere.
	/// </summary>
	public float GetHeightAt(float x, float y)
	{
		int a = Mathf.FloorToInt(x);
		int b = Mathf.FloorToInt(y);
		Tile tile = GetTile(a, b);
		if (tile == null)
		{
			return 0;
		}
		float[] corners = tile.corners;
		// x and y become fractions from 0 to 1 within the tile.
		x -= a;
		y -= b;
		return (0.5f)*corners[0] +
				(0.5f)*corners[2] +
				(0.5f)*(x*(corners[3]-corners[0]) +
						(1-x)*(corners[1]-corners[2]) +
						y*(corners[1]-corners[0]) +
						(1-y)*(corners[3]-corners[2]));
	}
	
	/// <summary>
	/// The flags are OR-ed so a later call passing false cannot cancel a request that Update has
	/// not yet handled.
	/// </summary>
	public void Invalidate(bool refreshTriangles, bool updateCollider)
	{
		valid = false;
		this.updateCollider = this.updateCollider || updateCollider;
		this.refreshTriangles = this.refreshTriangles || refreshTriangles;
	}
	
	public void OnBeforeSerialize()
	{
	
	}
	
	public void OnAfterDeserialize()
	{
		if (tiles != null && tiles.Length == width * height)
		{
			for(int h = 0; h < height; h++)
			{
				for(int w = 0; w < width; w++)
				{
					// x and y are reset from the array position so they always match the row-major
					// layout.
					Tile p = tiles[w + h*width];
					p.x = w;
					p.y = h;
				}
			}
		}
		// Before Start has run nothing is scheduled, since Start builds the mesh itself.
		if (started && !final)
		{
			// The engine allows no component or material calls here: Update rebuilds the mesh.
			valid = false;
			rebuild = true;
		}
	}
	
	/// <summary>
	/// A single grid cell. Its height, atlas indices and flags are serialized; its mesh bookkeeping
	/// is rebuilt by Build.
	/// </summary>
	[System.Serializable]
	public class Tile
	{
		public int x, y;
		/// <summary>
		/// The number of quads this tile owns in the map lists: the top quad plus up to two wall
		/// quads.
		/// </summary>
		[System.NonSerialized]
		public int quads = 0;
		[System.NonSerialized]
		public IsoMap map;
		/// <summary>
		/// The index of this tile's first quad; its vertices start at location*4 and its triangle
		/// indices at location*6.
		/// </summary>
		[System.NonSerialized]
		public int location = 0;
		public bool safe = true;
		public bool walkable = false;
		
		public Tile(int x, int y, float height, IsoMap map)
		{
			this.height = height;
			this.x = x;
			this.y = y;
			this.map = map;
		}
		
		/// <summary>
		/// The neighbour at y-1, or null on the grid edge.
		/// </summary>
		public Tile TopLeft
		{
			get
			{
				return map.GetTile(x, y-1);
			}
		}
		
		public Tile TopRight
		{
			get
			{
				return map.GetTile(x-1, y);
			}
		}
		
		// The height of the tile on the lowest side
		public float height = 0;
		/// <summary>
		/// Atlas indices: entry 0 feeds the uv layer and entry 1 feeds uv2.
		/// </summary>
		public int[] tile = null;
		/// <summary>
		/// joins[1] and joins[2] gate the walls toward y+1 and x+1; a true entry suppresses the
		/// wall.
		/// </summary>
		public bool[] joins;
		/// <summary>
		/// Corner heights in vertex order: (x,y), (x,y+1), (x+1,y+1), (x+1,y).
		/// </summary>
		public float[] corners;
		[System.NonSerialized]
		public Vector3[] rawNormals;
		/// <summary>
		/// Record whether the wall toward x+1 (ql) or toward y+1 (qr) currently exists in the
		/// lists.
		/// </summary>
		bool ql, qr;
		
		ListProxy<Vector2> uv0, uv1;
		ListProxy<Vector3> vertices, normals;
		
		public int VertexCount
		{
			get
			{
				return 4;
			}
		}
		
		public int TriangleCount
		{
			get
			{
				return 2;
			}
		}

		/// <summary>
		/// Reads through the proxy, so location must match the lists.
		/// </summary>
		public Vector3 Position
		{
			get
			{
				return (vertices[0] + vertices[1] + vertices[2] + vertices[3])/4f;
			}
		}
		
		public Vector3[] Vertices
		{
			get
			{
				return new Vector3[] {vertices[0], vertices[1], vertices[2], vertices[3]};
			}
		}
		
		public void Deserialize()
		{
			vertices = new ListProxy<Vector3>(map.vertices, this, 4);
		}
	
		/// <summary>
		/// Appends this tile's quads to the map lists; location must already equal the number of
		/// quads appended before it. v is the index of the tile's first vertex.
		/// </summary>
		public void Build()
		{
			joins = new bool[] {true, true, true, true};
			corners = new float[] {map.GetCornerHeight(x, y),
						  map.GetCornerHeight(x, y+1),
						  map.GetCornerHeight(x+1, y+1),
						  map.GetCornerHeight(x+1, y)};
			
			if (tile == null || tile.Length != 2)
			{
				tile = new int[2];
			}
			
			int v = location*VertexCount;
			quads = 1;
			
			vertices = new ListProxy<Vector3>(map.vertices, this, 4);
			normals = new ListProxy<Vector3>(map.normals, this, 4);
			uv0 = new ListProxy<Vector2>(map.uv, this, 4);
			uv1 = new ListProxy<Vector2>(map.uv2, this, 4);

			map.vertices.AddRange(new Vector3[]{
				new Vector3(x, corners[0], y),
				new Vector3(x, corners[1], y+1),
				new Vector3(x+1, corners[2], y+1),
				new Vector3(x+1, corners[3], y)
			});
			
			// Each corner normal is the cross product of the edges to its two neighbours; on a
			// flat tile, corner 0 gives cross((0,0,1),(1,0,0)) = (0,1,0).
			rawNormals = new Vector3[]{
				Vector3.Normalize(Vector3.Cross(vertices[1]-vertices[0],vertices[3]-vertices[0])),
				Vector3.Normalize(Vector3.Cross(vertices[2]-vertices[1],vertices[0]-vertices[1])),
				Vector3.Normalize(Vector3.Cross(vertices[3]-vertices[2],vertices[1]-vertices[2])),
				Vector3.Normalize(Vector3.Cross(vertices[0]-vertices[3],vertices[2]-vertices[3]))
			};
			
			map.normals.AddRange(new Vector3[]{
				rawNormals[0],
				rawNormals[1],
				rawNormals[2],
				rawNormals[3]
			});
			
			// Atlas cells are counted left to right from the top row, and tileY flips to UV space;
			// with an 8 by 8 atlas, index 10 gives column 2, row 6, u = 0.25 and v = 0.75.
			int tileX = tile[0]%map.tileMapWidth;
			int tileY = map.tileMapHeight - (tile[0]-tileX)/map.tileMapWidth - 1;
			float u = (float)tileX/map.tileMapWidth;
			float v2 = (float)tileY/map.tileMapHeight;
			
			// UVs are pulled 2 texels inside the cell; a 256-texel-wide texture gives an offsetX
			// of 2/256.
			float offsetX = 2f/map.GetComponent<MeshRenderer>().sharedMaterial.mainTexture.width;
			float offsetY = 2f/map.GetComponent<MeshRenderer>().sharedMaterial.mainTexture.height;
			
			// The UV order follows the vertex order, so vertex 0 at (x,y) gets the cell's
			// upper-left corner.
			map.uv.AddRange(new Vector2[]{
				new Vector2(u + offsetX, v2 + 1f/map.tileMapHeight - offsetY),
				new Vector2(u + 1f/map.tileMapWidth - offsetX, v2 + 1f/map.tileMapHeight - offsetY),
				new Vector2(u + 1f/map.tileMapWidth - offsetX, v2 + offsetY),
				new Vector2(u + offsetX, v2 + offsetY)
			});
			
			tileX = tile[1]%map.tileMapWidth;
			tileY = map.tileMapHeight - (tile[1]-tileX)/map.tileMapHeight - 1;
			u = (float)tileX/map.tileMapWidth;
			v2 = (float)tileY/map.tileMapHeight;
			
			offsetX = 2f/map.GetComponent<MeshRenderer>().sharedMaterial.mainTexture.width;
			offsetY = 2f/map.GetComponent<MeshRenderer>().sharedMaterial.mainTexture.height;
			
			map.uv2.AddRange(new Vector2[]{
				new Vector2(u + offsetX, v2 + 1f/map.tileMapHeight - offsetY),
				new Vector2(u + 1f/map.tileMapWidth - offsetX, v2 + 1f/map.tileMapHeight - offsetY),
				new Vector2(u + 1f/map.tileMapWidth - offsetX, v2 + offsetY),
				new Vector2(u + offsetX, v2 + offsetY)
			});
			
			// The two triangles share the diagonal from vertex 0 to vertex 2.
			map.triangles.AddRange(new int[]{
				v,v+1,v+2,
				v,v+2,v+3
			});
			
			// A lower neighbour at y+1 gets a vertical wall from this tile's height down to its
			// own; v moves 4 vertices per quad.
			Tile t = map.GetTile(x, y+1);
			if (t != null && t.height < height && !joins[1])
			{
				v += VertexCount;
				
				map.vertices.AddRange(new Vector3[]{
					new Vector3(x, height, (y+1)),
					new Vector3(x, t.height, (y+1)),
					new Vector3(x+1, t.height, (y+1)),
					new Vector3(x+1, height, (y+1))
				});
				
				// Wall UVs span the whole texture from 0 to 1.
				map.uv.AddRange(new Vector2[]{
					new Vector2(0, 0),
					new Vector2(1, 0),
					new Vector2(1, 1),
					new Vector2(0, 1)
				});
				
				
				map.uv2.AddRange(new Vector2[]{
					new Vector2(0, 0),
					new Vector2(1, 0),
					new Vector2(1, 1),
					new Vector2(0, 1)
				});
				
				map.triangles.AddRange(new int[]{
					v,v+1,v+2,
					v,v+2,v+3
				});
				qr = true;
				quads++;
			}
			else
			{
				qr = false;
			}
			
			Tile r = map.GetTile(x+1, y);
			if (r != null && r.height < height && !joins[2])
			{
				v += VertexCount;
				
				map.vertices.AddRange(new Vector3[]{
					new Vector3(x+1, height, (y+1)),
					new Vector3(x+1, r.height, (y+1)),
					new Vector3(x+1, r.height, y),
					new Vector3(x+1, height, y)
				});
				
				map.uv.AddRange(new Vector2[]{
					new Vector2(0, 0),
					new Vector2(1, 0),
					new Vector2(1, 1),
					new Vector2(0, 1)
				});
				
				
				map.uv2.AddRange(new Vector2[]{
					new Vector2(0, 0),
					new Vector2(1, 0),
					new Vector2(1, 1),
					new Vector2(0, 1)
				});
				
				map.triangles.AddRange(new int[]{
					v,v+1,v+2,
					v,v+2,v+3
				});
				ql = true;
				quads++;
			}
			else
			{
				ql = false;
			}
		}
		
		/// <summary>
		/// Rewrites only the UVs of one layer (0 for uv, otherwise uv2) and skips the work if the
		/// index is unchanged. The vertex count stays the same, so neither the triangles nor the
		/// collider are flagged.
		/// </summary>
		public void UpdateTile(int tile, int level)
		{
			ListProxy<Vector2> uv;
			{
				if (level == 0)
					uv = uv0;
				else
					uv = uv1;
			}
			if (this.tile[level] != tile)
			{
				this.tile[level] = tile;
				int tileX = tile%map.tileMapWidth;
				int tileY = map.tileMapHeight - (tile-tileX)/map.tileMapHeight - 1;
				float u = (float)tileX/map.tileMapWidth;
				float v = (float)tileY/map.tileMapHeight;
				
				float offsetX = 2f/map.GetComponent<MeshRenderer>().sharedMaterial.mainTexture.width;
				float offsetY = 2f/map.GetComponent<MeshRenderer>().sharedMaterial.mainTexture.height;
				
				uv[0] = new Vector2(u + offsetX, v + 1f/map.tileMapHeight - offsetY);
				uv[1] = new Vector2(u + 1f/map.tileMapWidth - offsetX, v + 1f/map.tileMapHeight - offsetY);
				uv[2] = new Vector2(u + 1f/map.tileMapWidth - offsetX, v + offsetY);
				uv[3] = new Vector2(u + offsetX, v + offsetY);
				map.Invalidate(false, false);
			}
		}
		
		/// <summary>
		/// Refreshes this tile after a height change. It moves the top vertices, recomputes raw
		/// normals, then updates, inserts or removes walls. When the quad count changes, it shifts
		/// later tiles' locations and triangle indices by the net count.
		/// </summary>
		public void Update()
		{
			int offset = 0;
			int i = 0;
			bool updateCollider = true;
			corners[0] = map.GetCornerHeight(x, y);
			corners[1] = map.GetCornerHeight(x, y+1);
			corners[2] = map.GetCornerHeight(x+1, y+1);
			corners[3] = map.GetCornerHeight(x+1, y);
			// The loop leaves i at 4, so i then addresses the quad after the top quad through the
			// proxy.
			for(; i < 4; i++)
			{
				Vector3 v = vertices[i];
				v.y = corners[i];
				vertices[i] = v;
			}
			rawNormals[0] = Vector3.Normalize(Vector3.Cross(vertices[1]-vertices[0],vertices[3]-vertices[0]));
			rawNormals[1] = Vector3.Normalize(Vector3.Cross(vertices[2]-vertices[1],vertices[0]-vertices[1]));
			rawNormals[2] = Vector3.Normalize(Vector3.Cross(vertices[3]-vertices[2],vertices[1]-vertices[2]));
			rawNormals[3] = Vector3.Normalize(Vector3.Cross(vertices[0]-vertices[3],vertices[2]-vertices[3]));
			Tile t = map.GetTile(x, y+1);
			//If there is a lower tile below this one and joins is disabled:
			if (t != null && t.height < height && !joins[1])
			{
				//If there was a quad below this one already
				//	no need to make a new one, just change the
				//	heights.
				if (qr)
				{
					Vector3 v1 = vertices[i],
							v2 = vertices[i+1],
							v3 = vertices[i+2],
							v4 = vertices[i+3];
					
					v4.y = v1.y = height;
					v3.y = v2.y = t.height;
					
					vertices[i] = v1;
					vertices[i+1] = v2;
					vertices[i+2] = v3;
					vertices[i+3] = v4;
				}
				else
				{
					// A new wall is inserted right after the quads already handled, and its
					// triangles go at (location+quads)*6, the end of this tile's triangle range.
					map.vertices.InsertRange(location*4+i, new Vector3[]{
						new Vector3(x, height, (y+1)),
						new Vector3(x, t.height, (y+1)),
						new Vector3(x+1, t.height, (y+1)),
						new Vector3(x+1, height, (y+1))
					});
					
					map.uv.InsertRange(location*4+i, new Vector2[]{
						new Vector2(0, 0),
						new Vector2(1, 0),
						new Vector2(1, 1),
						new Vector2(0, 1)
					});
					
					
					map.uv2.InsertRange(location*4+i, new Vector2[]{
						new Vector2(0, 0),
						new Vector2(1, 0),
						new Vector2(1, 1),
						new Vector2(0, 1)
					});
					
					int v = location*4+i;
					
					map.triangles.InsertRange((location+quads)*6, new int[]{
						v,v+1,v+2,
						v,v+2,v+3
					});
					qr = true;
					quads++;
					
					offset++;
				}
				
				i += 4;
			}
			else if (qr)
			{	
				// The y+1 wall always sits directly after the top quad, 4 vertices and 6 indices
				// in.
				map.vertices.RemoveRange(location*4+4, 4);
				map.uv.RemoveRange(location*4+4, 4);
				map.uv2.RemoveRange(location*4+4, 4);
				map.triangles.RemoveRange(location*6+6, 6);
				offset--;
				quads--;
				qr = false;
			}
			
			Tile r = map.GetTile(x+1, y);
			if (r != null && r.height < height && !joins[2])
			{
				if (ql)
				{
					Vector3 v1 = vertices[i],
							v2 = vertices[i+1],
							v3 = vertices[i+2],
							v4 = vertices[i+3];
					
					v4.y = v1.y = height;
					v2.y = v3.y = r.height;
					
					vertices[i] = v1;
					vertices[i+1] = v2;
					vertices[i+2] = v3;
					vertices[i+3] = v4;
				}
				else
				{
					map.vertices.InsertRange(location*4+i, new Vector3[]{
						new Vector3(x+1, height, (y+1)),
						new Vector3(x+1, r.height, (y+1)),
						new Vector3(x+1, r.height, y),
						new Vector3(x+1, height, y)
					});
					
					map.uv.InsertRange(location*4+i, new Vector2[]{
						new Vector2(0, 0),
						new Vector2(1, 0),
						new Vector2(1, 1),
						new Vector2(0, 1)
					});
					
					
					map.uv2.InsertRange(location*4+i, new Vector2[]{
						new Vector2(0, 0),
						new Vector2(1, 0),
						new Vector2(1, 1),
						new Vector2(0, 1)
					});
					
					int v = location*4+i;
					
					map.triangles.InsertRange((location+quads)*6, new int[]{
						v,v+1,v+2,
						v,v+2,v+3
					});
					ql = true;
					quads++;
					
					offset++;
					updateCollider = false;
				}
			}
			else if (ql)
			{
				// quads is decremented first, so location*4+quads*4 points at the tile's last
				// quad, the x+1 wall.
				offset--;
				quads--;
				map.vertices.RemoveRange(location*4+quads*4, 4);
				map.uv.RemoveRange(location*4+quads*4, 4);
				map.uv2.RemoveRange(location*4+quads*4, 4);
				map.triangles.RemoveRange(location*6+quads*6, 6);
				ql = false;
				updateCollider = false;
			}
			
			// offset is the net number of quads added or removed. E.g. one wall added to the tile
			// at location 5 moves every later tile's location up by 1 and raises each later
			// triangle index by 4.
			if (offset != 0)
			{
				for (int o = 0; o < map.tiles.Length; o++)
				{
					if (map.tiles[o].location > location)
					{
						map.tiles[o].location += offset;
					}
				}
				int h = location+quads;
				for (int o = (h - (ql&&updateCollider?1:0))*6; o < map.triangles.Count; o++)
				{
					map.triangles[o] += offset*4;
				}
			}
			
			// Triangles are re-sent only when the quad count changed; the collider is always
			// flagged.
			map.Invalidate(offset != 0, true);
		}
		
		/// <summary>
		/// Replaces the per-vertex normals with corner averages; this needs the rawNormals of all
		/// neighbouring tiles.
		/// </summary>
		public void UpdateNormals()
		{
			normals[0] = map.GetCornerNormal(x, y);
			normals[1] = map.GetCornerNormal(x, y+1);
			normals[2] = map.GetCornerNormal(x+1, y+1);
			normals[3] = map.GetCornerNormal(x+1, y);
			map.Invalidate(false, false);
		}
		
		/// <summary>
		/// Maps index i to list[tile.location*step + i] and reads location on every access, so it
		/// follows location shifts. It keeps the list object it was given, and Build makes new
		/// proxies for the new lists from generateMesh; e.g. location 3, step 4, i 2 gives index
		/// 14.
		/// </summary>
		class ListProxy<T>
		{
			List<T> list;
			Tile tile;
			int step;
			
			public ListProxy(List<T> list, Tile tile, int step)
			{
				this.list = list;
				this.tile = tile;
				this.step = step;
			}
			
			public T this[int i]
			{
				get { return list[tile.location*step+i]; }
				set { list[tile.location*step+i] = value; }
			}
		}
	}
}
