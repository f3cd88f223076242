/*
 * Runs one level and its player session in Unity. On start it reads the save file and the level
 * file from MenuGlowne.lokalizacja, builds the scene, the merged colliders and the camera bounds,
 * then moves the player to the checkpoint. Each frame the camera follows the player inside those
 * bounds while play time is counted. zebraneBeczki, pokonaniWrogowie and wodaLista record what
 * changed since the last checkpoint, so PunktKontrolny can undo it after a death and
 * NowyPunktKontrolny can make it permanent. While blokada is true, input and camera are stopped
 * and pending explosion and countdown coroutines give up; winning and saving write results back to
 * the save file.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System.IO;

/// <summary>
/// Lives on the camera object: LateUpdate moves this transform, and explosion sounds play at its
/// position.
/// </summary>
[System.Serializable]
public class Panel : MonoBehaviour {
	
	[HideInInspector]
	public Gracz skryptGracz;
	/// <summary>
	/// Layers searched by ReakcjaWybuch when looking for neighbours to chain-detonate.
	/// </summary>
	public LayerMask maska;
	public LayerMask maskaGracz;
	public LayerMask maskaWrog;
	public Transform gracz;
	public Text jablkoTekst;
	public Text zycieTekst;
	/// <summary>
	/// Only index 4 is read, by Detonator.
	/// </summary>
	public Material[] beczkaEfekt;
	public GameObject[] eksplozja;
	/// <summary>
	/// Indices 0 to 2 are the three countdown steps; index 3 is the reset look used when a
	/// countdown is cancelled.
	/// </summary>
	public Material[] etapTNT;
	public GameObject myszPrefab;
	public GameObject myszPoswiata;
	/// <summary>
	/// Indexed by mysz - 1, so entry 0 is for level 1 and entry 1 for level 2.
	/// </summary>
	public Material[] myszMaterial;
	public GameObject zaslonaDymna;
	public GameObject[] beczkiAktywacja;
	public GameObject pauzaOkno;
	public GameObject wygranaObiekt;
	public Transform wygranaEdytorObiekt;
	public AudioClip clip;
	/// <summary>
	/// Indices 0 to 6 are read only in Wczytywanie, which then replaces the array with an empty
	/// one, so they cannot be reached later.
	/// </summary>
	public GameObject[] niezbedne;
	/// <summary>
	/// While true, LateUpdate does nothing, ReakcjaWybuch stops before chaining, and TNT countdowns
	/// reset.
	/// </summary>
	[HideInInspector]
	public bool blokada;
	/// <summary>
	/// Scale factor 306 / screen dpi; for example 153 dpi gives 2, which halves the player's dead
	/// zone from 30 to 15.
	/// </summary>
	[HideInInspector]
	public float dpi;
	/// <summary>
	/// [0] is how many counted objects were destroyed, [1] is how many the level holds.
	/// </summary>
	[HideInInspector]
	public int[] iloscBeczki = new int [2]{0,0};
	[HideInInspector]
	public int iloscJablko;
	[HideInInspector]
	public int iloscZycie;
	/// <summary>
	/// Level 0 to 2; a value of 2 refuses further increases in OdswiezMysz, and saved values are
	/// clamped to 0..2.
	/// </summary>
	[HideInInspector]
	public int mysz;
	[HideInInspector]
	public Transform myszMiejsce;
	[HideInInspector]
	public Transform myszObiekt;
	[HideInInspector]
	public bool pauza;
	/// <summary>
	/// Reactivated by PunktKontrolny after a death, destroyed for good by NowyPunktKontrolny.
	/// </summary>
	[HideInInspector]
	public List<GameObject> pokonaniWrogowie = new List<GameObject>();
	[HideInInspector]
	public Vector2 punktKontrolny;
	/// <summary>
	/// Grows by Time.deltaTime, so it does not advance while timeScale is 0.
	/// </summary>
	float czasGry;
	/// <summary>
	/// Camera limits as (min, max), read from the line after the block list in the level file.
	/// </summary>
	Vector2 graniceX;
	Vector2 graniceY;
	bool niesmiertelnosc;
	List<GameObject> wodaLista = new List<GameObject>();
	/// <summary>
	/// Entries of the form "name;x;y" for objects destroyed since the last checkpoint.
	/// </summary>
	List<string> zebraneBeczki = new List<string>();
	/// <summary>
	/// Number of deaths this level, shown on the win screen and turned into a result flag.
	/// </summary>
	int zgon;
	
	// Use this for initialization
	void Start () {
		
		// Guards against division by zero on platforms that report 0 dpi.
		if(Screen.dpi != 0) dpi = 306/Screen.dpi;
		else dpi = 1;
		
		// A Gracz must exist in the scene; the player script gets a back reference to this panel.
		skryptGracz = (Gracz)FindObjectOfType (typeof(Gracz));
		skryptGracz.panel = this;
		skryptGracz.martwaStrefa = 30/dpi;
		
		// The player transform needs a child named "MiejsceMyszy"; the follower object is steered
		// toward it.
		myszMiejsce = gracz.Find ("MiejsceMyszy");
		
		// Wczytywanie sets punktKontrolny, so it must run before PunktKontrolny moves the player
		// there.
		Wczytywanie();
		PunktKontrolny();
		OdswiezInterfejs();
		
		// Passing 0 leaves mysz unchanged and just spawns the follower for a saved level; the
		// level 2 material is applied only when mysz is 2.
		if(mysz > 0) OdswiezMysz(0);
		
		// Setting 0 equal to 1 fast-forwards every particle system by 2 seconds; the same setting
		// suppresses the optional particles in Wczytywanie.
		if(PlayerPrefs.GetInt ("0" + "Ustawienia") == 1){
			ParticleSystem[] efekty = FindObjectsOfType(typeof(ParticleSystem)) as ParticleSystem[];
			for(int i = 0, dlugosc = efekty.Length; i < dlugosc; i++) efekty[i].Simulate(2);
		}
		
		// Setting 1 equal to 1 removes this object's AudioSource.
		if(PlayerPrefs.GetInt ("1" + "Ustawienia") == 1) Destroy(GetComponent<AudioSource>());
		
	}
	
	/// <summary>
	/// Each physics step the follower closes 10% of its distance to the anchor point and copies the
	/// player's rotation.
	/// </summary>
	void FixedUpdate(){
		
		if(myszObiekt){
			myszObiekt.position = Vector2.Lerp(myszObiekt.position, myszMiejsce.position, 0.1f);
			myszObiekt.rotation = gracz.rotation;
		}
		
	}
	
	void LateUpdate () {
		
		if(blokada) return;
		
		if(Input.GetKeyDown(KeyCode.Escape)) Pauza();
			
		// Falling below the lower camera bound ends the life; Porazka sets blokada, so this fires
		// only once per fall.
		if(gracz.position.y + 6 < graniceY.x) StartCoroutine(Porazka(true));
		
		// The camera is 6 units above the player, clamped to the level bounds, and sits at z -10.
		transform.position = new Vector3(
			Mathf.Clamp(gracz.position.x, graniceX.x, graniceX.y),
			Mathf.Clamp(gracz.position.y + 6, graniceY.x, graniceY.y),
			-10
		);
		
		czasGry += Time.deltaTime;
		
	}
	
	/// <summary>
	/// Toggles pause by freezing timeScale; when opening, it fills the window's first two Text
	/// children with the destroyed count (capped at the total) and the formatted play time.
	/// </summary>
	public void Pauza(){
		
		if(pauza){
			Time.timeScale = 1;
			pauza = false;
		}else{
			Time.timeScale = 0;
			pauza = true;
			Text[] tekstTablica = pauzaOkno.GetComponentsInChildren<Text>();
			tekstTablica[0].text = Mathf.Clamp(iloscBeczki[0],0,iloscBeczki[1]) + "/" + iloscBeczki[1];
			string[] minuty = PrzeliczNaMinuty (czasGry);
			tekstTablica[1].text = minuty[0] + ":" + minuty[1] + ":" + minuty[2];
		}
		
		pauzaOkno.SetActive (pauza);
		
	}
	
	/// <summary>
	/// Restores timeScale so the next scene does not start frozen. In editor mode, scene 0 is
	/// swapped for scene 1. Apples, lives and mysz are saved unless the win window is showing,
	/// because Wygrana has already saved with results.
	/// </summary>
	public void ZaladujScene(int id){
		
		if(Time.timeScale == 0) Time.timeScale = 1;
		if(id == 0 && MenuGlowne.edytor) id++;
		if(!wygranaObiekt.activeSelf) ZapisywanieZdrowie();
		UnityEngine.SceneManagement.SceneManager.LoadScene (id);
		
	}
	
	/// <summary>
	/// Stops play and shows results. info[0] is set for finishing, and [1] to [3] are set for
	/// destroying every counted object, for no deaths, and for beating the stored time. Unearned
	/// entries under "Klejnoty" children 1 to 3 are drawn black.
	/// </summary>
	public void Wygrana(){
		
		blokada = true;
		// Calls every Pokaz method on the scripts of this GameObject.
		SendMessage ("Pokaz");
		Time.timeScale = 0;
		
		if(MenuGlowne.edytor) WygranaEdytor();
		else{
			wygranaObiekt.SetActive (true);
			Transform klejnoty = wygranaObiekt.transform.Find ("Klejnoty");
			Color32 czerwony = new Color32(220,50,50,255);
			Color32 czarny = new Color32(0,0,0,255);
			int[] info = new int[4]{
				1,
				0,
				0,
				0
			};
			
			Text tekst = klejnoty.GetChild(1).GetChild(0).GetComponent<Text>();
			tekst.text = iloscBeczki[0] + "/" + iloscBeczki[1];
			if(iloscBeczki[0] < iloscBeczki[1]) tekst.color = czerwony;
			else info[1]++;
				
			tekst = klejnoty.GetChild(2).GetChild(0).GetComponent<Text>();
			tekst.text = zgon + "";
			if(zgon > 0) tekst.color = czerwony;
			else info[2]++;
				
			tekst = klejnoty.GetChild(3).GetChild(0).GetComponent<Text>();
			StreamReader plik = File.OpenText (MenuGlowne.lokalizacja + MenuGlowne.idPliku + ".txt");
			float poprzedni = float.Parse(plik.ReadToEnd ().Split('\n')[3 + MenuGlowne.numerPliku].Split(';')[4]);
			string[] poprzedniMinut = PrzeliczNaMinuty (poprzedni);
			string[] nowyMinut = PrzeliczNaMinuty (czasGry);
			plik.Close ();
			tekst.text = nowyMinut[0] + ":" + nowyMinut[1] + ":" + nowyMinut[2] + "/" + poprzedniMinut[0] + ":" + poprzedniMinut[1] + ":" + poprzedniMinut[2];
			// Matching the stored time still earns the flag; for example 75.5 against a stored 80
			// earns it.
			if(czasGry > poprzedni) tekst.color = czerwony;
			else info[3]++;			
			 
			for(int id = 1; id < 4; id++) if(info[id] == 0) klejnoty.GetChild(id).GetComponentInChildren<Renderer>().material.color = czarny;
			ZapisywanieZdrowie(info);
			
		}
		
	}
	
	/// <summary>
	/// Shows the editor result panel with minutes, seconds and hundredths in input children 1 to 3.
	/// </summary>
	public void WygranaEdytor(){
		
		wygranaEdytorObiekt.gameObject.SetActive (true);
		string[] minut = PrzeliczNaMinuty (czasGry);
		
		for(int i = 0; i < 3; i++) wygranaEdytorObiekt.GetChild(i+1).GetComponent<InputField>().text = minut[i];
		
	}
	
	/// <summary>
	/// Caps a time field at 59 by writing into the InputField that owns the given Text.
	/// </summary>
	public void EdycjaCzasu(Text tekst){
		
		if(int.TryParse (tekst.text, out int wartosc) && wartosc >= 60) ((InputField)tekst.transform.GetComponentInParent (typeof(InputField))).text = "59";
		
	}
	
	/// <summary>
	/// Writes the entered time as the level's stored time, keeping the row's four flag fields. The
	/// file is then rewritten with the same lines, and the menu scene loads.
	/// </summary>
	public void ZapisywanieWygranaEdytor(){
		
		int[] czas = new int[3];
		// A cleared field counts as 0.
		for(int i = 0; i < 3; i++) int.TryParse (wygranaEdytorObiekt.GetChild(i+1).GetComponent<InputField>().text, out czas[i]);

		StreamReader plik = File.OpenText (MenuGlowne.lokalizacja + MenuGlowne.idPliku + ".txt");
		string[] tekst = plik.ReadToEnd ().Split('\n');
		int idTekst = 3 + MenuGlowne.numerPliku;
		string[] czasy = tekst[idTekst].Split(';');
		// For example 01, 15 and 50 become 75.5 via PrzeliczNaDziesietne.
		tekst[idTekst] = czasy[0] + ";" + czasy[1] + ";" + czasy[2] + ";" + czasy[3] + ";" + PrzeliczNaDziesietne(czas);
		int dlugoscTablicy = tekst.Length;
		plik.Close();
		StreamWriter zapis = File.CreateText (MenuGlowne.lokalizacja + MenuGlowne.idPliku + ".txt");
		
		// Split removed the newlines, so they are put back on every line except the last to keep
		// the line count unchanged.
		for(int i = 0; i < dlugoscTablicy - 1; i++) tekst[i] = tekst[i] + "\n";
		for(int i = 0; i < dlugoscTablicy; i++) zapis.Write(tekst[i]);
		zapis.Close();
		
		ZaladujScene(1);
		
	}
	
	public void ZapisywanieZdrowie(int[] wynik = null){
		
		StreamReader plik = File.OpenText (MenuGlowne.lokalizacja + MenuGlowne.idPliku + ".txt");
		string[] tekst = plik.ReadToEnd ().Split('\n');
		tekst[2] = iloscJablko + ";" + iloscZycie + ";" + Mathf.Clamp(mysz,0,2);
		if(wynik != null){
			int idTekst = 3 + MenuGlowne.numerPliku;
			string[] czasy = tekst[idTekst].Split(';');
			for(int i = 0; i < 4; i++) if(czasy[i] == "1") wynik[i] = 1;
			tekst[idTekst] = wynik[0] + ";" + wynik[1] + ";" + wynik[2] + ";" + wynik[3] + ";" + czasy[4];
		}
		int dlugoscTablicy = tekst.Length;
		plik.Close();
		StreamWriter zapis = File.CreateText (MenuGlowne.lokalizacja + MenuGlowne.idPliku + ".txt");
		
		for(int i = 0; i < dlugoscTablicy - 1; i++) tekst[i] = tekst[i] + "\n";
		for(int i = 0; i < dlugoscTablicy; i++) zapis.Write(tekst[i]);
		zapis.Close();
		
	}
	
	/// <summary>
	/// Handles a lost life. upadek marks a fall, which also discards the follower entirely. With
	/// lives left, the player respawns at the checkpoint after 50 physics steps; with none, the
	/// session resets and scene 2 loads after one second.
	/// </summary>
	public IEnumerator Porazka(bool upadek){
		
		blokada = true;
		
		if(upadek && mysz > 0){
			mysz = 0;
			Destroy (myszObiekt.gameObject);
		}
		
		// The check comes before the decrement, so the last death happens at 0 lives, not 1.
		if(iloscZycie > 0){
			
			zgon++;
			iloscZycie--;
			float czasAnimacja = 0;
			
			for(int i = 0; i < 50; i++){
				// For non-fall deaths, the "Smierc" clip is restarted at the elapsed time whenever
				// it has stopped, so it keeps playing through the whole wait.
				if(!upadek && !skryptGracz.anime["Smierc"].enabled){
					skryptGracz.anime.Play ("Smierc");
					skryptGracz.anime["Smierc"].time = czasAnimacja;
				}
				yield return new WaitForFixedUpdate();
				czasAnimacja += Time.deltaTime;
			}

			PunktKontrolny();
			OdswiezInterfejs();
			// One more physics step passes after the teleport before control returns.
			yield return new WaitForFixedUpdate();
			blokada = false;
		
		}else{
		
			yield return new WaitForSeconds(1);
			mysz = 0;
			// These reset values are what ZaladujScene saves, because the win window is not
			// active.
			iloscZycie = 4;
			iloscJablko = 0;
			ZaladujScene(2);
			
		}
		
	}
	
	/// <summary>
	/// Moves the player back to the checkpoint with zero velocity, and undoes everything recorded
	/// since then. Destroyed objects are re-created, water is reset, and defeated enemies are
	/// revived; the destroyed count drops by the number of entries restored.
	/// </summary>
	public void PunktKontrolny(){
		
		skryptGracz.GetComponent<Rigidbody2D>().position = punktKontrolny;
		skryptGracz.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		
		int iloscZebranych = zebraneBeczki.Count;
		if(iloscZebranych > 0){
			
			// Prefabs are matched by name against the recorded entries, which is why destroyed and
			// created objects keep their prefab names.
			GameObject[] beczki = Resources.LoadAll (MenuGlowne.sciezki[0], typeof(GameObject)).Cast<GameObject>().ToArray ();
			iloscBeczki[0] -= iloscZebranych;
			
			for(int i = 0; i < iloscZebranych; i++){
				
				string[] dane = zebraneBeczki[i].Split(';');
				int dlugoscTablicy = dane.Length;
				string nazwa = dane[0];
				string pozostale = null;
				for(int id = 0; id < dlugoscTablicy - 2; id++) pozostale +=  dane[id] + ";";
				pozostale = pozostale.Substring(0, pozostale.Length - 1);
				
				foreach(GameObject obiekt in beczki){
					if(obiekt.name == nazwa){
						// The last two fields of an entry are the x and y position.
						Instantiate(obiekt, new Vector2(int.Parse (dane[dlugoscTablicy-2]), int.Parse (dane[dlugoscTablicy-1])), Quaternion.identity).name = nazwa;
					}
				}
				
			}
			
			zebraneBeczki.Clear();
			
		}
		
		// Floods are reset by destroying every live one; each inactive template is then switched on
		// in its place, and a fresh inactive copy of it is kept as the next template.
		foreach(GameObject obiekt in GameObject.FindGameObjectsWithTag ("Woda")){
			if(obiekt.GetComponent (typeof(Woda))) Destroy (obiekt.gameObject);
		}
		for(int i = 0; i < wodaLista.Count; i++){
			
			Transform szablon = wodaLista[i].transform;
			// The clone comes from an inactive template, so it is also inactive and becomes the
			// next template, while the old template goes live.
			GameObject instancja = Instantiate(szablon.gameObject, szablon.position, szablon.rotation);
			instancja.transform.localScale = szablon.localScale;
			instancja.name = szablon.name;
			wodaLista.RemoveAt(i);
			wodaLista.Insert(i, instancja);
			szablon.gameObject.SetActive(true);
			
		}
		
		foreach(GameObject wrog in pokonaniWrogowie){
			
			wrog.SetActive(true);
			wrog.transform.position = wrog.GetComponent<AI>().pozycja;
			Animation animacja = wrog.GetComponentInChildren<Animation>();
			// Plays "Chod" if the enemy's animation has that clip, otherwise "Atak".
			if(animacja["Chod"]) animacja.Play ("Chod");
			else animacja.Play ("Atak");
			
		}
		
		pokonaniWrogowie.Clear();
		
	}
	
	/// <summary>
	/// Stores the new checkpoint. After the frame ends, recorded destructions become permanent and
	/// defeated enemies are destroyed, so entries added later in the same frame are cleared as
	/// well.
	/// </summary>
	public IEnumerator NowyPunktKontrolny(Vector2 pozycja){
		
		punktKontrolny = pozycja;
		
		yield return new WaitForEndOfFrame();
		zebraneBeczki.Clear();
		
		foreach(GameObject wrog in pokonaniWrogowie) Destroy (wrog);
		pokonaniWrogowie.Clear();
		
	}
	
	/// <summary>
	/// Ignored while invulnerable; otherwise it grants 2 seconds of invulnerability. A follower
	/// absorbs the hit by dropping one level; without one, the player dies.
	/// </summary>
	public void UtrataZdrowia(){
		
		if(niesmiertelnosc) return;
		
		// Started by name so OdswiezMysz can stop and restart it.
		StartCoroutine ("Niesmiertelnosc", 2);
		
		if(mysz > 0) OdswiezMysz(-1);
		else StartCoroutine(Porazka(false));
		
	}
	
	public IEnumerator Niesmiertelnosc(int czas){
		
		niesmiertelnosc = true;
		yield return new WaitForSeconds (czas);
		niesmiertelnosc = false;
		// Removes the glow child that OdswiezMysz attaches at level 2.
		if(myszObiekt && myszObiekt.childCount > 1) Destroy (myszObiekt.GetChild(1).gameObject);
		
	}
	
	/// <summary>
	/// Changes mysz by wartosc and updates the follower. At level 2, any increase instead restarts
	/// a 10 second invulnerability and adds one glow child if it is missing. For example, mysz 2
	/// with -1 becomes 1 and gets myszMaterial[0]; 1 with -1 becomes 0 and the follower is
	/// destroyed.
	/// </summary>
	public void OdswiezMysz(int wartosc){
		
		if(mysz == 2 && wartosc > 0){
			if(niesmiertelnosc) StopCoroutine("Niesmiertelnosc");
			StartCoroutine("Niesmiertelnosc", 10);
			if(myszObiekt.childCount == 1){
				Transform poswiata = Instantiate (myszPoswiata).transform;
				poswiata.parent = myszObiekt;
				poswiata.localPosition = new Vector2 (-0.2f, 0.2f);
				poswiata.localRotation = Quaternion.Euler (45,-90,90);
			}
		}else {
			
			mysz += wartosc;
			
			if(mysz == 0) Destroy (myszObiekt.gameObject);
			
			else{
				if(!myszObiekt){
					myszObiekt = Instantiate(myszPrefab, myszMiejsce.position, Quaternion.identity).transform;
					if(mysz == 2) myszObiekt.GetComponentInChildren<Renderer>().material = myszMaterial [mysz-1];
				}
				else myszObiekt.GetComponentInChildren<Renderer>().material = myszMaterial [mysz-1];
				
			}
		}
		
	}
	
	/// <summary>
	/// Every 100 apples become one life, capped at 999; for example 95 + 10 leaves 5 apples and one
	/// extra life.
	/// </summary>
	public void JablkoDodaj(int ilosc){
		
		iloscJablko += ilosc;
		
		if(iloscJablko >= 100){
			iloscJablko -= 100;
			iloscZycie++;
			if(iloscZycie > 999) iloscZycie = 999;
		}
		
		OdswiezInterfejs ();
		
	}
	
	/// <summary>
	/// Restarting the coroutine by name lets each update show the counters again and restart the
	/// hide timer.
	/// </summary>
	public void OdswiezInterfejs(){
		
		StopCoroutine ("ChowanieInterfejs");
		jablkoTekst.text = iloscJablko + "";
		zycieTekst.text = iloscZycie + "";
		StartCoroutine ("ChowanieInterfejs");
		
	}
	
	/// <summary>
	/// Snaps the counter panel to y 4.15, waits one second, then slides it up 0.05 per physics step
	/// for 50 steps, 2.5 units in all.
	/// </summary>
	public IEnumerator ChowanieInterfejs(){
		
		Transform rodzic = jablkoTekst.transform.parent;
		float wysokosc = 4.15f;
		Vector3 pozycja = rodzic.localPosition;
		pozycja.y = wysokosc;
		rodzic.localPosition = pozycja;
		
		yield return new WaitForSeconds(1);
		
		for(int i = 0; i < 50; i++){
			wysokosc = rodzic.localPosition.y + 0.05f;
			pozycja = rodzic.localPosition;
			pozycja.y = wysokosc;
			rodzic.localPosition = pozycja;
			yield return new WaitForFixedUpdate();

		}
		
	}
	
	/// <summary>
	/// Counts a destroyed object and records it for checkpoint restore; "Zycie" is recorded as
	/// "Bonusowa", so the "Bonusowa" prefab comes back instead.
	/// </summary>
	public void ZniszczBeczka(GameObject obiekt){
		
		Vector3 pozycja = obiekt.transform.position;
		iloscBeczki[0]++;
		string nazwa = obiekt.name;
		if(nazwa == "Zycie") nazwa = "Bonusowa";
		
		zebraneBeczki.Add(nazwa + ";" + pozycja.x + ";" + pozycja.y);
		Destroy (obiekt);
		
	}
	
	/// <summary>
	/// Replaces an object with the chosen prefab at the same position, naming it like the prefab so
	/// name checks still match.
	/// </summary>
	public void StworzBeczka(int id, Transform obiekt){
		
		GameObject instancja = Instantiate(beczkiAktywacja[id], obiekt.position, Quaternion.identity);
		instancja.name = beczkiAktywacja[id].name;
		Destroy (obiekt.gameObject);
		
	}
	
	/// <summary>
	/// Sound and effect are shown only within 10 units of the player, and the effect is destroyed
	/// after 2 seconds. The object is always counted and destroyed.
	/// </summary>
	public void BeczkaWybuch(int id, GameObject other){
		
		if(Vector2.Distance(gracz.position, other.transform.position) < 10){
			AudioSource.PlayClipAtPoint (clip, transform.position);
			Destroy (Instantiate(eksplozja[id], other.transform.position, Quaternion.identity),2);
		}
		
		ZniszczBeczka(other.gameObject);
		
	}
	
	/// <summary>
	/// Hurts the player if the blast point is within 3 units of a point 0.5 above the player. After
	/// 0.1 seconds, unless play is blocked, it detonates every "TNT" (id 0) or "Nitro" (id 1)
	/// collider in the 1 by 1 area above the point, which chains further through
	/// BeczkaUtrataZdrowia.
	/// </summary>
	public IEnumerator ReakcjaWybuch(Vector2 pozycja){
		
		if(Vector2.Distance (gracz.position + new Vector3(0,0.5f), pozycja) < 3) UtrataZdrowia();
		 
		yield return new WaitForSeconds(0.1f);
		
		if(blokada) yield break;
		
		Collider2D[] obiekty = Physics2D.OverlapAreaAll(pozycja + new Vector2(-0.5f,0), pozycja + new Vector2(0.5f,1),maska);
		foreach(Collider2D obiekt in  obiekty){
			if(obiekt.name == "TNT") BeczkaUtrataZdrowia(0,obiekt.gameObject);
			else if(obiekt.name == "Nitro") BeczkaUtrataZdrowia(1,obiekt.gameObject);
		}
		
	}
	
	public void TNT(Beczka beczka, Renderer render){
		
		StartCoroutine (OdliczanieTNT(beczka, render));
		
	}
	
	/// <summary>
	/// A null renderer means the object was already destroyed, so the countdown just ends.
	/// </summary>
	public IEnumerator OdliczanieTNT(Beczka beczka, Renderer render){
		
		// Three countdown materials at one second each; if the game is blocked a crate still standing
		// is reset to etapTNT[3] and made breakable again.
		for(int i = 0; i < 3; i++){
			if(render == null || blokada){
				if(blokada && render != null){
					render.material = etapTNT[3];
					beczka.blokada = false;
					beczka.tag = "Zniszczalne";
				}
				yield break;
			}
			render.material = etapTNT[i];
			yield return new WaitForSeconds(1);
		}
		
		if(render == null || blokada){
			if(blokada && render != null){
				render.material = etapTNT[3];
				beczka.blokada = false;
				beczka.tag = "Zniszczalne";
			}
			yield break;
		}
		
		// The renderer sits on a child, so its parent is the object that explodes.
		BeczkaUtrataZdrowia(0,render.transform.parent.gameObject);
		
	}
	
	/// <summary>
	/// Explodes the object, then starts the chain-reaction check at its position.
	/// </summary>
	public void BeczkaUtrataZdrowia(int id, GameObject other){
		
		BeczkaWybuch(id, other.gameObject);
		StartCoroutine (ReakcjaWybuch(other.transform.position));
		
	}
	
	/// <summary>
	/// Detonates every "Nitro" tagged "Interaktywne". It then drops the entries those blasts added
	/// to zebraneBeczki so they are not restored at a checkpoint; for example 3 entries plus 2
	/// blasts gives 5, and indices 4 and 3 are removed.
	/// </summary>
	public void Detonator(Renderer render){
		
		int iloscZebranych = zebraneBeczki.Count;
		foreach(GameObject obiekt in GameObject.FindGameObjectsWithTag("Interaktywne")){
			if(obiekt.name == "Nitro") BeczkaWybuch(1, obiekt);
		}
		for(int i = zebraneBeczki.Count; i > iloscZebranych;i--) zebraneBeczki.RemoveAt(i-1);
		render.material = beczkaEfekt[4];		
		
	}
	
	/// <summary>
	/// Turns the object so its x axis points at punkt. The else belongs to the inner if, so only
	/// the player's target is raised, by 0.5 while sliding or crawling and by 1 otherwise.
	/// </summary>
	public void Obrot(Transform obiekt,Vector2 punkt, bool isPlayer){
		
		if(isPlayer) 
			if(skryptGracz.wslizg || skryptGracz.czolganie) punkt.y = punkt.y + 0.5f;
			else punkt.y = punkt.y + 1;
		
		Vector2 kierunek = punkt - (Vector2)obiekt.position;
		// A zero direction leaves the rotation as it is.
		if(kierunek != Vector2.zero){
			float rotate = Mathf.Atan2(kierunek.y,kierunek.x) * Mathf.Rad2Deg;
			obiekt.rotation = Quaternion.AngleAxis (rotate,Vector3.forward);
		}
		
	}
	
	public void Wczytywanie(){
		
		string id = MenuGlowne.idPliku;
		
		StreamReader plik = File.OpenText (MenuGlowne.lokalizacja + id + ".txt");
		string[] tekst = plik.ReadToEnd( ).Split('\n');
		int[] wartosci = Edytor.ZwrocTablicaInt(tekst[2].Split(';'),0);
		iloscJablko = wartosci[0];
		iloscZycie = wartosci[1];
		mysz = wartosci[2];
		plik.Close();
		
		List<Zawartosc> lista = new List<Zawartosc>();
		List<int> tablicaRozmiar = new List<int>();
		id += "-" + MenuGlowne.numerPliku;
		plik = File.OpenText (MenuGlowne.lokalizacja + id + ".txt");
		tekst = plik.ReadToEnd( ).Split('\n');
		plik.Close();
		string[] powietrze = tekst[0].Split(';');

		wartosci = Edytor.ZwrocTablicaInt(powietrze,7);
		
		//Tworzenie tła i cząstek
		if(powietrze.Length <= 7){
			if(wartosci[0] == 0) Instantiate(niezbedne[3]).transform.parent = transform;
			else{
				Instantiate(niezbedne[4]).transform.parent = transform;
				niezbedne[1].GetComponent<Light>().color = new Color32(30,175,250,255);
			}
			MenuGlowne.PodmianaSwiata("Las");
		}else{
			if(wartosci[0] == 0){
				Instantiate(niezbedne[5]).transform.parent = transform;
				niezbedne[1].GetComponent<Light>().color = new Color32(255,183,84,255);
			}
			else{
				Destroy(niezbedne[1]);
				RenderSettings.ambientLight = Color.black;
				Instantiate(niezbedne[6]).GetComponent<Swietlik>().obiekt = gracz.Find ("Swietlik");
			}
			MenuGlowne.PodmianaSwiata("Sredniowiecze");
		}
		// Optional particles appear only if wartosci[1] is non-zero and setting 0 is off; they are
		// prewarmed by one second.
		if(wartosci[1] != 0 && PlayerPrefs.GetInt ("0" + "Ustawienia") == 0){
			ParticleSystem cząstki = Instantiate(niezbedne[2]).GetComponentInChildren<ParticleSystem>();
			cząstki.transform.parent = transform;
			cząstki.Simulate(1);
			cząstki.Play();
		}
		if(wartosci[2] == 1) skryptGracz.autoRun = true;
		// wartosci[3] and [4] give the start checkpoint, and [5] and [6] the position of
		// niezbedne[0].
		punktKontrolny = new Vector2(wartosci[3],wartosci[4]);
		niezbedne[0].transform.position = new Vector2(wartosci[5],wartosci[6]);
		niezbedne = new GameObject[0];
				
		//Tworzenie bloków
		int ilosc = int.Parse (tekst[1]);		
		GameObject[] prefaby = Edytor.MegaTablica();		
		List<Vector2> polozenia = new List<Vector2>();
		
		for(int i = 0; i < ilosc; i++){
			// Block fields are group, index in group, x, y, depth layer, y rotation and scale,
			// plus optional property and target fields 7 and 8.
			string[] ustawienia = tekst[2 + i].Split(';');
			int[] tablica = Edytor.ZwrocTablicaInt(ustawienia ,6);
			GameObject prefab = prefaby[Edytor.idLiczba[tablica[0]] + tablica[1]];
			// The layer is doubled into z, so layer 1 sits at z 2.
			Vector3 poz = new Vector3(tablica[2],tablica[3],tablica[4]*2);
			Transform refObiekt = (Instantiate ( prefab, poz, Quaternion.Euler(0, tablica[5], 0))).transform;
			refObiekt.localScale = refObiekt.localScale * float.Parse (ustawienia[6]);
			refObiekt.name = prefab.name;
			if(ustawienia.Length > 7){
				if(refObiekt.GetComponent(typeof(Aktywator))){
					if(ustawienia.Length > 8){
						if(ustawienia[8].Length > 0) refObiekt.GetComponent<Aktywator>().tablica = ustawienia[8].Split(':');
					}
				}else Wlasciwosci(refObiekt, Edytor.ZwrocTablicaInt (ustawienia[7].Split(':'),0));
			}

			//Specjal dla nazw zawierających znaki
			
			if(refObiekt.tag == "Aktywator") refObiekt.name += ";" + i;
			else if(refObiekt.name.Contains ("_")){
				Vector3 refPoz = refObiekt.position;
				refPoz.z -= 0.5f;
				refObiekt.position = refPoz;
				
				if(tablica[4] <= 0 && refObiekt.name.Contains ("+")){
					polozenia.Add(new Vector2(poz.x,poz.y));
					foreach(Component boxCollider in refObiekt.GetComponentsInChildren(typeof(BoxCollider2D))){
						Destroy(boxCollider);
					}
				}
				
				GameObject kopia = Instantiate(refObiekt.gameObject,refObiekt.position + new Vector3(0,0,1), Quaternion.identity);
				kopia.name = refObiekt.name;
				foreach(Component boxCollider in kopia.GetComponentsInChildren(typeof(BoxCollider2D))){
					Destroy(boxCollider);
				}
			}else if(refObiekt.name.Contains ("+") && tablica[4] <= 0){
				polozenia.Add(new Vector2(poz.x,poz.y));
				foreach(Component boxCollider in refObiekt.GetComponentsInChildren(typeof(BoxCollider2D))){
					Destroy(boxCollider);
				}
			}
				
			if(refObiekt.GetChild(0).name == "Beczka"){
				if(refObiekt.name.Contains("PustePole")){
					if (!refObiekt.name.Contains (";5;") && !refObiekt.name.Contains (";6;")) iloscBeczki[1]++;
				}else iloscBeczki[1]++;
			}
			
			// Blocks on layers above 0 lose all 2D box colliders.
			if(tablica[4] > 0){
				foreach(Component boxCollider in refObiekt.GetComponentsInChildren(typeof(BoxCollider2D))){
					Destroy(boxCollider);
				}
			}
			
			// Each "Woda" block that got a Woda component keeps an inactive copy in wodaLista as
			// the template PunktKontrolny uses.
			if(refObiekt.name == "Woda"){
				if(refObiekt.GetComponent (typeof(Woda))){
					GameObject waterInstance = Instantiate(refObiekt.gameObject, refObiekt.position, refObiekt.rotation);
					waterInstance.transform.localScale = refObiekt.localScale;
					waterInstance.name = refObiekt.name;
					waterInstance.SetActive(false);
					wodaLista.Add(waterInstance);
				}
			}
		}
		List<Vector2> polozenia1 = new List<Vector2>(polozenia);
		List<Vector2> polozenia2 = new List<Vector2>(polozenia);
		GameObject box = new GameObject();
		
		//Optymalizacja kolizji
		while(polozenia.Count > 0){
			
			Vector2 ref_poz = polozenia[0];
			polozenia.Remove (ref_poz);
			int i,j;
			
			for(i = 1; DostepnoscPola(polozenia, ref_poz + new Vector2(i,0), true); i++){}
			for(j = 1; DostepnoscPola(polozenia, ref_poz - new Vector2(j,0), true); j++){}
			
			if(i + j - 2 < 1) continue;
			
			BoxCollider2D col = box.AddComponent<BoxCollider2D>();
			col.offset = ref_poz + new Vector2((i-j) * 0.5f,0.5f);
			col.size = new Vector2(i+j-1.2f, 1);
			
		}
		
		// Vertical runs use their own copy of the cells, so a cell can belong to both a horizontal
		// and a vertical collider. A lone cell gets a 1 by 1 collider only when it has no
		// horizontal neighbour in polozenia2.
		while(polozenia1.Count > 0){
			
			Vector2 ref_poz = polozenia1[0];
			polozenia1.Remove (ref_poz);
			int i,j;
			
			for(i = 1; DostepnoscPola(polozenia1, ref_poz + new Vector2(0,i), true); i++){}
			for(j = 1; DostepnoscPola(polozenia1, ref_poz - new Vector2(0,j), true); j++){}
			
			if(i + j - 2 < 1 && (DostepnoscPola(polozenia2, ref_poz + new Vector2(1,0), false) || 
				DostepnoscPola(polozenia2, ref_poz - new Vector2(1,0), false))){continue;}
			
			BoxCollider2D col = box.AddComponent<BoxCollider2D>();
			col.offset = ref_poz + new Vector2(0,(i-j) * 0.5f + 0.5f);
			col.size = new Vector2(1, i+j-1);
			
		}
		
		wartosci = Edytor.ZwrocTablicaInt(tekst[2+ilosc].Split(';'),0);
		graniceX = new Vector2(wartosci[0],wartosci[1]);
		graniceY = new Vector2(wartosci[2],wartosci[3]);
		
	}
	
	/// <summary>
	/// Linear search for an equal point, optionally removing it; the return right after Remove ends
	/// the foreach before it would step on over the changed list.
	/// </summary>
	public bool DostepnoscPola(List<Vector2> lista, Vector2 punkt, bool usun){
		foreach(Vector2 idPunkt in lista){
			if(idPunkt == punkt){
				if(usun) lista.Remove (idPunkt);
				return true;
			}
		}
		return false;			
	}
	
	/// <summary>
	/// Applies a block's integer properties according to the first match, in the order below.
	/// </summary>
	public void Wlasciwosci(Transform obiekt, int[] tablica){

		if(obiekt.GetComponentInChildren (typeof(BeczkaSpecjalna))){

			BeczkaSpecjalna skrypt = obiekt.GetComponentInChildren<BeczkaSpecjalna>();
			for(int i = 0; i < tablica.Length;i++) if(tablica[i] == 1) skrypt.id.Add(i);
			
		}else if(obiekt.name == "PustePole"){
			
			obiekt.name += ";" + tablica[0];
			
		}else if(obiekt.GetComponent (typeof(Dynamiczny))){
			
			obiekt.GetComponent<Dynamiczny>().wysokosc = tablica[0];
			
		}else if(obiekt.GetComponent (typeof(Winda))){
			
			Winda skrypt = obiekt.GetComponent<Winda>();
			// Values are stored in halves, so 3 becomes 1.5.
			skrypt.postoj = tablica[0] * 0.5f;
			skrypt.predkosc = tablica[1] * 0.5f;
			skrypt.cel = new Vector2(tablica[2],tablica[3]);
			
		}else if(obiekt.tag == "Woda"){
			
			int typ = tablica[0];
			if(typ == 0){
				obiekt.gameObject.AddComponent(typeof(Woda));
				if(tablica[1] == 1) obiekt.GetComponent<Woda>().start = true;
			}else if(typ == 1){
				WodaPoziomowa skrypt = obiekt.gameObject.AddComponent<WodaPoziomowa>();
				skrypt.przerwa = tablica[1] * 0.5f;
				// At least one level is enforced.
				skrypt.iloscPoziom = (int) Mathf.Clamp(tablica[2], 1, Mathf.Infinity);
			}else if(typ == 2){
				obiekt.gameObject.AddComponent (typeof(WodaDynamiczna));
				if(tablica[1] == 1) obiekt.GetComponent<WodaDynamiczna>().prawo = true;
			}
			
		}else if(obiekt.GetComponent (typeof(Pokretlo))){

			obiekt.GetComponent<Pokretlo>().czasTrwania = tablica[0] * 0.5f;
			obiekt.GetComponent<Pokretlo>().zasieg = tablica[1];
			
		}else if(obiekt.GetComponent<AI>()){
			
			// The two values are stored in reverse order.
			obiekt.GetComponent<AI>().zasiegRuch = new int[]{tablica[1],tablica[0]};
			
		}
		
	}
	
	/// <summary>
	/// Splits seconds into zero-padded minutes, seconds and hundredths; for example 75.5 gives
	/// "01", "15" and "50".
	/// </summary>
	public string[] PrzeliczNaMinuty(float wartosc){
		
		int[] tablica = new int[3];
		tablica[1] = (int) (wartosc % 60);
		tablica[0] = (int)((wartosc - tablica[1])/60);
		tablica[2] = (int)((wartosc - tablica[0]*60 - tablica[1])*100);
		string[] zwracany = new string[3];
		
		for(int i = 0; i < 3; i++){
			string zero;
			if(tablica[i] < 10) zero = "0";else zero = "";
			zwracany[i] = zero + tablica[i];
		}
		return zwracany;
		
	}
	
	/// <summary>
	/// The inverse of PrzeliczNaMinuty: [1, 15, 50] gives 75.5.
	/// </summary>
	public float PrzeliczNaDziesietne(int[] liczba){
		
		return liczba[0]*60 + liczba[1] + liczba[2]*0.01f;
			
	}
	
}
