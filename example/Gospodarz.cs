/*
 * Drives the program from text lines. Main reads standard input after Start has prepared static
 * settings, registered prefabs and scenes, loaded scene 0 and run one frame. Polecenie turns each
 * line into input state, frame runs, reflective method calls, field text or a printout of the
 * active object tree. Znajdz resolves the slash paths that call, text and show use, and that call
 * uses for object arguments. All output, Debug's included, goes through Wyjscie.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Przyklad
{
	/// <summary>
	/// The host's part: it sets the project's settings, registers the scenes and prefabs, loads scene 0,
	/// runs the player loop one fixed step a frame and takes a user's input as commands.
	/// </summary>
	public static class Gospodarz
	{
		/// <summary>
		/// Set by the first Start only, so a later Start does not register prefabs and scenes a
		/// second time.
		/// </summary>
		static bool zarejestrowano;
		/// <summary>
		/// Debug takes this writer during Start, so a replacement must be assigned before Start to
		/// capture logs as well.
		/// </summary>
		public static TextWriter Wyjscie = Console.Out;
		public static bool Koniec => Application.zakonczono;

		/// <summary>Starts the program in a save folder, as a phone does with device set.</summary>
		public static void Start(string folder, bool urzadzenie)
		{
			Directory.CreateDirectory(folder);
			// Relative paths from here on, such as the PlayerPrefs file below, resolve inside the
			// save folder.
			Directory.SetCurrentDirectory(folder);
			Application.isEditor = !urzadzenie;
			Application.zakonczono = false;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			if (urzadzenie) Directory.CreateDirectory("/data/data/com.ExampleDev.CFA");
			Screen.width = 1280;
			Screen.height = 720;
			Time.timeScale = 1;
			Physics2D.queriesHitTriggers = false;
			Physics2D.gravity = new Vector2(0, -30);
			// The pass-through platforms (layer 11) let the player (layer 9) through.
			Physics2D.IgnoreLayerCollision(9, 11);
			PlayerPrefs.sciezka = Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.txt");
			Debug.wyjscie = Wyjscie;
			if (!zarejestrowano)
			{
				zarejestrowano = true;
				Prefaby.Zarejestruj();
				SceneManager.Register(0, ScenaMenu.Zbuduj);
				SceneManager.Register(1, ScenaEdytora.Zbuduj);
				SceneManager.Register(2, ScenaGry.Zbuduj);
				SceneManager.Register(3, ScenaGry.Zbuduj);
			}
			// Start returns only after this first frame has run.
			SceneManager.LoadScene(0);
			Klatki(1);
		}

		public static void Klatki(int n)
		{
			// Stops early once the program has ended, so "frames 100" can run fewer frames.
			for (int i = 0; i < n && !Koniec; i++)
			{
				// The load counter is compared before and after each frame, so a frame that loaded
				// a scene prints its number once.
				int wczytania = SceneManager.wczytania;
				Petla.Klatka();
				if (SceneManager.wczytania != wczytania) Wyjscie.WriteLine("scene " + SceneManager.aktywna);
			}
		}

		/// <summary>Runs one command line; false once the program is to stop.</summary>
		public static bool Polecenie(string linia)
		{
			// Empty entries are dropped, so "frames   5" splits into two words.
			string[] s = linia.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines starting with # are skipped and keep the loop running.
			if (s.Length == 0 || s[0].StartsWith("#")) return true;
			try
			{
				switch (s[0])
				{
					// A missing or malformed argument throws, and the catch below reports it as an
					// error line.
					case "frames": Klatki(int.Parse(s[1])); break;
					case "key": Input.Klawisz(Enum.Parse<KeyCode>(s[1])); break;
					case "button": Input.Przycisk(s[1], false); break;
					case "hold": Input.Przycisk(s[1], true); break;
					case "release": Input.Pusc(s[1]); break;
					case "axis": Input.Os(s[1], Liczba(s[2])); break;
					case "mouse":
						Input.mousePosition = new Vector3(Liczba(s[1]), Liczba(s[2]), 0);
						// A fourth word "down" presses the mouse, any other fourth word releases
						// it, and with three words only the position moves.
						if (s.Length > 3) Input.Mysz(s[3] == "down");
						break;
					case "scroll": Input.mouseScrollDelta = new Vector2(0, Liczba(s[1])); break;
					case "touch": Dotyk(s); break;
					// Words after the method name are rejoined with single spaces; with none, arg
					// is null and a parameterless or optional-parameter method is chosen.
					case "call": Wywolaj(s[1], s[2], s.Length > 3 ? string.Join(" ", s.Skip(3)) : null); break;
					case "text": Wpisz(s[1], string.Join(" ", s.Skip(2))); break;
					case "show": Pokaz(s.Length > 1 ? Znajdz(s[1]) : null); break;
					case "quit": return false;
					default: Wyjscie.WriteLine("unknown command: " + s[0]); break;
				}
			}
			catch (Exception e) when (!(e is OutOfMemoryException))
			{
				Wyjscie.WriteLine("error: " + e.Message);
			}
			// Returns false after quit or once a command has ended the program.
			return !Koniec;
		}

		/// <summary>
		/// The invariant culture makes "0.5" parse the same on any system locale.
		/// </summary>
		static float Liczba(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

		static void Dotyk(string[] s)
		{
			// The expected form is "touch ID PHASE X Y [DX DY]", and the phase name is matched
			// case-insensitively.
			int id = int.Parse(s[1]);
			var t = new Touch
			{
				fingerId = id,
				phase = Enum.Parse<TouchPhase>(s[2], true),
				position = new Vector2(Liczba(s[3]), Liczba(s[4])),
				deltaPosition = s.Length > 6 ? new Vector2(Liczba(s[5]), Liczba(s[6])) : Vector2.zero,
				deltaTime = Time.fixedDeltaTime
			};
			int i = Input.dotyki.FindIndex(d => d.fingerId == id);
			// A touch whose finger is already listed replaces that entry, so each finger has one
			// entry.
			if (i < 0) Input.dotyki.Add(t); else Input.dotyki[i] = t;
		}

		/// <summary>An object by its path: names from the scene's root joined by '/'; a number that names no child is a child index.</summary>
		public static Transform Znajdz(string sciezka)
		{
			Transform t = null;
			foreach (string czesc in sciezka.Split('/'))
			{
				// The first segment is matched against the scene roots, each later one against the
				// previous match's children.
				var dzieci = t == null ? Petla.Korzenie.Select(g => g.transform).ToList() : t.Cast<Transform>().ToList();
				Transform n = dzieci.FirstOrDefault(d => d.name == czesc);
				// A number is used as an index only when no child has that name; for example
				// "Menu/2" is the third child unless a child is named "2".
				if (n == null && int.TryParse(czesc, out int i) && i >= 0 && i < dzieci.Count) n = dzieci[i];
				t = n ?? throw new ArgumentException("no object " + sciezka);
			}
			return t;
		}

		/// <summary>What a UI button or field does: calls a method of the script on the object, with its argument.</summary>
		public static void Wywolaj(string sciezka, string metoda, string arg)
		{
			Transform t = Znajdz(sciezka);
			foreach (MonoBehaviour m in t.GetComponents<MonoBehaviour>())
			{
				// An exact parameter count wins; otherwise a single optional parameter lets "call
				// PATH METHOD" run with the parameter's default.
				MethodInfo mi = m.GetType().GetMethods().FirstOrDefault(x => x.Name == metoda && x.GetParameters().Length == (arg == null ? 0 : 1))
					?? m.GetType().GetMethods().FirstOrDefault(x => x.Name == metoda && x.GetParameters().Length == 1 && x.GetParameters()[0].IsOptional);
				if (mi == null) continue;
				object[] argumenty = mi.GetParameters().Length == 0 ? null : new[] { Argument(mi.GetParameters()[0].ParameterType, arg) };
				// An exception thrown inside the method is logged, not printed as "error:", and
				// the call still counts as done.
				try { mi.Invoke(m, argumenty); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
				return;
			}
			throw new ArgumentException("no method " + metoda + " on " + sciezka);
		}

		static object Argument(Type typ, string arg)
		{
			// Type.Missing makes Invoke use the optional parameter's default value.
			if (arg == null) return Type.Missing;
			if (typ == typeof(string)) return arg;
			if (typ == typeof(int)) return int.Parse(arg);
			if (typ == typeof(float)) return Liczba(arg);
			if (typ == typeof(bool)) return bool.Parse(arg);
			// Any other parameter type is read as an object path, then that object's component of
			// the type.
			Transform t = Znajdz(arg);
			if (typ == typeof(GameObject)) return t.gameObject;
			if (typ == typeof(Transform)) return t;
			return t.GetComponent(typ) ?? throw new ArgumentException(arg + " has no " + typ.Name);
		}

		/// <summary>What typing into a field does.</summary>
		static void Wpisz(string sciezka, string slowa)
		{
			Transform t = Znajdz(sciezka);
			// An object holding both a field and a Text gets the words in both, and one holding
			// neither is left unchanged.
			if (t.GetComponent<InputField>() is InputField pole && pole) pole.text = slowa;
			if (t.GetComponent<Text>() is Text tekst && tekst) tekst.text = slowa;
		}

		/// <summary>The stand-in's screen: the active objects, indented, with each Text's text.</summary>
		static void Pokaz(Transform t)
		{
			if (t == null) foreach (GameObject g in Petla.Korzenie) Pokaz(g.transform, 0);
			else Pokaz(t, 0);
		}

		/// <summary>A colour as #RRGGBBAA.</summary>
		static string Kolor(Color32 c) => $"#{c.r:X2}{c.g:X2}{c.b:X2}{c.a:X2}";

		static void Pokaz(Transform t, int wciecie)
		{
			// Returning here skips an inactive object together with all of its children.
			if (!t.gameObject.activeSelf) return;
			string opis = new string(' ', wciecie * 2) + t.name;
			if (t.GetComponent<Text>() is Text tekst && tekst) opis += " \"" + tekst.text + "\"";
			if (t.GetComponent<InputField>() is InputField pole && pole) opis += " [" + pole.text + "]";
			// The colour comes from a Graphic first, then from a renderer's material, and white is
			// left out; Color(1,1,0) prints as #FFFF00FF.
			Color kolor = t.GetComponent<Graphic>() is Graphic g && g ? g.color : t.GetComponent<Renderer>() is Renderer r && r && r.sharedMaterial != null ? r.sharedMaterial.color : Color.white;
			if (kolor != Color.white) opis += " " + Kolor(kolor);
			// World positions are printed to at most two decimals, so 3.14159 becomes 3.14 and 2
			// stays 2.
			if (t.GetComponent<Collider2D>() || t.GetComponent<Rigidbody2D>() || t.GetComponent<Renderer>() || t.GetComponent<Camera>() || t.GetComponent<MonoBehaviour>())
				opis += string.Format(System.Globalization.CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##})", t.position.x, t.position.y);
			Wyjscie.WriteLine(opis);
			foreach (Transform d in t) Pokaz(d, wciecie + 1);
		}
	}

	static class Program
	{
		static int Main(string[] args)
		{
			bool urzadzenie = args.Contains("--device");
			// The first argument not starting with "--" is the save folder; without one, the
			// current directory is used.
			string folder = args.FirstOrDefault(a => !a.StartsWith("--")) ?? Directory.GetCurrentDirectory();
			Gospodarz.Start(folder, urzadzenie);
			// A phone with no connection.
			if (args.Contains("--offline")) Application.internetReachability = NetworkReachability.NotReachable;
			string linia;
			// The loop ends at end of input, on quit, or once the program has ended.
			while (!Gospodarz.Koniec && (linia = Console.In.ReadLine()) != null)
				if (!Gospodarz.Polecenie(linia)) break;
			return 0;
		}
	}
}
