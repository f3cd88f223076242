/*
 * Creates scene objects in code. Obiekt makes a named object, optionally parents it and sets its
 * local position. Tekst, Obraz, Wyglad and Kamera each build on Obiekt, add one component and
 * return that component. Kolider instead adds a 2D box to an object the caller already has.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Przyklad
{
	/// <summary>Builds scene objects in code, with blank placeholder art.</summary>
	static class Budowa
	{
		public static GameObject Obiekt(string nazwa, Transform rodzic = null, float x = 0, float y = 0, float z = 0)
		{
			var g = new GameObject(nazwa);
			// Passing false keeps local values, so the position set next is relative to the parent
			// rather than to the world.
			if (rodzic != null) g.transform.SetParent(rodzic, false);
			g.transform.localPosition = new Vector3(x, y, z);
			return g;
		}

		public static Text Tekst(string nazwa, Transform rodzic, string tekst = "")
		{
			Text t = Obiekt(nazwa, rodzic).AddComponent<Text>();
			t.text = tekst;
			return t;
		}

		public static Image Obraz(string nazwa, Transform rodzic)
		{
			Image i = Obiekt(nazwa, rodzic).AddComponent<Image>();
			return i;
		}

		/// <summary>A blank placeholder: a child holding a renderer with its own plain material.</summary>
		public static MeshRenderer Wyglad(string nazwa, Transform rodzic, Color kolor, float sx = 1, float sy = 1)
		{
			GameObject g = Obiekt(nazwa, rodzic);
			g.transform.localScale = new Vector3(sx, sy, 1);
			MeshRenderer r = g.AddComponent<MeshRenderer>();
			// Each call makes a new material, so changing one placeholder's colour leaves the
			// others as they are.
			r.sharedMaterial = Material(nazwa, kolor);
			return r;
		}

		public static Material Material(string nazwa, Color kolor) => new Material(nazwa) { color = kolor };

		/// <summary>
		/// With the defaults (height 1, offset 0.5) the box's bottom edge sits on the object's
		/// origin; other heights need oy = sy / 2 to keep that.
		/// </summary>
		public static BoxCollider2D Kolider(GameObject g, float sx = 1, float sy = 1, float ox = 0, float oy = 0.5f, bool wyzwalacz = false)
		{
			BoxCollider2D k = g.AddComponent<BoxCollider2D>();
			k.size = new Vector2(sx, sy);
			k.offset = new Vector2(ox, oy);
			k.isTrigger = wyzwalacz;
			return k;
		}

		public static Camera Kamera(string nazwa, Transform rodzic, bool glowna, float rozmiar = 5)
		{
			// A z of -10 puts the camera in front of objects at z 0.
			GameObject g = Obiekt(nazwa, rodzic, 0, 0, -10);
			Camera k = g.AddComponent<Camera>();
			k.orthographicSize = rozmiar;
			// In Unity, Camera.main finds a camera by this tag.
			if (glowna) g.tag = "MainCamera";
			return k;
		}
	}
}
