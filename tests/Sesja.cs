using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Przyklad;
using UnityEngine;

namespace Testy
{
	/// <summary>One start of the example host in a fresh save folder, driven by its commands, as a user would.</summary>
	public sealed class Sesja : IDisposable
	{
		public readonly string Folder;
		readonly bool urzadzenie;
		readonly StringWriter wyjscie = new StringWriter();
		static readonly (FieldInfo, object)[] pierwsze = typeof(MenuGlowne).Assembly.GetTypes()
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			.Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null) is Array a ? a.Clone() : f.GetValue(null))).ToArray();

		public Sesja(bool urzadzenie = false, string folder = null, Action<string> przygotuj = null)
		{
			this.urzadzenie = urzadzenie;
			Folder = folder ?? Path.Combine(Path.GetTempPath(), "gra-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Folder);
			przygotuj?.Invoke(Folder);
			// A new process starts with no scene and no input held, and the scripts' static fields at their first values.
			Petla.Koniec();
			foreach (var (f, v) in pierwsze) f.SetValue(null, v is Array a ? a.Clone() : v);
			Gospodarz.Wyjscie = wyjscie;
			Gospodarz.Start(Folder, urzadzenie);
		}

		/// <summary>Runs the commands and returns what the host printed meanwhile.</summary>
		public string Wykonaj(params string[] polecenia)
		{
			int od = wyjscie.GetStringBuilder().Length;
			foreach (string p in polecenia) Gospodarz.Polecenie(p);
			return wyjscie.ToString().Substring(od);
		}

		public Transform Znajdz(string sciezka) => Gospodarz.Znajdz(sciezka);
		public string Plik(string nazwa) => File.ReadAllText(Path.Combine(Folder, nazwa));

		public void Dispose()
		{
			Directory.SetCurrentDirectory(Path.GetTempPath());
			try { Directory.Delete(Folder, true); } catch (IOException) { }
			// A phone keeps its maps in the app's files folder, which the host made.
			if (urzadzenie) Directory.Delete("/data/data/com.ExampleDev.CFA", true);
		}
	}
}
