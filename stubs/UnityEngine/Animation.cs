// A plain stand-in for Unity's engine: named clips whose time runs with the frames.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimationState
	{
		public string name;
		public float time, speed = 1, length;
		public bool enabled;
		internal bool loop;
		public static implicit operator bool(AnimationState s) => s != null;
	}

	public class Animation : Component
	{
		struct Klip
		{
			public string nazwa;
			public float dlugosc;
			public bool petla;
		}
		[SerializeField] Klip[] klipy = new Klip[0];
		List<AnimationState> stany;

		/// <summary>The host declares the clips that a model has, with their lengths.</summary>
		public void AddClip(string name, float length, bool loop)
		{
			klipy = klipy.Append(new Klip { nazwa = name, dlugosc = length, petla = loop }).ToArray();
			stany = null;
		}

		List<AnimationState> Stany => stany ?? (stany = klipy.Select(k => new AnimationState { name = k.nazwa, length = k.dlugosc, loop = k.petla }).ToList());

		/// <summary>The clip's state, or null for a clip the model lacks.</summary>
		public AnimationState this[string name] => Stany.FirstOrDefault(k => k.name == name);

		public bool isPlaying => Stany.Any(k => k.enabled);
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) { Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (var k in Stany) if (k != s) { k.enabled = false; k.time = 0; }
			if (!s.enabled) s.time = 0;
			s.enabled = true;
			return true;
		}
		public void Stop()
		{
			foreach (var k in Stany) { k.enabled = false; k.time = 0; }
		}

		/// <summary>A clip that does not loop ends at its length.</summary>
		internal static void Krok()
		{
			foreach (var a in Scena.Aktywne<Animation>())
				foreach (var k in a.Stany.Where(k => k.enabled))
					{
						k.time += Time.deltaTime * k.speed;
						if (!k.loop && k.time >= k.length) { k.enabled = false; k.time = 0; }
					}
		}
	}
}
