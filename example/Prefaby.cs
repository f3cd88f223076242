using System;
using UnityEngine;

namespace Przyklad
{
	/// <summary>
	/// The prefabs, registered under the folders of MenuGlowne.sciezki with blank placeholder art: a child holding
	/// a renderer, and the scripts, tags, names, colliders, layers and animation clips that the scripts read.
	/// Layers: 8 solid pieces and crates, 11 pass-through platforms, 12 enemies, 13 what is only touched.
	/// </summary>
	static class Prefaby
	{
		public static void Zarejestruj()
		{
			foreach (string nazwa in new[] { "Zwykla", "Bonusowa", "Zycie", "Mysz", "Checkpoint", "Strzalka", "StrzalkaMetal", "TNT", "Nitro", "Zmienna", "Aktywator", "Detonator", "PustePole" })
				Resources.Register("Wszystkie/Skrzynki", () => Skrzynka(nazwa));
			foreach (string swiat in new[] { "Las", "Sredniowiecze" })
			{
				string obiekty = swiat + "/Obiekty";
				Resources.Register(obiekty, () => Kawalek("Blok+", 8, 1, 1));
				Resources.Register(obiekty, () => Kawalek("Most_", 8, 1, 1));
				Resources.Register(obiekty, () => Kawalek("Trawa#", 0, 0, 0));
				Resources.Register(obiekty, () => Kawalek("Kladka", 11, 1, 0.3f, "Przepust"));
				Resources.Register(obiekty, () => Kawalek("Zapadnia", 11, 1, 0.3f, "Przepust"));
				Resources.Register(obiekty, () =>
				{
					GameObject g = Kawalek("Winda", 8, 2, 0.5f, "Winda", typeof(Winda));
					Budowa.Wyglad("Cel", g.transform, Color.white, 2, 0.1f);
					return g;
				});
				Resources.Register(obiekty, () => Kawalek("Platforma", 8, 1, 1, "Platforma", typeof(Dynamiczny)));
				Resources.Register(obiekty, () => Kawalek("Pokretlo", 8, 0.6f, 1, "Pokretlo", typeof(Pokretlo)));
				Resources.Register(obiekty, () =>
				{
					// Three renderers in all (WodaPoziomowa keeps three), one on the root, where the flood hears OnBecameVisible.
					GameObject g = Wyzwalacz(Kawalek("Woda", 8, 1, 1, "Woda"));
					g.AddComponent<MeshRenderer>().sharedMaterial = Budowa.Material("Woda", Color.blue);
					Budowa.Wyglad("Powierzchnia", g.transform, Color.blue);
					Budowa.Obiekt("Piana", g.transform);
					return g;
				});
				Resources.Register(obiekty, () => Wyzwalacz(Kawalek("Jablko", 13, 0.6f, 0.6f, "Interaktywne")));
				Resources.Register(obiekty, () =>
				{
					GameObject g = Wyzwalacz(Kawalek("Kolce", 13, 1, 0.5f, "Interaktywne"));
					g.transform.GetChild(0).gameObject.AddComponent<Animation>().AddClip("Kontakt", 0.5f, false);
					return g;
				});
				Resources.Register(obiekty, () =>
				{
					GameObject g = Kawalek("Skrzynia", 8, 1, 1, "Dynamiczne");
					g.AddComponent<Rigidbody2D>();
					return g;
				});
				string wrogowie = swiat + "/Wrogowie";
				Resources.Register(wrogowie, () =>
				{
					// Its spines hurt a player who jumps on it.
					GameObject g = Wrog("Jez", 0.04f, "Chod");
					g.GetComponent<AI>().odpornoscAtak[2] = true;
					return g;
				});
				Resources.Register(wrogowie, () =>
				{
					GameObject g = Wrog("Ptak", 0.04f, "Chod", "Atak");
					g.GetComponent<AI>().lot = true;
					g.AddComponent<Lot>().predkosc = 0.2f;
					return g;
				});
				Resources.Register(wrogowie, () =>
				{
					// Its box is a trigger, so its own ray down to the ground passes through it.
					GameObject g = Wyzwalacz(Wrog("Pajak", 0, "Chod", "Obnizanie", "Dol", "Podwyzszanie"));
					Pajak p = g.AddComponent<Pajak>();
					p.predkosc = 0.1f;
					p.pajeczyna = Budowa.Wyglad("Pajeczyna", g.transform, Color.white).transform;
					p.pajeczyna.localScale = Vector3.one * 100;
					return g;
				});
				Resources.Register(wrogowie, () =>
				{
					GameObject g = Wrog("Zaba", 0.04f, "Chod", "Skok");
					g.AddComponent<Zaba>();
					return g;
				});
				if (swiat == "Sredniowiecze")
					Resources.Register(wrogowie, () =>
					{
						GameObject g = Wrog("Rycerz", 0.04f, "Chod", "Sprint");
						g.AddComponent<Rycerz>().szarza = 2;
						return g;
					});
				foreach (string tlo in new[] { "Domek", "Drzewo" })
					Resources.Register(swiat + "/Tlo", () => Kawalek(tlo, 0, 0, 0));
			}
		}

		/// <summary>A piece: the root with its box (none for a zero size) and its look at child 0.</summary>
		static GameObject Kawalek(string nazwa, int warstwa, float sx, float sy, string znacznik = null, params Type[] skrypty)
		{
			var g = new GameObject(nazwa) { layer = warstwa };
			if (znacznik != null) g.tag = znacznik;
			Budowa.Wyglad(nazwa.Trim('+', '_', '#'), g.transform, Color.white, Math.Max(sx, 0.5f), Math.Max(sy, 0.5f)).transform.localPosition = new Vector3(0, 0.5f);
			if (sx > 0) Budowa.Kolider(g, sx, sy, 0, sy / 2);
			foreach (Type t in skrypty) g.AddComponent(t);
			return g;
		}

		static GameObject Wyzwalacz(GameObject g)
		{
			g.GetComponent<BoxCollider2D>().isTrigger = true;
			return g;
		}

		/// <summary>
		/// A crate: child 0 named "Beczka" holds its look, which puts it in the level's crate total; the crates that
		/// never break (the metal arrow, the activator and the detonator, as empty boxes of kinds 5 and 6) keep their own name.
		/// </summary>
		static GameObject Skrzynka(string nazwa)
		{
			GameObject g = Kawalek(nazwa, 8, 1, 1, nazwa == "Nitro" ? "Interaktywne" : nazwa == "PustePole" ? "Aktywator" : "Zniszczalne");
			if (nazwa != "StrzalkaMetal" && nazwa != "Aktywator" && nazwa != "Detonator") g.transform.GetChild(0).name = "Beczka";
			if (nazwa != "PustePole") g.AddComponent<Beczka>();
			if (nazwa == "Zmienna") g.transform.GetChild(0).gameObject.AddComponent<BeczkaSpecjalna>();
			// A saved prefab's array is empty, not null: an activator with no links creates nothing.
			if (nazwa == "Aktywator") g.AddComponent<Aktywator>();
			return g;
		}

		/// <summary>An enemy: AI with its walk, the model at child 0 with the clips.</summary>
		static GameObject Wrog(string nazwa, float predkosc, params string[] klipy)
		{
			GameObject g = Kawalek(nazwa, 12, 1, 1, "Zniszczalne");
			Animation a = g.transform.GetChild(0).gameObject.AddComponent<Animation>();
			foreach (string k in klipy) a.AddClip(k, 1, k == "Chod" || k == "Sprint");
			AI ai = g.AddComponent<AI>();
			ai.predkosc = predkosc;
			ai.rozmiar = Vector2.one;
			ai.zasiegRuch = new[] { 3, 3 };
			return g;
		}
	}
}
