using UnityEngine;
using System.Collections;

/// <summary>
/// A flood: its top rises 0.5 units a second, from the level's start when start is set, otherwise
/// from when it comes into the camera's view. Panel.PunktKontrolny swaps in a fresh copy on each
/// respawn, so nothing here needs resetting.
/// </summary>
[System.Serializable]
public class Woda : MonoBehaviour
{
	public bool start;
	private bool wznoszenie;

	void Start ()
	{
		if(start)
			StartCoroutine(Wznoszenie());
	}

	// Sent to scripts beside a renderer, so the prefab's root must hold one.
	void OnBecameVisible()		//wykrywa ekran gracza
	{
		if(!wznoszenie)
			StartCoroutine(Wznoszenie());
	}

	IEnumerator Wznoszenie()
	{
		wznoszenie = true;
		for(; ; )
		{
			// The collider is one unit high at scale 1 and grows up from its base, so 0.01 a step
			// raises the surface by 0.01.
			Vector3 skala = transform.localScale;
			skala.y += 0.01f;
			transform.localScale = skala;
			yield return new WaitForFixedUpdate();
		}
	}
}
