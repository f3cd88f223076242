/*
 * Tests of the main menu scene. Each test builds a Sesja over a data folder, seeds files or
 * PlayerPrefs, and drives it with text commands ("frames", "call", "key", "text"). It then checks
 * objects found by hierarchy path, the files left in the folder and static MenuGlowne fields.
 * Several tests open a second Sesja on the same folder to check what survives a restart: imported
 * packs, the account, page, sort order and options.
 */
using System;
using System.IO;
using System.Linq;
using Przyklad;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Testy
{
	/// <summary>The menu, scene 0, driven by the host's commands.</summary>
	public class MenuTest
	{
		/// <summary>
		/// Three header lines of an editor file with no level records: the account name, a 20-digit
		/// id and "0;4;0".
		/// </summary>
		const string Konto = "Gracz\n12345678901234567890\n0;4;0";
		const string Pasek = "Menu/0/Kampania/Pasek/";
		const string Lista = "Menu/0/Mapy/Lista/";

		/// <summary>A returning user: the account is stored before the menu's first frame.</summary>
		static Sesja Gracz(Action<string> przygotuj = null, string folder = null)
		{
			var s = new Sesja(folder: folder, przygotuj: przygotuj);
			// Set before the first frame, so the menu starts as for a returning account instead of
			// asking for a name.
			PlayerPrefs.SetString("Konto", "Gracz");
			s.Wykonaj("frames 1");
			return s;
		}

		static void Zapisz(string folder, string plik, string tekst) => File.WriteAllText(Path.Combine(folder, plik), tekst);
		static Text Tekst(Sesja s, string sciezka) => s.Znajdz(sciezka).GetComponent<Text>();
		/// <summary>
		/// activeSelf reads the object's own flag, so a window counts as shown even if an ancestor
		/// is inactive.
		/// </summary>
		static bool Widac(Sesja s, string sciezka) => s.Znajdz(sciezka).gameObject.activeSelf;

		[Fact]
		public void PierwszyStartImportujePaczkiRazNaWersje()
		{
			// Not disposed here, because s2 and s3 reuse its folder.
			var s = new Sesja();
			Assert.Contains("Zaimporotwano", s.Wykonaj("frames 1"));
			foreach (string p in new[] { "-1", "-1-0", "-1-1", "-2", "-2-0", "0", "0-0" })
				Assert.True(File.Exists(Path.Combine(s.Folder, p + ".txt")), p);
			// The fifth line is the second level's record as bundled.
			Assert.Equal("0;0;0;0;10000", s.Plik("-1.txt").Split('\n')[4]);
			// A second start does not import again: a deleted level stays deleted.
			File.Delete(Path.Combine(s.Folder, "-1-0.txt"));
			// Stands in for play: the progress line and the first level's record are overwritten.
			Zapisz(s.Folder, "-1.txt", s.Plik("-1.txt").Replace("0;4;0\n0;0;0;0;10000", "7;2;1\n1;0;1;0;900"));
			var s2 = new Sesja(folder: s.Folder);
			Assert.DoesNotContain("Zaimporotwano", s2.Wykonaj("frames 1"));
			Assert.False(File.Exists(Path.Combine(s.Folder, "-1-0.txt")));
			// A newer bundleVersion imports again and keeps the player's lines.
			using var s3 = new Sesja(folder: s.Folder);
			// Raised before the component's first frame, so that frame's check finds a newer
			// bundle and imports again.
			s3.Znajdz("Menu").GetComponent<MenuGlowne>().bundleVersion = 2;
			s3.Wykonaj("frames 1");
			Assert.True(File.Exists(Path.Combine(s.Folder, "-1-0.txt")));
			// The deleted level is back and the player's two lines replace the bundled ones in
			// place; the rest of the pack, including the untouched second record, comes from the
			// bundle.
			Assert.Equal(new[] { "Campaign", "The main campaign", "7;2;1", "1;0;1;0;900", "0;0;0;0;10000" }, s3.Plik("-1.txt").Split('\n'));
		}

		[Fact]
		public void KontoOdTrzechLiterZakladaKampanieIUruchamiaSamouczek()
		{
			var s = new Sesja();
			s.Wykonaj("frames 1");
			Assert.True(Widac(s, "Menu/0/NazwaKonta"));
			Assert.False(Widac(s, "Menu/0/Glowne"));
			// Two letters do nothing, and Escape does not leave the window.
			string wynik = s.Wykonaj("text Menu/0/NazwaKonta/Nazwa Gr", "call Menu NoweKonto Menu/0/NazwaKonta/Nazwa", "key Escape", "frames 1");
			Assert.DoesNotContain("scene", wynik);
			Assert.True(Widac(s, "Menu/0/NazwaKonta"));
			Assert.False(File.Exists(Path.Combine(s.Folder, "Edytor.txt")));
			wynik = s.Wykonaj("text Menu/0/NazwaKonta/Nazwa Gracz", "call Menu NoweKonto Menu/0/NazwaKonta/Nazwa", "frames 1");
			Assert.Contains("scene 3", wynik);
			// The tutorial runs pack "-2", level 0, through the static fields that scene loading
			// reads.
			Assert.Equal(("-2", 0), (MenuGlowne.idPliku, MenuGlowne.numerPliku));
			string[] edytor = s.Plik("Edytor.txt").Split('\n');
			// A new account's editor campaign has only the header: no level records.
			Assert.Equal(3, edytor.Length);
			Assert.Equal("Gracz", edytor[0]);
			Assert.Matches("^[0-9]{20}$", edytor[1]);
			Assert.Equal("0;4;0", edytor[2]);
			// The restart finds the account and skips the name window.
			using var s2 = new Sesja(folder: s.Folder);
			s2.Wykonaj("frames 1");
			Assert.True(Widac(s2, "Menu/0/Glowne"));
			Assert.False(Widac(s2, "Menu/0/NazwaKonta"));
			Assert.Equal("Gracz", Tekst(s2, "Menu/0/Glowne/Nazwa").text);
		}

		[Fact]
		public void PaczkiPo15NaStronieSortowaneIZapamietane()
		{
			// Seventeen packs are written in index order, so pack 16 is the newest.
			var s = Gracz(f => { for (int i = 0; i < 17; i++) Zapisz(f, i + ".txt", "Pack " + i + "\nGra\n0;4;0\n0;0;0;0;10000"); });
			// Reads the text of every active tile in slot order 0 to 16.
			string[] Widoczne(Sesja x) => Enumerable.Range(0, 17).Where(i => Widac(x, Lista + i)).Select(i => Tekst(x, Lista + i).text).ToArray();
			string[] Paczki(int od, int ile) => Enumerable.Range(od, ile).Select(i => "Pack " + i).ToArray();
			// Date: the newest first.
			Assert.Equal(Paczki(2, 15), Widoczne(s));
			Assert.Equal("Date", Tekst(s, Lista + "PasekAkcji/Sortowanie/Tekst").text);
			// Two steps forward still land on the last page, labelled "1"; the page index does not
			// run past the end.
			s.Wykonaj("call Menu ZmianaStrona " + Lista + "PasekAkcji/Strony/1", "call Menu ZmianaStrona " + Lista + "PasekAkcji/Strony/1");
			Assert.Equal(Paczki(0, 2), Widoczne(s));
			Assert.Equal("1", Tekst(s, Lista + "PasekAkcji/Strony/Strona").text);
			// A fresh session on the same folder opens on the remembered page.
			var s2 = new Sesja(folder: s.Folder);
			s2.Wykonaj("frames 1");
			Assert.Equal(Paczki(0, 2), Widoczne(s2));
			s2.Wykonaj("call Menu ZmianaStrona " + Lista + "PasekAkcji/Strony/-1");
			Assert.Equal(Paczki(2, 15), Widoczne(s2));
			// Last Played: in slot order, back on the first page.
			s2.Wykonaj("call Menu ZmianaStrona " + Lista + "PasekAkcji/Strony/1", "call Menu ZmianaSortowania " + Lista + "PasekAkcji/Sortowanie/Tekst");
			Assert.Equal("Last Played", Tekst(s2, Lista + "PasekAkcji/Sortowanie/Tekst").text);
			Assert.Equal(Paczki(0, 15), Widoczne(s2));
			// The sort choice also survives a restart.
			using var s3 = new Sesja(folder: s.Folder);
			s3.Wykonaj("frames 1");
			Assert.Equal("Last Played", Tekst(s3, Lista + "PasekAkcji/Sortowanie/Tekst").text);
			Assert.Equal(Paczki(0, 15), Widoczne(s3));
		}

		[Fact]
		public void KampaniaPokazujePoziomyKlejnotyIBlokady()
		{
			using var s = Gracz(f =>
			{
				// The campaign's first level record is "1;0;0;1;500"; the second is all zeros with
				// time 10000.
				Zapisz(f, "-1.txt", "Campaign\nThe main campaign\n0;4;0\n1;0;0;1;500\n0;0;0;0;10000");
				Zapisz(f, "1.txt", "Eight\nGra\n0;4;0" + string.Concat(Enumerable.Repeat("\n0;0;0;0;10000", 8)));
			});
			s.Wykonaj("call Menu RodzajKampania Menu/0/NowaGra/0/-1", "frames 1");
			// Gem j of a level tile is its child j+2; black marks a gem not yet earned.
			Color Klejnot(int kafel, int j) => s.Znajdz(Pasek + kafel + "/" + (j + 2)).GetComponent<Renderer>().material.color;
			// Level tiles start at child 4 of the bar and are labelled from 1.
			Assert.Equal(new[] { "1", "2" }, new[] { 4, 5 }.Select(i => Tekst(s, Pasek + i + "/1").text));
			// Gems 0 and 3 are lit, matching the 1s in the first and fourth fields of
			// "1;0;0;1;500".
			Assert.NotEqual(Color.black, Klejnot(4, 0));
			Assert.Equal(Color.black, Klejnot(4, 1));
			Assert.NotEqual(Color.black, Klejnot(4, 3));
			Assert.Equal(Color.black, Klejnot(5, 0));
			// Each status line counts one gem kind over both levels, giving 1/2, 0/2, 0/2, 1/2.
			Assert.Equal(new[] { "1/2", "0/2", "0/2", "1/2" }, Enumerable.Range(0, 4).Select(j => Tekst(s, "Menu/0/Kampania/Status/" + j).text));
			// A bundled campaign hides the add-level tile and the editing buttons.
			Assert.False(Widac(s, Pasek + "Dodaj"));
			Assert.False(Widac(s, "Menu/0/Kampania/Edycja"));
			// Eight levels, none done: the seventh tile (the vertical one) and those after it are greyed and locked.
			s.Wykonaj("call Menu RodzajKampania " + Lista + "1", "frames 1");
			Assert.Equal("0/8", Tekst(s, "Menu/0/Kampania/Status/0").text);
			for (int i = 1; i <= 8; i++)
			{
				// Level i sits on tile i+3. Levels 7 and 8 stop taking raycasts and turn grey (50,
				// 50, 50).
				Image obraz = s.Znajdz(Pasek + (i + 3) + "/0").GetComponent<Image>();
				Assert.Equal(i + "", Tekst(s, Pasek + (i + 3) + "/1").text);
				Assert.Equal(i < 7, obraz.raycastTarget);
				Assert.Equal(i < 7 ? Color.white : (Color)new Color32(50, 50, 50, 255), obraz.color);
			}
			// The opened pack comes first in Last Played.
			s.Wykonaj("call Menu ZmianaSortowania " + Lista + "PasekAkcji/Sortowanie/Tekst");
			// The pack 1 tile takes the first slot's position and pack 0 moves to the next one.
			Assert.Equal(new Vector2(-5, 1.5f), (Vector2)s.Znajdz(Lista + "1").localPosition);
			Assert.Equal(new Vector2(0, 1.5f), (Vector2)s.Znajdz(Lista + "0").localPosition);
		}

		[Fact]
		public void KafelekPoziomuUruchamiaGreLubEdytor()
		{
			using var s = Gracz();
			// Child 5/1 is the second level's tile.
			s.Wykonaj("call Menu RodzajKampania Menu/0/NowaGra/0/-1", "frames 1", "call Menu LadowanieScenyKonwerter " + Pasek + "5/1");
			// The loading message appears at once, and the scene loads on the following frame.
			Assert.Equal("Loading...", Tekst(s, "Menu/0/Komunikat/Tekst").text);
			Assert.Contains("scene 2", s.Wykonaj("frames 1"));
			// The level number is zero-based: the second tile gives 1.
			Assert.Equal(("-1", 1), (MenuGlowne.idPliku, MenuGlowne.numerPliku));
			// The editor's campaign: its buttons and the "add level" tile show, and a tile opens the editor.
			using var s2 = Gracz(f => Zapisz(f, "Edytor.txt", Konto + "\n0;0;0;0;10000"));
			s2.Wykonaj("call Menu RodzajKampania Menu/0/Glowne/Edytor", "frames 1");
			Assert.True(Widac(s2, Pasek + "Dodaj"));
			Assert.True(Widac(s2, "Menu/0/Kampania/Edycja"));
			// In the editor campaign a level tile loads the editor, scene 1, not the game.
			Assert.Contains("scene 1", s2.Wykonaj("call Menu LadowanieScenyKonwerter " + Pasek + "4/1", "frames 1"));
			Assert.Equal(("Edytor", 0), (MenuGlowne.idPliku, MenuGlowne.numerPliku));
		}

		[Fact]
		public void OpcjePrzelaczajaSieIZostaja()
		{
			var s = Gracz();
			s.Wykonaj("call Menu NoweOkno Menu/0/Opcje");
			// Each option toggles on and stores 1 under the key "<index>Ustawienia".
			for (int i = 0; i < 3; i++)
			{
				s.Wykonaj("call Menu Opcje Menu/0/Opcje/" + i);
				Assert.Equal("On", Tekst(s, "Menu/0/Opcje/" + i).text);
				Assert.Equal(1, PlayerPrefs.GetInt(i + "Ustawienia"));
			}
			// A second toggle turns option 1 off again.
			s.Wykonaj("call Menu Opcje Menu/0/Opcje/1");
			Assert.Equal("Off", Tekst(s, "Menu/0/Opcje/1").text);
			// After a restart the labels and stored values are read back as On, Off, On.
			using var s2 = new Sesja(folder: s.Folder);
			s2.Wykonaj("frames 1");
			Assert.Equal(new[] { "On", "Off", "On" }, Enumerable.Range(0, 3).Select(i => Tekst(s2, "Menu/0/Opcje/" + i).text));
			Assert.Equal(new[] { 1, 0, 1 }, Enumerable.Range(0, 3).Select(i => PlayerPrefs.GetInt(i + "Ustawienia")));
			// Back from the tutorial the menu opens NowaGra, reopens no campaign and still shows each option.
			s2.Wykonaj("call Menu NoweOkno Menu/0/Opcje", "call Menu Opcje Menu/0/Opcje/1", "key Escape", "frames 1", "call Menu Samouczek", "frames 3");
			Assert.DoesNotContain("Exception", s2.Wykonaj("call Kamera ZaladujScene 0", "frames 2"));
			Assert.True(Widac(s2, "Menu/0/NowaGra"));
			Assert.False(Widac(s2, "Menu/0/Kampania"));
			Assert.Equal(new[] { "On", "On", "On" }, Enumerable.Range(0, 3).Select(i => Tekst(s2, "Menu/0/Opcje/" + i).text));
		}

		[Fact]
		public void MapaEdytoraOtwieraSieWeWlasnymSwiecie()
		{
			// No map yet: the world choice, then the editor in the chosen world.
			using var s = Gracz(f => Zapisz(f, "Edytor.txt", Konto));
			// With no level file, EdycjaMapa opens the world choice and loads nothing.
			Assert.DoesNotContain("scene", s.Wykonaj("call Menu RodzajKampania Menu/0/Glowne/Edytor", "frames 1", "call Menu EdycjaMapa", "frames 1"));
			Assert.True(Widac(s, "Menu/0/SwiatEdytor"));
			Assert.Contains("scene 1", s.Wykonaj("call Menu WyborSwiata Menu/0/SwiatEdytor/Sredniowiecze", "frames 1"));
			// The chosen world sets the object path the editor scene uses.
			Assert.Equal("Sredniowiecze/Obiekty", MenuGlowne.sciezki[1]);
			// An existing map (an eighth, empty field: the Sredniowiecze world) opens in its own world.
			using var s2 = Gracz(f => { Zapisz(f, "Edytor.txt", Konto); Zapisz(f, "Edytor-0.txt", "0;0;0;1;1;5;1;\n0\n0;0;4;20"); });
			s2.Wykonaj("call Menu RodzajKampania Menu/0/Glowne/Edytor", "frames 1");
			// Opening the campaign alone leaves the path at Las; EdycjaMapa then takes the world
			// from the map file.
			Assert.Equal("Las/Obiekty", MenuGlowne.sciezki[1]);
			Assert.Contains("scene 1", s2.Wykonaj("call Menu EdycjaMapa", "frames 1"));
			Assert.Equal("Sredniowiecze/Obiekty", MenuGlowne.sciezki[1]);
		}

		[Fact]
		public void OknaCofaSieEscapeIKomunikaty()
		{
			using var s = Gracz();
			// The main window shows the Jamraj object under a perspective camera.
			Assert.True(Widac(s, "Menu/Jamraj"));
			Assert.False(Camera.main.orthographic);
			s.Wykonaj("call Menu NoweOkno Menu/0/NowaGra", "call Menu NoweOkno Menu/0/Mapy");
			// Opening nested windows hides the ones below, hides Jamraj and switches the camera to
			// orthographic.
			Assert.Equal(new[] { false, false, true }, new[] { "Glowne", "NowaGra", "Mapy" }.Select(o => Widac(s, "Menu/0/" + o)));
			Assert.False(Widac(s, "Menu/Jamraj"));
			Assert.True(Camera.main.orthographic);
			// Each Escape goes back exactly one window.
			s.Wykonaj("key Escape", "frames 1");
			Assert.Equal(new[] { false, true, false }, new[] { "Glowne", "NowaGra", "Mapy" }.Select(o => Widac(s, "Menu/0/" + o)));
			s.Wykonaj("key Escape", "frames 1", "key Escape", "frames 1");
			Assert.Equal(new[] { true, false, false }, new[] { "Glowne", "NowaGra", "Mapy" }.Select(o => Widac(s, "Menu/0/" + o)));
			Assert.True(Widac(s, "Menu/Jamraj"));
			Assert.False(Camera.main.orthographic);
			// A second message takes the first one's place; Escape goes back to the window under them.
			s.Wykonaj("call Menu Komunikat Hello", "call Menu Komunikat Hello again");
			Assert.Equal("Hello again", Tekst(s, "Menu/0/Komunikat/Tekst").text);
			// A message replaces the current window rather than stacking over it.
			Assert.False(Widac(s, "Menu/0/Glowne"));
			s.Wykonaj("key Escape", "frames 1");
			Assert.True(Widac(s, "Menu/0/Glowne"));
			Assert.False(Widac(s, "Menu/0/Komunikat"));
			// Enter highlights one button at a time; a new window clears it.
			Color niebieski = new Color32(30, 175, 250, 255);
			s.Wykonaj("call Menu Enter Menu/0/Glowne/Graj", "call Menu Enter Menu/0/Glowne/Edytor");
			Assert.Equal(Color.white, Tekst(s, "Menu/0/Glowne/Graj").color);
			Assert.Equal(niebieski, Tekst(s, "Menu/0/Glowne/Edytor").color);
			s.Wykonaj("call Menu NoweOkno Menu/0/Opcje");
			Assert.Equal(Color.white, Tekst(s, "Menu/0/Glowne/Edytor").color);
		}

		[Fact]
		public void WyjscieKonczyProgram()
		{
			using var s = Gracz();
			s.Wykonaj("call Menu Wyjscie");
			// Wyjscie marks the host as finished, and later commands are refused.
			Assert.True(Gospodarz.Koniec);
			Assert.False(Gospodarz.Polecenie("frames 1"));
		}
	}
}
