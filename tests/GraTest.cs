using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Testy
{
	/// <summary>The game, scenes 2 and 3, on levels written by the test and started from the menu.</summary>
	public class GraTest
	{
		const string Wygrana = "Kamera/UI/Wygrana/Klejnoty/";

		/// <summary>A level file: the settings, the pieces ("table;index;x;y[;options[;links]]", numbered from 0), ground from -5 to 40.</summary>
		internal static string Poziom(string ustawienia, params string[] kawalki)
		{
			var linie = kawalki.Select(k => string.Join(";", k.Split(';').Take(4)) + ";0;0;1" + string.Concat(k.Split(';').Skip(4).Select(o => ";" + o)))
				.Concat(Enumerable.Range(-5, 46).Select(x => "1;0;" + x + ";0;0;0;1")).ToList();
			return ustawienia + "\n" + linie.Count + "\n" + string.Join("\n", linie) + "\n-5;40;4;21";
		}

		/// <summary>A returning user opens the pack "1" holding the level and starts it from its tile; the menu commands come first.</summary>
		internal static Sesja Graj(string poziom, string postep = "0;4;0", params string[] wMenu)
		{
			var s = new Sesja(przygotuj: f =>
			{
				File.WriteAllText(Path.Combine(f, "1.txt"), "Proba\nGra\n" + postep + "\n0;1;0;0;10000");
				File.WriteAllText(Path.Combine(f, "1-0.txt"), poziom);
			});
			PlayerPrefs.SetString("Konto", "Gracz");
			s.Wykonaj("frames 1");
			s.Wykonaj(wMenu);
			s.Wykonaj("call Menu RodzajKampania Menu/0/Mapy/Lista/1", "call Menu LadowanieScenyKonwerter Menu/0/Kampania/Pasek/4/Numer", "frames 2");
			return s;
		}

		static string Hud(Sesja s) => s.Znajdz("Kamera/HUD/Jablka").GetComponent<Text>().text + ";" + s.Znajdz("Kamera/HUD/Zycie").GetComponent<Text>().text;
		static Vector2 Poz(Sesja s, string sciezka) => s.Znajdz(sciezka).position;
		static bool Jest(Sesja s, string sciezka)
		{
			try { return s.Znajdz(sciezka).gameObject.activeInHierarchy; }
			catch (ArgumentException) { return false; }
		}
		static T Skrypt<T>(Sesja s, string sciezka) where T : Component => s.Znajdz(sciezka).GetComponent<T>();

		[Fact]
		public void PoziomPokazujePostepPunktySwiatIKamere()
		{
			using var s = Graj(Poziom("0;1;0;2;1;30;1").Replace("-5;40;4;21", "3;40;4;21"), "7;3;0");
			Assert.Equal("7;3", Hud(s));
			Assert.Equal(new Vector2(2, 1), Poz(s, "Gracz"));
			Assert.Equal(new Vector2(30, 1), Poz(s, "Meta"));
			Assert.True(Jest(s, "Kamera/LasDzien(Clone)") && Jest(s, "Kamera/Czastki(Clone)") && Jest(s, "Swiatlo"));
			// The camera stays within the bounds, 6 above the player, and follows it.
			Assert.Equal(new Vector2(3, 7), Poz(s, "Kamera"));
			s.Wykonaj("axis Horizontal 1", "frames 60", "axis Horizontal 0");
			Assert.Equal(Poz(s, "Gracz").x, Poz(s, "Kamera").x, 2);
			// The dark middle ages: no light, a firefly at the player's point, and the player runs by itself.
			using var s2 = Graj(Poziom("1;0;1;2;1;30;1;"));
			Assert.False(Jest(s2, "Swiatlo") || Jest(s2, "Kamera/Czastki(Clone)"));
			Assert.Equal(s2.Znajdz("Gracz/Swietlik"), Skrypt<Swietlik>(s2, "Swietlik(Clone)").obiekt);
			s2.Wykonaj("frames 20");
			Assert.True(Poz(s2, "Gracz").x > 4);
			// A new account starts the tutorial: scene 3, the same objects on the bundled level.
			using var s3 = new Sesja();
			Assert.Contains("scene 3", s3.Wykonaj("frames 1", "text Menu/0/NazwaKonta/Nazwa Gracz", "call Menu NoweKonto Menu/0/NazwaKonta/Nazwa", "frames 2"));
			Assert.Equal("0;4", Hud(s3));
			Assert.Equal(Skrypt<Panel>(s3, "Kamera").punktKontrolny, Poz(s3, "Gracz"));
		}

		[Fact]
		public void GraczChodziSkaczeCzolgaSiePchaIJezdzi()
		{
			// A pass-through platform over the start, a pushable crate at 6.
			using var s = Graj(Poziom("0;0;0;2;1;30;1", "1;3;2;3", "1;11;6;1"));
			s.Wykonaj("hold Crawl", "frames 5");
			Assert.Equal(0.95f, Skrypt<BoxCollider2D>(s, "Gracz").size.y);
			s.Wykonaj("release Crawl", "frames 2", "axis Horizontal 1", "frames 10");
			Assert.Equal(1.9f, Skrypt<BoxCollider2D>(s, "Gracz").size.y);
			Assert.True(Poz(s, "Gracz").x > 3);
			s.Wykonaj("axis Horizontal -1", "frames 9", "axis Horizontal 0", "button Jump", "frames 60");
			Assert.Equal(3.3f, Poz(s, "Gracz").y, 2);
			s.Wykonaj("axis Horizontal 1", "frames 50", "axis Horizontal 0", "button Attack", "frames 2", "axis Horizontal 1", "frames 20", "axis Horizontal 0");
			Assert.True(Poz(s, "Skrzynia").x > 7);
			// On a trapdoor the player falls with it (riding a lift: KlasyTest).
			using var s3 = Graj(Poziom("0;0;0;20;5;30;1", "1;4;20;3"));
			s3.Wykonaj("frames 100");
			Assert.Equal(1, Poz(s3, "Gracz").y, 2);
			Assert.False(Jest(s3, "Zapadnia"));
			// Touch: a drag on the left half walks, a swipe up on the right jumps; with setting 2 the arrows walk.
			using var s4 = Graj(Poziom("0;0;0;2;1;30;1"));
			s4.Wykonaj("touch 0 began 200 300", "frames 1", "touch 0 moved 260 300 60 0", "frames 20", "touch 0 ended 260 300",
				"touch 1 began 900 300", "frames 1", "touch 1 moved 900 400 0 100", "frames 10", "touch 1 ended 900 400", "frames 1");
			Assert.True(Poz(s4, "Gracz").x > 4 && Poz(s4, "Gracz").y > 2);
			using var s5 = Graj(Poziom("0;0;0;2;1;30;1"), "0;4;0", "call Menu Opcje Menu/0/Opcje/2");
			Assert.True(Jest(s5, "Kamera/UI/Dotyk"));
			s5.Wykonaj("touch 0 began 300 100", "frames 20", "touch 0 ended 300 100", "frames 1");
			Assert.True(Poz(s5, "Gracz").x > 4);
		}

		[Fact]
		public void SkrzynkiPekajaOdSpoduZGoryIOdAtaku()
		{
			// A life crate over the start, an apple crate in reach, a bonus crate at 6; 98 apples.
			using var s = Graj(Poziom("0;0;0;2;1;30;1", "0;2;2;3", "0;0;3;1", "0;1;6;1"), "98;4;0");
			s.Wykonaj("button Jump", "frames 50");
			Assert.Equal("98;5", Hud(s));
			s.Wykonaj("button Attack", "frames 30");
			Assert.Equal("99;5", Hud(s));
			s.Wykonaj("axis Horizontal 1", "frames 30", "axis Horizontal 0", "button Jump", "frames 6", "axis Horizontal 1", "frames 8", "axis Horizontal 0", "frames 60");
			// 3 to 6 apples more: past 100 a life is added.
			Assert.False(Jest(s, "Bonusowa"));
			Assert.Matches("^[2-5];6$", Hud(s));
		}

		[Fact]
		public void RodzajeSkrzynek()
		{
			using var s = Graj(Poziom("0;0;0;-3;1;30;1", "0;0;1;1", "0;1;2;1", "0;2;3;1", "0;3;4;1", "0;4;5;1", "0;5;6;1", "0;6;7;1", "0;7;10;1", "0;7;11;1",
				"0;8;13;1", "0;8;14;1", "0;11;16;1", "0;9;0;1;0:0:1:0", "0;10;18;1;0;14:15", "0;12;20;1;0", "0;12;21;1;6", "0;12;22;1;1", "0;7;26;1"));
			Panel panel = Skrypt<Panel>(s, "Kamera");
			void Rozbij(string nazwa, int rodzaj) => Skrypt<Beczka>(s, nazwa).Zniszcz(panel, rodzaj);
			Rozbij("Zwykla", 0);
			Rozbij("Bonusowa", 1);
			Assert.InRange(panel.iloscJablko, 4, 7);
			Rozbij("Zycie", 2);
			Rozbij("Mysz", 3);
			Rozbij("Checkpoint", 0);
			s.Wykonaj("frames 1");
			Assert.Equal(5, panel.iloscZycie);
			Assert.True(Jest(s, "Mysz(Clone)"));
			Assert.Equal(new Vector2(5, 1), panel.punktKontrolny);
			// The arrows bounce from above: the plain one breaks otherwise, the metal one never.
			Rozbij("Strzalka", 2);
			Rozbij("StrzalkaMetal", 0);
			Assert.Equal(6, panel.skryptGracz.fizyka.velocity.y);
			s.Wykonaj("frames 1");
			Assert.True(Jest(s, "Strzalka") && Jest(s, "StrzalkaMetal"));
			// TNT from above counts down 3 s, then blasts its neighbour too (not the one far off).
			Rozbij("TNT", 2);
			s.Wykonaj("frames 140");
			Assert.Equal(3, Petla.Korzenie.Count(g => g.name == "TNT"));
			s.Wykonaj("frames 30");
			Assert.Equal(1, Petla.Korzenie.Count(g => g.name == "TNT"));
			// Set off from the side it blasts at once, and counts once.
			int rozbite = panel.iloscBeczki[0];
			Rozbij("TNT", 0);
			Assert.Equal(rozbite + 1, panel.iloscBeczki[0]);
			// The detonator sets off every Nitro and stays.
			Rozbij("Detonator", 0);
			s.Wykonaj("frames 1");
			Assert.False(Jest(s, "Nitro"));
			Assert.True(Jest(s, "Detonator"));
			// The cycling crate gives what it shows: here a life.
			Rozbij("Zmienna", 0);
			Assert.Equal(6, panel.iloscZycie);
			// The activator turns its linked empty boxes into their kinds' crates, and lights.
			Rozbij("Aktywator", 0);
			s.Wykonaj("frames 1");
			Assert.True(Jest(s, "Zwykla") && Jest(s, "AktywatorZapalony") && Jest(s, "PustePole;1;16"));
			Assert.Equal("AktywatorZapalony", Skrypt<Renderer>(s, "Aktywator/0").material.name);
		}

		[Fact]
		public void WrogowieChodzaNurkujaOpadajaSzarzujaISkacza()
		{
			// The middle ages: a bird over the start, a knight whose range holds the player, a hedgehog, a spider, a frog.
			using var s = Graj(Poziom("0;0;0;31;1;40;1;", "2;1;31;7;1:1", "2;4;34;1;4:4", "2;0;2;1;2:2", "2;2;10;6", "2;3;20;1;2:2"));
			float ptak = 9, pajak = 9, zaba = 0;
			for (int i = 0; i < 12; i++)
			{
				s.Wykonaj("frames 10");
				ptak = Math.Min(ptak, Poz(s, "Ptak").y);
				pajak = Math.Min(pajak, Poz(s, "Pajak").y);
				zaba = Math.Max(zaba, Poz(s, "Zaba").y);
			}
			// The bird dived onto the player and cost a life; the spider went down its web; the frog hopped.
			Assert.True(ptak < 3 && pajak < 2 && zaba > 3);
			Assert.Equal("0;3", Hud(s));
			// The hedgehog walked to its bound and turned; the knight turned at its own, saw the player and charges at double speed.
			Assert.Equal(180, s.Znajdz("Jez").eulerAngles.y, 1);
			Assert.Equal(0.08f, Skrypt<AI>(s, "Rycerz").predkosc, 3);
			// An attack beats the hedgehog; its spines withstand a jump and hurt.
			using var s2 = Graj(Poziom("0;0;0;2;1;30;1", "2;0;6;1;1:1"));
			AI jez = Skrypt<AI>(s2, "Jez");
			jez.Zniszcz(2);
			Assert.False(jez.gameObject.activeSelf);
			s2.Wykonaj("frames 110");
			Assert.Equal("0;3", Hud(s2));
			Assert.True(jez.gameObject.activeSelf);
			jez.Zniszcz(0);
			s2.Wykonaj("frames 1");
			Assert.Equal("0;3", Hud(s2));
			Assert.False(jez.gameObject.activeSelf);
		}

		[Fact]
		public void ZdrowieMyszOchronaPunktKontrolnyIUpadek()
		{
			// A checkpoint crate in reach, an apple crate at 6; two lives and the pet.
			using var s = Graj(Poziom("0;0;0;2;1;30;1", "0;4;3;1", "0;0;6;1"), "0;2;1");
			Assert.True(Jest(s, "Mysz(Clone)"));
			// A hit takes the pet; for two seconds nothing more.
			s.Wykonaj("call Kamera UtrataZdrowia", "frames 1", "call Kamera UtrataZdrowia", "frames 60");
			Assert.False(Jest(s, "Mysz(Clone)"));
			Assert.Equal("0;2", Hud(s));
			s.Wykonaj("frames 50", "button Attack", "frames 30", "axis Horizontal 1", "frames 25", "axis Horizontal 0", "button Attack", "frames 30");
			Assert.Equal("1;2", Hud(s));
			Assert.False(Jest(s, "Zwykla"));
			// A death: back at the checkpoint with the crate broken since restored; the apple stays.
			s.Wykonaj("call Kamera UtrataZdrowia", "frames 60");
			Assert.Equal("1;1", Hud(s));
			Assert.Equal(new Vector2(3, 1), Poz(s, "Gracz"));
			Assert.Equal(new Vector2(6, 1), Poz(s, "Zwykla"));
			// A fall below the level costs a life; with none left the level reloads, progress reset.
			s.Wykonaj("axis Horizontal -1", "frames 100", "axis Horizontal 0", "frames 60");
			Assert.Equal("1;0", Hud(s));
			s.Wykonaj("call Kamera UtrataZdrowia", "frames 60");
			Assert.Equal("0;4", Hud(s));
			Assert.Equal("0;4;0", s.Plik("1.txt").Split('\n')[2]);
			Assert.Equal(new Vector2(2, 1), Poz(s, "Gracz"));
		}

		[Fact]
		public void PauzaZatrzymujeCzasIPokazujeSkrzynkiICzas()
		{
			// Empty boxes of kinds 5 and 6 and the crates that never break do not count; a box of kind 0 that is the sixth piece does.
			using var s = Graj(Poziom("0;0;0;2;1;30;1", "0;0;8;1", "0;12;10;1;5", "0;12;11;1;6", "1;2;12;1", "1;2;13;1", "0;12;14;1;0", "0;6;16;1", "0;10;17;1", "0;11;18;1"));
			s.Wykonaj("frames 48", "key Escape", "frames 10");
			Assert.Equal(0, Time.timeScale);
			Assert.Equal(new[] { "0/2", "00:00:97" }, s.Znajdz("Kamera/UI/Pauza").GetComponentsInChildren<Text>().Select(t => t.text));
			s.Wykonaj("key Escape", "frames 1");
			Assert.Equal(1, Time.timeScale);
			Assert.False(Jest(s, "Kamera/UI/Pauza"));
		}

		[Fact]
		public void MetaPokazujeWynikIZachowujeKlejnoty()
		{
			// The crate gem was earned before: a run that leaves the crate keeps it.
			using var s = Graj(Poziom("0;0;0;2;1;8;1", "0;0;4;3"));
			s.Wykonaj("axis Horizontal 1", "frames 80", "axis Horizontal 0");
			Assert.True(Jest(s, "Kamera/UI/Wygrana"));
			Assert.Equal("0/1", s.Znajdz(Wygrana + "Skrzynki/0").GetComponent<Text>().text);
			Assert.Equal("0", s.Znajdz(Wygrana + "Smierci/0").GetComponent<Text>().text);
			Assert.Matches("^00:0[01]:[0-9]{2}/166:40:00$", s.Znajdz(Wygrana + "Czas/0").GetComponent<Text>().text);
			Assert.Equal(Color.black, Skrypt<Renderer>(s, Wygrana + "Skrzynki/1").material.color);
			Assert.Equal("1;1;1;1;10000", s.Plik("1.txt").Split('\n')[3]);
			// In the editor's test-play the time goes into three fields, 60 or more becomes 59, and saving stores it.
			using var s2 = new Sesja(przygotuj: f =>
			{
				File.WriteAllText(Path.Combine(f, "Edytor.txt"), "Gracz\n12345678901234567890\n0;4;0\n0;0;0;0;10000");
				File.WriteAllText(Path.Combine(f, "Edytor-0.txt"), Poziom("0;0;0;2;1;8;1"));
			});
			PlayerPrefs.SetString("Konto", "Gracz");
			s2.Wykonaj("frames 1", "call Menu RodzajKampania Menu/0/Glowne/Edytor", "call Menu LadowanieScenyKonwerter Menu/0/Kampania/Pasek/4/Numer", "frames 2",
				"call Edytor Zapisywanie 2", "frames 2", "axis Horizontal 1", "frames 80", "axis Horizontal 0");
			Assert.Equal("00", Skrypt<InputField>(s2, "Kamera/UI/WygranaEdytor/Minuty").text);
			s2.Wykonaj("text Kamera/UI/WygranaEdytor/Sekundy 75", "call Kamera EdycjaCzasu Kamera/UI/WygranaEdytor/Sekundy", "text Kamera/UI/WygranaEdytor/Setne 5");
			Assert.Equal("59", Skrypt<InputField>(s2, "Kamera/UI/WygranaEdytor/Sekundy").text);
			Assert.Contains("scene 1", s2.Wykonaj("call Kamera ZapisywanieWygranaEdytor", "frames 1"));
			Assert.Equal("0;0;0;0;59.05", s2.Plik("Edytor.txt").Split('\n')[3]);
		}

		[Fact]
		public void WyjscieZapisujePostepIWracaDoMenu()
		{
			using var s = Graj(Poziom("0;0;0;2;1;30;1", "0;3;3;1"), "5;3;0");
			Assert.Contains("scene 0", s.Wykonaj("button Attack", "frames 30", "call Kamera ZaladujScene 0", "frames 2"));
			Assert.Equal("5;3;1", s.Plik("1.txt").Split('\n')[2]);
			Assert.True(Jest(s, "Menu/0/Kampania"));
		}
	}
}
