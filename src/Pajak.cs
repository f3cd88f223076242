using System.Collections;
using UnityEngine;

[System.Serializable]

///<summary>Zarządza szablonem dla zachowań zachowania Pająka.</summary>
public class Pajak : MonoBehaviour 
{
    ///<summary>Zawiera predkość Pająka.</summary>
   	public float predkosc;
    ///<summary>Przechowuje transformację do elementu pajeczyna.</summary>
   	public Transform pajeczyna;
    ///<summary>Zawiera komponent Animacji.</summary>
  	private Animation anime;
    ///<summary>Zawiera pierwotną pozycję w osi Y.</summary>
   	private float pozycja;
    ///<summary>Zawiera punkt Y do zejścia Pająka.</summary>
   	private float cel;
    /// <summary>Wykonuje się tylko raz na początku zanim uruchomi się <b>Update</b>.</summary>
   	public virtual void Start () 
   	{
   		anime = GetComponentInChildren<Animation>();
   		pozycja = transform.position.y;
   		// The ground is searched only within 5 units below.
   		RaycastHit2D trafienie = Physics2D.Raycast(transform.position, Vector2.down, 5);
   
   		if(trafienie.transform) 
   		{
   			cel = trafienie.point.y;
   		}
   		else 
   		{
   			// With no hit the spider drops 10 units below its start.
   			cel = pozycja - 10;
   		}
   	}
   		/// <summary>Uruchamia coroutine <b>Akcja</b>, która obsługuje zachowanie pająka w momencie startu.</summary>
   	public virtual void OnEnable () 
   	{
   		StartCoroutine(Akcja());
   	}
    /// <summary>Ustawia pozycje Pająka w osi Y na widoczne i czyści efekt pajeczyny.</summary>
   	public virtual void OnDisable () 
   	{
   		transform.position = new Vector3(transform.position.x, pozycja, transform.position.z);
   		// Resets the web scale to its value at zero descent, matching Pajeczyna's formula.
   		pajeczyna.localScale = Vector3.one * 100;
   	}
    /// <summary>Cykliczne wykonywanie zachowań Pająka w zmiennych odstępach czasu.</summary>
   	public virtual IEnumerator Akcja()
   	{
   		yield return new WaitForEndOfFrame();
   		while(true)
   		{
   			anime.Play("Obnizanie");
   			// Steps are per physics tick and may overshoot cel by up to one step.
   			while(transform.position.y > cel)
   			{
   				transform.position = new Vector3(transform.position.x, transform.position.y - predkosc, transform.position.z);
   				Pajeczyna();
   				yield return new WaitForFixedUpdate();
   			}
   			// Climbing runs at three quarters of the descent speed, e.g. 0.2 gives 0.15 per tick.
   			float powrot = predkosc * 0.75f;
   			anime.Play("Dol");
   			yield return new WaitForSeconds(1.25f);
   			anime.Play("Podwyzszanie");
   			// If predkosc is zero or negative, these loops never end.
   			while(transform.position.y < pozycja)
   			{
   				transform.position = new Vector3(transform.position.x, transform.position.y + powrot, transform.position.z);
   				Pajeczyna();
   				yield return new WaitForFixedUpdate();
   			}
   			anime.Play("Chod");
   			yield return new WaitForSeconds(1.25f);
   		}
   	}
   	/// <summary>Odpowiada za ustawienie efektu pajeczyny do wartości posiadanej przez Pająka.</summary>
	public virtual void Pajeczyna()
	{
		// Web length grows with the drop: 2 units below the start gives (2 + 1) * 100 = 300; at
		// the start it is 100.
		float wysokosc = (pozycja - transform.position.y + 1) * 100;
    	pajeczyna.localScale = new Vector3(pajeczyna.localScale.x, pajeczyna.localScale.y, wysokosc);
	}
}
