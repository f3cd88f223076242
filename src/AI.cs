/*
 * Patrols an enemy back and forth. Start checks up to zasiegRuch steps each way for free,
 * supported space and stores signed bounds, and FixedUpdate walks between those bounds, turning at
 * each one. Touching the player as a trigger calls panel.UtrataZdrowia. A collision with the
 * player (after 0.1 s) or a call to Zniszcz ends in Smierc.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Wrogowie/AI")]

[System.Serializable]
public class AI : MonoBehaviour
{
	public bool[] odpornoscAtak = new bool[3];

	public float predkosc;
	public Vector2 rozmiar;
	public bool lot;
	
	private int mnoznik = 1;
	[HideInInspector]
	public bool blokadaRuch;
	[HideInInspector]
	public bool prawo = true;
	
	[HideInInspector]
	public Panel panel;
	[HideInInspector]
	public Vector2 pozycja;
	[HideInInspector]
	public float roznica;

	[HideInInspector]
	public int[] zasiegRuch;
	private int punkt;


	void Start ()
	{
		panel = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Panel>();
		Animation zwierze = GetComponentInChildren<Animation>();
		if(zwierze["Chod"])
			zwierze.Play("Chod");
		else
			zwierze.Play("Atak");
		
		pozycja = transform.position;
		if(predkosc==0)
		{
			blokadaRuch=true;
		}
		else
		{
			//wyszukiwanie zasięgu ruchu przeciwnika
			Vector3 sredni = transform.position;	//początkowe wartości z pozycji objektu
			// This local shadows the mnoznik field: the scan runs rightward (+1) into index 0,
			// then flips to -1 for index 1.
			int mnoznik = 1;
			int ile=0;
			for(int i = 0; i<2; i++)	//dwa przebiegi: lewo (-1) i prawo(1)
			{
				int j=0;
				LayerMask maska = panel.maska;
				
				for(; j<zasiegRuch[i]; j++)	//przebieg o wskazana w tabeli odleglosc
				{
					int licznik = j+1;
					int wynik = licznik*mnoznik;
					// A step is walkable when the point half a unit up at that offset is clear of
					// panel.maska and, unless lot is set, a point just below it hits the mask as
					// ground.
					if(!Physics2D.OverlapPoint(sredni+(Vector3)new Vector2(wynik, 0.5f), maska)&&
					   (lot||Physics2D.OverlapPoint(sredni+(Vector3)new Vector2(wynik, -0.05f), maska)))
						continue;
					else
						break;
				}
				// The bound is stored with a sign: inputs {3,2}, with the right path clear and the
				// left blocked at step 2, give {3,-1}.
				zasiegRuch[i]=j*mnoznik;
				//jeżeli postawa zaczyna kolizje, nie ma ruchu w jedną stronę
				if(j==0)
				{
					ile++;
					//jeżeli jest zablokowany w obu kierunkach, niszczy sie
					if(ile==2)
						Destroy(gameObject);
				}
				mnoznik*=-1;
			}
			punkt = (int) sredni.x;
		}
	}
		
	void FixedUpdate ()
	{
		if(blokadaRuch)
			return;
		Vector3 nowaPozycja = transform.position;
		nowaPozycja.x += predkosc*mnoznik;
		transform.position = nowaPozycja;
		roznica = transform.position.x-punkt;
		
		// Turns around once the offset from punkt passes the bound for the current heading, for
		// example beyond +3 going right or below -1 going left, and mirrors the model by its y
		// angle.
		if((prawo && roznica > zasiegRuch[0])||(!prawo&&roznica<zasiegRuch[1]))
		{
			if(prawo)
			{
				prawo=false;
				Vector3 katy = transform.eulerAngles;
				katy.y = 180;
				transform.eulerAngles = katy;
			}
			else
			{
				prawo=true;
				Vector3 katy = transform.eulerAngles;
				katy.y = 0;
				transform.eulerAngles = katy;
			}
			
			mnoznik*= -1;
		}
	}
	
	void OnCollisionEnter2D(Collision2D other)
	{
		if(other.transform.tag=="Player")
			StartCoroutine(Przerwa());
	}
	
	IEnumerator Przerwa()
	{
		yield return new WaitForSeconds(0.1f);
		Zderzenie();
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag == "Player")
		{
			panel.UtrataZdrowia();
		}
	}
	
	public virtual void Zderzenie()
	{
		panel.UtrataZdrowia();
		Smierc();
	}
	
	public virtual void Zniszcz(int rodzaj)
	{
		// rodzaj indexes odpornoscAtak, so it must be 0 to 2. A true entry also calls
		// panel.UtrataZdrowia through Zderzenie.
		if(odpornoscAtak[rodzaj])
			Zderzenie();
		else
			Smierc();
	}
	
	public virtual void Smierc()
	{
		GameObject dym = Instantiate(panel.zaslonaDymna, transform.position+new Vector3(0, rozmiar.y/2, 0), Quaternion.identity);
		dym.transform.localScale*=((rozmiar.y+rozmiar.x)/2);
		panel.pokonaniWrogowie.Add(gameObject);
		Destroy(dym, 3);
		// The object is deactivated, not destroyed, so it stays referenced in
		// panel.pokonaniWrogowie.
		gameObject.SetActive(false);
	}
}
