using UnityEngine;
using System.Collections;


[System.Serializable]
public class Lot : MonoBehaviour {

	public float predkosc;  
	AI ai;
	Animation anime;
	bool atak;   
	float pozycja;
	bool poprzedniaBlokada;

	public virtual void Start ()
	{
		ai = GetComponent<AI> ();
		anime = GetComponentInChildren<Animation> ();

		pozycja = transform.position.y;
	}

	public virtual void OnEnable ()
	{
		// Restarts an attack that was interrupted by disabling, climbing back toward pozycja from
		// wherever the enemy stopped.
		if(atak)
			StartCoroutine(Atak(pozycja));
		StartCoroutine(Akcja());
	}

	public virtual void OnDisable ()
	{ 
		// Undoes the movement lock if the object is disabled mid-attack.
		ai.blokadaRuch = poprzedniaBlokada;
	}

	public virtual IEnumerator Akcja ()
	{
		// Waits one frame so Start has set ai and pozycja before the first scan.
		yield return new WaitForEndOfFrame();
		while(true)
		{
			if(!atak)
				Poszukiwanie();
			yield return new WaitForSeconds(0.1F);
		}
	}

	public virtual void Poszukiwanie ()
	{
		RaycastHit2D skan = Physics2D.Raycast(transform.position, Vector2.down, 10, ai.panel.maskaGracz);
		if (skan && skan.transform.tag == "Player")
			StartCoroutine(Atak(skan.transform.position.y));     
	}

	/// <summary>
	/// Dives to the target height, pauses, then climbs back to pozycja, keeping AI movement blocked
	/// throughout. The previous blokadaRuch is saved in poprzedniaBlokada and restored at the end.
	/// </summary>
	public virtual IEnumerator Atak(float cel)
	{
			atak = true;
			poprzedniaBlokada = ai.blokadaRuch;
			ai.blokadaRuch = true;
			yield return new WaitForSeconds(0.4F);
			anime.Play("Atak"); // Playing attack animation.
			while (transform.position.y > cel)
		{
				transform.position = new Vector3 (transform.position.x, transform.position.y - predkosc, transform.position.z);
				yield return new WaitForFixedUpdate ();
			}
			// The climb runs at three quarters of the dive speed, e.g. 0.2 down per step gives
			// 0.15 up.
			float powrot = predkosc * 0.75F;
			yield return new WaitForSeconds(0.75F);
			anime.Play("Chod"); // Playing normal walk animation.
			while (transform.position.y < pozycja) { // Climbing back to the starting height.
				transform.position = new Vector3 (transform.position.x, transform.position.y + powrot, transform.position.z);
				yield return new WaitForFixedUpdate ();
			}
		ai.blokadaRuch = poprzedniaBlokada;
		atak = false;
	}
}
