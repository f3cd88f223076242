using System;
using UnityEngine;
using UnityEngine.UI;

namespace Przyklad
{
	/// <summary>
	/// Scene 1, the editor: what Edytor reads, by field, name and child index. The script sits on "Edytor", so
	/// "call Edytor METHOD [ARG]" does what a button does; the buttons that a handler takes are Texts or Images
	/// named as it parses them, and ARG is their path (e.g. "call Edytor ZmianaWartosci Okienka/Winda/0/1").
	/// </summary>
	static class ScenaEdytora
	{
		public static void Zbuduj()
		{
			GameObject edytor = Budowa.Obiekt("Edytor");

			// The map's view: the main camera, with the panels on its canvas (scaled with the zoom).
			Camera kamera = Budowa.Kamera("Kamera", null, true);
			kamera.orthographic = true;
			Transform canvas = Budowa.Obiekt("Canvas", kamera.transform, 0, 0, 10).transform;
			Transform panelBoczny = Budowa.Obiekt("PanelBoczny", canvas, 8, 0).transform;
			string[] foldery = { "Crates", "Objects", "Enemies", "Background" };
			for (int i = 0; i < 4; i++) Budowa.Tekst(i + "", panelBoczny, foldery[i]);
			Budowa.Tekst("Bulldozer", panelBoczny, "Delete");
			Budowa.Tekst("Ustawienia", panelBoczny, "Settings");
			Budowa.Tekst("Zapis", panelBoczny, "Save");
			Transform panelEdycji = Budowa.Obiekt("PanelEdycji", canvas, 8, 0).transform;
			Budowa.Tekst("Cofnij", panelEdycji, "Back");
			Budowa.Tekst("Opis", Budowa.Obraz("Pedzel", panelEdycji).transform, "Brush");
			panelEdycji.gameObject.SetActive(false);
			Image ikonaWarstw = Budowa.Obraz("IkonaWarstw", canvas);
			Budowa.Obraz("Warstwa0", ikonaWarstw.transform);
			Budowa.Obraz("Warstwa1", ikonaWarstw.transform);

			// The picker's view: the UI camera, off at start, with the previews' canvas and its template.
			Camera kameraUI = Budowa.Kamera("KameraUI", null, false);
			Transform canvasUI = Budowa.Obiekt("CanvasUI", kameraUI.transform, 0, 0, 10).transform;
			Budowa.Obraz("Wzor", canvasUI).gameObject.SetActive(false);
			kameraUI.gameObject.SetActive(false);

			// The windows, side by side where the UI camera is moved to show one; off until one opens.
			GameObject okienka = Budowa.Obiekt("Okienka", null, 0, 100);
			Transform ustawienia = Okno("Ustawienia", okienka, 0);
			// Setting 0 (look) is a choice between Texts, 1 (particles) and 2 (auto-run) an on-off Image at child 1.
			Transform wyglad = Budowa.Tekst("Wyglad;0", ustawienia, "Look").transform;
			Budowa.Tekst("Dzien;0", wyglad, "Day");
			Budowa.Tekst("Noc;1", wyglad, "Night");
			Przelacznik("Czastki;1", ustawienia, "Particles");
			Przelacznik("AutoBieg;2", ustawienia, "Auto-run");
			Budowa.Tekst("PunktA", ustawienia, "Move A");
			Budowa.Tekst("PunktB", ustawienia, "Move B");

			Budowa.Tekst("Opis", Okno("Pusto", okienka, 1), "No options");
			// The cycling crate's bonuses, each an Image named by its index.
			Transform zmienna = Okno("Zmienna", okienka, 2);
			string[] bonusy = { "None", "Apples", "Life", "Pet" };
			for (int i = 0; i < 4; i++) Budowa.Tekst("Opis", Budowa.Obraz(i + "", zmienna).transform, bonusy[i]);
			// The empty box's kind: what the activator turns it into (Panel.beczkiAktywacja).
			Transform pustePole = Okno("PustePole", okienka, 3);
			for (int i = 0; i < 7; i++) Budowa.Tekst("Opis", Budowa.Obraz(i + "", pustePole).transform, "Kind " + i);
			Transform aktywator = Okno("Aktywator", okienka, 4);
			Budowa.Tekst("Przypisane", aktywator, "Assigned: 0");
			Budowa.Tekst("Przypisz", aktywator, "Assign");
			Wartosc("0", Okno("PlatformaPokretlo", okienka, 5), "Height");
			Transform winda = Okno("Winda", okienka, 6);
			Wartosc("0", winda, "Stop");
			Wartosc("1", winda, "Speed");
			Budowa.Tekst("Trasa", winda, "Route");
			// The water: children 0-2 the three modes' settings, 3 the choice of mode.
			Transform woda = Okno("Woda", okienka, 7);
			Transform powodz = Budowa.Obiekt("Powodz", woda).transform;
			Budowa.Tekst("Opis", powodz, "Rises from the start");
			Budowa.Obraz("Ramka", powodz);
			Budowa.Obraz("1", powodz);
			Transform poziomy = Budowa.Obiekt("Poziomy", woda).transform;
			Wartosc("1", poziomy, "Pause");
			Wartosc("2", poziomy, "Levels");
			Transform przeplyw = Budowa.Obiekt("2", woda).transform;
			Budowa.Tekst("0", przeplyw, "Left");
			Budowa.Tekst("1", przeplyw, "Right");
			Transform tryb = Budowa.Obiekt("0", woda).transform;
			Budowa.Tekst("0", tryb, "Flood");
			Budowa.Tekst("1", tryb, "Levels");
			Budowa.Tekst("2", tryb, "Flow");
			Transform pokretlo = Okno("Pokretlo", okienka, 8);
			Wartosc("0", pokretlo, "Time");
			Wartosc("1", pokretlo, "Range");
			Transform wrog = Okno("Wrog", okienka, 9);
			Wartosc("0", wrog, "Left");
			Wartosc("1", wrog, "Right");
			// Saving: "Zapisywanie 1" first closes the window it is called from (with none open, Cofnij saves and leaves).
			Transform zapis = Okno("Zapis", okienka, 10);
			Budowa.Tekst("1", zapis, "Save");
			Budowa.Tekst("2", zapis, "Save and play");
			Budowa.Tekst("0", zapis, "Save and exit");
			Text komunikat = Budowa.Tekst("Tekst", Okno("Komunikat", okienka, 11));
			okienka.SetActive(false);

			GameObject mapa = Budowa.Obiekt("Mapa");
			GameObject siatka = Budowa.Obiekt("Siatka", null, 0, 0, 5);
			Budowa.Obiekt("Kratka", siatka.transform).AddComponent<MeshRenderer>().sharedMaterial = Budowa.Material("Kratka", new Color(1, 1, 1, 0.2f));

			// The start and finish points, on the map's first layer, so a piece cannot go over them.
			Transform a = Punkt("A", new Color(0, 1, 0));
			Transform b = Punkt("B", new Color(1, 1, 0));
			Budowa.Obiekt("Czastki", b).AddComponent<ParticleSystem>();

			Edytor skrypt = edytor.AddComponent<Edytor>();
			// Set in the inspector in a project: here from the environment, to re-save a level and leave.
			skrypt.auto = Environment.GetEnvironmentVariable("GRA_EDYTOR_AUTO") == "1";
			skrypt.canvas = canvas;
			skrypt.canvasOkienka = okienka;
			skrypt.canvasUI = canvasUI;
			skrypt.ikonaWarstw = ikonaWarstw.transform;
			skrypt.kamera = kamera.transform;
			skrypt.kameraUI = kameraUI.transform;
			skrypt.komunikat = komunikat;
			skrypt.mapa = mapa.transform;
			skrypt.maska = new LayerMask[] { 1 << 14, 1 << 15 };
			skrypt.siatka = siatka.transform;
			skrypt.punktyABObiekty = new[] { a, b };
		}

		static Transform Okno(string nazwa, GameObject okienka, int i) => Budowa.Obiekt(nazwa, okienka.transform, i * 20).transform;

		/// <summary>An on-off setting: a frame at child 0 (no Text) and the Image whose alpha is the value at child 1.</summary>
		static void Przelacznik(string nazwa, Transform okno, string opis)
		{
			Transform t = Budowa.Tekst(nazwa, okno, opis).transform;
			Budowa.Obraz("Ramka", t);
			Budowa.Obraz("Znacznik;" + nazwa.Split(';')[1], t);
		}

		/// <summary>A number named by its index in the piece's values: the value at child 0, then the buttons "-1" and "1".</summary>
		static void Wartosc(string nazwa, Transform okno, string opis)
		{
			Transform t = Budowa.Tekst(nazwa, okno, opis).transform;
			Budowa.Tekst("Wartosc", t);
			Budowa.Tekst("-1", t, "-");
			Budowa.Tekst("1", t, "+");
		}

		static Transform Punkt(string nazwa, Color kolor)
		{
			GameObject g = Budowa.Obiekt(nazwa);
			g.layer = 14;
			Budowa.Kolider(g, 0.9f, 0.9f, 0, 0);
			Budowa.Wyglad("Znak", g.transform, kolor, 0.5f, 1).gameObject.layer = 14;
			return g.transform;
		}
	}
}
