/*
 * Makes a frog alternate between a two-second walk, with ai.blokadaRuch set, and a jump that
 * raises it and brings it back down, until the component is disabled.
 */
using UnityEngine;
using System.Collections;

public class Zaba : MonoBehaviour {

	AI ai;
	Animation anime;
	bool przerwa;
	
	public void Start () {
	
		ai = GetComponent<AI>();
		anime = GetComponentInChildren<Animation>();
	}

	public void OnEnable(){

		przerwa = false;
		// A loop still waiting from before a disable would go on beside the new one.
		StopCoroutine("Akcja");
		StartCoroutine("Akcja");
	}

	public void OnDisable(){

		przerwa = true;
	}

	public IEnumerator Akcja (){

		yield return new WaitForEndOfFrame();

		while (!przerwa){

			anime.Play ("Chod");
			ai.blokadaRuch = true;

			yield return new WaitForSeconds(2);

			anime.Play ("Skok");
			Vector3 pozycja = transform.position;
			ai.blokadaRuch = false;

			int mnoznik = 1;
			float wartosc;

			for (int i = -25; i <= 25; i++){

				if (przerwa){

					break;
				}

				// The frog rises by |i|*0.008 for i=-25..-1 and falls by the same steps for 0..25,
				// 2.6 units each way, so it lands at its take-off height.
				if (i == 0) mnoznik = -1;

				wartosc = Mathf.Abs(i) * 0.008f;

				transform.position = new Vector3(transform.position.x, transform.position.y + wartosc*mnoznik, transform.position.z);

				yield return new WaitForFixedUpdate();
			}

			// An interrupted jump snaps back to the take-off point.
			if (przerwa) transform.position = pozycja;
		}
	}
}
