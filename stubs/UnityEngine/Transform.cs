// A plain stand-in for Unity's engine: the parent-child tree with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform rodzic;
		internal readonly List<Transform> dzieci = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => rodzic; set => SetParent(value, true); }
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pozycja = position, skala = lossyScale;
			Quaternion obrot = rotation;
			rodzic?.dzieci.Remove(this);
			rodzic = p;
			p?.dzieci.Add(this);
			if (worldPositionStays)
			{
				rotation = obrot;
				Vector3 s = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Dziel(skala.x, s.x), Dziel(skala.y, s.y), Dziel(skala.z, s.z));
				position = pozycja;
			}
		}
		static float Dziel(float a, float b) => b == 0 ? 0 : a / b;

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 lokalny = localPosition + localRotation * Vector3.Scale(localScale, p);
			return rodzic == null ? lokalny : rodzic.TransformPoint(lokalny);
		}
		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			if (rodzic != null) p = rodzic.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Dziel(v.x, localScale.x), Dziel(v.y, localScale.y), Dziel(v.z, localScale.z));
		}
		public Vector3 position
		{
			get => rodzic == null ? localPosition : rodzic.TransformPoint(localPosition);
			set => localPosition = rodzic == null ? value : rodzic.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => rodzic == null ? localRotation : rodzic.rotation * localRotation;
			set => localRotation = rodzic == null ? value : Quaternion.Inverse(rodzic.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => rodzic == null ? localScale : Vector3.Scale(rodzic.lossyScale, localScale);
		public Vector3 right => rotation * Vector3.right;
		public void Translate(Vector3 translation) => position += rotation * translation;

		/// <summary>A child destroyed this frame is still counted until the frame ends.</summary>
		public int childCount => dzieci.Count;
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws its own exception for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) => dzieci[index];
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string czesc in n.Split('/'))
			{
				t = t.dzieci.FirstOrDefault(d => d.name == czesc);
				if (t == null) return null;
			}
			return t;
		}
		public IEnumerator GetEnumerator() => dzieci.ToList().GetEnumerator();

		/// <summary>This transform and all below it, depth first.</summary>
		internal IEnumerable<Transform> Drzewo()
		{
			yield return this;
			foreach (Transform d in dzieci.ToList())
				foreach (Transform t in d.Drzewo()) yield return t;
		}
	}
}
