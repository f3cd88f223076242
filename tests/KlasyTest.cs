using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Testy.GraTest;

namespace Testy
{
	/// <summary>The scripts on the game's pieces, in levels the test writes, started from the menu.</summary>
	public class KlasyTest
	{
		static T[] Wszystkie<T>() where T : Object => (T[])Object.FindObjectsOfType(typeof(T));
		static Transform Gracz => Wszystkie<Gracz>()[0].transform;
		static string Zycie(Sesja s) => s.Znajdz("Kamera/HUD/Zycie").GetComponent<Text>().text;

		[Fact]
		public void WodaPlyniePoziomamiIWzbieraNadGlowe()
		{
			// A pit two levels deep at x 4, its water given two levels; water flowing right at x 8 and left at x 12.
			using (var s = Graj(Poziom("0;0;0;0;1;40;1", "1;0;3;1", "1;0;5;1", "1;0;3;2", "1;0;5;2", "1;8;4;1;1:2:2", "1;8;8;3;2:1:0", "1;8;12;3;2:0:0")))
			{
				s.Wykonaj("frames 60");
				var plynace = Wszystkie<WodaDynamiczna>().OrderBy(w => w.prawo).Select(w => w.transform.position.x).ToArray();
				Assert.True(plynace[0] < 10 && plynace[1] > 10, string.Join(" ", plynace));
				Assert.Contains(Wszystkie<WodaPoziomowa>(), w => w.transform.position == new Vector3(4, 2));
			}
			// A pool under two separate gaps: a piece fills each, and after both sink the pool rises just once more.
			using (var s = Graj(Poziom("0;0;0;0;1;40;1", "1;0;11;1", "1;0;17;1", "1;0;12;2", "1;0;14;2", "1;0;16;2", "1;8;14;1;1:2:1")))
			{
				var ile = Enumerable.Range(0, 40).Select(_ => { s.Wykonaj("frames 10"); return Wszystkie<WodaPoziomowa>().Length; }).ToList();
				Assert.Equal(new[] { 1, 3, 1, 3, 1 }, ile.Where((n, i) => i == 0 || n != ile[i - 1]));
			}
			// Floods from the level's start, one where the player stands, beside flowing water.
			using (var s = Graj(Poziom("0;0;0;0;1;40;1", "1;8;0;1;0:1:0", "1;8;10;1;0:1:0", "1;8;20;1;2:1:0")))
			{
				Woda powodz = Wszystkie<Woda>().Single(w => w.transform.position.x == 0);
				s.Wykonaj("frames 50");
				Assert.True(powodz.transform.localScale.y > 1.4f);
				Assert.Equal("4", Zycie(s));
				// Over the head it costs a life, and the respawn brings back each flood fresh and leaves the other water.
				s.Wykonaj("frames 110");
				Assert.Equal("3", Zycie(s));
				Assert.Equal(2, Wszystkie<Woda>().Length);
				Assert.All(Wszystkie<Woda>(), w => Assert.True(w.transform.localScale.y < 1.2f));
				Assert.Single(Wszystkie<WodaDynamiczna>());
			}
			// A flood just outside the camera's view rises once the player walks it into view.
			using (var s = Graj(Poziom("0;0;0;0;1;40;1", "1;8;17;1;0:0:0")))
			{
				Woda powodz = Wszystkie<Woda>().Single();
				s.Wykonaj("frames 30");
				Assert.Equal(1f, powodz.transform.localScale.y);
				s.Wykonaj("axis Horizontal 1", "frames 25", "axis Horizontal 0", "frames 30");
				Assert.True(powodz.transform.localScale.y > 1.2f);
			}
		}

		[Fact]
		public void PokretloWindaISwietlik()
		{
			// The dark world: the player starts on a lift going up to (-5, 5), beside a crank with range 5 and
			// platforms 4 and 8 units from it.
			using var s = Graj(Poziom("1;0;0;-5;2;40;1;", "1;5;-5;1;2:8:-5:5", "1;7;-6;5;4:5", "1;6;-2;5;2", "1;6;2;5;2"));
			Transform winda = Wszystkie<Winda>()[0].transform;
			Swietlik swietlik = Wszystkie<Swietlik>().Single();
			Transform Platforma(float x) => Wszystkie<Dynamiczny>().Single(d => d.transform.position.x == x).transform;
			float Odstep() => Vector2.Distance(swietlik.transform.position, swietlik.obiekt.position);

			s.Wykonaj("frames 58");
			Assert.Equal(new Vector3(-5, 5), winda.position);
			Assert.Equal(winda, Gracz.parent);
			Assert.Equal(5.5f, Gracz.position.y, 2);
			Assert.True(Odstep() < 1, "" + Odstep());

			s.Wykonaj("button Attack", "frames 30");
			Assert.True(Platforma(-2).position.y > 5.5f);
			Assert.Equal(5f, Platforma(2).position.y);

			// After a one-second stop it brings the player back down; the firefly follows the player walking off,
			// and the platform comes down once its two seconds are over.
			s.Wykonaj("frames 80");
			Assert.Equal(new Vector3(-5, 1), winda.position);
			Assert.Equal(1.5f, Gracz.position.y, 2);
			s.Wykonaj("axis Horizontal 1", "frames 30");
			Assert.True(Gracz.position.x > -3);
			Assert.True(Odstep() < 1.5f, "" + Odstep());
			s.Wykonaj("axis Horizontal 0", "frames 30");
			Assert.True(Platforma(-2).position.y < 5.1f);
		}
	}
}
