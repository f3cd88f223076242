/*
 * Lifts an object up to wysokosc units above its start while spinning its first child, holds it
 * there while a step counter runs, then lowers it back. Aktywacja starts or extends the lift.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Dynamiczny : MonoBehaviour
{
	public int wysokosc;
	private Vector2 cel;
	private Transform dziecko;
	private int licznik=0;
	private Vector2 pozycja;

	void Start ()
	{
		pozycja = transform.position;
		cel = pozycja+new Vector2(0, wysokosc);
		dziecko = transform.GetChild(0);
	}

	
	public virtual void Aktywacja(int czasTrwania)		//działanie z innego skryptu
	{
		// A new coroutine starts only when no count is running. During a rise, the call just
		// resets licznik.
		if(licznik<=0)										//negacja równa, ze się stoi w miejscu
			StartCoroutine(Podnoszenie());
		licznik=czasTrwania*50;								//licznik czasu w krokach fizyki
	}
	
	public virtual IEnumerator Podnoszenie()
	{
		yield return new WaitForFixedUpdate();				//oczekiwanie na następny krok fizyki
		for(; licznik>0; )
		{
			transform.position = Vector2.MoveTowards(transform.position, cel, 0.05f);
			Vector3 rotacja = dziecko.eulerAngles;
			rotacja.y+=1;
			dziecko.eulerAngles = rotacja;
			yield return new WaitForFixedUpdate();
			licznik--;
		}
		while(Vector2.Distance(pozycja, transform.position)>0.05f)
		{
			// A reactivation during the descent ends this loop, leaving the coroutine started by
			// Aktywacja in control.
			if(licznik>0)
				break;
			transform.position = Vector2.MoveTowards(transform.position, pozycja, 0.05f);
			Vector3 rotacja = dziecko.eulerAngles;
			rotacja.y+=1;
			dziecko.eulerAngles = rotacja;
			yield return new WaitForFixedUpdate();
		}
	}
}
