using System.Collections;
using UnityEngine;

[System.Serializable]

///<summary> Odpowiedzialny za reakcje przeciwników podczas szarży. </summary>
public class Rycerz : MonoBehaviour 
{
    ///<summary>Zapisuje wartość szarży ustawioną w inspektorze.</summary>
	public float szarza;
    ///<summary>Odwołuje się do komponentu AI.</summary>
	private AI ai;
    ///<summary>Odwołuje się do komponentu Animation.</summary>
	private Animation anime;
    ///<summary> Zawiera dane o stanie przeciwnika: czy zaatakował czy też nie. </summary>
	private bool szarzuje;
    ///<summary> Zapisuje połowe wysokości rozmiaru przeciwnika. </summary>
	private Vector2 wysokosc;
    /// <summary>Wykonuje się tylko raz na początku zanim uruchomi się <b>Update</b>.</summary>
   	public virtual void Start ()
    {
    	ai = GetComponent<AI>();
    	anime = GetComponentInChildren<Animation>();
    	// Ray origin is raised by half the size from the pivot, so it is cast at mid-body height
    	// rather than from the pivot.
    	wysokosc = new Vector2(0, ai.rozmiar.y/2);
		// Sprint plays at double speed, so the faster charge is matched by quicker animation.
		anime["Sprint"].speed = 2;
    }
    /// <summary>Uruchamia coroutine <b>Akcja</b>, która obsługuje zachowanie rycerza w momencie startu.</summary>
  	public virtual void OnEnable () 
  	{
  		// The scan restarts on every enable; disabling the component stops its coroutines.
  		StartCoroutine(Akcja());
  	}
    /// <summary>Wywołuje funkcje w stałym odstepie czasu, żeby sprawdzić zachowanie funkcji.</summary>
 	public virtual IEnumerator Akcja()
 	{
  		// Waiting one frame lets Start run before the first scan, so ai and wysokosc are set.
  		yield return new WaitForEndOfFrame();
  		while(true)
  		{
  			Poszukiwanie();
  			yield return new WaitForSeconds(0.1f);
  		}
   	}
    /// <summary>Szuka w terenie gracza za pomocą <b>Raycast</b> i w zależności od niego ustawia zachowania.</summary>
   	public virtual void Poszukiwanie()
    {
        int indeks = ai.prawo ? 0 : 1;
    	// Index 1 of zasiegRuch is used when prawo is false, index 0 otherwise; range is the
    	// distance left to that limit.
    	var hit = Physics2D.Raycast((transform.position + (Vector3)wysokosc), transform.right, Mathf.Abs(ai.roznica - ai.zasiegRuch[indeks]), ai.panel.maskaGracz);
     
     	if(hit && hit.transform.tag == "Player")
     	{
     		// The flag keeps the multiplier from being applied again on every 0.1 s scan while the
     		// player stays in sight.
     		if(!szarzuje)
     		{
     			UstawSzarze(true, szarza, "Sprint");
     		}
     	}
     	else 
     	{
     		if(szarzuje)
     		{
     			// Multiplying by 1/szarza undoes the charge, e.g. 3 * 2 then * 0.5 gives 3 again;
     			// szarza must not be zero.
     			UstawSzarze(false, 1/szarza, "Chod");
     		}
     	}
    }
    /// <summary>Ustawia zmiane animacji przeciwnika na atak i blokuje wykonanie ataku dopóki nie zrobi tego wcześniej.</summary>
    ///<param name="wynik">Zmienna do zapisania informacji o wykonaniu ataku.</param>
    ///<param name="wartosc">Zmienna do ustawienia nowej prędkosci przeciwnika.</param>
    ///<param name="animacja">Nazwa animacji do wykonania przez przeciwnika.</param>
   	public virtual void UstawSzarze(bool wynik, float wartosc, string animacja)
   	{
   		szarzuje = wynik;
   		ai.predkosc *= wartosc;
   		anime.Play(animacja);
   	}
}
