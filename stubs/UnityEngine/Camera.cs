// Stand-in for Unity 4's Camera maths (perspective and orthographic), with a Render that draws nothing.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public RenderTexture targetTexture;

		public static Camera main
		{
			get
			{
				foreach (Component c in Engine.SceneComponents())
					if (c is Camera cam && cam.enabled && c.gameObject.tag == "MainCamera")
						return cam;
				return null;
			}
		}

		public float pixelWidth
		{
			get { return targetTexture != null ? targetTexture.width : Screen.width; }
		}

		public float pixelHeight
		{
			get { return targetTexture != null ? targetTexture.height : Screen.height; }
		}

		public float aspect
		{
			get { return pixelWidth / pixelHeight; }
		}

		public Matrix4x4 worldToCameraMatrix
		{
			get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
		}

		public Matrix4x4 cameraToWorldMatrix
		{
			get { return worldToCameraMatrix.inverse; }
		}

		// Half the view's height and width at one unit from the camera (perspective) or in all (orthographic).
		Vector2 HalfExtents(float distance)
		{
			float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f) * distance;
			return new Vector2(h * aspect, h);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = worldToCameraMatrix.MultiplyPoint3x4(position);
			float depth = -v.z;
			Vector2 half = HalfExtents(depth);
			return new Vector3((v.x / half.x + 1) * 0.5f * pixelWidth, (v.y / half.y + 1) * 0.5f * pixelHeight, depth);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfExtents(position.z);
			Vector3 v = new Vector3((position.x / pixelWidth * 2 - 1) * half.x, (position.y / pixelHeight * 2 - 1) * half.y, -position.z);
			return cameraToWorldMatrix.MultiplyPoint3x4(v);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			if (orthographic)
				return new Ray(near, transform.forward);
			return new Ray(near, near - transform.position);
		}

		/// <summary>
		/// Draws nothing here. Unity renders the camera's view, into targetTexture when one is set.
		/// </summary>
		public void Render()
		{
		}
	}
}
