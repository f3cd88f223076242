using UnityEngine;
using UnityEngine.UI;

namespace Przyklad
{
	/// <summary>
	/// Scenes 2 (a level) and 3 (the tutorial, the same objects): the camera with `Panel`, its HUD and windows,
	/// the finish, the light and the player, with blank placeholder art.
	/// </summary>
	static class ScenaGry
	{
		/// <summary>What the scene's fields point at outside the scene: made once, as a project's assets are.</summary>
		static GameObject[] eksplozje, swiaty, beczkiAktywacja;
		static GameObject mysz, poswiata, zaslona, czastki;
		static Material[] beczkaEfekt, etapTNT, myszMaterial;
		static readonly AudioClip wybuch = new AudioClip { name = "Wybuch" };
		static readonly Color zolty = new Color(1, 1, 0), zielony = new Color(0, 1, 0), szary = new Color(0.5f, 0.5f, 0.5f), blekitny = new Color(0, 1, 1);

		public static void Zbuduj()
		{
			if (eksplozje == null) Wzory();

			GameObject swiatlo = Budowa.Obiekt("Swiatlo", null, 0, 10, -5);
			swiatlo.AddComponent<Light>();

			GameObject meta = Budowa.Obiekt("Meta");
			meta.tag = "Interaktywne";
			meta.layer = 13;
			Budowa.Kolider(meta, 1, 2, 0, 1, true);
			Budowa.Wyglad("Flaga", meta.transform, zolty, 0.2f, 2).transform.localPosition = new Vector3(0, 1, 0);

			// The camera and Panel come before the player, so that Panel.Start runs first.
			Camera kamera = Budowa.Kamera("Kamera", null, true, 8);
			kamera.orthographic = true;
			kamera.gameObject.AddComponent<AudioSource>();
			Panel panel = kamera.gameObject.AddComponent<Panel>();

			Transform hud = Budowa.Obiekt("HUD", kamera.transform, 0, 4.15f, 10).transform;
			Budowa.Obraz("JablkoIkona", hud);
			panel.jablkoTekst = Budowa.Tekst("Jablka", hud, "0");
			Budowa.Obraz("ZycieIkona", hud);
			panel.zycieTekst = Budowa.Tekst("Zycie", hud, "0");

			Transform ui = Budowa.Obiekt("UI", kamera.transform, 0, 0, 10).transform;
			panel.pauzaOkno = Budowa.Obiekt("Pauza", ui);
			Budowa.Tekst("Skrzynki", panel.pauzaOkno.transform);
			Budowa.Tekst("Czas", panel.pauzaOkno.transform);
			panel.pauzaOkno.SetActive(false);
			// The touch arrows (setting 2): left, right, crawl, jump and attack, where SterowanieStrzalki reads them.
			Transform dotyk = Budowa.Obiekt("Dotyk", ui).transform;
			foreach (string n in new[] { "Lewo", "Prawo", "Czolganie", "Skok", "Atak" }) Budowa.Obraz(n, dotyk);

			panel.wygranaObiekt = Budowa.Obiekt("Wygrana", ui);
			Transform klejnoty = Budowa.Obiekt("Klejnoty", panel.wygranaObiekt.transform).transform;
			Budowa.Wyglad("Ukonczenie", klejnoty, zielony, 0.5f, 0.5f);
			// Gems 1-3: crates, deaths and time, each with its Text at child 0 and the gem's renderer.
			foreach (string n in new[] { "Skrzynki", "Smierci", "Czas" })
			{
				Transform k = Budowa.Obiekt(n, klejnoty).transform;
				Budowa.Tekst("Tekst", k);
				Budowa.Wyglad("Klejnot", k, zielony, 0.5f, 0.5f);
			}
			panel.wygranaObiekt.SetActive(false);

			// In the editor's test-play: the time in three fields (minutes, seconds, hundredths) at children 1-3.
			GameObject wygranaEdytor = Budowa.Obiekt("WygranaEdytor", ui);
			Budowa.Tekst("Tytul", wygranaEdytor.transform, "Time");
			foreach (string n in new[] { "Minuty", "Sekundy", "Setne" })
			{
				// A field and its text on one object: typing sets both, and EdycjaCzasu finds the field from the text.
				Text t = Budowa.Tekst(n, wygranaEdytor.transform);
				t.gameObject.AddComponent<InputField>().textComponent = t;
			}
			wygranaEdytor.SetActive(false);
			panel.wygranaEdytorObiekt = wygranaEdytor.transform;

			panel.beczkaEfekt = beczkaEfekt;
			panel.eksplozja = eksplozje;
			panel.etapTNT = etapTNT;
			panel.myszPrefab = mysz;
			panel.myszPoswiata = poswiata;
			panel.myszMaterial = myszMaterial;
			panel.zaslonaDymna = zaslona;
			panel.beczkiAktywacja = beczkiAktywacja;
			panel.clip = wybuch;
			panel.niezbedne = new[] { meta, swiatlo, czastki, swiaty[0], swiaty[1], swiaty[2], swiaty[3] };
			panel.maska = (1 << 0) | (1 << 8) | (1 << 11);
			panel.maskaGracz = 1 << 9;
			panel.maskaWrog = 1 << 12;

			GameObject g = Budowa.Obiekt("Gracz");
			g.tag = "Player";
			g.layer = 9;
			Gracz gracz = g.AddComponent<Gracz>();
			g.AddComponent<Rigidbody2D>();
			Budowa.Kolider(g, 0.6f, 1.9f, 0, 0.95f);
			g.AddComponent<AudioSource>();
			// Besides the ground it stands on, the player finds the enemies (12) it beats.
			gracz.maska = (1 << 0) | (1 << 8) | (1 << 11) | (1 << 12);
			Transform model = Budowa.Obiekt("Model", g.transform).transform;
			Budowa.Wyglad("Postac", model, Color.blue, 0.7f, 1.9f).transform.localPosition = new Vector3(0, 0.95f, 0);
			Animation anime = model.gameObject.AddComponent<Animation>();
			foreach (string n in new[] { "Stanie", "Chodzenie", "Czolganie", "Przesuwanie" }) anime.AddClip(n, 1, true);
			anime.AddClip("Atak", 1, false);
			anime.AddClip("Skok Start", 0.5f, false);
			anime.AddClip("Wslizg", 0.5f, false);
			anime.AddClip("Smierc", 1, false);
			gracz.model = model;
			Budowa.Obiekt("MiejsceMyszy", g.transform, -0.8f, 1.6f);
			Budowa.Obiekt("Swietlik", g.transform, 0.6f, 2.2f);
			gracz.cien = Budowa.Wyglad("Cien", g.transform, Color.black, 0.8f, 0.1f).transform;
			panel.gracz = g.transform;
		}

		/// <summary>A prefab of the scene's own (folder "Gra"): an object with a blank look, and what else it needs.</summary>
		static GameObject Wzor(string nazwa, Color kolor, float sx = 1, float sy = 1, System.Action<GameObject> dalej = null) => Resources.Register("Gra", () =>
		{
			GameObject g = Budowa.Obiekt(nazwa);
			Budowa.Wyglad("Wyglad", g.transform, kolor, sx, sy).sharedMaterial.name = nazwa;
			dalej?.Invoke(g);
			return g;
		});

		static void Wzory()
		{
			beczkaEfekt = new[]
			{
				Budowa.Material("Zwykla", new Color(0.6f, 0.4f, 0.2f)), Budowa.Material("Jablka", Color.red),
				Budowa.Material("Zycie", zielony), Budowa.Material("Mysz", szary), Budowa.Material("DetonatorWcisniety", Color.white)
			};
			etapTNT = new[]
			{
				Budowa.Material("TNT3", Color.red), Budowa.Material("TNT2", new Color(1, 0.5f, 0)),
				Budowa.Material("TNT1", zolty), Budowa.Material("TNT", new Color(0.6f, 0.1f, 0.1f))
			};
			myszMaterial = new[] { Budowa.Material("Mysz1", szary), Budowa.Material("Mysz2", Color.white) };
			eksplozje = new[] { Wzor("WybuchTNT", Color.red, 3, 3), Wzor("WybuchNitro", zielony, 3, 3) };
			mysz = Wzor("Mysz", szary, 0.4f, 0.4f);
			poswiata = Wzor("Poswiata", zolty, 0.6f, 0.6f);
			zaslona = Wzor("ZaslonaDymna", szary);
			czastki = Wzor("Czastki", Color.white, 0.1f, 0.1f, g => g.AddComponent<ParticleSystem>());
			// The four world looks: the forest by day and by night, the middle ages by day, and in the dark a firefly that lights the way.
			swiaty = new[]
			{
				Wzor("LasDzien", blekitny, 60, 30), Wzor("LasNoc", Color.blue, 60, 30),
				Wzor("SredniowieczeDzien", new Color(1, 0.7f, 0.3f), 60, 30),
				Wzor("Swietlik", zolty, 0.2f, 0.2f, g => g.AddComponent<Swietlik>())
			};
			// What an empty box becomes when its activator is broken, by the box's kind; 6 is the lit activator itself.
			string[] rodzaje = { "Zwykla", "Bonusowa", "Zycie", "Mysz", "Strzalka", "StrzalkaMetal" };
			beczkiAktywacja = new GameObject[7];
			for (int i = 0; i < 6; i++) beczkiAktywacja[i] = (GameObject)Resources.Load("Wszystkie/Skrzynki/" + rodzaje[i], typeof(GameObject));
			beczkiAktywacja[6] = Wzor("AktywatorZapalony", zolty, 1, 1, g =>
			{
				g.layer = 8;
				Budowa.Kolider(g);
				g.transform.GetChild(0).name = "Beczka";
				g.transform.GetChild(0).localPosition = new Vector3(0, 0.5f, 0);
			});
		}
	}
}
