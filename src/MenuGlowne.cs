/*
 * Drives the main menu. On start it copies bundled map packs into the data folder, makes one
 * button per numbered pack file, and lays the buttons out in pages of fifteen in the chosen sort
 * order. Windows change through NoweOkno, which hides the previous window and pushes it on the
 * aktywnosc stack, so Cofnij (also bound to Escape) can pop back. Choosing a pack in
 * RodzajKampania builds its grid of level tiles and moves the pack to the front of the "last
 * played" order kept in PlayerPrefs. Static fields carry the chosen pack, level number and world
 * paths across scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[Serializable]
public class MenuGlowne:MonoBehaviour{
	/// <summary>
	/// Compared with the stored "Import" key, so Import runs once for each higher value.
	/// </summary>
	public int bundleVersion;
	public GameObject jamraj;
	public Text[] status;
	public GameObject komunikat;
	public Text stronaTekst;
	public List<GameObject> aktywnosc=new List<GameObject>();
	private bool blokada;
	private GameObject stareOkno;
	private Text staryTekst;
	private int stronaId;
	/// <summary>
	/// Indexed [page, slot] with fifteen slots per page; unfilled slots stay null, and ZmianaStrona
	/// treats a null slot as the end of a page.
	/// </summary>
	private GameObject[,] strony;
	private int stronyIlosc;
	/// <summary>
	/// One row per sort mode, and the column is the position in that order: row 0 is newest file
	/// first, row 1 is last played.
	/// </summary>
	public Transform[,] sortowanie;
	private int sortowanieId;
	private string[] sortowanieNazwa={"Date","Last Played","Length"};
	/// <summary>
	/// Indexed by pack file number.
	/// </summary>
	private Transform[] tablica;
	[NonSerialized]
	public static bool edytor;
	[NonSerialized]
	public static string idPliku;
	[NonSerialized]
	public static string[] sciezkiOryginalne={"Wszystkie/Skrzynki","*/Obiekty","*/Wrogowie","*/Tlo"};
	[NonSerialized]
	public static string[] sciezki={"Wszystkie/Skrzynki","*/Obiekty","*/Wrogowie","*/Tlo"};
	[NonSerialized]
	public static bool start=true;
	[NonSerialized]
	public static string lokalizacja;
	[NonSerialized]
	public static int mapyIlosc;
	[NonSerialized]
	public static int numerPliku;
	[NonSerialized]
	public static bool wyslano;
	// Use this for initialization
	public IEnumerator Start(){
		bool usun=false;
		if(!Application.isEditor)
			lokalizacja="/data/data/com.ExampleDev.CFA/files"+"\\";
		PodmianaSwiata("Las");
		for(int i=0;i<Camera.allCameras.Length;i++)
			Camera.allCameras[i].aspect=16f/9;
		// The id is kept locally and the static is cleared, so RodzajKampania below does not take
		// its early return for the same name.
		string id=idPliku;
		idPliku="";
		NoweOkno(transform.GetChild(0).GetChild(0).gameObject);
		if(PlayerPrefs.GetInt("Import")<bundleVersion){
			Import();
			PlayerPrefs.SetInt("Import",bundleVersion);
		}
		// With no account name, blokada disables Escape and holds this coroutine at the wait loop
		// below while the account window is open.
		if(PlayerPrefs.GetString("Konto").Length==0){
			blokada=true;
			NoweOkno(transform.GetChild(0).Find("NazwaKonta").gameObject);
		}
		List<int> lista=new List<int>();
		Transform rodzic=transform.GetChild(0).GetChild(1).GetChild(1);
		GameObject dziecko=rodzic.Find("Wzor").gameObject;
		int ilosc=0;
		// Packs are counted as consecutive files 0.txt, 1.txt and so on, and the first missing
		// number stops the count.
		while(File.Exists(lokalizacja+ilosc+".txt"))
			ilosc++;
		mapyIlosc=ilosc;
		// Allocates ilosc/15+1 page rows; for example, 20 packs give two rows.
		strony=new GameObject[ilosc/15+1,15];
		stronaId=PlayerPrefs.GetInt("Strona");
		sortowanie=new Transform[sortowanieNazwa.Length,ilosc];
		int[] wartosci=new int[ilosc];
		// On the first run with this flag, every saved "Lista" position is deleted, so the
		// last-played order falls back to file order.
		if(PlayerPrefs.GetInt("Blad")==0){
			PlayerPrefs.SetInt("Blad",1);
			usun=true;
		}
		for(int i=0;i<ilosc;i++){
			if(usun)
				PlayerPrefs.DeleteKey("Lista"+i);
			// wartosci[i] is the position of pack i in the last-played order.
			if(PlayerPrefs.HasKey("Lista"+i))
				wartosci[i]=PlayerPrefs.GetInt("Lista"+i);
			else
				wartosci[i]=i;
		}
		tablica=new Transform[ilosc];
		Transform obiekt;
		for(int i=0;i<ilosc;i++){
			StreamReader plik=File.OpenText(lokalizacja+i+".txt");
			string[] zawartosc=plik.ReadToEnd().Split('\n');
			obiekt=Instantiate(dziecko).transform;
			obiekt.SetParent(rodzic);
			obiekt.localRotation=Quaternion.identity;
			obiekt.name=i+"";
			obiekt.GetComponent<Text>().text=zawartosc[0];
			tablica[i]=obiekt;
			// Stored in reverse, so pack 0 ends up last in the date order.
			sortowanie[0,ilosc-1-i]=obiekt;
			int wartosc=wartosci[i];
			sortowanie[1,wartosc]=obiekt;
			lista.Add(zawartosc.Length-3);
			plik.Close();
		}
		Transform[] lista2=new Transform[ilosc];
		for(int i=0;i<ilosc;i++)
			sortowanie[2,i]=lista2[i];
		sortowanieId=PlayerPrefs.GetInt("Sortowanie");
		// Only modes 0 and 1 are used, and a stored value above 1 resets to 0.
		if(sortowanieId>1)
			sortowanieId=0;
		Sortowanie();
		transform.GetChild(0).GetChild(1).GetChild(1).Find("PasekAkcji").GetChild(1).GetChild(0).GetComponent<Text>().text=sortowanieNazwa[sortowanieId];
		// The template is removed once all clones exist.
		Destroy(dziecko);
		while(blokada)
			yield return new WaitForEndOfFrame();
		transform.GetChild(0).GetChild(0).Find("Nazwa").GetComponent<Text>().text=PlayerPrefs.GetString("Konto");
		// When returning from another scene, the window the player came from is reopened.
		if(edytor)
			RodzajKampania(transform.GetChild(0).GetChild(0).Find("Edytor"));
		else if(!start){
			NoweOkno(transform.GetChild(0).Find("NowaGra").gameObject);
			// An id of "-1" reopens the campaign from the button inside NowaGra; the tutorial's "-2"
			// leaves NowaGra open with no campaign; any other id reopens that pack after returning
			// from a level.
			if(id=="-1")
				RodzajKampania(transform.GetChild(0).Find("NowaGra").GetChild(0).GetChild(1));
			else if(id!="-2")
				RodzajKampania(tablica[int.Parse(id)]);
		}
		obiekt=transform.GetChild(0).Find("Opcje");
		// Three setting labels; label i shows "On" when its stored value is 1.
		for(int i=0;i<3;i++)
			if(PlayerPrefs.GetInt(i+"Ustawienia")==1)
				obiekt.GetChild(i).GetComponent<Text>().text="On";
		start=false;
	}

	public void Opcje(Text obiekt){
		int i=int.Parse(obiekt.name);
		// Flips the stored value between 0 and 1, for example Repeat(1+1,2) gives 0.
		float j=Mathf.Repeat(PlayerPrefs.GetInt(i+"Ustawienia")+1,2);
		PlayerPrefs.SetInt(i+"Ustawienia",(int)j);
		if(j==0)
			obiekt.text="Off";
		else
			obiekt.text="On";
	}

	public static void PodmianaSwiata(string nazwa){
		for(int i=1;i<sciezki.Length;i++)
			sciezki[i]=sciezkiOryginalne[i].Replace("*",nazwa);
	}

	public void Sortowanie(){
		int j=0;
		int k=0;
		for(int i=0;i<mapyIlosc;i++){
			// Three columns at x -5, 0 and 5, with each row one unit lower; slot 4 lands at (0,
			// 0.5).
			sortowanie[sortowanieId,i].localPosition=new Vector2(-5+j%3*5,1.5f-j/3);
			strony[k,j]=sortowanie[sortowanieId,i].gameObject;
			// Only the current page stays active, which is why ZmianaSortowania first reactivates
			// every button.
			if(k!=stronaId)
				sortowanie[sortowanieId,i].gameObject.SetActive(false);
			j++;
			if(j==15){
				j=0;
				k++;
			}
		}
		stronyIlosc=k+1;
		// A null step re-shows the current page and refreshes the page label.
		ZmianaStrona(null);
	}

	public void ZmianaSortowania(Text tekst){
		// Cycles between modes 0 and 1 only.
		sortowanieId=(int)Mathf.Repeat(sortowanieId+1,2);
		tekst.text=sortowanieNazwa[sortowanieId];
		for(int j=0;j<mapyIlosc;j++)
			tablica[j].gameObject.SetActive(true);
		stronaId=0;
		PlayerPrefs.SetInt("Strona",stronaId);
		PlayerPrefs.SetInt("Sortowanie",sortowanieId);
		Sortowanie();
	}

	/// <summary>
	/// The step comes from the button's name, for example "-1" or "1"; a null button means a step
	/// of 0.
	/// </summary>
	public void ZmianaStrona(Transform obiekt){
		int krok=0;
		if(obiekt)
			krok=int.Parse(obiekt.name);
		// Stops the page from going below 0 or past the last page.
		if(stronaId==0&&krok==-1||stronaId+krok==stronyIlosc)
			return;
		bool blokada=false;
		// First pass hides the current page, second pass shows the new one; with krok = 0 it just
		// re-shows the current page.
		for(int j=0;j<2;j++){
			for(int i=0;i<15;i++){
				// A null slot marks the end of a short last page.
				if(!strony[stronaId,i])
					break;
				strony[stronaId,i].SetActive(blokada);
			}
			if(j==0){
				blokada=!blokada;
				stronaId+=krok;
			}
		}
		stronaTekst.text=stronaId+"";
		PlayerPrefs.SetInt("Strona",stronaId);
	}

	public void Update(){
		if(blokada)
			return;
		if(Input.GetKeyDown(KeyCode.Escape))
			Cofnij();
	}

	/// <summary>
	/// Shows okno and hides the previous window. The previous window is pushed on the stack unless
	/// okno is already on it, as happens when going back. "Glowne" also switches the 3D view, and
	/// any highlighted text is reset.
	/// </summary>
	public void NoweOkno(GameObject okno){
		okno.SetActive(true);
		if(okno.name=="Glowne")
			Glowne(true);
		if(stareOkno){
			stareOkno.SetActive(false);
			if(stareOkno.name=="Glowne")
				Glowne(false);
			// When Cofnij reopens a stacked window, the window being left is not pushed, so going
			// back does not loop.
			if(!ZawieraSie(okno))
				aktywnosc.Add(stareOkno);
		}
		stareOkno=okno;
		if(staryTekst)
			Exit(staryTekst);
	}

	public bool ZawieraSie(GameObject okno){
		foreach(GameObject x in aktywnosc)
			if(x==okno)
				return true;
		return false;
	}

	public void Komunikat(string tekst){
		komunikat.GetComponentInChildren<Text>().text=tekst;
		// If a message is already open, popping back first keeps the message window itself off the
		// stack.
		if(komunikat.activeSelf)
			Cofnij();
		NoweOkno(komunikat);
	}

	public void Cofnij(){
		int ilosc=aktywnosc.Count;
		if(ilosc==0)
			return;
		// NoweOkno runs before Remove, so it still finds a on the stack and does not push the
		// current window.
		GameObject a=aktywnosc[ilosc-1];
		NoweOkno(a);
		aktywnosc.Remove(a);
	}

	/// <summary>
	/// With true it shows jamraj, turns to a perspective camera and tilts the menu by (5,30); with
	/// false it resets to orthographic and no rotation.
	/// </summary>
	public void Glowne(bool wynik){
		jamraj.SetActive(wynik);
		Vector2 rotacja;
		if(wynik){
			wynik=false;
			rotacja=new Vector2(5,30);
		}
		else{
			wynik=true;
			rotacja=Vector2.zero;
		}
		Camera.main.orthographic=wynik;
		transform.rotation=Quaternion.Euler(rotacja.x,rotacja.y,0);
	}

	public void RodzajKampania(Transform obiekt){
		// Children 0 to 3 of pasek are fixed and templates; clones from index 4 on are destroyed.
		Transform pasek=transform.GetChild(0).Find("Kampania").GetChild(1);
		NoweOkno(pasek.parent.gameObject);
		// Reopening the same pack only shows the window and keeps its tiles.
		if(idPliku==obiekt.name)
			return;
		int i;
		for(i=4;i<pasek.childCount;i++)
			Destroy(pasek.GetChild(i).gameObject);
		idPliku=obiekt.name;
		if(obiekt.name=="Edytor")
			edytor=true;
		else
			edytor=false;
		StreamReader plik=File.OpenText(lokalizacja+idPliku+".txt");
		string[] zawartosc=plik.ReadToEnd().Split('\n');
		int ilosc=zawartosc.Length;
		plik.Close();
		GameObject wzorPoziom=pasek.GetChild(3).gameObject;
		GameObject wzorPoziomPionowo=pasek.GetChild(1).gameObject;
		wzorPoziom.SetActive(true);
		int[] statusy=new int[4];
		bool blokada=false;
		int pozycja=3;
		bool poprzedniPionowo=false;
		for(i=3;i<ilosc;i++){
			string[] zawartosc2=zawartosc[i].Split(';');
			bool pionowo=false;
			Transform poziom;
			// Every seventh level uses the vertical template and skips one position before and one
			// after it.
			if((i-3)%7==6){
				pozycja++;
				pionowo=true;
				poziom=Instantiate(wzorPoziomPionowo).transform;
				poziom.gameObject.SetActive(true);
			}
			else
				poziom=Instantiate(wzorPoziom).transform;
			poziom.parent=pasek;
			poziom.localPosition=WyliczaniePozycji(pozycja);
			poziom.localRotation=Quaternion.identity;
			poziom.GetChild(1).GetComponent<Text>().text=(i-2)+"";
			for(int j=0;j<4;j++)
				if(zawartosc2[j]=="0")
					poziom.GetChild(j+2).GetComponent<Renderer>().material.color=Color.black;
				else
					statusy[j]++;
			// Locks when fewer levels have the first flag than this level's zero-based index, but
			// only on a vertical tile or the one right after it. Example: index 6 with 5 done
			// gives 5<6, so it locks. Every later tile then stays locked.
			if(!blokada&&!edytor&&statusy[0]<i-3)
				if(pionowo||poprzedniPionowo)
					blokada=true;
			if(blokada){
				Image kolor=poziom.GetChild(0).GetComponent<Image>();
				kolor.color=new Color32(50,50,50,255);
				kolor.raycastTarget=false;
			}
			if(pionowo)
				pozycja++;
			pozycja++;
			poprzedniPionowo=pionowo;
		}
		// numerPliku is set to the number of levels, which is the next free level number.
		int wynik=i-3;
		numerPliku=wynik;
		for(int j=0;j<4;j++)
			status[j].text=statusy[j]+"/"+wynik;
		bool aktywnosc=false;
		// In the editor, the add button appears only below 11 levels (three header lines are
		// counted in ilosc) and sits at the next free position.
		if(edytor&&ilosc<14){
			aktywnosc=true;
			pasek.GetChild(2).localPosition=WyliczaniePozycji(pozycja);
		}
		pasek.GetChild(2).gameObject.SetActive(aktywnosc);
		if(edytor)
			aktywnosc=true;
		pasek.parent.GetChild(2).gameObject.SetActive(aktywnosc);
		wzorPoziom.SetActive(false);
		if(edytor)
			return;
		int id=int.Parse(idPliku);
		if(id<0)
			return;
		// Finds where the selected pack sits in the last-played order.
		for(i=0;i<mapyIlosc;i++){
			if(sortowanie[1,i]==obiekt)
				break;
		}
		id=i;
		Transform[] dzieci=new Transform[mapyIlosc];
		for(i=0;i<mapyIlosc;i++){
			int numer=int.Parse(sortowanie[1,i].name);
			int miejsce;
			// Moves the selected pack to position 0 and shifts the ones before it down by one: for
			// id=2, positions 0 and 1 become 1 and 2, 2 becomes 0, and later ones stay.
			if(i!=id){
				if(id>i)
					miejsce=i+1;
				else
					miejsce=i;
			}
			else
				miejsce=0;
			PlayerPrefs.SetInt("Lista"+numer,miejsce);
			dzieci[miejsce]=tablica[numer];
		}
		for(i=0;i<mapyIlosc;i++)
			sortowanie[1,i]=dzieci[i];
		if(sortowanieId==1)
			Sortowanie();
	}

	public Vector2 WyliczaniePozycji(int i){
		// Three columns 5.7 apart with one unit per row; i=4 gives (0, 3.25).
		return new Vector2(5.7f*(Mathf.Repeat(i,3)-1),3.25f-(i/3-1));
	}

	public void WyslijStart(){
		StartCoroutine(Wyslij());
	}

	public IEnumerator Wyslij(){
		if(wyslano){
			Komunikat("Restart application to share map again.");
			yield break;
		}
		Komunikat("Please wait.");
		// Waiting a few frames lets "Please wait." appear before the file work starts.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		NetworkReachability internet=Application.internetReachability;
		// Only LAN or carrier reachability continues.
		if(internet!=NetworkReachability.ReachableViaLocalAreaNetwork&&internet!=NetworkReachability.ReachableViaCarrierDataNetwork){
			Komunikat("Connection failed!");
			yield break;
		}
		StreamReader plik=File.OpenText(lokalizacja+"Edytor.txt");
		string[] zawartosc=plik.ReadToEnd().Split('\n');
		string autor=zawartosc[0];
		string prywatneId=zawartosc[1];
		plik.Close();
		int ilosc=zawartosc.Length;
		int iloscMap=ilosc-3;
		string tekst=null;
		if(iloscMap==0){
			Komunikat("You must create at least one level.");
			yield break;
		}
		zawartosc[2]="0;4;0";
		for(int i=0;i<ilosc;i++){
			// A fifth field of "10000" means no time has been set, and the level is reported by
			// its 1-based number.
			if(i>2&&zawartosc[i].Split(';')[4]=="10000"){
				Komunikat("You didn't set time to map: "+(i-2));
				yield break;
			}
			tekst+=zawartosc[i]+"\n";
		}
		// Drops the trailing newline, then appends each level file after a "*", the same layout
		// Import splits on.
		tekst=tekst.Substring(0,tekst.Length-1);
		for(int i=0;i<iloscMap;i++){
			plik=File.OpenText(lokalizacja+"Edytor-"+i+".txt");
			tekst+="*"+plik.ReadToEnd();
			plik.Close();
		}
		// Shown before the write and upload and replaced by "Shared!" only if both return, so an
		// exception leaves this message on screen.
		Komunikat("Something went wrong.");
		string sciezka=lokalizacja+prywatneId+".txt";
		File.WriteAllText(sciezka,tekst);
		GetComponent<Ftp>().EnableFTP(sciezka,prywatneId);
		Komunikat("Shared!");
		// Static, so a map can be shared only once per run.
		wyslano=true;
		yield return null;
	}

	public void NowaKampania(){
		StreamWriter plik=File.CreateText(lokalizacja+"Edytor.txt");
		string nazwa=null;
		// Makes 20 decimal digits. Bytes of 250 and above are redrawn, so 0 to 249 maps evenly
		// onto 0 to 9.
		using(System.Security.Cryptography.RNGCryptoServiceProvider losowanie=new System.Security.Cryptography.RNGCryptoServiceProvider()){
			byte[] bajt=new byte[1];
			for(int i=0;i<20;i++){
				do
					losowanie.GetBytes(bajt);
				while(bajt[0]>=250);
				nazwa+=(bajt[0]%10)+"";
			}
		}
		plik.Write(PlayerPrefs.GetString("Konto")+"\n"+nazwa+"\n"+"0;4;0");
		plik.Close();
	}

	public void Samouczek(){
		// "-2" tells Start to reopen NowaGra with no pack after the tutorial.
		idPliku="-2";
		numerPliku=0;
		LadowanieSceny(3);
	}

	public void NoweKonto(Text tekst){
		// Names shorter than three characters are ignored.
		if(tekst.text.Length<3)
			return;
		PlayerPrefs.SetString("Konto",tekst.text);
		NowaKampania();
		Samouczek();
	}

	public void WyborSwiata(Transform obiekt){
		PodmianaSwiata(obiekt.name);
		LadowanieSceny(1);
	}

	public void EdycjaMapa(){
		// With no level file, the player picks a world. Otherwise a first line with fewer than 8
		// fields selects "Las", else "Sredniowiecze".
		if(!File.Exists(lokalizacja+idPliku+"-"+numerPliku+".txt"))
			NoweOkno(transform.GetChild(0).Find("SwiatEdytor").gameObject);
		else{
			StreamReader plik=File.OpenText(lokalizacja+idPliku+"-"+numerPliku+".txt");
			int ilosc=plik.ReadToEnd().Split('\n')[0].Split(';').Length;
			plik.Close();
			if(ilosc<8)
				PodmianaSwiata("Las");
			else
				PodmianaSwiata("Sredniowiecze");
			LadowanieSceny(1);
		}
	}

	public void LadowanieSceny(int i){
		Komunikat("Loading...");
		SceneManager.LoadScene(i);
	}

	public void LadowanieScenyKonwerter(Text tekst){
		// The button text is 1-based and numerPliku is 0-based; the editor loads scene 1, play
		// loads scene 2.
		numerPliku=int.Parse(tekst.text)-1;
		int scena=2;
		if(edytor)
			scena--;
		LadowanieSceny(scena);
	}

	public void Wyjscie(){
		Application.Quit();
	}

	public void Enter(Text tekst){
		// Only one text is highlighted at a time.
		if(staryTekst&&staryTekst!=tekst)
			Exit(staryTekst);
		tekst.color=new Color32(30,175,250,255);
		staryTekst=tekst;
	}

	public void Exit(Text tekst){
		tekst.color=new Color32(255,255,255,255);
	}

	public void Import(){
		TextAsset[] lista=Resources.LoadAll("Mapy",typeof(TextAsset)).Cast<TextAsset>().ToArray();
		int ilosc=lista.Length;
		for(int i=0;i<ilosc;i++){
			TextAsset obiekt=lista[i];
			// The part before the first '*' is the pack header and level lines; each later part is
			// one level file.
			string[] zawartosc=obiekt.text.Split('*');
			// For an existing pack, local lines overwrite bundled lines from the start, which
			// keeps saved progress. Bundled lines beyond the local ones are added, and extra local
			// lines are dropped.
			if(File.Exists(lokalizacja+obiekt.name+".txt")){
				StreamReader plik=File.OpenText(lokalizacja+obiekt.name+".txt");
				string[] zawartosc2=plik.ReadToEnd().Split('\n');
				plik.Close();
				string[] zawartosc3=zawartosc[0].Split('\n');
				for(int j=0;j<zawartosc2.Length;j++){
					if(j==zawartosc3.Length)
						break;
					zawartosc3[j]=zawartosc2[j];
				}
				string tekst=null;
				foreach(string x in zawartosc3)
					tekst+=x+"\n";
				tekst=tekst.Substring(0,tekst.Length-1);
				File.WriteAllText(lokalizacja+obiekt.name+".txt",tekst);
			}
			else
				File.WriteAllText(lokalizacja+obiekt.name+".txt",zawartosc[0]);
			// Level files are always overwritten from the bundle.
			for(int j=1;j<zawartosc.Length;j++)
				File.WriteAllText(lokalizacja+obiekt.name+"-"+(j-1)+".txt",zawartosc[j]);
		}
		Debug.Log("Zaimporotwano! Wersja: "+PlayerPrefs.GetInt("Import"));
	}
}
