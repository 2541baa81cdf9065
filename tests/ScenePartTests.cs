/*
 * Builds a scene by hand on top of level 0 to test parts that no level holds: a drag camera, a
 * tile grid spawner, an isometric box mesh and a board that clears its render texture.
 * Engine.Build runs the setup, a short Wait lets the new parts start, and then each is checked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Job 24: the scene parts that no level holds, run through the same host.
public class ScenePartTests : World
{
	[Fact]
	public void PartsNoLevelHoldsDoTheirWork()
	{
		Scenes.Start(0, SaveFolder);
		GameObject camera = null, grid = null, box = null, board = null;
		RenderTexture target = new RenderTexture(8, 8, 0);
		Engine.Build(() =>
		{
			// The other cameras lose their MainCamera tag, so Camera.main finds only the new
			// camera.
			foreach (Camera c in Object.FindObjectsOfType<Camera>())
				c.gameObject.tag = "Untagged";
			camera = Scenes.Make("Drag Camera", null, new Vector3(0, 10, -10));
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>().orthographic = true;
			camera.transform.rotation = Quaternion.Euler(45, 0, 0);
			camera.AddComponent<CameraMovement>();

			GameObject tile = Engine.Prefab(Scenes.Make("Tile"));
			grid = Scenes.Make("Grid");
			grid.AddComponent<SpawnLevel>().tile = tile.transform;

			box = Scenes.Make("Box");
			box.AddComponent<IsoSpriteBase>();

			board = Scenes.Make("Board");
			board.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture")) { mainTexture = target };
			board.AddComponent<Clear>();
		});
		Wait(0.1f);

		// A 200-pixel leftward drag moves the camera to x above 0.5 while y stays at 10.
		Drag(new Vector2(1000, 700), new Vector2(800, 700));
		Assert.True(camera.transform.position.x > 0.5f);
		Assert.Equal(10, camera.transform.position.y, 3);

		// The spawner lays 100 tiles, one of them at (9, 0, 4).
		Assert.Equal(100, grid.transform.Cast<Transform>().Count());
		Assert.Contains(grid.transform.Cast<Transform>(), t => Vector3.Distance(t.position, new Vector3(9, 0, 4)) < 0.001f);
		// A copy that holds its grid, as a scene saved with it does, lays no second one.
		GameObject copy = (GameObject)Object.Instantiate(grid);
		Wait(0.1f);
		Assert.Equal(100, copy.transform.Cast<Transform>().Count());

		box.GetComponent<IsoSpriteBase>().SetDimension(2, 3, 1);
		Mesh mesh = box.GetComponent<MeshFilter>().sharedMesh;
		// SetDimension(2, 3, 1) builds 7 vertices, one of them the corner (2, 3, 1), and 18
		// triangle indices, which is six triangles.
		Assert.Equal(7, mesh.vertices.Length);
		Assert.Equal(new Vector3(2, 3, 1), mesh.vertices[2]);
		Assert.Equal(18, mesh.triangles.Length);

		Graphics.SetRenderTarget(target);
		// Filling the target white first means the read-back can only be opaque black if
		// ClearTexture cleared it.
		GL.Clear(true, true, Color.white);
		board.GetComponent<Clear>().ClearTexture();
		Texture2D read = new Texture2D(8, 8);
		read.ReadPixels(new Rect(0, 0, 8, 8), 0, 0);
		Assert.All(read.GetPixels(), p => Assert.Equal(new Color(0, 0, 0, 1), p));
		NoErrors();
	}
}
