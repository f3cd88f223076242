using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Testy
{
	/// <summary>The editor, scene 1, driven by the host's commands.</summary>
	public class EdytorTest
	{
		const string Konto = "Gracz\n12345678901234567890\n0;4;0";
		static readonly Color32 KolorUI = new Color32(30, 175, 250, 255);

		/// <summary>An account and the editor's campaign, as the menu leaves them.</summary>
		static void Przygotuj(string folder, string poziom = null)
		{
			File.WriteAllText(Path.Combine(folder, "PlayerPrefs.txt"), "Konto\tGracz\n");
			File.WriteAllText(Path.Combine(folder, "Edytor.txt"), Konto + (poziom == null ? "" : "\n0;0;0;0;10000"));
			if (poziom != null) File.WriteAllText(Path.Combine(folder, "Edytor-0.txt"), poziom);
		}

		/// <summary>The editor on a new level: the campaign, the "add level" tile and the world.</summary>
		static Sesja NowyPoziom()
		{
			var s = new Sesja(przygotuj: f => Przygotuj(f));
			s.Wykonaj("frames 1", "call Menu RodzajKampania Menu/0/Glowne/Edytor", "frames 1", "call Menu EdycjaMapa", "frames 1",
				"call Menu WyborSwiata Menu/0/SwiatEdytor/Las", "frames 2");
			return s;
		}

		/// <summary>A click on the map at a point in world units (the view at the origin, 72 pixels a unit).</summary>
		static string[] Klik(float x, float y)
		{
			string p = FormattableString.Invariant($"{640 + 72 * x} {360 + 72 * y}");
			return new[] { "mouse " + p + " down", "frames 1", "mouse " + p + " up", "frames 1" };
		}

		/// <summary>Takes a piece from a folder of the picker and puts it on the cells, then goes back to the map.</summary>
		static void Postaw(Sesja s, int folder, int id, params float[] xy)
		{
			s.Wykonaj("call Edytor UkazanieElementow " + folder, "frames 1", "call Edytor WybierzElement KameraUI/CanvasUI/" + id, "frames 1");
			for (int i = 0; i < xy.Length; i += 2) s.Wykonaj(Klik(xy[i], xy[i + 1]));
			s.Wykonaj("key Escape", "frames 1", "key Escape", "frames 1");
		}

		static string[] Mapa(Sesja s) => s.Znajdz("Mapa").Cast<Transform>()
			.Select(t => FormattableString.Invariant($"{t.name} {t.position.x} {t.position.y} {t.position.z} {t.gameObject.layer}")).ToArray();
		static int[] Wartosci(Sesja s, string sciezka) => s.Znajdz(sciezka).GetComponent<Zawartosc>().tablica;
		static string Tekst(Sesja s, string sciezka) => s.Znajdz(sciezka).GetComponent<Text>().text;
		static Color Kolor(Sesja s, string sciezka) => s.Znajdz(sciezka).GetChild(0).GetComponent<Renderer>().material.color;
		static string[] Zapisz(Sesja s)
		{
			s.Wykonaj("call Edytor Okienko Okienka/Zapis", "frames 1", "call Edytor Zapisywanie 1", "frames 1");
			return s.Plik("Edytor-0.txt").Split('\n');
		}

		const string Poziom = "0;1;0;-3;0;4;0\n5\n0;10;0;0;0;0;1;0;1:2\n0;12;1;0;0;0;1;3\n0;12;2;0;0;0;1;0\n1;5;-2;-2;0;0;1;2:8:-2:3\n1;1;0;-2;1;0;1\n";

		[Fact]
		public void OtwarcieOdbudowujePoziomAAutoZapisujeIWychodzi()
		{
			// auto (GRA_EDYTOR_AUTO): the level is saved at once, its bounds worked out again, and the menu loads.
			Environment.SetEnvironmentVariable("GRA_EDYTOR_AUTO", "1");
			try
			{
				using var a = new Sesja(przygotuj: f => Przygotuj(f, Poziom + "0;0;0;0"));
				string wyjscie = a.Wykonaj("frames 1", "call Menu RodzajKampania Menu/0/Glowne/Edytor", "frames 1", "call Menu LadowanieScenyKonwerter Menu/0/Kampania/Pasek/4/1", "frames 3");
				Assert.Matches(@"scene 1\s+scene 0", wyjscie);
				Assert.Equal(Poziom + "-2;2;2;20", a.Plik("Edytor-0.txt"));
			}
			finally { Environment.SetEnvironmentVariable("GRA_EDYTOR_AUTO", null); }
			using var s = new Sesja(przygotuj: f => Przygotuj(f, Poziom + "-2;2;2;20"));
			s.Wykonaj("frames 1", "call Menu RodzajKampania Menu/0/Glowne/Edytor", "frames 1", "call Menu LadowanieScenyKonwerter Menu/0/Kampania/Pasek/4/1", "frames 2");
			// The grid and both layers show; the pieces stand where they were, with their options and links.
			Assert.Equal(38 * 22, s.Znajdz("Siatka").childCount);
			Assert.Equal(-1, Camera.main.cullingMask);
			Assert.Equal(new[] { "Aktywator;0;10 0 0 0 14", "PustePole;0;12 1 0 0 14", "PustePole;0;12 2 0 0 14", "Winda;1;5 -2 -2 0 14", "Most_;1;1 0 -2 1 15" }, Mapa(s));
			Assert.Equal(new[] { s.Znajdz("Mapa/1"), s.Znajdz("Mapa/2") }, s.Znajdz("Mapa/0").GetComponent<Zawartosc>().lista);
			Assert.Equal(new[] { 3 }, Wartosci(s, "Mapa/1"));
			Assert.Equal(new Vector3(-2, 2.5f, 0), s.Znajdz("Mapa/3").GetChild(1).position);
			Assert.Equal(new Vector3(-3, 0, 0), s.Znajdz("A").position);
			Assert.Equal(new Vector3(4, 0, 0), s.Znajdz("B").position);
		}

		[Fact]
		public void WybierakPokazujePrefabyFolderu()
		{
			using var s = NowyPoziom();
			string[][] nazwy = { new[] { "Zwykla", "Bonusowa", "Zycie", "Mysz", "Checkpoint", "Strzalka", "StrzalkaMetal", "TNT", "Nitro", "Zmienna", "Aktywator", "Detonator", "PustePole" },
				new[] { "Blok+", "Most_", "Trawa#", "Kladka", "Zapadnia", "Winda", "Platforma", "Pokretlo", "Woda", "Jablko", "Kolce", "Skrzynia" },
				new[] { "Jez", "Ptak", "Pajak", "Zaba" }, new[] { "Domek", "Drzewo" } };
			for (int i = 0; i < 4; i++)
			{
				s.Wykonaj("call Edytor UkazanieElementow " + i, "frames 1");
				Transform[] podglady = s.Znajdz("KameraUI/CanvasUI").Cast<Transform>().Skip(1).ToArray();
				Assert.Equal(Enumerable.Range(0, nazwy[i].Length).Select(n => n + ""), podglady.Select(p => p.name));
				Assert.Equal(nazwy[i], podglady.Select(p => p.GetChild(0).name));
				s.Wykonaj("key Escape", "frames 1");
			}
		}

		[Fact]
		public void StawianieNaKratkachWedlugZnakow()
		{
			using var s = NowyPoziom();
			// Snapped to the cell; a second plain piece on it is refused; a click in the panel's corner does nothing.
			Postaw(s, 1, 0, 1.3f, 2.2f, 1, 2, 8, 3.8f);
			// A '#' piece goes over a plain one, but not over another '#'.
			Postaw(s, 1, 2, 1, 2, 3, 2, 3, 2);
			// A '_' piece goes on both layers.
			Postaw(s, 1, 1, 5, 2);
			// Crates go on layer 0 even from layer 1, where a plain piece is placed.
			s.Wykonaj("call Edytor Warstwa");
			Postaw(s, 1, 0, 1, 2);
			Postaw(s, 0, 0, 1, 2, -4, 2);
			Assert.Equal(new[] { "Blok+;1;0 1 2 0 14", "Trawa#;1;2 1 2 0 14", "Trawa#;1;2 3 2 0 14", "Most_;1;1 5 2 0 14", "Most_;1;1 5 2 1 15",
				"Blok+;1;0 1 2 1 15", "Zwykla;0;0 -4 2 0 14" }, Mapa(s));
		}

		[Fact]
		public void BuldozerUsuwaAPedzelCiagnie()
		{
			using var s = NowyPoziom();
			Postaw(s, 1, 0, 0, -1, 1, -1, 2, -1, 3, -1);
			s.Wykonaj("call Edytor Bulldozer true", "frames 1");
			s.Wykonaj(Klik(0, -1));
			// The points A and B (one-letter names) never go.
			s.Wykonaj(Klik(-2, 0));
			s.Wykonaj("call Edytor Pedzel Kamera/Canvas/PanelEdycji/Pedzel", "mouse 712 288 down", "frames 1", "mouse 784 288", "frames 1", "mouse 856 288 up", "frames 1");
			Assert.Equal(new[] { "Blok+;1;0 3 -1 0 14" }, Mapa(s));
			Assert.Equal(new Vector3(-2, 0, 0), s.Znajdz("A").position);
		}

		[Fact]
		public void OknaOpcjiPokazujaIZmieniajaWartosci()
		{
			using var s = NowyPoziom();
			Postaw(s, 0, 9, 0, 1);
			Postaw(s, 0, 12, 1, 1);
			Postaw(s, 1, 6, 3, -2);
			Postaw(s, 1, 5, -3, -2);
			Postaw(s, 1, 8, 0, -2);
			Postaw(s, 1, 7, 5, -2);
			Postaw(s, 1, 0, 7, -2);
			Postaw(s, 2, 0, -5, 0);
			void Okno(float x, float y, params string[] polecenia) => s.Wykonaj(Klik(x, y).Concat(polecenia).ToArray());
			Okno(0, 1, "call Edytor ZaznaczanyObraz Okienka/Zmienna/0", "call Edytor ZaznaczanyObraz Okienka/Zmienna/3");
			Assert.Equal((Color)KolorUI, s.Znajdz("Okienka/Zmienna/3").GetComponent<Image>().color);
			s.Wykonaj("key Escape", "frames 1");
			Okno(1, 1, "call Edytor ZaznaczanyObrazWybor Okienka/PustePole/4", "key Escape", "frames 1");
			Okno(3, -2);
			Assert.Equal("1", Tekst(s, "Okienka/PlatformaPokretlo/0/0"));
			s.Wykonaj("call Edytor ZmianaWartosci Okienka/PlatformaPokretlo/0/1", "key Escape", "frames 1");
			Okno(-3, -2, "call Edytor ZmianaWartosci Okienka/Winda/0/1", "call Edytor ZmianaWartosci Okienka/Winda/1/-1");
			Assert.Equal(("3", "7"), (Tekst(s, "Okienka/Winda/0/0"), Tekst(s, "Okienka/Winda/1/0")));
			s.Wykonaj("key Escape", "frames 1");
			// The water's mode shows only its own settings.
			Okno(0, -2, "call Edytor OknoOdswiez Okienka/Woda/0/2", "call Edytor ZmiennePoleZawartosc Okienka/Woda/2/1");
			Assert.Equal(new[] { false, false, true }, Enumerable.Range(0, 3).Select(i => s.Znajdz("Okienka/Woda").GetChild(i).gameObject.activeSelf));
			s.Wykonaj("key Escape", "frames 1");
			Okno(5, -2, "call Edytor ZmianaWartosci Okienka/Pokretlo/0/-1", "call Edytor ZmianaWartosci Okienka/Pokretlo/1/1", "key Escape", "frames 1");
			Okno(-5, 0, "call Edytor ZmianaWartosci Okienka/Wrog/0/1", "key Escape", "frames 1");
			// A piece with no options shows "Pusto", where the UI camera goes.
			Okno(7, -2);
			Assert.Equal(s.Znajdz("Okienka/Pusto").position.x, s.Znajdz("KameraUI").position.x);
			s.Wykonaj("key Escape", "frames 1");
			Assert.Equal(new[] { "0;9;0;1;0;0;1;0:1:1:1", "0;12;1;1;0;0;1;4", "1;6;3;-2;0;0;1;2", "1;5;-3;-2;0;0;1;3:7:0:0", "1;8;0;-2;0;0;1;2:1:0",
				"1;7;5;-2;0;0;1;7:11", "1;0;7;-2;0;0;1", "2;0;-5;0;0;0;1;6:5" }, Zapisz(s).Skip(2).Take(8));
		}

		[Fact]
		public void PrzypisywanieZnaczyPustePolaNaCzerwono()
		{
			using var s = NowyPoziom();
			Postaw(s, 0, 10, 0, 1);
			Postaw(s, 0, 12, 1, 1, 2, 1);
			s.Wykonaj(Klik(0, 1));
			Assert.Equal("Assigned: 0", Tekst(s, "Okienka/Aktywator/0"));
			s.Wykonaj("call Edytor RozpoczeciePrzypisywania true", "frames 1");
			// Only empty boxes link; a second click unlinks.
			foreach (float x in new[] { 1f, 2, 0, 2 }) s.Wykonaj(Klik(x, 1));
			Assert.Equal((Color.red, Color.blue), (Kolor(s, "Mapa/1"), Kolor(s, "Mapa/2")));
			s.Wykonaj(Klik(2, 1));
			s.Wykonaj("key Escape", "frames 1");
			Assert.Equal("Assigned: 2", Tekst(s, "Okienka/Aktywator/0"));
			Assert.Equal((Color.blue, Color.blue), (Kolor(s, "Mapa/1"), Kolor(s, "Mapa/2")));
			s.Wykonaj("key Escape", "frames 1");
			Assert.Equal("0;10;0;1;0;0;1;0;1:2", Zapisz(s)[2]);
		}

		[Fact]
		public void TrasaWindyKonczySieNaKliknietejKratce()
		{
			using var s = NowyPoziom();
			Postaw(s, 1, 5, -3, -2);
			s.Wykonaj(Klik(-3, -2));
			s.Wykonaj(new[] { "call Edytor RozpoczecieTrasaWinda true", "frames 1" }.Concat(Klik(-3.2f, 2.4f)).ToArray());
			Assert.Equal(new[] { 2, 8, -3, 2 }, Wartosci(s, "Mapa/0"));
			Assert.Equal(new Vector3(-3, 1.5f, 0), s.Znajdz("Mapa/0").GetChild(1).position);
			// Back in the lift's window.
			Assert.True(s.Znajdz("KameraUI").gameObject.activeSelf);
		}

		[Fact]
		public void UstawieniaIPunktyAB()
		{
			using var s = NowyPoziom();
			Postaw(s, 1, 0, 0, 1);
			s.Wykonaj("call Edytor Okienko Okienka/Ustawienia", "frames 1", "call Edytor ZmiennePole Okienka/Ustawienia/Wyglad;0/Noc;1",
				"call Edytor ZaznaczanePole Okienka/Ustawienia/Czastki;1/Znacznik;1", "call Edytor RozpoczeciePunktyAB 0", "frames 1");
			Assert.Equal(1, s.Znajdz("Okienka/Ustawienia/Czastki;1/Znacznik;1").GetComponent<Image>().color.a);
			// A cell under a piece is refused, a free one taken.
			s.Wykonaj(Klik(0, 0));
			Assert.Equal(new Vector3(-2, 0, 0), s.Znajdz("A").position);
			s.Wykonaj(Klik(-4, -1));
			s.Wykonaj(new[] { "call Edytor RozpoczeciePunktyAB 1", "frames 1" }.Concat(Klik(5, 1)).ToArray());
			Assert.Equal((new Vector3(-4, -1, 0), new Vector3(5, 1, 0)), (s.Znajdz("A").position, s.Znajdz("B").position));
			s.Wykonaj("key Escape", "frames 1");
			Assert.Equal("1;1;0;-4;-1;5;1", Zapisz(s)[0]);
		}

		[Fact]
		public void WidokKlawiszamiKolkiemIDotykiem()
		{
			using (var s = NowyPoziom())
			{
				s.Wykonaj("call Edytor Warstwa");
				Assert.Equal(1 << 15, Camera.main.cullingMask);
				s.Wykonaj("axis Horizontal 1", "frames 2", "axis Horizontal 0", "scroll 2", "frames 1");
				Assert.Equal((new Vector3(1, 0, -10), 3f), (s.Znajdz("Kamera").position, Camera.main.orthographicSize));
				Assert.Equal(new Vector3(1, 0, 5), s.Znajdz("Siatka").position);
			}
			// A phone: a drag pans, a pinch zooms and a tap places.
			using var t = new Sesja(true, przygotuj: f => Przygotuj(f));
			t.Wykonaj("frames 1");
			(MenuGlowne.idPliku, MenuGlowne.numerPliku) = ("Edytor", 99);
			MenuGlowne.PodmianaSwiata("Las");
			SceneManager.LoadScene(1);
			t.Wykonaj("frames 2", "call Edytor UkazanieElementow 1", "frames 1", "call Edytor WybierzElement KameraUI/CanvasUI/0", "frames 11",
				"touch 0 began 640 360", "frames 1", "touch 0 moved 568 360 -72 0", "frames 1", "touch 0 ended 568 360", "frames 1");
			Assert.Equal(new Vector3(1.8f, 0, -10), t.Znajdz("Kamera").position);
			t.Wykonaj("touch 0 began 500 360", "touch 1 began 780 360", "frames 1", "touch 0 moved 540 360 40 0", "touch 1 moved 740 360 -40 0", "frames 1",
				"touch 0 ended 540 360", "touch 1 ended 740 360", "frames 11", "touch 0 began 712 360", "frames 1", "touch 0 ended 712 360", "frames 1");
			Assert.Equal(9f, Camera.main.orthographicSize);
			Assert.Equal(new[] { "Blok+;1;0 4 0 0 14" }, Mapa(t));
		}

		[Fact]
		public void ZapisDopisujePoziomGraIWychodzi()
		{
			// A new level of the editor's campaign.
			using var s = new Sesja(przygotuj: f => Przygotuj(f));
			s.Wykonaj("frames 1", "call Menu RodzajKampania Menu/0/Glowne/Edytor", "frames 1", "call Menu EdycjaMapa", "frames 1");
			Assert.Contains("scene 1", s.Wykonaj("call Menu WyborSwiata Menu/0/SwiatEdytor/Las", "frames 2"));
			Postaw(s, 1, 0, 0, -1);
			Assert.Equal(new[] { "0;0;0;-2;0;2;0", "1", "1;0;0;-1;0;0;1", "0;0;3;19" }, Zapisz(s));
			Assert.Equal("Saved!", Tekst(s, "Okienka/Komunikat/Tekst"));
			Assert.EndsWith("\n0;4;0\n0;0;0;0;10000", s.Plik("Edytor.txt"));
			// Escape closes the message; with nothing open it saves and goes to the menu, and adds no second record.
			s.Wykonaj("key Escape", "frames 1");
			Postaw(s, 1, 0, 1, -1);
			Assert.Contains("scene 0", s.Wykonaj("key Escape", "frames 2"));
			Assert.Equal("2", s.Plik("Edytor-0.txt").Split('\n')[1]);
			Assert.Single(s.Plik("Edytor.txt").Split('\n').Skip(3));
			// Save and play: the game on the level.
			s.Wykonaj("call Menu RodzajKampania Menu/0/Glowne/Edytor", "frames 1", "call Menu LadowanieScenyKonwerter Menu/0/Kampania/Pasek/4/1", "frames 2");
			Assert.Contains("scene 2", s.Wykonaj("call Edytor Okienko Okienka/Zapis", "frames 1", "call Edytor Zapisywanie 2", "frames 1"));
		}
	}
}
