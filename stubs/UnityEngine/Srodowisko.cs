// A plain stand-in for Unity's engine: time, the application, the screen, the log, PlayerPrefs, Resources and scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static bool isEditor { get; set; } = true;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>Set by Quit; the host stops on it.</summary>
		public static bool zakonczono { get; set; }
		public static void Quit() => zakonczono = true;
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; }
	}

	public static class Debug
	{
		/// <summary>Where the log goes; the host may point it elsewhere.</summary>
		public static TextWriter wyjscie = Console.Error;
		public static void Log(object message) => wyjscie.WriteLine(message);
		public static void LogError(object message) => wyjscie.WriteLine("Error: " + message);
		public static void LogException(Exception e) => wyjscie.WriteLine("Exception: " + e);
	}

	/// <summary>Kept in a file in the save folder, so a second start remembers them.</summary>
	public static class PlayerPrefs
	{
		static string plik;
		static readonly Dictionary<string, string> wartosci = new Dictionary<string, string>();

		/// <summary>Set by the host: the file the preferences are kept in.</summary>
		public static string sciezka
		{
			get => plik;
			set
			{
				plik = value;
				wartosci.Clear();
				if (File.Exists(plik))
					foreach (string linia in File.ReadAllLines(plik))
					{
						int i = linia.IndexOf('\t');
						if (i > 0) wartosci[linia.Substring(0, i)] = linia.Substring(i + 1).Replace("\\n", "\n");
					}
			}
		}
		static void Zapisz()
		{
			if (plik != null) File.WriteAllLines(plik, wartosci.Select(p => p.Key + "\t" + p.Value.Replace("\n", "\\n")));
		}
		public static int GetInt(string key, int defaultValue = 0) => wartosci.TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : defaultValue;
		public static void SetInt(string key, int value) { wartosci[key] = value.ToString(); Zapisz(); }
		public static string GetString(string key, string defaultValue = "") => wartosci.TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetString(string key, string value) { wartosci[key] = value; Zapisz(); }
		public static bool HasKey(string key) => wartosci.ContainsKey(key);
		public static void DeleteKey(string key) { wartosci.Remove(key); Zapisz(); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		static readonly List<(string folder, GameObject prefab)> prefaby = new List<(string, GameObject)>();
		internal static bool tworzeniePrefabow;
		/// <summary>Where the files of TextAssets lie: the Resources folder beside the build.</summary>
		public static string katalog = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>The host registers a prefab under a folder; what it builds stays outside every scene.</summary>
		public static GameObject Register(string folder, Func<GameObject> budowa)
		{
			tworzeniePrefabow = true;
			try
			{
				GameObject g = budowa();
				prefaby.Add((folder, g));
				return g;
			}
			finally { tworzeniePrefabow = false; }
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance == typeof(TextAsset))
			{
				string folder = Path.Combine(katalog, path);
				if (!Directory.Exists(folder)) return new Object[0];
				return Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal)
					.Select(f => (Object)new TextAsset { name = Path.GetFileNameWithoutExtension(f), text = File.ReadAllText(f) }).ToArray();
			}
			return prefaby.Where(p => p.folder == path).Select(p => (Object)p.prefab).ToArray();
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			int i = path.LastIndexOf('/');
			return LoadAll(path.Substring(0, i), systemTypeInstance).FirstOrDefault(o => o.name == path.Substring(i + 1));
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		static readonly Dictionary<int, Action> sceny = new Dictionary<int, Action>();
		static int? doWczytania;
		/// <summary>The scene built last.</summary>
		public static int aktywna { get; private set; } = -1;
		/// <summary>How many scenes were built, a reload of the same one too.</summary>
		public static int wczytania { get; private set; }

		/// <summary>The host registers how each scene is built.</summary>
		public static void Register(int buildIndex, Action budowa) => sceny[buildIndex] = budowa;
		public static void LoadScene(int sceneBuildIndex) => doWczytania = sceneBuildIndex;

		/// <summary>At the end of the frame: every object of the current scene is destroyed and the new one built.</summary>
		internal static void Wczytaj()
		{
			if (doWczytania == null) return;
			int n = doWczytania.Value;
			doWczytania = null;
			Petla.Wyczysc();
			aktywna = n;
			wczytania++;
			if (sceny.TryGetValue(n, out var budowa)) budowa();
			else Debug.LogError("Scene " + n + " couldn't be loaded because it has not been added to the build settings");
		}
	}
}
