/*
 * Aktywacja calls panel.StworzBeczka at each object tagged Aktywator whose name's third ';'-field
 * matches an entry of tablica, then swaps its own child's material.
 */
using UnityEngine;

[System.Serializable]
public class Aktywator : MonoBehaviour
{
	public string[] tablica;
	
	public virtual void Aktywacja(Panel panel)
	{
		GameObject[] aktywatory = GameObject.FindGameObjectsWithTag("Aktywator");
		for(int i=0; i<aktywatory.Length; ++i)
		{
			// A name like a;4;2, with "2" in tablica, gives StworzBeczka(4, that transform). Any
			// non-numeric field makes int.Parse throw.
			string[] podzial = aktywatory[i].name.Split(';');
			if(podzial.Length>2)
			{
				foreach (string nr in tablica)
				{
					if(int.Parse(nr)==int.Parse(podzial[2]))
					{
						panel.StworzBeczka(int.Parse(podzial[1]), aktywatory[i].transform);
						break;
					}
				}
			}
		}
		transform.GetChild(0).GetComponent<Renderer>().material=panel.beczkiAktywacja[6].GetComponentInChildren<Renderer>().sharedMaterial;
	}
}
