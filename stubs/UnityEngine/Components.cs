// Stand-in for Unity 4's renderers, audio, animation, lights, assets and devices: plain records of
// what the game sets and plays, with no output device. Written from the game's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;
		public string sortingLayerName = "Default";
		public Material sharedMaterial;
		[NonSerialized]
		bool instanced;

		public Material material
		{
			get
			{
				if (!instanced)
				{
					sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
					instanced = true;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				instanced = true;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];

		public void SetVertexCount(int count)
		{
			Array.Resize(ref positions, count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}
	}

	public class ParticleSystemRenderer : Renderer
	{
	}

	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystem : Component
	{
		public float duration = 1f;
		[NonSerialized]
		float born = -1f;

		/// <summary>
		/// The clock starts at the first call here, not at play. Unity reports whether particles
		/// are still alive.
		/// </summary>
		public bool IsAlive()
		{
			if (born < 0)
				born = Time.time;
			return Time.time - born < duration;
		}
	}

	public class TextMesh : Component
	{
		public string text;
		public Color color = Color.white;
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		public Mesh mesh
		{
			set { sharedMesh = value; }
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Vector2[] uv2 = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			uv2 = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
		}

		public void MarkDynamic()
		{
		}

		public void RecalculateNormals()
		{
			normals = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				Vector3 n = Vector3.Cross(vertices[triangles[i + 1]] - vertices[triangles[i]], vertices[triangles[i + 2]] - vertices[triangles[i]]);
				for (int j = 0; j < 3; j++)
					normals[triangles[i + j]] += n;
			}
			for (int i = 0; i < normals.Length; i++)
				normals[i] = normals[i].normalized;
		}

		public void RecalculateBounds()
		{
		}

		public Bounds bounds
		{
			get
			{
				if (vertices.Length == 0)
					return new Bounds(Vector3.zero, Vector3.zero);
				Bounds b = new Bounds(vertices[0], Vector3.zero);
				foreach (Vector3 v in vertices)
					b.Encapsulate(v);
				return b;
			}
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here. Unity returns null when no shader has that name.
		/// </summary>
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;
		public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "Material";
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
			color = source.color;
			floats = new Dictionary<string, float>(source.floats);
			vectors = new Dictionary<string, Vector4>(source.vectors);
			colors = new Dictionary<string, Color>(source.colors);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		public void SetFloat(string propertyName, float value)
		{
			floats[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			float value;
			return floats.TryGetValue(propertyName, out value) ? value : 0f;
		}

		public void SetVector(string propertyName, Vector4 value)
		{
			vectors[propertyName] = value;
		}

		public void SetColor(string propertyName, Color value)
		{
			colors[propertyName] = value;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			offsets[propertyName] = offset;
		}

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 value;
			return offsets.TryGetValue(propertyName, out value) ? value : Vector2.zero;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;

		public Rect textureRect
		{
			get { return rect; }
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			// The pivot is ignored here, unlike Unity, which stores it.
			return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "Sprite" };
		}
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public bool loop;
		public float volume = 1f;
		[NonSerialized]
		public readonly List<AudioClip> PlayedOneShots = new List<AudioClip>();

		/// <summary>
		/// Play, PlayScheduled and Stop do nothing here. PlayOneShot only records the clip and
		/// ignores volumeScale. Unity plays the sound.
		/// </summary>
		public void Play()
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			PlayedOneShots.Add(clip);
		}

		public void PlayScheduled(double time)
		{
		}

		public void Stop()
		{
		}
	}

	public static class AudioSettings
	{
		public static double dspTime
		{
			get { return Engine.clock; }
		}
	}

	public enum WrapMode
	{
		PingPong
	}

	public enum PlayMode
	{
		StopSameLayer,
		StopAll
	}

	public class AnimationState
	{
		public float speed = 1f;
	}

	public class Animation : Behaviour
	{
		public WrapMode wrapMode;
		public string[] clips = new string[0];
		[NonSerialized]
		Dictionary<string, AnimationState> states;

		public AnimationState this[string clipName]
		{
			get
			{
				if (states == null)
				{
					states = new Dictionary<string, AnimationState>();
					foreach (string clip in clips)
						states[clip] = new AnimationState();
				}
				AnimationState state;
				return states.TryGetValue(clipName, out state) ? state : null;
			}
		}

		public bool Play(string clipName, PlayMode mode = PlayMode.StopSameLayer)
		{
			// Only reports whether the clip name is listed. Unity also starts the animation.
			return this[clipName] != null;
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static void Register(string path, Object asset)
		{
			assets[path] = asset;
		}

		/// <summary>
		/// Only assets passed to Register, which Unity lacks, can load here. Unity loads from the
		/// project's Resources folders.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			Object asset;
			return assets.TryGetValue(path, out asset) ? asset as T : null;
		}
	}

	public enum FullScreenMovieControlMode
	{
		CancelOnInput,
		Hidden
	}

	public enum FullScreenMovieScalingMode
	{
		AspectFit
	}

	public static class Handheld
	{
		public static readonly List<string> Movies = new List<string>();

		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			// The path is only recorded, and true returns at once. Unity plays the movie full
			// screen.
			Movies.Add(path);
			return true;
		}
	}

	public static class Gizmos
	{
		public static Color color;
		public static Matrix4x4 matrix;

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}
}
