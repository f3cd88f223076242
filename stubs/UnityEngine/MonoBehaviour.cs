// A plain stand-in for Unity's engine: scripts, their messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float sekundy;
		public WaitForSeconds(float seconds) { sekundy = seconds; }
	}
	public class WaitForFixedUpdate : YieldInstruction { }
	public class WaitForEndOfFrame : YieldInstruction { }

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour wlasciciel;
		internal string nazwa;
		internal IEnumerator przebieg;
		internal object czekanie;
		internal float doCzasu;
		internal int klatka;
		internal bool skonczona;
	}

	public class MonoBehaviour : Component
	{
		static readonly Dictionary<(Type, string), MethodInfo> metody = new Dictionary<(Type, string), MethodInfo>();
		internal bool wystartowany, wlaczony;

		internal static MethodInfo Metoda(Type typ, string nazwa)
		{
			if (metody.TryGetValue((typ, nazwa), out var m)) return m;
			for (Type t = typ; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == nazwa && x.GetParameters().Length <= 1);
			return metody[(typ, nazwa)] = m;
		}

		/// <summary>Calls a message method if the script has it; a returned IEnumerator runs as a coroutine.</summary>
		internal bool Wywolaj(string nazwa, object argument = null)
		{
			MethodInfo m = Metoda(GetType(), nazwa);
			if (m == null) return false;
			try
			{
				object wynik = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { argument } : null);
				if (wynik is IEnumerator e) StartCoroutine(e);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
			catch (ArgumentException ex) { Debug.LogException(ex); }
			return true;
		}

		internal void Wlacz()
		{
			if (wlaczony || zniszczony) return;
			wlaczony = true;
			Petla.Skrypty.Add(this);
			Wywolaj("OnEnable");
		}

		internal void Wylacz()
		{
			if (!wlaczony) return;
			wlaczony = false;
			Wywolaj("OnDisable");
			Petla.ZatrzymajWszystkie(this);
		}

		public Coroutine StartCoroutine(IEnumerator routine) => Petla.Uruchom(this, routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			// A name with no such method throws a NullReferenceException here, whereas Unity logs
			// an error and starts nothing.
			MethodInfo m = Metoda(GetType(), methodName);
			var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return Petla.Uruchom(this, e, methodName);
		}
		public void StopCoroutine(string methodName) => Petla.Zatrzymaj(this, methodName);
	}
}
