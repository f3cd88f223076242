/*
 * Drives a 2D character from one of three input paths: swipe gestures, on-screen arrow zones, or
 * the Input Manager pad. Each Update turns that input into calls to Ruch, Skok, Czolganie and
 * Atak, then probes the floor, ceiling and the area above with OverlapAreaAll against maska, and
 * copies the body position onto the model. Walking moves the Rigidbody2D position directly by
 * predkoscRuchu each fixed step. Flags shared by all methods (skok, czolganie, wslizg, atak,
 * przesuwanie, sufit) decide which actions may start. Coroutines hold those flags for a set number
 * of fixed steps or seconds. While panel.blokada is set, movement stops and Anime plays nothing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable()]
public class Gracz : MonoBehaviour {
	[HideInInspector]
	public bool autoRun;
	[HideInInspector]
	public bool skok;
	[HideInInspector]
	public bool czolganie;
	[HideInInspector]
	public Rigidbody2D fizyka;
	[HideInInspector]
	public Animation anime;
	public LayerMask maska;
	[HideInInspector]
	public float martwaStrefa;
	private float predkoscRuchu=0.125f;
	/// <summary>
	/// Always -1, 0 or 1 after Ruch; FixedUpdate and Wslizg read only its sign.
	/// </summary>
	private int ruchWartosc;
	[HideInInspector]
	public Panel panel;
	public Transform model;
	private Transform rodzic;
	public Transform cien;
	/// <summary>
	/// Corner pairs for probe boxes, as offsets from the transform. Start rescales pudelkoKat,
	/// zasiegAtaku and zasiegWslizgu, but not sufitKat or zapadniaKat.
	/// </summary>
	private Vector2[] pudelkoKat={new Vector2(-0.25f,0.0f),new Vector2(0.25f,-0.1f)};
	private Vector2[] sufitKat={new Vector2(-0.25f,2),new Vector2(0.25f,2.1f)};
	private Vector2[] zapadniaKat={new Vector2(-0.5f,1.0f),new Vector2(0.5f,4)};
	private Vector2[] zasiegAtaku={new Vector2(-1f,2f),new Vector2(1f,0.1f)};
	private Vector2 zasiegWslizgu=new Vector2(1.2f,0.5f);
	private bool aktywowanoSkok;
	private float animacjaCzas;
	private bool atak;
	private bool sufit;
	private bool blokadaNiszczenie;
	private bool przesuwanie;
	[HideInInspector]
	public bool wslizg;
	private bool nastepnyAtak=true;
	private bool nastepnyWslizg;
	private bool strzalki;
	[HideInInspector]
	public bool blokadaAkcji;
	/// <summary>
	/// Start positions of the tracked touches, in the same order as the Input.GetTouch indices.
	/// dotykZakonczono holds the indices that ended, and they are removed on the next
	/// SterowanieDotyk call.
	/// </summary>
	private List<Vector2> dotykPoczatek=new List<Vector2>();
	private List<int> dotykZakonczono=new List<int>();
	private int dotykIlosc;
	private int polowaEkranu;
	void Start () {
		anime = model.GetComponentInChildren<Animation>();
		anime["Atak"].speed = 2.5f;
		fizyka = GetComponent<Rigidbody2D>();
		polowaEkranu = Screen.width/2;
		// When this setting is 0, the "Dotyk" object next to the pause window is destroyed and
		// gestures are used; any other value selects the arrow zones.
		if(PlayerPrefs.GetInt(2+"Ustawienia")==0){
			Destroy(panel.pauzaOkno.transform.parent.Find("Dotyk").gameObject);
		}
		else{
			strzalki=true;
		}
		// Example: a child scale of 0.35 gives skala 2, so the ground corner (0.25,-0.1) becomes
		// (0.125,-0.05).
		float skala=0.7f/model.GetChild(0).localScale.x;
		for(int i=0;i<pudelkoKat.Length;i++){
			pudelkoKat[i]/=skala;
		}
		for(int i=0;i<zasiegAtaku.Length;i++){
			zasiegAtaku[i]/=skala;
		}
		zasiegWslizgu/=skala;
	}
	
	void Update () {
		int iloscDotykow = Input.touchCount;
		// While blocked, the model still follows the body and gestures are still tracked, but no
		// probes run and no movement happens.
		if(panel.blokada){
			model.position = fizyka.position;
			if(!strzalki && iloscDotykow>0){
				SterowanieDotyk(iloscDotykow);
			}
			return;
		}
		if(iloscDotykow>0){
			if(strzalki){
				SterowanieStrzalki(iloscDotykow);
			}
			else{
				SterowanieDotyk(iloscDotykow);
			}
		}
		else{
			SterowaniePad();
		}
		// These probes run after input, so they see the flags that input set this frame.
		WykrywaniePodloza();
		BadanieSufitu();
		WyszukiwaniePrzepustu();
		if(autoRun){
			Ruch(1);
		}
		model.position = fizyka.position;
		// Idle fallback: when no state-driven clip is playing, the standing clip restarts.
		if(!skok && !czolganie && !wslizg && !przesuwanie && !anime.isPlaying){
			Anime("Stanie");
		}
	}
	public virtual void Atak(){
		// && binds tighter than ||, so an attack can start when ready and neither crawling nor
		// sliding, or when sliding in the air.
		if(nastepnyAtak && !czolganie && !wslizg || wslizg && skok && nastepnyAtak){
			if(!przesuwanie){
				// A "Dynamiczne" body straight ahead within zasiegAtaku[1].x starts pushing
				// instead of attacking. A second Atak during a push ends it.
				RaycastHit2D pudelko = Physics2D.Raycast(transform.position+new Vector3(0.0f,0.5f),model.right,zasiegAtaku[1].x,maska);
				if(pudelko && pudelko.transform.tag=="Dynamiczne"){
					StartCoroutine(Przesuwanie(pudelko.transform.GetComponent<Rigidbody2D>()));
				}
				else{
					StartCoroutine(PrzeprowadzanieAtaku());
				}
			}
			else{
				przesuwanie=false;
			}
		}
	}
	public virtual IEnumerator PrzeprowadzanieAtaku(){
		atak=true;
		nastepnyAtak=false;
		bool pokretlo=true;
		Anime("Atak");
		GetComponent<AudioSource>().Play();
		// Scans the hit area for 25 fixed steps. A Zniszczalne object can be hit again on each
		// step, but only the first Pokretlo is activated per attack.
		for(int i=0;i<25;i++){
			Collider2D[] obiekty=Physics2D.OverlapAreaAll(transform.position+(Vector3)zasiegAtaku[0],transform.position+(Vector3)zasiegAtaku[1],maska);
			for(int a=0;a<obiekty.Length;a++){
				string znacznik=obiekty[a].tag;
				if(znacznik == "Zniszczalne"){
					NiszczenieObiektow(obiekty[a],0);
				}
				else if(pokretlo && znacznik == "Pokretlo"){
					obiekty[a].GetComponent<Pokretlo>().Aktywacja();
					pokretlo=false;
				}
				else if(znacznik == "Interaktywne" && obiekty[a].name=="Nitro"){
					panel.BeczkaUtrataZdrowia(1,obiekty[a].gameObject);
				}
			}
			yield return new WaitForFixedUpdate();
		}
		// Restores the jump clip afterwards. If airborne with no time recorded, the clip jumps to
		// its last frame. If Skok or WykrywaniePodloza recorded animacjaCzas during the attack,
		// the clip resumes at the elapsed time.
		if(skok && animacjaCzas==0){
			Anime("Skok Start");
			anime["Skok Start"].time=anime["Skok Start"].length;
		}
		else if(animacjaCzas>0){
			Anime("Skok Start");
			anime["Skok Start"].time=Time.time-animacjaCzas;
			animacjaCzas=0;
		}
		else{
			anime.Stop();	
		}
		atak=false;
		// Cooldown: a new attack can start only 0.4 s after atak clears.
		yield return new WaitForSeconds(0.4f);
		nastepnyAtak=true;
	}
	/// <summary>
	/// Callers pass rodzaj 0 for an attack, 1 for a slide, 2 for a landing and 3 for a head bump. A
	/// Beczka gets every kind, while the AI component's Zniszcz is reached only for values below 3.
	/// </summary>
	public virtual void NiszczenieObiektow(Collider2D obiekt,int rodzaj){
		Beczka skrypt = obiekt.GetComponent<Beczka>();
		if(skrypt){
			skrypt.Zniszcz(panel,rodzaj);
		}
		else if(rodzaj < 3){
			obiekt.GetComponent<AI>().Zniszcz(rodzaj);
		}
	}
	public virtual IEnumerator Przesuwanie(Rigidbody2D obiekt){
		przesuwanie=true;
		// The facing x (+1 or -1 for yaw 0 or 180), so the object is held one unit in front of the
		// body.
		float roznica=model.right.x;
		obiekt.AddForce(Vector2.zero);
		Anime("Przesuwanie");
		// This halving must be undone by exactly one doubling after the loop. CzolganiePoczatek and
		// CzolganieKoniec pair the same way, and the effects stack while both are active.
		predkoscRuchu/=2;
		// Pushing ends when Atak clears przesuwanie, when the player becomes airborne, or when the
		// object's vertical speed reaches 1.
		while(przesuwanie && !skok && Mathf.Abs(obiekt.velocity.y)<1){
			// The speed follows the input sign, so the clip plays backwards when pulling and
			// freezes when standing.
			anime["Przesuwanie"].speed = ruchWartosc;
			obiekt.AddForce(Vector2.zero);
			// Velocity proportional to the offset from the target: an object 0.1 too far ahead
			// gets x velocity -4.5.
			obiekt.velocity=new Vector2(((obiekt.position.x-(fizyka.position.x+roznica))*-45),obiekt.velocity.y);
			yield return new WaitForEndOfFrame();
		}
		predkoscRuchu*=2;
		anime.Stop();
		przesuwanie=false;
	}
	/// <summary>
	/// Standing still starts a crawl, and moving starts a slide at 1.5 times the walking speed
	/// unless the slide cooldown is running. Callers use the returned !skok to keep a crawl alive
	/// and avoid calling CzolganieKoniec.
	/// </summary>
	public virtual bool Czolganie(){
		if(!atak && !czolganie && !wslizg && !skok && !przesuwanie){
			if(ruchWartosc==0){
				CzolganiePoczatek();
			}
			else if(!nastepnyWslizg){
				StartCoroutine(Wslizg(ruchWartosc*1.5f));
			}
		}
		return !skok;
	}
	public virtual void CzolganieKoniec(){
		// Under a ceiling the crawl cannot end; callers retry on every frame the button is
		// released.
		if(!sufit){
			KoliderCzolganieKoniec();
			predkoscRuchu*=2;
			anime.Stop();
			czolganie=false;
		}
	}
	public virtual void KoliderCzolganieKoniec(){
		BoxCollider2D pudelko = GetComponent<BoxCollider2D>();
		// Standing box: 1.9 high with offset 0.95, so its bottom sits at the origin.
		pudelko.size=new Vector2(0.6f,1.9f);
		pudelko.offset = new Vector2(pudelko.offset.x,0.95f);
	}
	public virtual void CzolganiePoczatek(){
		KoliderCzolganiePoczatek();
		predkoscRuchu/=2;
		Anime("Czolganie");
		anime["Czolganie"].time=0;
		// Speed 0 holds the crawl pose until FixedUpdate sets speed 1 while moving.
		anime["Czolganie"].speed=0;
		czolganie=true;
	}
	public virtual void KoliderCzolganiePoczatek(){
		BoxCollider2D pudelko = GetComponent<BoxCollider2D>();
		pudelko.size=new Vector2(1.2f,0.95f);
		pudelko.offset = new Vector2(pudelko.offset.x,0.525f);
	}
	/// <summary>
	/// Moves the body itself for up to 25 fixed steps, predkoscRuchu*mnoznik*liczba per step. At
	/// full speed that is 0.125*1.5 = 0.1875.
	/// </summary>
	public virtual IEnumerator Wslizg(float mnoznik){
		KoliderCzolganiePoczatek();
		wslizg=true;
		nastepnyWslizg=true;
		int wartosc=ruchWartosc;
		Vector2 polozenie=zasiegWslizgu;
		// Flips the box corner to the side being faced.
		polozenie.x*=wartosc;
		bool blokowanie=false;
		Anime("Wslizg");
		if(wartosc>0){
			model.eulerAngles = new Vector3(model.eulerAngles.x,0,model.eulerAngles.z);
		}
		else if(wartosc<0){
			model.eulerAngles = new Vector3(model.eulerAngles.x,180,model.eulerAngles.z);
		}
		int i=0;
		for(;i<25;i++){
			float liczba;
			if(blokowanie){
				// After a jump, i restarts at -15, so liczba decays from 1.625 (i=-15) down to its
				// 0.5 floor at i=12. This carries momentum through the air.
				liczba=1-i*1.0f/24;
				if(liczba<0.5f)liczba=0.5f;
			}
			else{
				liczba=1;
			}
			fizyka.position=new Vector2(fizyka.position.x+predkoscRuchu*mnoznik*liczba,fizyka.position.y);
			if(atak){
				break;
			}
			if(!skok && !blokowanie){
				Collider2D[] obiekty = Physics2D.OverlapAreaAll(transform.position+(Vector3)polozenie,transform.position+new Vector3(0.0f,0.1f),maska);
				for(int a=0;a<obiekty.Length;a++){
					if(obiekty[a].tag=="Zniszczalne"){
						NiszczenieObiektow(obiekty[a],1);
					}
				}
			}
			// Reads as (direction changed && aktywowanoSkok) || skok. A fresh jump switches to the
			// braking mode with the standing collider. Falling off an edge without jumping stops
			// the slide at once.
			if(ruchWartosc!=wartosc && aktywowanoSkok || skok){
				if(aktywowanoSkok){
					i=-15;
					KoliderCzolganieKoniec();
					blokowanie=true;
				}
				else if(!blokowanie){
					break;
				}
			}
			// Once in braking mode, any change of direction ends the slide.
			if(blokowanie && ruchWartosc!=wartosc){
				break;
			}
			yield return new WaitForFixedUpdate();
		}
		wslizg=false;
		// A full 25-step slide, or one that ends under a ceiling, leaves the player crawling.
		// Otherwise the standing collider is restored.
		if(i==25 || sufit){
			CzolganiePoczatek();
		}
		else{
			KoliderCzolganieKoniec();
		}
		yield return new WaitForSeconds(0.5f);
		nastepnyWslizg=false;
	}
	public virtual void Anime(string nazwa){
		if(!panel.blokada){
			anime.Play(nazwa);
		}
	}
	public virtual void FixedUpdate () {
		Cien();
		// A slide moves the body in Wslizg, so normal walking is skipped.
		if(panel.blokada || wslizg)return;
		int wartosc = ruchWartosc;
		if(wartosc==0){
			if(czolganie){
				anime["Czolganie"].speed=0;
			}
			else if(anime["Chodzenie"].enabled){
				Anime("Stanie");
			}
		}
		else{
			if(wartosc > 0){
				// Moves by position rather than velocity: 0.125 per fixed step, halved while
				// crawling or pushing.
				fizyka.position=new Vector2(fizyka.position.x+predkoscRuchu,fizyka.position.y);
				if(!przesuwanie){
					model.eulerAngles = new Vector3(model.eulerAngles.x,0,model.eulerAngles.z);
				}
			}
			else if(wartosc < 0){
				fizyka.position=new Vector2(fizyka.position.x-predkoscRuchu,fizyka.position.y);
				if(!przesuwanie){
					model.eulerAngles = new Vector3(model.eulerAngles.x,180,model.eulerAngles.z);
				}
			}
			if(czolganie){
				anime["Czolganie"].speed=1;
			}
			else if(anime["Stanie"].enabled){
				Anime("Chodzenie");
			}
		}
	}
	public virtual void Ruch(float wartosc){
		// Scaling by 100 then truncating makes any input beyond 0.01 full speed. For example,
		// 0.005 gives 0, 0.02 gives 1, and -0.3 gives -1. A one-pixel touch drag also counts.
		ruchWartosc = ((int)Mathf.Clamp((wartosc*100),-1.0f,1.0f));
		
	}
	public virtual void Skok() {
		if(skok || sufit){
			return;
		}
		skok = true;
		// 14, or (int)16.8 = 16 when jumping out of a slide or crawl.
		int sila = 14;
		if(wslizg || czolganie){
			sila=(int)(sila*1.2f);
		}
		if(czolganie){
			CzolganieKoniec();
		}
		// When falling, the vertical speed is replaced by sila; otherwise sila is added to the
		// current upward speed.
		if(fizyka.velocity.y<0){
			if(fizyka.velocity.y<sila){
				fizyka.velocity=new Vector2(fizyka.velocity.x,sila);
			}
		}
		else{
			fizyka.velocity=new Vector2(fizyka.velocity.x,fizyka.velocity.y+sila);
		}
		if(!atak){
			Anime("Skok Start");
		}
		else{
			animacjaCzas=Time.time;
		}
		anime["Skok Start"].time = 0;
		// Marks a jump started by input. WykrywaniePodloza keeps boosting it until the ground box
		// is empty, then clears it.
		aktywowanoSkok=true;
	}
	
	public virtual void WykrywaniePodloza(){
		Collider2D[] kolidery = Physics2D.OverlapAreaAll(transform.position+(Vector3)pudelkoKat[0],transform.position+(Vector3)pudelkoKat[1],maska);
		// No ground under the feet. Without a requested jump this means walking off an edge, so
		// the player turns airborne with the jump clip on its last frame.
		if(kolidery.Length == 0){
			if(!aktywowanoSkok)
			{
				if(!skok){
					skok = true;
					if(!atak){
						Anime("Skok Start");
						anime["Skok Start"].time=anime["Skok Start"].length;
					}
					else{
						animacjaCzas=Time.time;
					}
				}
			}
			else{
				aktywowanoSkok=false;
			}
			return;
		}
		if(aktywowanoSkok){
			// Still touching ground after a jump request: vertical speed is raised to 20 whenever
			// it is below 2.
			if(fizyka.velocity.y<2){
				fizyka.velocity=new Vector2(fizyka.velocity.x,20);
			}
		}
		else{
			bool dotkniety=false;
			bool winda=false;
			for(int i=0;i<kolidery.Length;i++){
				string znacznik = kolidery[i].tag;
				// Landing on a Zniszczalne destroys it and bounces through Skok, with skok reset
				// first so Skok passes its guard. The 0.1 s lock and dotkniety stop repeated hits,
				// and keep later colliders from grounding the player in the same frame.
				if( znacznik == "Zniszczalne"){
					if(skok){
						if(!blokadaNiszczenie){
							NiszczenieObiektow(kolidery[i],2);
							StartCoroutine(BlokadaNiszczenie());
							if(!dotkniety){
								skok=false;
								Skok();
								dotkniety=true;
							}
						}
					}
				}
				else{
					if(dotkniety){
						skok=true;
					}
					else{
						skok=false;
					}
				}
				// Standing on a Przepust moves it back to layer 0; a Zapadnia also starts falling.
				if(znacznik == "Przepust"){
					if(kolidery[i].name=="Zapadnia"){
						StartCoroutine(ZapadniaFizyka(kolidery[i].transform));
					}
					kolidery[i].gameObject.layer = 0;
				}
				else if(znacznik == "Winda"){
					if(transform.parent!=kolidery[i].transform){
						rodzic=kolidery[i].transform;
						transform.parent = rodzic;
					}
					winda=true;
				}
				else if(kolidery[i].transform.parent && kolidery[i].transform.parent.tag=="Winda"){
					if(transform.parent!=kolidery[i].transform.parent){
						rodzic=kolidery[i].transform.parent;
						transform.parent = rodzic;
					}
					winda=true;
				}
			}
			if(rodzic && !winda){
				transform.parent=null;
				rodzic=null;
			}
		}
	}
	public virtual IEnumerator BlokadaNiszczenie(){
		blokadaNiszczenie=true;
		yield return new WaitForSeconds(0.1f);
		blokadaNiszczenie=false;
	}
	/// <summary>
	/// Untags the trapdoor so it is not triggered again, and drops it with a Rigidbody2D after 1 s.
	/// The trapdoor is watched for up to 200 fixed steps until it stops falling, then hidden,
	/// restored to its place and retagged. The local fizyka hides the field of the same name.
	/// </summary>
	public virtual IEnumerator ZapadniaFizyka(Transform obiekt){
		obiekt.tag="Untagged";
		Vector3 pozycja=obiekt.position;
		yield return new WaitForSeconds(1);
		Rigidbody2D fizyka=obiekt.gameObject.AddComponent<Rigidbody2D>();
		yield return new WaitForSeconds(0.2f);
		int licznik=0;
		while(licznik<200){
			if(fizyka.velocity.y>=0){
				break;
			}
			yield return new WaitForFixedUpdate();
			licznik++;
		}
		Destroy(fizyka);
		obiekt.gameObject.SetActive(false);
		// Example: stopping after 50 steps gives 1 + 0.02*150 = 4 s hidden.
		yield return new WaitForSeconds(1+(0.02f*(200-licznik)));
		obiekt.position=pozycja;
		obiekt.rotation=Quaternion.identity;
		obiekt.gameObject.SetActive(true);
		obiekt.tag="Przepust";
	}
	public virtual void WlaczanieZapadni(){
		// Uses the ground box at twice its size.
		Collider2D[] wykryto=Physics2D.OverlapAreaAll(transform.position+(Vector3)(pudelkoKat[0]*2),transform.position+(Vector3)(pudelkoKat[1]*2),maska);
		int ilosc=wykryto.Length;
		for(int i=0;i<ilosc;i++){
			if(wykryto[i].tag=="Przepust"){
				wykryto[i].gameObject.layer=0;
			}
		}
	}
	/// <summary>
	/// The box is halved while crawling or sliding. Trigger hits are enabled only for this query,
	/// so trigger volumes such as Woda are found.
	/// </summary>
	public virtual void BadanieSufitu(){
		Vector2[] katy = new Vector2[2];
		for(int i=0;i<2;i++){
			katy[i]=sufitKat[i];
			if(czolganie || wslizg){
				katy[i]/=2;
			}
		}
		Physics2D.queriesHitTriggers=true;
		Collider2D[] kolidery = Physics2D.OverlapAreaAll(transform.position+(Vector3)katy[0],transform.position+(Vector3)katy[1],maska);
		Physics2D.queriesHitTriggers=false;
		int ilosc = kolidery.Length;
		int licznik = ilosc;
		for(int i=0;i<ilosc;i++){
			if(kolidery[i].tag == "Zniszczalne" && !czolganie){
				// A head bump while rising destroys the object, stops upward motion and clears the
				// jump state.
				if(skok){
					if(fizyka.velocity.y>=0){
						NiszczenieObiektow(kolidery[i],3);
						fizyka.velocity=new Vector2(fizyka.velocity.x,0);
						aktywowanoSkok=false;
						skok=false;
						anime.Stop();
					}
				}
				licznik--;
			}
			else if(kolidery[i].tag == "Woda"){
				// Health is lost on every frame the box overlaps Woda.
				panel.UtrataZdrowia();
				licznik--;
			}
			else if(kolidery[i].tag == "Przepust"){
				licznik--;
			}
			else if(!sufit){
				sufit=true;
			}
		}	
		// sufit clears only when every collider found was ignored, including when none were found.
		if(licznik == 0 && sufit){
			sufit=false;
		
		}
	}
	public virtual void WyszukiwaniePrzepustu(){
		Collider2D[] kolidery = Physics2D.OverlapAreaAll(transform.position+(Vector3)zapadniaKat[0],transform.position+(Vector3)zapadniaKat[1],maska);
		int ilosc = kolidery.Length;
		for(int i=0;i<ilosc;i++){
			if(kolidery[i].tag == "Przepust"){
				// Passages above the player are moved to layer 11; the ground probe moves them
				// back to layer 0 once stood on.
				kolidery[i].gameObject.layer = 11;
			}
		}
	}
	public virtual void Cien(){
		RaycastHit2D trafienie = Physics2D.Raycast(model.position,Vector2.down,1000,maska);
		if(trafienie){
			// The shadow sits 0.05 above the first hit below the model; with no hit it is moved
			// far off to x -10000.
			cien.position = trafienie.point+new Vector2(0.0f,0.05f);
		}
		else{
			cien.position = new Vector3(-10000,cien.position.y,cien.position.z);
		}
	}
	public virtual void OnTriggerEnter2D(Collider2D other)
	{
		// Jablko adds one point and is destroyed, Meta calls Wygrana, and any other Interaktywne
		// runs Kontakt.
		if(other.tag == "Interaktywne"){
			if(other.name == "Jablko"){
				panel.JablkoDodaj(1);	
				Destroy(other.gameObject);
			}
			else if(other.name == "Meta"){
				panel.Wygrana();
			}
			else{
				StartCoroutine(Kontakt(other.gameObject));	
			}
		}
	}
	public virtual IEnumerator Kontakt(GameObject other){
		Animation anime = other.GetComponentInChildren<Animation>();
		anime.Play("Kontakt");
		panel.UtrataZdrowia();
		// Removing the collider stops this object from triggering again during the fade.
		Destroy(other.GetComponent<BoxCollider2D>());
		yield return new WaitForSeconds(anime["Kontakt"].length+1);
		int ilosc = 50;
		Material material = other.GetComponentInChildren<Renderer>().material;
		for (int i=0;i<ilosc;i++){
		    // Alpha falls from 1 in steps of 0.02 to 0.02 over 50 fixed steps, then the object is
		    // destroyed.
		    float alfa = 1-(i*1.0f/ilosc);
		    Color color = material.color;
		    color.a = alfa;
			material.color=color;
			yield return new WaitForFixedUpdate();
		}
		Destroy(other);
	}
	public virtual void OnCollisionEnter2D(Collision2D other)
	{
		if(other.transform.tag=="Interaktywne"){
			if(other.transform.name=="Nitro"){
				panel.BeczkaUtrataZdrowia(1,other.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Left half: a drag from the touch's start sets direction by its x difference. Right half: a
	/// swipe beyond the dead zone jumps (up), crawls or slides (down), or attacks (mostly
	/// sideways). blokadaAkcji makes one held swipe act only once.
	/// </summary>
	public virtual void SterowanieDotyk(int ilosc) {
		bool ruch = false;
		if (autoRun)
			ruch = true;
		// Touches that ended last frame are dropped first, so dotykPoczatek indices match this
		// frame's touches.
		DotykZakonczono();
		bool czolg = false;
		for (int i = 0; i < ilosc; i++) {
			Touch dotyk = Input.GetTouch(i);
			TouchPhase dotykFaza = dotyk.phase;
			if (dotykFaza == TouchPhase.Began || dotykIlosc <= i) {
				dotykIlosc++;
				dotykPoczatek.Insert(i, dotyk.position);
			}
			if (dotykFaza == TouchPhase.Ended || dotykFaza == TouchPhase.Canceled)
				dotykZakonczono.Add(i);
			// Skipped when an action is locked and movement is already set, including by autoRun,
			// or when the panel is blocked.
			if (blokadaAkcji && ruch == true || panel.blokada)
				continue;
			Vector2 pozycjaRoznica = dotyk.position - dotykPoczatek[i];
			bool lewa;
			if (dotykPoczatek[i].x <= polowaEkranu)
				lewa = true;
			else
				lewa = false;
			if (dotyk.position.x <= polowaEkranu) {
				if ((dotykFaza == TouchPhase.Moved || dotykFaza == TouchPhase.Stationary) && ruch == false && lewa == true) {
					Ruch(pozycjaRoznica.x);
					ruch = true;
				}
			} else {
				if (dotykFaza != TouchPhase.Began) {
					if (!MartwaStrefa(new float[2]{pozycjaRoznica.x, pozycjaRoznica.y})) {
						if (!lewa) {
							// Example: drag (30,20) gives 40 > 30, so it is vertical and upward:
							// jump. Drag (30,10) gives 20 < 30, so it attacks.
							if (Mathf.Abs(pozycjaRoznica.y) * 2 > Mathf.Abs(pozycjaRoznica.x)) {
								if (pozycjaRoznica.y > 0) {
									if (!blokadaAkcji)
										Skok();
								} else {
									czolg = Czolganie();
								}
							} else {
								if (!blokadaAkcji)
									Atak();
							}
							blokadaAkcji = true;
						}
					}
				}
			}
		}
		if (ruch == false) {
			Ruch(0);
		}
		if (czolganie && czolg == false) {
			CzolganieKoniec();
		}
	}
	public virtual void SterowaniePad(){
		if(autoRun==false)Ruch(Input.GetAxis("Horizontal"));
		if(Input.GetButtonDown("Jump"))Skok();
		bool czolg=false;
		if(Input.GetButton("Crawl"))czolg=Czolganie();
		if(Input.GetButtonDown("Attack"))Atak();
		if(czolganie && czolg==false){
			CzolganieKoniec();
		}
	}
	/// <summary>
	/// Reads at most two touches in viewport units. Below 0.45 height, x &lt; 0.19 moves left and
	/// 0.19 to 0.36 moves right. Below 0.2 height, x &gt; 0.8 jumps and 0.7 to 0.8 crawls. Above
	/// that, x &gt; 0.85 attacks. Held touches call these every frame, and each action's own guards
	/// stop repeats.
	/// </summary>
	public virtual void SterowanieStrzalki(int count) {
		int x = 0;
		bool czolganieOn=false;
		for (int i = 0; i < count; i++) {
			if (i == 2)
				break;
			Vector3 pozycja = Camera.main.ScreenToViewportPoint(Input.GetTouch(i).position);
			if (pozycja.y < 0.45f) {
				if (pozycja.x < 0.19f) {
					x = -1;
				} else if (pozycja.x < 0.36f) {
					x = 1;
				}
			}
			if (pozycja.y < 0.2f) {
				if (pozycja.x > 0.80f) {
					Skok();
				} else if (pozycja.x > 0.7f) {
					czolganieOn = Czolganie();
				}
			} else if (pozycja.x > 0.85f) {
				Atak();
			}
			
		}
		if (autoRun == false) {
			Ruch(x);
		}

		if (czolganie && czolganieOn == false) {
			CzolganieKoniec();
		}
	}
	public virtual void DotykZakonczono() {
		int ilosc = dotykZakonczono.Count;
		if (ilosc == 0)
			return;
		for (int i = 0; i < ilosc; i++) {
			dotykIlosc--;
			// Indices were added in ascending order, and each earlier removal shifts later ones
			// down. Example: ended [1,3] removes 1, then 3-1=2.
			dotykPoczatek.RemoveAt(dotykZakonczono[i] - i);
			if (OstatniPrzyciskAkcji()) {
				blokadaAkcji = false;
			}
		}
		dotykZakonczono.Clear();
	}
	/// <summary>
	/// True when no tracked touch began right of the screen centre.
	/// </summary>
	public virtual bool OstatniPrzyciskAkcji() {
		for (int i = 0; i < dotykIlosc; i++) {
			if (dotykPoczatek[i].x > polowaEkranu) {
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// True when both the x and y differences are within martwaStrefa.
	/// </summary>
	public virtual bool MartwaStrefa(float[] wartosci) {
		for (int i = 0; i < 2; i++) {
			if (Mathf.Abs(wartosci[i]) > martwaStrefa) {
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Returns the index of the largest absolute value, keeping the first on ties. Returns 0 when
	/// the array is empty or all zeros; for example, [2,-5,5] gives 1.
	/// </summary>
	public virtual int ZwrocNajwieksza(int[] wartosci) {
		int ilosc = wartosci.Length;
		int najwieksza = 0;
		int pozycja = 0;
		for (int i = 0; i < ilosc; i++) {
			int wartosc = Mathf.Abs(wartosci[i]);
			if (wartosc > najwieksza) {
				najwieksza = wartosc;
				pozycja = i;
			}
		}
		return pozycja;
	}
}
