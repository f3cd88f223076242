using System;
using UnityEngine;
using UnityEngine.UI;

namespace Przyklad
{
	/// <summary>
	/// Scene 0, the menu: what MenuGlowne.Start and its handlers look up, by path, name and child index.
	/// The buttons are Texts (or objects) that "call Menu METHOD ARG" hands over.
	/// </summary>
	static class ScenaMenu
	{
		public static void Zbuduj()
		{
			GameObject menu = Budowa.Obiekt("Menu");
			Transform plotno = Budowa.Obiekt("Plotno", menu.transform).transform;
			GameObject jamraj = Budowa.Obiekt("Jamraj", menu.transform, 3, -1);
			Budowa.Wyglad("Model", jamraj.transform, new Color(0.9f, 0.6f, 0.2f));

			// 0: the main window.
			Transform glowne = Okno("Glowne", plotno, true);
			Budowa.Tekst("Nazwa", glowne);
			Budowa.Tekst("Graj", glowne, "Play");
			Budowa.Tekst("Edytor", glowne, "Editor");
			Budowa.Tekst("Ustawienia", glowne, "Options");
			Budowa.Tekst("Wyjdz", glowne, "Quit");

			// 1: the packs, listed from the template "Wzor"; the bar holds the pages and the sort.
			Transform mapy = Okno("Mapy", plotno);
			Budowa.Tekst("Tytul", mapy, "Map packs");
			Transform lista = Budowa.Obiekt("Lista", mapy).transform;
			Budowa.Tekst("Wzor", lista);
			Transform pasekAkcji = Budowa.Obiekt("PasekAkcji", lista).transform;
			Transform strony = Budowa.Obiekt("Strony", pasekAkcji).transform;
			Budowa.Tekst("-1", strony, "<");
			Budowa.Tekst("1", strony, ">");
			Text stronaTekst = Budowa.Tekst("Strona", strony, "0");
			Transform sortowanie = Budowa.Obiekt("Sortowanie", pasekAkcji).transform;
			Budowa.Tekst("Tekst", sortowanie, "Date");

			Transform nazwaKonta = Okno("NazwaKonta", plotno);
			Budowa.Tekst("Tytul", nazwaKonta, "Your name (3 letters or more)");
			Budowa.Tekst("Nazwa", nazwaKonta);
			Budowa.Tekst("OK", nazwaKonta, "OK");

			Transform nowaGra = Okno("NowaGra", plotno);
			Transform przyciski = Budowa.Obiekt("Przyciski", nowaGra).transform;
			Budowa.Tekst("Samouczek", przyciski, "Tutorial");
			Budowa.Tekst("-1", przyciski, "Campaign");
			Budowa.Tekst("Paczki", przyciski, "Map packs");

			// The level bar: 0 a background, 1 the vertical template, 2 the "add level" tile, 3 the template.
			Transform kampania = Okno("Kampania", plotno);
			Budowa.Tekst("Tytul", kampania, "Levels");
			Transform pasek = Budowa.Obiekt("Pasek", kampania).transform;
			Budowa.Obraz("Tlo", pasek);
			Kafel("PoziomPionowo", pasek, "");
			Kafel("Dodaj", pasek, "+");
			Kafel("Poziom", pasek, "");
			Transform edycja = Budowa.Obiekt("Edycja", kampania).transform;
			edycja.gameObject.SetActive(false);
			Budowa.Tekst("Udostepnij", edycja, "Share");
			Transform statusy = Budowa.Obiekt("Status", kampania).transform;
			var status = new Text[4];
			for (int i = 0; i < 4; i++) status[i] = Budowa.Tekst(i + "", statusy, "0/0");

			// One Text a setting, named by its number: 0 particles, 1 sound, 2 touch arrows.
			Transform opcje = Okno("Opcje", plotno);
			string[] ustawienia = { "Particles off", "Sound off", "Touch arrows" };
			for (int i = 0; i < ustawienia.Length; i++)
				Budowa.Tekst("Opis", Budowa.Tekst(i + "", opcje, "Off").transform, ustawienia[i]);

			Transform swiatEdytor = Okno("SwiatEdytor", plotno);
			Budowa.Tekst("Las", swiatEdytor, "Forest");
			Budowa.Tekst("Sredniowiecze", swiatEdytor, "Middle Ages");

			Transform komunikat = Okno("Komunikat", plotno);
			Budowa.Tekst("Tekst", komunikat);

			MenuGlowne skrypt = menu.AddComponent<MenuGlowne>();
			skrypt.bundleVersion = 1;
			skrypt.jamraj = jamraj;
			skrypt.status = status;
			skrypt.komunikat = komunikat.gameObject;
			skrypt.stronaTekst = stronaTekst;

			Budowa.Kamera("Kamera", null, true);
			Budowa.Kamera("KameraUI", null, false);

			// The shared-maps server, from the environment.
			Ftp ftp = menu.AddComponent<Ftp>();
			ftp.serwer = Zmienna("GRA_FTP_SERWER", "127.0.0.1");
			ftp.port = int.Parse(Zmienna("GRA_FTP_PORT", "2121"));
			ftp.uzytkownik = Zmienna("GRA_FTP_UZYTKOWNIK", "anonymous");
			ftp.haslo = Zmienna("GRA_FTP_HASLO", "gra@");
		}

		static string Zmienna(string nazwa, string domyslna)
		{
			string w = Environment.GetEnvironmentVariable(nazwa);
			return string.IsNullOrEmpty(w) ? domyslna : w;
		}

		static Transform Okno(string nazwa, Transform plotno, bool aktywne = false)
		{
			GameObject okno = Budowa.Obiekt(nazwa, plotno);
			okno.SetActive(aktywne);
			return okno.transform;
		}

		/// <summary>A level tile: 0 its image, 1 its number, 2-5 the four gems.</summary>
		static void Kafel(string nazwa, Transform pasek, string tekst)
		{
			GameObject kafel = Budowa.Obiekt(nazwa, pasek);
			kafel.SetActive(false);
			Budowa.Obraz("Obraz", kafel.transform);
			Budowa.Tekst("Numer", kafel.transform, tekst);
			Color[] kolory = { new Color(0.9f, 0.1f, 0.1f), new Color(0.1f, 0.8f, 0.2f), new Color(0.2f, 0.4f, 1f), new Color(1f, 0.85f, 0.1f) };
			for (int i = 0; i < 4; i++)
				Budowa.Wyglad("Klejnot" + i, kafel.transform, kolory[i], 0.3f, 0.3f);
		}
	}
}
