// A plain stand-in for Unity's engine: the player loop, one fixed step a frame, and the objects of the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Runs the scene frame by frame for the host: Klatka advances time, calls Start, FixedUpdate,
	/// Update and LateUpdate on started scripts, resumes coroutines at their wait points, and at
	/// frame end destroys what is due and loads any requested scene.
	/// </summary>
	static class Scena
	{
		internal static readonly List<GameObject> Obiekty = new List<GameObject>();
		/// <summary>The components of a kind on the active objects of the scene.</summary>
		internal static List<T> Aktywne<T>() => Obiekty.Where(g => g.Dziala).SelectMany(g => g.komponenty.OfType<T>()).ToList();
	}

	/// <summary>The host's handle on the loop: it runs frames one by one.</summary>
	public static class Petla
	{
		internal static readonly SortedSet<MonoBehaviour> Skrypty = new SortedSet<MonoBehaviour>(Comparer<MonoBehaviour>.Create((a, b) => a.id.CompareTo(b.id)));
		static readonly List<Coroutine> korutyny = new List<Coroutine>();
		static readonly List<(Object obj, float czas)> zniszczenia = new List<(Object, float)>();
		public static int Klatki { get; private set; }

		/// <summary>The objects of the scene at its root, in creation order.</summary>
		public static IEnumerable<GameObject> Korzenie => Scena.Obiekty.Where(g => g.wScenie && g.transform.parent == null).ToList();

		public static void Klatka()
		{
			// Every frame lasts exactly fixedDeltaTime times timeScale, unlike Unity, where
			// deltaTime follows the real time between frames.
			Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Starty();
			// Exactly one fixed step a frame, or none when paused, unlike Unity, which runs as
			// many as the elapsed real time calls for.
			if (Time.timeScale > 0)
			{
				float d = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Wyslij("FixedUpdate");
				Physics2D.Krok();
				Wznow(k => k.czekanie is WaitForFixedUpdate);
				Time.deltaTime = d;
				Starty();
			}
			Wyslij("Update");
			Wznow(k => k.czekanie == null && k.klatka < Klatki || k.czekanie is WaitForSeconds && Time.time >= k.doCzasu - 1e-4f);
			Animation.Krok();
			Wyslij("LateUpdate");
			Renderer.Widocznosc();
			Wznow(k => k.czekanie is WaitForEndOfFrame);
			KoniecKlatki();
			Input.KoniecKlatki();
			SceneManagement.SceneManager.Wczytaj();
			Klatki++;
		}

		static void Starty()
		{
			for (bool dalej = true; dalej;)
			{
				dalej = false;
				foreach (var m in Skrypty.ToList())
					if (!m.wystartowany && m.wlaczony && m.gameObject.Dziala)
					{
						m.wystartowany = dalej = true;
						m.Wywolaj("Start");
					}
			}
		}

		static void Wyslij(string wiadomosc)
		{
			foreach (var m in Skrypty.ToList())
				if (m.wystartowany && m.wlaczony && m) m.Wywolaj(wiadomosc);
		}

		internal static Coroutine Uruchom(MonoBehaviour m, IEnumerator e, string nazwa)
		{
			var k = new Coroutine { wlasciciel = m, przebieg = e, nazwa = nazwa };
			if (!m.gameObject.Dziala)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + m.name + "' is inactive!");
				return k;
			}
			korutyny.Add(k);
			Krok(k);
			return k;
		}

		static void Krok(Coroutine k)
		{
			try
			{
				if (!k.przebieg.MoveNext()) { k.skonczona = true; return; }
				k.czekanie = k.przebieg.Current;
				k.klatka = Klatki;
				if (k.czekanie is WaitForSeconds w) k.doCzasu = Time.time + w.sekundy;
			}
			catch (Exception ex)
			{
				k.skonczona = true;
				Debug.LogException(ex);
			}
		}

		static void Wznow(Func<Coroutine, bool> gotowa)
		{
			foreach (var k in korutyny.ToList())
				if (!k.skonczona && gotowa(k))
				{
					if (!k.wlasciciel || !k.wlasciciel.gameObject.Dziala) { k.skonczona = true; continue; }
					Krok(k);
				}
			korutyny.RemoveAll(k => k.skonczona);
		}

		internal static void Zatrzymaj(MonoBehaviour m, string nazwa)
		{
			foreach (var k in korutyny) if (k.wlasciciel == m && k.nazwa == nazwa) k.skonczona = true;
		}
		internal static void ZatrzymajWszystkie(MonoBehaviour m)
		{
			foreach (var k in korutyny) if (ReferenceEquals(k.wlasciciel, m)) k.skonczona = true;
		}

		internal static void DoZniszczenia(Object obj, float t) => zniszczenia.Add((obj, Time.time + t));

		static void KoniecKlatki()
		{
			var teraz = zniszczenia.Where(z => z.czas <= Time.time + 1e-4f).ToList();
			zniszczenia.RemoveAll(z => z.czas <= Time.time + 1e-4f);
			foreach (var z in teraz) Zniszcz(z.obj);
		}

		/// <summary>Destroys at once: a component alone, or an object with all below it.</summary>
		internal static void Zniszcz(Object obj)
		{
			if (obj.zniszczony) return;
			if (obj is Transform t) obj = t.gameObject;
			if (obj is GameObject g)
			{
				foreach (Transform d in g.transform.Drzewo().Reverse())
				{
					GameObject go = d.gameObject;
					if (go.zniszczony) continue;
					go.Wylacz();
					foreach (var c in go.komponenty) { c.zniszczony = true; if (c is MonoBehaviour m) Skrypty.Remove(m); }
					go.zniszczony = true;
					Scena.Obiekty.Remove(go);
				}
				g.transform.rodzic?.dzieci.Remove(g.transform);
				g.transform.rodzic = null;
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour m) { m.Wylacz(); Skrypty.Remove(m); }
				c.zniszczony = true;
				c.gameObject.komponenty.Remove(c);
			}
			else obj.zniszczony = true;
		}

		/// <summary>The end of a run: every object of the scene goes, and the input that was held.</summary>
		public static void Koniec()
		{
			Wyczysc();
			Input.Wyczysc();
		}

		/// <summary>Destroys every object of the scene, as a scene change does.</summary>
		internal static void Wyczysc()
		{
			foreach (GameObject g in Korzenie.ToList()) Zniszcz(g);
			zniszczenia.Clear();
			korutyny.Clear();
		}
	}
}
