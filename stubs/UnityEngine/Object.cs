// A plain stand-in for Unity's engine: objects, instantiation with serialized-field copies, and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public class Object
	{
		static int licznik;
		internal readonly int id = ++licznik;
		internal bool zniszczony;
		string nazwa = "";
		public virtual string name { get => nazwa; set => nazwa = value; }
		internal virtual bool Zyje => !zniszczony;

		public static bool operator ==(Object a, Object b)
		{
			bool pa = ReferenceEquals(a, null) || !a.Zyje, pb = ReferenceEquals(b, null) || !b.Zyje;
			if (pa || pb) return pa && pb;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && o.Zyje;
		public override bool Equals(object o) => o is Object u ? this == u : o == null && !Zyje;
		public override int GetHashCode() => id;
		public override string ToString() => name;

		public static Object Instantiate(Object original) => Klonowanie.Klonuj(original, null, null);
		public static T Instantiate<T>(T original) where T : Object => (T)Klonowanie.Klonuj(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
			(T)Klonowanie.Klonuj(original, position, rotation);

		/// <summary>Takes effect at the end of the frame, or after the delay.</summary>
		public static void Destroy(Object obj, float t = 0)
		{
			if (!obj) return;
			Petla.DoZniszczenia(obj, t);
		}

		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type type)
		{
			// Only components are searched, so FindObjectsOfType(typeof(GameObject)) gives an
			// empty array here, while Unity returns the active GameObjects.
			var znalezione = Scena.Aktywne<Component>().Where(c => c && type.IsInstanceOfType(c)).ToList();
			Array tablica = Array.CreateInstance(type, znalezione.Count);
			for (int i = 0; i < znalezione.Count; i++) tablica.SetValue(znalezione[i], i);
			return (Object[])tablica;
		}
	}

	/// <summary>Clones a hierarchy as Unity does: serialized fields copied, inner references pointed at the clones.</summary>
	static class Klonowanie
	{
		internal static Object Klonuj(Object original, Vector3? pozycja, Quaternion? obrot)
		{
			// Only a GameObject or a Component can be cloned here; any other Object, such as a
			// Material, fails this cast, while Unity's Instantiate copies it.
			GameObject zrodlo = original is Component k ? k.gameObject : (GameObject)original;
			var mapa = new Dictionary<Object, Object>();
			GameObject kopia = KopiujDrzewo(zrodlo, null, mapa);
			kopia.name = zrodlo.name + "(Clone)";
			if (pozycja.HasValue) kopia.transform.position = pozycja.Value;
			if (obrot.HasValue) kopia.transform.rotation = obrot.Value;
			foreach (var para in mapa)
				if (para.Key is Component c && !(c is Transform))
					KopiujPola(c, (Component)para.Value, mapa);
			foreach (var g in kopia.transform.Drzewo()) g.gameObject.Uruchom();
			return original is Component ? mapa[original] : kopia;
		}

		static GameObject KopiujDrzewo(GameObject zrodlo, Transform rodzic, Dictionary<Object, Object> mapa)
		{
			var g = new GameObject(zrodlo.name);
			g.tag = zrodlo.tag;
			g.layer = zrodlo.layer;
			g.aktywny = zrodlo.aktywny;
			mapa[zrodlo] = g;
			mapa[zrodlo.transform] = g.transform;
			Transform t = g.transform, z = zrodlo.transform;
			t.rodzic = rodzic;
			rodzic?.dzieci.Add(t);
			// The clone's root stands where the original stands in the world.
			t.localPosition = rodzic == null ? z.position : z.localPosition;
			t.localRotation = rodzic == null ? z.rotation : z.localRotation;
			t.localScale = z.localScale;
			foreach (Component c in zrodlo.komponenty)
				if (!(c is Transform) && c)
				{
					var nowy = (Component)Activator.CreateInstance(c.GetType(), true);
					g.Dolacz(nowy);
					mapa[c] = nowy;
				}
			foreach (Transform d in z.dzieci)
				if (d) KopiujDrzewo(d.gameObject, t, mapa);
			return g;
		}

		static void KopiujPola(Component z, Component d, Dictionary<Object, Object> mapa)
		{
			for (Type t = z.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!Serializowalny(f.FieldType)) continue;
					object v = f.GetValue(z);
					// A serialized array or list is never null, as after Unity's serialization.
					if (v == null && f.FieldType != typeof(string) && !typeof(Object).IsAssignableFrom(f.FieldType))
						v = f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType);
					f.SetValue(d, Mapuj(v, mapa));
				}
		}

		static bool Serializowalny(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializowalny(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializowalny(t.GetGenericArguments()[0]);
			// Fields of the program's own [Serializable] classes and structs are left out, so a
			// clone keeps their initializer values, whereas Unity copies them; apart from
			// primitives, enums, strings and Objects, only UnityEngine value types pass.
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Namespace == "UnityEngine" && t.IsValueType;
		}

		static object Mapuj(object v, Dictionary<Object, Object> mapa)
		{
			if (v is Object o) return mapa.TryGetValue(o, out var n) ? n : o;
			if (v is Array a)
			{
				var kopia = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) kopia.SetValue(Mapuj(a.GetValue(i), mapa), i);
				return kopia;
			}
			if (v is IList l)
			{
				var kopia = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) kopia.Add(Mapuj(e, mapa));
				return kopia;
			}
			return v;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> komponenty = new List<Component>();
		internal bool aktywny = true;
		/// <summary>False for prefabs: objects kept outside every scene, whose scripts never run.</summary>
		internal bool wScenie;
		string znacznik = "Untagged";
		public int layer;
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			wScenie = !Resources.tworzeniePrefabow;
			transform = new Transform();
			Dolacz(transform);
			Scena.Obiekty.Add(this);
		}

		public string tag
		{
			get => znacznik;
			// Any string is accepted here; Unity throws for a tag that is not defined in the
			// project.
			set => znacznik = value;
		}
		public bool activeSelf => aktywny;
		public bool activeInHierarchy => aktywny && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool Dziala => wScenie && Zyje && activeInHierarchy;

		internal void Dolacz(Component c)
		{
			c.gameObject = this;
			komponenty.Add(c);
		}

		public void SetActive(bool value)
		{
			if (aktywny == value) return;
			var poprzednio = transform.Drzewo().Where(t => t.gameObject.Dziala).Select(t => t.gameObject).ToList();
			aktywny = value;
			if (value)
				foreach (Transform t in transform.Drzewo()) t.gameObject.Uruchom();
			else
				foreach (GameObject g in poprzednio) g.Wylacz();
		}

		/// <summary>OnEnable for the scripts of an object that now runs; Start is queued.</summary>
		internal void Uruchom()
		{
			if (!Dziala) return;
			foreach (var m in komponenty.OfType<MonoBehaviour>().ToList()) m.Wlacz();
		}

		internal void Wylacz()
		{
			foreach (var m in komponenty.OfType<MonoBehaviour>().ToList()) m.Wylacz();
		}

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			Dolacz(c);
			if (c is MonoBehaviour m && Dziala) m.Wlacz();
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type type) => komponenty.FirstOrDefault(c => !c.zniszczony && type.IsInstanceOfType(c));
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component GetComponentInChildren(Type type) => GetComponentsInChildren(type).FirstOrDefault();
		public T GetComponentInChildren<T>() where T : Component => (T)GetComponentInChildren(typeof(T));
		public Component[] GetComponentsInChildren(Type type) =>
			transform.Drzewo().Where(AktywnyPod).SelectMany(t => t.gameObject.komponenty)
				.Where(c => !c.zniszczony && type.IsInstanceOfType(c)).ToArray();
		/// <summary>Active below this object; its own state does not count (MenuGlowne.Komunikat reads the Text of its hidden window).</summary>
		bool AktywnyPod(Transform t) => t == transform || t.gameObject.aktywny && AktywnyPod(t.parent);
		public T[] GetComponentsInChildren<T>() where T : Component => GetComponentsInChildren(typeof(T)).Cast<T>().ToArray();
		public T[] GetComponents<T>() where T : Component => komponenty.Where(c => !c.zniszczony).OfType<T>().ToArray();
		public Component GetComponentInParent(Type type)
		{
			// Inactive parents are searched too, whereas Unity's GetComponentInParent without
			// includeInactive skips components on inactive objects.
			for (Transform t = transform; t != null; t = t.parent)
			{
				Component c = t.gameObject.GetComponent(type);
				if (c) return c;
			}
			return null;
		}

		/// <summary>Calls the named method on each script of the object; with no receiver it logs an error, as Unity does.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			if (!Wyslij(methodName, value)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>Calls the message on each running script of the object; false when none has it.</summary>
		internal bool Wyslij(string wiadomosc, object argument = null)
		{
			bool odebrano = false;
			// Only enabled scripts receive the message here; Unity's SendMessage also reaches
			// disabled scripts on an active object.
			foreach (var m in komponenty.OfType<MonoBehaviour>().ToList())
				if (m && m.wlaczony && m.Wywolaj(wiadomosc, argument)) odebrano = true;
			return odebrano;
		}

		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) =>
			Scena.Obiekty.Where(g => g.Dziala && g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		internal override bool Zyje => !zniszczony && gameObject != null && !gameObject.zniszczony;
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public Component GetComponentInChildren(Type type) => gameObject.GetComponentInChildren(type);
		public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
		public Component[] GetComponentsInChildren(Type type) => gameObject.GetComponentsInChildren(type);
		public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();
		public Component GetComponentInParent(Type type) => gameObject.GetComponentInParent(type);
		public T[] GetComponents<T>() where T : Component => gameObject.GetComponents<T>();
		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
	}
}
