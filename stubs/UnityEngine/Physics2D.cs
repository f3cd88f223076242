// A plain stand-in for Unity's engine: boxes, queries, bodies with gravity and contacts in 2D.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Component
	{
		public bool isTrigger;
		internal virtual (Vector2 min, Vector2 max) Pudelko() => (transform.position, transform.position);
		public Bounds bounds
		{
			get
			{
				var (a, b) = Pudelko();
				return new Bounds((Vector3)((a + b) / 2) + new Vector3(0, 0, transform.position.z), (Vector3)(b - a));
			}
		}
		internal bool Liczy => Zyje && gameObject.Dziala;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 offset;
		public Vector2 size = Vector2.one;
		/// <summary>A world box from the object's position, the offset and the scale.</summary>
		internal override (Vector2 min, Vector2 max) Pudelko()
		{
			Vector2 srodek = transform.TransformPoint(offset);
			Vector3 s = transform.lossyScale;
			// The half size ignores rotation, so in this stub a rotated box stays aligned to the
			// axes, unlike Unity, which turns the box with the transform.
			Vector2 pol = new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) / 2;
			return (srodek - pol, srodek + pol);
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public Transform transform => collider ? collider.transform : null;
		public static implicit operator bool(RaycastHit2D h) => h.collider;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
		/// <summary>A force for one step: mass 1, so the step's change of velocity is force times the step.</summary>
		public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		/// <summary>
		/// This stub defaults to false, so queries skip triggers until it is set, while Unity's
		/// project default is true.
		/// </summary>
		public static bool queriesHitTriggers { get; set; }
		public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
		static readonly HashSet<(int, int)> pominiete = new HashSet<(int, int)>();
		static HashSet<(int, int)> styki = new HashSet<(int, int)>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore) { pominiete.Add((layer1, layer2)); pominiete.Add((layer2, layer1)); }
			else { pominiete.Remove((layer1, layer2)); pominiete.Remove((layer2, layer1)); }
		}

		static List<Collider2D> Wszystkie() => Scena.Aktywne<Collider2D>();

		static IEnumerable<Collider2D> Zapytanie(int mask) =>
			Wszystkie().Where(c => (mask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger));

		static bool Nachodzi((Vector2 min, Vector2 max) p, Vector2 a, Vector2 b) =>
			p.min.x <= b.x && p.max.x >= a.x && p.min.y <= b.y && p.max.y >= a.y;

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) =>
			Zapytanie(layerMask).FirstOrDefault(c => Nachodzi(c.Pudelko(), point, point));

		public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers) =>
			OverlapAreaAll(pointA, pointB, layerMask).FirstOrDefault();

		public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
		{
			Vector2 a = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
			Vector2 b = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
			return Zapytanie(layerMask).Where(c => Nachodzi(c.Pudelko(), a, b)).ToArray();
		}

		/// <summary>The nearest hit along the ray, within the distance.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			Vector2 d = direction.normalized;
			var wynik = new RaycastHit2D();
			float najblizej = distance;
			foreach (var c in Zapytanie(layerMask))
			{
				var (min, max) = c.Pudelko();
				float t0 = 0, t1 = najblizej;
				if (!Plaszczyzna(origin.x, d.x, min.x, max.x, ref t0, ref t1) || !Plaszczyzna(origin.y, d.y, min.y, max.y, ref t0, ref t1)) continue;
				if (wynik.collider == null || t0 < najblizej)
				{
					najblizej = t0;
					wynik = new RaycastHit2D { collider = c, point = origin + d * t0 };
				}
			}
			return wynik;
		}

		static bool Plaszczyzna(float o, float d, float min, float max, ref float t0, ref float t1)
		{
			if (Math.Abs(d) < 1e-9) return o >= min && o <= max;
			float a = (min - o) / d, b = (max - o) / d;
			if (a > b) (a, b) = (b, a);
			t0 = Math.Max(t0, a);
			t1 = Math.Min(t1, b);
			return t0 <= t1;
		}

		static bool Zderzaja(Collider2D a, Collider2D b) => !pominiete.Contains((a.gameObject.layer, b.gameObject.layer));

		/// <summary>One fixed step: gravity, movement stopped by solid colliders, then the contacts that began.</summary>
		internal static void Krok()
		{
			var wszystkie = Wszystkie();
			// The body that moves each collider, if any.
			var ciala = wszystkie.ToDictionary(c => c, c => (Rigidbody2D)c.transform.GetComponentInParent(typeof(Rigidbody2D)));
			float dt = Time.fixedDeltaTime;
			foreach (var cialo in Scena.Aktywne<Rigidbody2D>())
			{
				cialo.velocity += gravity * dt;
				var wlasne = wszystkie.Where(c => !c.isTrigger && ciala[c] == cialo).ToList();
				var inne = wszystkie.Where(c => !c.isTrigger && ciala[c] != cialo).ToList();
				Przesun(cialo, wlasne, inne, new Vector2(cialo.velocity.x * dt, 0), 0);
				// Resting on something, friction (the default material's 0.4) slows the sliding: a pushed crate stops.
				if (Przesun(cialo, wlasne, inne, new Vector2(0, cialo.velocity.y * dt), 1))
					cialo.velocity.x = Math.Sign(cialo.velocity.x) * Math.Max(0, Math.Abs(cialo.velocity.x) - 0.4f * Math.Abs(gravity.y) * dt);
			}
			var nowe = new HashSet<(int, int)>();
			var zdarzenia = new List<(Collider2D, Collider2D)>();
			foreach (var a in wszystkie.Where(c => ciala[c] != null))
				foreach (var b in wszystkie)
				{
					if (ciala[b] == ciala[a]) continue;
					// In this stub, ignored layer pairs still give trigger events, while Unity's
					// layer collision matrix filters triggers as well.
					if (!a.isTrigger && !b.isTrigger && !Zderzaja(a, b)) continue;
					var pa = a.Pudelko();
					if (!Nachodzi(b.Pudelko(), pa.min - Vector2.one * 0.01f, pa.max + Vector2.one * 0.01f)) continue;
					var klucz = a.id < b.id ? (a.id, b.id) : (b.id, a.id);
					// Only the start of a contact is reported: this stub sends no Stay or Exit
					// messages, which Unity sends while a contact lasts and when it ends.
					if (nowe.Add(klucz) && !styki.Contains(klucz)) zdarzenia.Add((a, b));
				}
			styki = nowe;
			foreach (var (a, b) in zdarzenia)
			{
				if (!a.Liczy || !b.Liczy) continue;
				if (a.isTrigger || b.isTrigger)
				{
					a.gameObject.Wyslij("OnTriggerEnter2D", b);
					b.gameObject.Wyslij("OnTriggerEnter2D", a);
				}
				else
				{
					a.gameObject.Wyslij("OnCollisionEnter2D", new Collision2D { collider = b });
					b.gameObject.Wyslij("OnCollisionEnter2D", new Collision2D { collider = a });
				}
			}
		}


		/// <summary>Moves the body along one axis and pushes it back out of whatever solid box it entered; true when pushed up, resting on one.</summary>
		static bool Przesun(Rigidbody2D cialo, List<Collider2D> wlasne, List<Collider2D> inne, Vector2 ruch, int os)
		{
			bool podparte = false;
			cialo.position += ruch;
			foreach (var w in wlasne)
				foreach (var c in inne)
				{
					if (!Zderzaja(w, c)) continue;
					var a = w.Pudelko();
					var b = c.Pudelko();
					float nx = Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x);
					float ny = Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y);
					if (nx <= 1e-4f || ny <= 1e-4f) continue;
					// What a script's move pushed in (no velocity along this axis) goes out the shorter way, as a solver does.
					int o = os == 0 && ruch.x == 0 && ny < nx ? 1 : os;
					float kierunek = o == 0 ? ruch.x : ruch.y;
					float srodekA = o == 0 ? a.min.x + a.max.x : a.min.y + a.max.y;
					float srodekB = o == 0 ? b.min.x + b.max.x : b.min.y + b.max.y;
					float znak = kierunek != 0 ? -Math.Sign(kierunek) : Math.Sign(srodekA - srodekB);
					if (znak == 0) znak = 1;
					cialo.position += o == 0 ? new Vector2(znak * nx, 0) : new Vector2(0, znak * ny);
					if (o == 0) cialo.velocity.x = 0; else if (cialo.velocity.y * znak < 0) cialo.velocity.y = 0;
					if (o == 1 && znak > 0) podparte = true;
				}
			return podparte;
		}
	}
}
