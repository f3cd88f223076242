/*
 * Simulates water that fills a floor span, rises in small height steps, spawns more water on free
 * spans one row up, then drains back. A root piece measures its span in Start and runs Rozwoj. At
 * half height, Oblicz scans the row above and starts Replikacja for each free run, which clones
 * the object and seeds the clone through Poczatek with id+1. Pieces that spawn no children sink
 * through Zanurzenie, and the last child of each parent to sink starts that parent's sinking. The
 * root drains only to half height, then restores its span and grows again.
 */
using UnityEngine;
using System;
using System.Collections;

public class WodaPoziomowa : MonoBehaviour {

	public int iloscPoziom;
	public float przerwa;

	/// <summary>
	/// Span edges in cells from the start point: [0] is the right extent (zero or more) and [1] the
	/// left (zero or less). SprawdzanieTerenu replaces this field with a new array on each call.
	/// </summary>
	int[] liczba;

	/// <summary>
	/// The root's span, copied back into liczba before each new fill cycle.
	/// </summary>
	int[] wlasnaLiczba = new int[2];

	LayerMask maska;
	Material[] material;
	int id;
	WodaPoziomowa poprzedni;
	// Children spawned and not yet sunk; the last one to sink starts this piece's own sinking.
	int dzieci;
	Vector2 pozycja;
	int suma;

	public void Start () {

		int wsk = 0;

		material = new Material[3];

		foreach (Renderer r in GetComponentsInChildren<Renderer>()){

			material[wsk] = r.material;
			wsk += 1;
		}

		// A clone seeded by Poczatek already holds a nonzero mask here, so it skips the terrain
		// check and doesn't start a second Rozwoj.
		if (maska.value != 0){
			return;
		}

		maska = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<Panel>().maska;
		if (!SprawdzanieTerenu(transform.position)){
			Destroy (gameObject);
			return;
		}
		wlasnaLiczba = liczba;
		pozycja = transform.position;
		StartCoroutine (Rozwoj());	
	}

	public void Poczatek (WodaPoziomowa poprzed, LayerMask lokalna, int i, int[] dane){

		int wsk = 0;

		material = new Material[3];

		foreach (Renderer r in GetComponentsInChildren<Renderer>()){

			material[wsk] = r.material;
			wsk += 1;
		}

		poprzedni = poprzed;
		maska = lokalna;
		liczba = dane;
		id = i;
		StartCoroutine (Rozwoj());	
	}
	public IEnumerator Rozwoj (){

		bool koniec = false;
		Vector2 punkt = transform.position;
		// Width from the span: liczba {2,-1} gives 1+2+1 = 4 cells, and the centre shift below is
		// (2-1)*0.5 = 0.5.
		suma = 1 + liczba[0] - liczba[1];
		transform.localScale = new Vector3(suma, transform.localScale.y, transform.localScale.z);
		transform.position = new Vector3(transform.position.x + (liczba[0] + liczba[1])*0.5f, transform.position.y, transform.position.z);
		int i = 0;
		material[2].SetTextureScale ("_MainTex", new Vector2(suma, 1));


		int wsk;

		// The root keeps half its height between cycles, so it starts and ends at q=25, while
		// other pieces start from nearly zero.
		if (id == 0){

			wsk = 25;
		} else {

			wsk = 1;
		}


		for (int q = wsk; q <= 50; q++){

			transform.localScale = new Vector3(transform.localScale.x, q * 0.02f, transform.localScale.z);

			for (i = 0; i < 2; i++){

				material[i].SetTextureScale ("_MainTex", new Vector2(suma, q*0.02f));
				material[i].SetTextureOffset ("_MainTex", new Vector2(suma, q*0.01f));
			}

			// The row above is scanned once, halfway up. If no child is spawned, or the piece is
			// at the top level, growth stops and the piece sinks after przerwa.
			if (q ==25){

				if (id < iloscPoziom){

					koniec = Oblicz (punkt);
				} else {

					koniec = true;
				}

				if (koniec){

					break;
				}

			}

			yield return new WaitForFixedUpdate();	
		}
			
		// Child 2 stays hidden while the piece waits at full height for its children, and
		// Zanurzenie shows it again.
		if (!koniec){

			transform.GetChild (2).gameObject.SetActive(false);
		} else {

			yield return new WaitForSeconds(przerwa);
			StartCoroutine (Zanurzenie(25));
		}

		for (int q = 0; q < 50*(iloscPoziom - id)*2 - 52; q++) {

			yield return new WaitForFixedUpdate();
		}
	}
	public IEnumerator Zanurzenie (int q){

		transform.GetChild (2).gameObject.SetActive(true);
		int wsk;

		if (id != 0){

			wsk = 0;
		} else {

			wsk = 25;
		}

		// Children drain to zero, while the root stops at 25, the height its next Rozwoj starts
		// from.
		for (; q > wsk; q--) {

			transform.localScale = new Vector3(transform.localScale.x, q * 0.02f, transform.localScale.z);

			for (int i = 0; i < 2; i++){

				material[i].SetTextureScale ("_MainTex", new Vector2(suma, q*0.02f));
				material[i].SetTextureOffset ("_MainTex", new Vector2(suma, q*0.01f));
			}

			yield return new WaitForFixedUpdate();	
		}

		// Destroy takes effect at the end of the frame, so the call to poprzedni still runs and
		// the sinking cascades down to the root once the last child of each level is gone.
		if (id != 0){

			Destroy (gameObject);
			if (--poprzedni.dzieci == 0)
				poprzedni.StartCoroutine("Zanurzenie", 50);
		} else {

			yield return new WaitForSeconds(przerwa);

			transform.position = pozycja;
			Array.Copy(wlasnaLiczba,liczba,2);
			StartCoroutine("Rozwoj");
		}
	}
	public bool Oblicz (Vector2 punkt){

		// The scan tests one row above the span, 0.5 above that row's centre line.
		punkt.y += 1;
		bool zajete = true;

		int[] lista = new int[2];

		bool koniec = true;

		// The copy keeps this span for the loop bounds and wlasnaLiczba, because SprawdzanieTerenu
		// replaces liczba for each candidate.
		Array.Copy(liczba,lista,2);
		wlasnaLiczba = lista;

		Physics2D.queriesHitTriggers = true;

		for (int i = lista[1]; i <= lista[0]; i++){

			Collider2D colliderObject = Physics2D.OverlapPoint(punkt + new Vector2(i,0.5f), maska);

			// Only the first free cell of each free run is a candidate. For example, above-row
			// cells occupied, free, free, occupied, free give two candidates.
			if (zajete && !colliderObject){
					
				zajete = false;
				if (SprawdzanieTerenu (punkt + new Vector2(i,0))){
				
					// liczba here is the array that SprawdzanieTerenu just filled, so each child
					// gets its own span.
					StartCoroutine (Replikacja (punkt + new Vector2 (i,0), liczba));
					koniec = false;

				}

			} else if (!zajete && colliderObject){

				zajete = true;
			}
		}

		Physics2D.queriesHitTriggers = false;

		return koniec;
	}

	public IEnumerator Replikacja (Vector2 punkt, int[] liczba){

		for (int i = 0; i < 25; i++){

			yield return new WaitForFixedUpdate();
		}

		// The child is counted only after the 25-step delay, at the moment it is cloned.
		dzieci++;
		GameObject obiekt = Instantiate (gameObject, punkt, Quaternion.identity);
		obiekt.GetComponent<WodaPoziomowa>().Poczatek (this, maska, id+1, liczba);
		obiekt.name = "Woda";

	}
		
	/// <summary>
	/// Walks right, then left, one cell at a time. A collider named Woda or "New Game Object", or
	/// one containing "+", above the next cell ends that side, and the same kind below it widens
	/// the span. Any other collider above, or any other collider or nothing below, rejects the
	/// point.
	/// </summary>
	public bool SprawdzanieTerenu (Vector2 punkt){

		//Dostosowanie liczby wykonywania się kodu do szerokości

		liczba = new int[2];

		Collider2D colliderObject;
		string nazwa;

		while (true){

			colliderObject = Physics2D.OverlapPoint(punkt + new Vector2(liczba[0]+1,0.5f), maska);

			if (colliderObject){

				nazwa = colliderObject.transform.name;

				if (nazwa == "New Game Object" || nazwa == "Woda" || nazwa.Contains("+")){

					break;
				}

				return false;
			}

			colliderObject = Physics2D.OverlapPoint(punkt + new Vector2 (liczba[0]+1,-0.5f), maska);

			if (colliderObject){

				nazwa = colliderObject.transform.name;

				if (nazwa == "New Game Object" || nazwa == "Woda" || nazwa.Contains("+")){

					liczba[0] = liczba[0] + 1;

				}else{

					return false;
				}
			} else {

				return false;
			}
		}

		while (true){

			colliderObject = Physics2D.OverlapPoint(punkt + new Vector2 (liczba[1]-1,0.5f), maska);

			if (colliderObject){

				nazwa = colliderObject.transform.name;

				if (nazwa == "New Game Object" || nazwa == "Woda" || nazwa.Contains("+")){

					break;
				}

				return false;
			}

			colliderObject = Physics2D.OverlapPoint(punkt + new Vector2(liczba[1]-1,-0.5f), maska);

			if (colliderObject){

				nazwa = colliderObject.transform.name;

				if (nazwa == "New Game Object" || nazwa == "Woda" || nazwa.Contains("+")){

					liczba[1] = liczba[1] - 1;

				}else{

					return false;
				}
			} else {

				return false;
			}
		}

		return true;
	}
}
