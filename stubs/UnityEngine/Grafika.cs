// A plain stand-in for Unity's engine: renderers with placeholder boxes, materials, lights, particles, sound and cameras.
// Nothing is drawn and no sound plays: these keep the values the scripts set and read.
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Shader shader;
		public Material(Material source) { name = source.name; color = source.color; shader = source.shader; }
		public Material(string name) { this.name = name; }
		public void SetTextureScale(string name, Vector2 value) { }
		public void SetTextureOffset(string name, Vector2 value) { }
	}

	public class Renderer : Component
	{
		[SerializeField] Material wspolny;
		bool wlasny;
		bool widoczny;
		/// <summary>The renderer's own copy, made on first use; from then on it is also what a clone shares.</summary>
		public Material material
		{
			get
			{
				if (!wlasny) { wspolny = wspolny == null ? new Material("Default") : new Material(wspolny); wlasny = true; }
				return wspolny;
			}
			set { wspolny = value; wlasny = false; }
		}
		public Material sharedMaterial { get => wspolny; set { wspolny = value; wlasny = false; } }
		public Material[] materials { get => new[] { material }; set => material = value.FirstOrDefault(); }
		/// <summary>A blank placeholder box from the object's position and scale.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)));
			}
		}

		/// <summary>OnBecameVisible once, when the box first comes inside the main camera's view.</summary>
		internal static void Widocznosc()
		{
			Camera k = Camera.main;
			if (!k) return;
			Vector3 p = k.transform.position;
			float h = k.orthographicSize, w = h * k.aspect;
			foreach (var r in Scena.Aktywne<Renderer>())
			{
				if (r.widoczny || !r) continue;
				Bounds b = r.bounds;
				if (b.max.x < p.x - w || b.min.x > p.x + w || b.max.y < p.y - h || b.min.y > p.y + h) continue;
				r.widoczny = true;
				r.gameObject.Wyslij("OnBecameVisible");
			}
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class Light : Component
	{
		public Color color = Color.white;
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f);
	}

	public class ParticleSystem : Component
	{
		public void Simulate(float t) { }
		public void Play() { }
	}

	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		public AudioClip clip;
		public void Play() { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public class Camera : Component
	{
		public float aspect = 16f / 9;
		public bool orthographic = true;
		public float orthographicSize = 5;
		public int cullingMask = -1;

		/// <summary>The active camera tagged MainCamera.</summary>
		public static Camera main => allCameras.FirstOrDefault(c => c.tag == "MainCamera");
		public static Camera[] allCameras => Scena.Aktywne<Camera>().ToArray();

		public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 v = ScreenToViewportPoint(p), c = transform.position;
			return new Vector3(c.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2 * orthographicSize, c.z + p.z);
		}
	}
}
