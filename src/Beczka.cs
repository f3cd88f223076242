using UnityEngine;

[System.Serializable]
public class Beczka : MonoBehaviour
{
	[HideInInspector]
	public bool blokada;

	public virtual void Zniszcz(Panel panel, int rodzaj)
	{
		bool niszczenie = true;							//sprawdzanie czy dana pozycja korzysta z nadpisu podstawowy skrypt
		// A primed barrel ignores kinds above 1 but still reacts to 0 and 1.
		if(blokada&&rodzaj>1)
			return;
		string typ = name;							//atrybut name każdego GameObject określa rodzaj/typ pozycji
		if(typ=="Zwykla")							//bez naleciałości Instantiate: "Zwykla(Clone)"
		{
			panel.JablkoDodaj(1);						//dodanie 1 jabłka
		}
		else if(typ=="Bonusowa")					//analogicznie jako jablko
		{
			panel.JablkoDodaj(Random.Range(3,7));
		}
		else if(typ=="Zycie")
		{
			panel.iloscZycie++;
			panel.OdswiezInterfejs();
		}
		else if(typ=="Mysz")
		{
			panel.OdswiezMysz(1);
		}
		else if(typ=="Checkpoint")	//wskaźnik startu kontynuacji
		{
			panel.StartCoroutine("NowyPunktKontrolny", new Vector2(transform.position.x, transform.position.y));
		}
		else if(typ=="Strzalka")					//nadpis działania pozycji ze skryptu podstawowego
		{
			if(rodzaj==2)								//tylko od spodu działa
			{
				panel.skryptGracz.fizyka.velocity = new Vector2(panel.skryptGracz.fizyka.velocity.x, 6);
				niszczenie=false;
			}
			else
				panel.JablkoDodaj(1);
		}
		else if(typ=="StrzalkaMetal")				//nadpis dzialania pozycji ze skryptu podstawowego
		{
			if(rodzaj==2)
				panel.skryptGracz.fizyka.velocity = new Vector2(panel.skryptGracz.fizyka.velocity.x, 6);
			// A metal arrow is never removed, whatever the hit kind.
			niszczenie=false;
		}
		else if(typ=="TNT")							//nadpis działania pozycji ze skryptu podstawowego
		{
			if(rodzaj<2)								//wyłącznie ruch poziomy bądź z dołu uruchamiaja
			{
				panel.BeczkaUtrataZdrowia(0, gameObject);
				// The blast has already counted and removed the barrel.
				niszczenie=false;
			}
			else										//ruch pionowy inicjuje akcje pozycji
			{
				panel.TNT(this, GetComponentInChildren<Renderer>());
				// Untagging keeps the barrel from being triggered again.
				tag="Untagged";							//natychmiast nie można operować
				blokada=true;							//jedyna dostępna dana pozycja do późniejszego uruchomienia
			}
		}
		else if(typ=="Zmienna")						//nadpis działania pozycji ze skryptu podstawowego
		{
			// Reads the bonus currently shown by the cycling child; -1, before it became visible,
			// gives nothing but the barrel is still removed.
			int aktywacja = GetComponentInChildren<BeczkaSpecjalna>().aktywna;
			if(aktywacja==1)
				panel.JablkoDodaj(Random.Range(3,7));
			else if(aktywacja==2)
			{
				panel.iloscZycie++;
				panel.OdswiezInterfejs();
			}
			else if(aktywacja==3)
				panel.OdswiezMysz(1);
		}
		else if(typ=="Aktywator")					//nadpis działania pozycji ze skryptu podstawowego
		{
			GetComponent<Aktywator>().Aktywacja(panel);
			// The object stays because other code may still refer to it.
			niszczenie=false;							//ze względu na odniesienia nie niszczy obiektu na tym etapie
			tag="Untagged";								//natychmiast nie można operować
		}
		else if(typ=="Detonator")					//nadpis działania pozycji ze skryptu podstawowego
		{
			panel.Detonator(GetComponentInChildren<Renderer>());
			tag="Untagged";								//natychmiast nie można operować
			// Removes only this script, leaving the object for the detonator effect.
			Destroy(this);
			return;										//wyjatkowo już tu kończy dzialania funkcji
		}
		
		if(!blokada)									//dla zablokowanych obiektow nie można niszczyć dla innego skryptu
		{
			if(niszczenie)								//sprawdzanie flagi
				panel.ZniszczBeczka(gameObject);
		}
	}
}
