using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class BeczkaSpecjalna : MonoBehaviour
{
	public List<int> id = new List<int>();
	[HideInInspector]
	public int aktywna = -1;

	IEnumerator OnBecameVisible()	//wykrywa ekran gracza
	{
		// Runs once, only under a parent named Zmienna.
		if(aktywna>=0||transform.parent.name!="Zmienna")
			yield break;									//sprawdzenie również nadzędnego objektu
		Panel panel = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Panel>();
		int ilosc = id.Count;
		if(!panel||ilosc==0)										//tylko dla wykrywania błędów
		{
			Destroy(this);
			yield break;
		}
		// Cycles the listed bonuses forever, a quarter second each; the value held when hit
		// decides the reward.
		for(; ; )													//pętla w kółko
		{
			for(int i=0; i<ilosc; i++)
			{
				aktywna=id[i];
				// Each id must be a valid index into beczkaEfekt.
				GetComponent<Renderer>().material = panel.beczkaEfekt[aktywna];
				yield return new WaitForSeconds(0.25f);								//zatrzymanie na ćwierć sekundy
			}
		}
	}
}
