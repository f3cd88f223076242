// A plain stand-in for Unity's engine: the input of a frame, as the host's commands set it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { None, Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> klawisze = new HashSet<KeyCode>();
		static readonly HashSet<string> wcisniete = new HashSet<string>(), trzymane = new HashSet<string>(), jednorazowe = new HashSet<string>();
		static readonly Dictionary<string, float> osie = new Dictionary<string, float>();
		static bool mysz, myszWcisnieta;
		public static Vector3 mousePosition { get; set; }
		public static Vector2 mouseScrollDelta { get; set; }
		/// <summary>The touches of the coming frame.</summary>
		public static List<Touch> dotyki { get; } = new List<Touch>();

		/// <summary>A key pressed in the coming frame.</summary>
		public static void Klawisz(KeyCode k) => klawisze.Add(k);
		/// <summary>A button pressed for the coming frame only, or held until released.</summary>
		public static void Przycisk(string nazwa, bool trzymaj)
		{
			wcisniete.Add(nazwa);
			trzymane.Add(nazwa);
			if (!trzymaj) jednorazowe.Add(nazwa);
		}
		public static void Pusc(string nazwa) => trzymane.Remove(nazwa);
		public static void Os(string nazwa, float wartosc) => osie[nazwa] = wartosc;
		public static void Mysz(bool wcisnieta)
		{
			if (wcisnieta && !mysz) myszWcisnieta = true;
			mysz = wcisnieta;
		}

		public static bool GetKeyDown(KeyCode key) => klawisze.Contains(key);
		public static float GetAxis(string axisName) => osie.TryGetValue(axisName, out float v) ? v : 0;
		public static bool GetButton(string buttonName) => trzymane.Contains(buttonName);
		public static bool GetButtonDown(string buttonName) => wcisniete.Contains(buttonName);
		public static bool GetMouseButton(int button) => button == 0 && mysz;
		public static bool GetMouseButtonDown(int button) => button == 0 && myszWcisnieta;
		public static int touchCount => dotyki.Count;
		public static Touch GetTouch(int index) => dotyki[index];

		internal static void Wyczysc()
		{
			trzymane.Clear();
			osie.Clear();
			mysz = false;
			dotyki.Clear();
			KoniecKlatki();
		}

		/// <summary>What lasts one frame ends with it: a touch that ended goes, one that began stays still.</summary>
		internal static void KoniecKlatki()
		{
			klawisze.Clear();
			wcisniete.Clear();
			foreach (string n in jednorazowe) trzymane.Remove(n);
			jednorazowe.Clear();
			myszWcisnieta = false;
			mouseScrollDelta = Vector2.zero;
			dotyki.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < dotyki.Count; i++)
			{
				Touch t = dotyki[i];
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				dotyki[i] = t;
			}
		}
	}
}
