/*
 * Runs an in-game, grid-based level editor. Start builds a background grid, loads the level file
 * if one exists and fills the settings window. Update then passes mouse or touch input to
 * RozpoczecieAkcji, which sends each click to a placing, deleting, editing, linking, lift-route or
 * A/B-point handler, chosen by mode flags. UkazanieElementow builds a preview palette from a
 * Resources folder. WybierzElement wraps the chosen prefab in a collider-bearing template that
 * TworzeniePol clones under `mapa`. The `aktywnosc` list is a stack of mode codes that Cofnij pops
 * to undo each mode's camera and panel toggles. Zapisywanie and Wczytywanie write and read the
 * same text format.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Placed objects are named "prefab;group;index" and may carry a Zawartosc whose `tablica` holds
/// per-type settings and whose `lista` holds linked empty fields.
/// </summary>
public class Edytor : MonoBehaviour {
    public bool auto;
    public Transform canvas;
    public GameObject canvasOkienka;
    public Transform canvasUI;
    public Transform ikonaWarstw;
    public Transform kamera;
    public Transform kameraUI;
    public Color32 kolorUI;
    public Text komunikat;
    public Transform mapa;
    public LayerMask[] maska;
    public Transform siatka;
    public Transform[] punktyABObiekty;
    [HideInInspector]
    public float dpi;
    int aktywatory;
    /// <summary>
    /// Stack of mode codes 0–7 pushed when a mode or window opens; Cofnij pops the last code and
    /// undoes exactly that step.
    /// </summary>
    List<int> aktywnosc = new List<int>();
    /// <summary>
    /// Footprint of the current template's collider; TworzeniePol offsets it to the clicked cell to
    /// test for overlaps.
    /// </summary>
    Bounds aktywnyKolizja;
    /// <summary>
    /// After WybierzElement this is the collider wrapper, not the prefab model itself.
    /// </summary>
    GameObject aktywnyObiekt;
    bool android;
    bool bulldozer;
    /// <summary>
    /// True while the side panel is shown. PanelBoczny flips it, and while it is false clicks place
    /// objects.
    /// </summary>
    bool edycja = true;
    GameObject[] elementy;
    /// <summary>
    /// True while the map camera `kamera` is active. ZmianaKamery flips it, and Update ignores map
    /// input while it is false.
    /// </summary>
    bool glowne = true;
    /// <summary>
    /// Index into MenuGlowne.sciezki of the current palette group; it is written as the second
    /// field of placed object names.
    /// </summary>
    int idTablica;
    /// <summary>
    /// Current editing layer, 0 or 1; it indexes `maska` and the children of `ikonaWarstw`.
    /// </summary>
    int idWarstwa = 1;
    /// <summary>
    /// Start offset of each of the four groups inside the array MegaTablica returns.
    /// </summary>
    static public int[] idLiczba = new int[4];
    /// <summary>
    /// Orthographic camera size, kept between 2 and 10 by both zoom paths.
    /// </summary>
    float kameraRozmiar;
    Color32 kolorBialy = new Color32(255, 255, 255, 255);
    /// <summary>
    /// Index 0 is white and index 1 is the UI colour, so a 0/1 flag in a settings array picks its
    /// colour directly.
    /// </summary>
    Color32[] kolory;
    bool komunikatInfo;
    /// <summary>
    /// Edit-mode click limit: clicks further right than 90% of the screen width are ignored.
    /// </summary>
    int limit;
    /// <summary>
    /// Placing-mode limits: a click is ignored only when it is beyond both, which is the top-right
    /// corner of the screen.
    /// </summary>
    int[] limity = new int[2];
    /// <summary>
    /// Clicks in the bottom-left corner below both limits are always ignored.
    /// </summary>
    int[] limityStrzalka = new int[2];
    /// <summary>
    /// Full culling mask captured in Start; modes that show only one layer restore this mask when
    /// they end.
    /// </summary>
    LayerMask maskaKamera;
    /// <summary>
    /// Prefabs of all four groups in one array, indexed as idLiczba[group] + index.
    /// </summary>
    GameObject[] megaTablica;
    /// <summary>
    /// Frame countdown that stops a touch release from acting right after a drag or a selection;
    /// Update decrements it only on frames with no touch.
    /// </summary>
    int okres;
    bool pedzel;
    bool przodowniczy;
    bool przypisywanie;
    /// <summary>
    /// -1 when not placing an A/B point, otherwise 0 or 1 as an index into punktyABObiekty.
    /// </summary>
    int punktyAB = -1;
    Color32 staryKolor;
    Image staryObraz;
    bool tlo;
    /// <summary>
    /// Seven level settings. Entries 0–2 back the settings window, 3–4 hold point A's x,y and 5–6
    /// hold point B's x,y. They are saved as the file's first line.
    /// </summary>
    int[] ustawienia = new int[7];
    bool winda;
    /// <summary>
    /// Set when the template name contains "_"; on layer 0 it makes TworzeniePol place a copy on
    /// both layers.
    /// </summary>
    bool wszystkieWarstwy;
    /// <summary>
    /// Zawartosc currently edited by the window callbacks below.
    /// </summary>
    Zawartosc zawartosc;
    /// <summary>
    /// (group, index) pair that WybierzElement(null) reads while a level loads.
    /// </summary>
    Vector2 numeryWczyt;
    /// <summary>
    /// True only while Wczytywanie runs; WybierzElement then sizes group-3 colliders from renderer
    /// bounds.
    /// </summary>
    bool wczyt;

    public void Start() {
        // Dividing by a zero dpi is avoided by falling back to 1.
        if (Screen.dpi != 0)
            dpi = 306 / Screen.dpi;
        else
            dpi = 1;
        // Any build outside the editor takes the touch path in Update.
        if (Application.isEditor == false)
            android = true;
        // Forces a 16:9 aspect on every camera, whatever the screen shape.
        foreach (Camera camera in Camera.allCameras)
            camera.aspect = 16.0f / 9.0f;
        kolorUI = new Color32(30, 175, 250, 255);
        kolory = new Color32[] { kolorBialy, kolorUI };
        // Default settings place point A at (-2, 0) and point B at (2, 0); Wczytywanie may
        // overwrite them.
        ustawienia = new int[] { 0, 0, 0, -2, 0, 2, 0 };
        // Pixel limits for RozpoczecieAkcji. On a 1920×1080 screen: limit 1728, limity 1536 and
        // 918, limityStrzalka 288 and 162.
        limit = (int)(Screen.width * 0.9f);
        limity[0] = Mathf.RoundToInt(Screen.width * 0.8f);
        limity[1] = Mathf.RoundToInt(Screen.height * 0.85f);
        limityStrzalka[0] = Mathf.RoundToInt(Screen.width * 0.15f);
        limityStrzalka[1] = Mathf.RoundToInt(Screen.height * 0.15f);
        kameraRozmiar = kamera.GetComponent<Camera>().orthographicSize;
        // Fills a 38×22 block of cells (x from -19 to 18, y from -11 to 10), skipping (0,0), where
        // the template cell already sits. Update keeps the block centred on the camera.
        Transform wzorzec = siatka.GetChild(0);
        for (int x = -19; x < 19; x++) {
            for (int y = -11; y < 11; y++) {
                if (x != 0 || y != 0)
                    Instantiate(wzorzec, new Vector2(x, y), Quaternion.identity).parent = siatka;
            }
        }
        // The full mask must be read first, because Warstwa narrows the camera to one layer.
        // Warstwa also flips the starting layer from 1 to 0 and highlights its icon before the
        // full mask is put back.
        maskaKamera = Camera.main.cullingMask;
        Warstwa();
        Camera.main.cullingMask = maskaKamera;
        // Loading runs before the window and markers are set up, so they show the loaded settings.
        Wczytywanie();
        Transform okno = canvasOkienka.transform.GetChild(0);
        for (int i = 0; i < 3; i++) {
            Transform obiekt = okno.GetChild(i);
            // A setting whose first child is a Text is a choice group, and the chosen child is
            // coloured. Otherwise it is a toggle shown by setting child 1's alpha to 0 or 1.
            if (obiekt.GetChild(0).GetComponent<Text>()) {
                obiekt.GetChild(ustawienia[i]).GetComponent<Text>().color = kolorUI;
            } else {
                int wartosc = ustawienia[i];
                Color kolor = obiekt.GetChild(1).GetComponent<Image>().color;
                kolor.a = wartosc;
                obiekt.GetChild(1).GetComponent<Image>().color = kolor;
            }
        }
        punktyABObiekty[0].position = new Vector2(ustawienia[3], ustawienia[4]);
        punktyABObiekty[1].position = new Vector2(ustawienia[5], ustawienia[6]);
        // Advances point B's particles by one second so the effect is already visible.
        punktyABObiekty[1].GetComponentInChildren<ParticleSystem>().Simulate(1);
        // With `auto` set, the level is saved at once and scene 0 is loaded.
        if (auto)
            Zapisywanie(0);
    }

    public void Update() {
        // Escape is checked before the `glowne` guard, so it can still close windows while the UI
        // camera is active.
        if (Input.GetKeyDown(KeyCode.Escape))
            Cofnij();
        if (glowne == false)
            return;
        if (android == false)
            Myszka();
        else {
            if (Input.touchCount == 1)
                Dotyk();
            else if (Input.touchCount == 2)
                Multi();
            else if (okres > 0)
                okres -= 1;
        }
        // The grid snaps to whole-unit camera positions, so its cells stay aligned with the
        // integer placement cells.
        siatka.position = new Vector3(Mathf.Round(kamera.position.x), Mathf.Round(kamera.position.y), 5);
    }
    /// <summary>
    /// Opens the palette for group `sciezkaId`. Code 0 is pushed so Cofnij switches the camera back
    /// and restores the full mask.
    /// </summary>
    public void UkazanieElementow(int sciezkaId) {
        aktywnosc.Add(0);
        ZmianaKamery();
        string sciezka = MenuGlowne.sciezki[sciezkaId];
        idTablica = sciezkaId;
        elementy = Resources.LoadAll(sciezka, typeof (GameObject)).Cast<GameObject>().ToArray();
        Transform[] dzieci = canvasUI.Cast<Transform>().ToArray();
        int iloscDzieci = dzieci.Length;
        // Child 0 of canvasUI is the button template. When the first existing button already holds
        // this group's first prefab, the palette is reused and the method returns after the camera
        // switch; otherwise the old buttons are destroyed.
        if (iloscDzieci > 1) {
            if (dzieci[1].GetChild(0).name != elementy[0].name) {
                for (int i = 1; i < iloscDzieci; i++)
                    Destroy(dzieci[i].gameObject);
            }
            else {
                return;
            }
        }
        int iloscElementow = elementy.Length;
        int[] limity = new int[] { 17, 10 };
        int[] polozenie = new int[2];
        int k = 0;
        // Grows columns and rows in turn, capped at 18 and 11, until the grid fits. For 7
        // elements: 1→2→4→6→9 cells, giving a 3×3 grid.
        while ((polozenie[0] + 1) * (polozenie[1] + 1) < iloscElementow) {
            polozenie[k] = Mathf.Clamp(polozenie[k] + 1, 0, limity[k]);
            k = (int)Mathf.Repeat(k + 1, 2);
        }
        // Half the highest column and row index, used to centre the grid on the canvas origin.
        float[] odsuniecie = new float[] { polozenie[0] * 0.5f, polozenie[1] * 0.5f };
        GameObject wzorzec = canvasUI.GetChild(0).gameObject;
        wzorzec.SetActive(true);
        bool czyPrzodownik = false;
        if (sciezka.Contains("Wrogowie"))
            czyPrzodownik = true;
        if (sciezka.Contains("Skrzynki") || czyPrzodownik == true)
            przodowniczy = true;
        else
            przodowniczy = false;
        if (sciezka.Contains("Tlo"))
            tlo = true;
        else
            tlo = false;
        bool wyjatek = false;
        if (sciezka.Contains("Sredniowiecze"))
            wyjatek = true;
        for (int y = 0; y <= polozenie[1]; y++) {
            for (int x = 0; x <= polozenie[0]; x++) {
                int id = y * (polozenie[0] + 1) + x;
                if (id >= iloscElementow)
                    break;
                // Row 0 is drawn at the top; the spacing between buttons is 1.5 units.
                Vector2 pozycja = new Vector2(x - odsuniecie[0], polozenie[1] - y - odsuniecie[1]);
                pozycja *= 1.5f;
                Renderer render = elementy[id].GetComponentInChildren<Renderer>();
                Transform mesh = render.transform;
                Vector3 offset = Vector3.zero;
                bool kaluza = false;
                // For a skinned mesh, the renderer's parent is copied instead; later it is scaled
                // up 100 times and turned 30° instead of 15°.
                if (mesh.GetComponent<SkinnedMeshRenderer>()) {
                    mesh = mesh.parent;
                    kaluza = true;
                }
                else {
                    kaluza = false;
                    switch (mesh.name) {
                        case "Kladka":
                        case "Podest":
                            break;
                        default:
                            // The model's local offset is kept, except for Kladka, Podest, names
                            // containing Most or Wiezyczka, and the Sredniowiecze group.
                            if (mesh.name.Contains("Most") == false && mesh.name.Contains("Wiezyczka") == false && wyjatek == false) {
                                offset = mesh.localPosition;
                            }
                            break;
                    }
                }
                // Only the renderer's object is copied, lowered 0.5 to match the 0.5 drop
                // WybierzElement applies.
                GameObject obiekt = Instantiate(mesh.gameObject, pozycja + (Vector2)offset - new Vector2(0, 0.5f), mesh.rotation);
                obiekt.layer = 10;
                obiekt.name = elementy[id].name;
                Transform wybor = Instantiate(wzorzec, pozycja, Quaternion.identity).transform;
                wybor.SetParent(canvasUI);
                obiekt.transform.SetParent(wybor);
                obiekt.transform.localPosition = new Vector3(obiekt.transform.localPosition.x, obiekt.transform.localPosition.y, obiekt.transform.localPosition.z - 5);
                Vector3 granica = render.bounds.extents;
                // Normalises the largest half-extent to 0.5 so that every preview spans about one
                // unit; extents of (2, 1, 0.5) give 0.25.
                float skalowanie = 0.5f / Mathf.Max(granica.x, granica.y, granica.z);
                // The button is named by its index so that WybierzElement can parse it back into
                // `elementy`.
                wybor.name = id.ToString();
                if (kaluza) {
                    obiekt.GetComponentInChildren<Renderer>().gameObject.layer = 10;
                    obiekt.transform.eulerAngles = new Vector3(obiekt.transform.eulerAngles.x, obiekt.transform.eulerAngles.y + 30, obiekt.transform.eulerAngles.z);
                    skalowanie *= 100;
                }
                else if (!przodowniczy) {
                    obiekt.transform.eulerAngles = new Vector3(obiekt.transform.eulerAngles.x, obiekt.transform.eulerAngles.y + 15, obiekt.transform.eulerAngles.z);
                }
                obiekt.transform.localScale *= elementy[id].transform.localScale.x;
                obiekt.transform.localScale *= skalowanie;
                // Crates and the non-background groups get a 15° forward tilt, while enemies and
                // the background of other groups stay upright.
                if (czyPrzodownik == false) {
                    if (wyjatek || tlo == false) {
                        obiekt.transform.eulerAngles -= new Vector3(15, 0, 0);
                    }
                }
            }
        }
        wzorzec.SetActive(false);
    }
    /// <summary>
    /// Builds the placement template from a palette button or, when `obiekt` is null, from
    /// `numeryWczyt` during loading. Code 1 is pushed in both cases, and Wczytywanie later clears
    /// these codes.
    /// </summary>
    public void WybierzElement(Transform obiekt) {
        okres = 10;
        aktywnosc.Add(1);
        string nazwa;
        Transform podstawa;
        if (obiekt) {
            nazwa = obiekt.name;
            podstawa = elementy[int.Parse(nazwa)].transform;
        }
        else {
            nazwa = numeryWczyt.y.ToString();
            idTablica = (int)numeryWczyt.x;
            podstawa = megaTablica[idLiczba[(int)numeryWczyt.x] + (int)numeryWczyt.y].transform;
        }
        // Copies only the prefab's first child; the root's x scale is applied by hand on the next
        // line.
        aktywnyObiekt = Instantiate(podstawa.GetChild(0).gameObject);
        aktywnyObiekt.transform.localScale *= podstawa.localScale.x;
        // The model is put under a new GameObject carrying a BoxCollider2D. From then on
        // `aktywnyObiekt` refers to that wrapper.
        BoxCollider2D kolider = new GameObject().AddComponent<BoxCollider2D>();
        aktywnyObiekt.transform.position = new Vector3(aktywnyObiekt.transform.position.x, aktywnyObiekt.transform.position.y - 0.5f, aktywnyObiekt.transform.position.z);
        aktywnyObiekt.transform.parent = kolider.transform;
        aktywnyObiekt = kolider.gameObject;
        aktywnyObiekt.layer = 8;
        aktywnyObiekt.GetComponentInChildren<Renderer>().gameObject.layer = 10;
        // This "prefab;group;index" name is parsed later by EdycjaPol, OknoOdswiez and
        // Zapisywanie.
        aktywnyObiekt.name = podstawa.name + ";" + idTablica + ";" + nazwa;
        // The new wrapper sits at the origin, so world-space renderer bounds serve directly as the
        // collider offset. Other prefabs reuse their own BoxCollider2D, shifted down 0.5 like the
        // model.
        if (tlo || podstawa.name.Contains("#") || (wczyt == true && numeryWczyt.x == 3)) {
            Bounds granice = aktywnyObiekt.GetComponentInChildren<Renderer>().bounds;
            kolider.offset = granice.center;
            kolider.size = granice.extents * 2;
        }
        else {
            BoxCollider2D dziecko = podstawa.GetComponentInChildren<BoxCollider2D>();
            kolider.offset = dziecko.offset - new Vector2(0, 0.5f);
            kolider.size = dziecko.size;
        }
        aktywnyKolizja = kolider.bounds;
        if (podstawa.name == "PustePole") {
            aktywnyObiekt.GetComponentInChildren<Renderer>().material.color = Color.blue;
        }
        else if (podstawa.tag == "Winda") {
            // A lift gets a half-transparent copy of its model as child 1. TrasaWinda and
            // Wczytywanie move that copy to the lift's target.
            Transform odnosnik = Instantiate(aktywnyObiekt.transform.GetChild(0).gameObject).transform;
            odnosnik.parent = aktywnyObiekt.transform;
            Renderer render = odnosnik.GetComponentInChildren<Renderer>();
            Material[] materialy = render.materials;
            for (int x = 0; x < materialy.Length; x++) {
                materialy[x].shader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
                float alpha = 0.5f;
                Color kolor = materialy[x].color;
                kolor.a = alpha;
                materialy[x].color = kolor;
            }
            render.materials = materialy;
        }
        // While loading, the method stops here: no Zawartosc, window or mode changes.
        if (obiekt == null)
            return;
        // Okno fills in the default settings array, or destroys this Zawartosc when the prefab has
        // no configurable type.
        zawartosc = aktywnyObiekt.gameObject.AddComponent<Zawartosc>();
        Okno(podstawa, null, null, true);
        kamera.GetComponent<Camera>().cullingMask = maska[idWarstwa];
        if (aktywnyObiekt.name.Contains("_"))
            wszystkieWarstwy = true;
        else
            wszystkieWarstwy = false;
        // Crates and enemies must be placed on layer 0, and background on layer 1. The layer is
        // flipped if needed, and then the layer icon is locked.
        if (przodowniczy || tlo) {
            if ((przodowniczy == true && idWarstwa == 1) || (tlo == true && idWarstwa == 0))
                Warstwa();
            WarstwaPrzelacz(false, new Color32(0, 0, 0, 255));
        }
        // Hides the side panel, which puts clicks into placing mode, and returns to the map
        // camera.
        PanelBoczny();
        ZmianaKamery();
    }
    public void RozpoczecieAkcji(Vector2 pozycja) {
        // Drops clicks that land on screen-edge UI; the limits depend on whether the side panel or
        // the placing panel is shown.
        if ((edycja == true && limit < pozycja.x) || (edycja == false && limity[0] < pozycja.x && limity[1] < pozycja.y))
            return;
        if (limityStrzalka[0] > pozycja.x && limityStrzalka[1] > pozycja.y)
            return;
        pozycja -= (Vector2)new Vector3(0, 0, 10);
        pozycja = Camera.main.ScreenToWorldPoint(pozycja);
        // Only the first active mode in this order handles the click; with no special mode, the
        // side-panel state chooses between editing and placing.
        if (bulldozer)
            NiszczeniePol(pozycja);
        else if (przypisywanie)
            Przypisywanie(pozycja);
        else if (winda)
            TrasaWinda(pozycja);
        else if (punktyAB >= 0)
            PunktyAB(pozycja);
        else if (edycja == false)
            TworzeniePol(pozycja);
        else
            EdycjaPol(pozycja);
    }
    public void TworzeniePol(Vector3 pozycja) {
        pozycja = new Vector2(Mathf.Round(pozycja.x), Mathf.Round(pozycja.y));
        // Layer range [x, y): layer 1 places only on 1; layer 0 places on 0, or on 0 and 1 when
        // wszystkieWarstwy is set.
        int x = idWarstwa, y;
        if (x == 0)
            if (wszystkieWarstwy == true)
                y = 2;
            else
                y = 1;
        else
            y = 2;
        GameObject ostatni = null;
        for (; x < y; ) {
            // The footprint is shrunk 5% so that neighbours that only touch its edges are not
            // counted as overlaps.
            Collider2D kolizja = Physics2D.OverlapArea(pozycja + aktywnyKolizja.min * 0.95f, pozycja + aktywnyKolizja.max * 0.95f, maska[x]);
            // An overlap is allowed only when exactly one of the two names contains "#". Both or
            // neither give `brak` of 2 or 0, and placing stops.
            int brak = 0;
            if (kolizja) {
                if (kolizja.name.Contains("#"))
                    brak = 1;
                if (aktywnyObiekt.name.Contains("#"))
                    brak += 1;
                if (brak != 1)
                    return;
            }
            GameObject polozenie = Instantiate(aktywnyObiekt, pozycja, aktywnyObiekt.transform.rotation);
            // The object and all its renderers go to layer 14 plus the layer index, so the
            // per-layer masks can show or hit them.
            polozenie.layer = 14 + x;
            Renderer[] dzieci = polozenie.GetComponentsInChildren<Renderer>();
            for (int z = 0; z < dzieci.Length; z++)
                dzieci[z].gameObject.layer = 14 + x;
            polozenie.name = aktywnyObiekt.name;
            polozenie.transform.parent = mapa;
            // Layer-1 copies move to z = 1. Wczytywanie reads z back as the layer index.
            if (x == 1) {
                polozenie.transform.position = new Vector3(polozenie.transform.position.x, polozenie.transform.position.y, 1);
            }
            x++;
            ostatni = polozenie;
        }
        // Background pieces, except Domek and the Sredniowiecze world, get a random scale from 0.8
        // to 1.01, and about half are turned 180° about y. Only the last copy placed is changed.
        if (tlo && ostatni.name.Contains("Domek") == false && MenuGlowne.sciezki[1].Contains("Sredniowiecze") == false) {
            ostatni.transform.localScale *= UnityEngine.Random.Range(0.8f, 1.01f);
            if (UnityEngine.Random.value > 0.5f) {
                ostatni.transform.eulerAngles = new Vector3(ostatni.transform.eulerAngles.x, 180, ostatni.transform.eulerAngles.z);
            }
        }
    }
    public void NiszczeniePol(Vector3 pozycja) {
        pozycja = new Vector2(Mathf.Round(pozycja.x), Mathf.Round(pozycja.y));
        // Searches a 0.9-unit square at the snapped cell on the current layer only. A collider
        // whose name has a single character is left in place.
        Collider2D kolizja = Physics2D.OverlapArea(pozycja - new Vector3(0.45f, 0.45f), pozycja + new Vector3(0.45f, 0.45f), maska[idWarstwa]);
        if (kolizja && kolizja.name.Length > 1)
            Destroy(kolizja.gameObject);
    }
    public void EdycjaPol(Vector3 pozycja) {
        // Searches both layers at the raw click point. The first hit carrying a Zawartosc is
        // edited, and "Pusto" is shown when there is none or its type has no window.
        Collider2D[] kolizja = Physics2D.OverlapAreaAll(pozycja - new Vector3(0.45f, 0.45f), pozycja + new Vector3(0.45f, 0.45f), maskaKamera);
        if (kolizja.Length == 0)
            return;
        int i;
        string[] nazwa = { };
        Zawartosc skrypt = null;
        for (i = 0; i < kolizja.Length; i++) {
            nazwa = kolizja[i].name.Split(';');
            skrypt = kolizja[i].gameObject.GetComponent<Zawartosc>();
            if (skrypt)
                break;
        }
        Transform okno = null;
        if (skrypt) {
            Transform obiekt = ((GameObject)Resources.Load(MenuGlowne.sciezki[int.Parse(nazwa[1])] + "/" + nazwa[0], typeof (GameObject))).transform;
            zawartosc = skrypt;
            int[] tabela = zawartosc.tablica;
            okno = Okno(obiekt, tabela, nazwa[0], false);
        }
        if (!okno)
            okno = canvasOkienka.transform.Find("Pusto");
        Okienko(okno);
    }
    /// <summary>
    /// Works in one of three ways, depending on its arguments. A null `tablica` creates the type's
    /// default array. A given `tablica` with an empty `nazwa` writes the values onto the object's
    /// components. A given `tablica` with a `nazwa` fills the matching window and returns it. Types
    /// are tested in this order, and the first match wins.
    /// </summary>
    public Transform Okno(Transform obiekt, int[] tablica, string nazwa, bool zapisz) {
        Transform okno = null;
        if (obiekt.GetComponentInChildren(typeof (BeczkaSpecjalna))) {
            if (tablica == null)
                tablica = new int[] { 1, 1, 1, 0 };
            else {
                if (String.IsNullOrEmpty(nazwa)) {
                    BeczkaSpecjalna special = obiekt.GetComponentInChildren<BeczkaSpecjalna>();
                    for (int i = 0; i < tablica.Length; i++) {
                        // Each flag equal to 1 adds its index; {1,0,1,0} adds 0 and 2 to
                        // `special.id`.
                        if (tablica[i] == 1)
                            special.id.Add(i);
                    }
                }
                else {
                    okno = canvasOkienka.transform.Find(nazwa);
                    for (int i = 0; i < tablica.Length; i++)
                        okno.GetChild(i).GetComponent<Image>().color = kolory[tablica[i]];
                }
            }
        }
        else if (obiekt.name == "PustePole") {
            if (tablica == null)
                tablica = new int[1];
            else {
                if (String.IsNullOrEmpty(nazwa))
                    obiekt.name += ";" + tablica[0];
                else {
                    okno = canvasOkienka.transform.Find(nazwa);
                    for (int i = 0; i < okno.childCount; i++) {
                        if (tablica[0] == i)
                            okno.GetChild(i).GetComponent<Image>().color = kolorUI;
                        else
                            okno.GetChild(i).GetComponent<Image>().color = kolorBialy;
                    }
                }
            }
        }
        else if (obiekt.GetComponent(typeof (Aktywator))) {
            if (tablica == null)
                tablica = new int[] { aktywatory };
            else {
                if (String.IsNullOrEmpty(nazwa) == false) {
                    okno = canvasOkienka.transform.Find(nazwa);
                    // The Aktywator window shows the number of linked fields, which is the count
                    // of the current zawartosc's `lista`.
                    okno.GetChild(0).GetComponent<Text>().text = "Assigned: " + zawartosc.lista.Count;
                }
            }
        }
        else if (obiekt.GetComponent(typeof (Dynamiczny))) {
            if (tablica == null)
                tablica = new int[] { 1 };
            else {
                if (String.IsNullOrEmpty(nazwa))
                    obiekt.GetComponent<Dynamiczny>().wysokosc = tablica[0];
                else {
                    // The Dynamiczny window is found by the prefab's tag plus "Pokretlo", not by
                    // `nazwa`.
                    nazwa = obiekt.tag + "Pokretlo";
                    okno = canvasOkienka.transform.Find(nazwa);
                    okno.GetChild(0).GetChild(0).GetComponent<Text>().text = zawartosc.tablica[0] + "";
                }
            }
        }
        else if (obiekt.GetComponent(typeof (Winda))) {
            if (tablica == null)
                tablica = new int[] { 2, 8, 0, 0 };
            else {
                if (String.IsNullOrEmpty(nazwa)) {
                    Winda winda = obiekt.GetComponent<Winda>();
                    // Stored values count half units: the defaults {2, 8} give a stop of 1.0 and a
                    // speed of 4.0, and entries 2–3 are the target cell.
                    winda.postoj = tablica[0] * 0.5f;
                    winda.predkosc = tablica[1] * 0.5f;
                    winda.cel = new Vector2(tablica[2], tablica[3]);
                }
                else {
                    nazwa = obiekt.tag;
                    okno = canvasOkienka.transform.Find(nazwa);
                    okno.GetChild(0).GetChild(0).GetComponent<Text>().text = zawartosc.tablica[0] + "";
                    okno.GetChild(1).GetChild(0).GetComponent<Text>().text = zawartosc.tablica[1] + "";
                }
            }
        }
        else if (obiekt.name.Contains("Woda")) {
            if (tablica == null)
                tablica = new int[3];
            else {
                if (String.IsNullOrEmpty(nazwa)) {
                    // Entry 0 chooses one of three water scripts. Entries 1 and 2 are that
                    // script's flag or timing and level count.
                    int wybor = tablica[0];
                    switch (wybor) {
                        case 0: {
                            obiekt.gameObject.AddComponent(typeof (Woda));
                            if (tablica[1] == 1)
                                obiekt.GetComponent<Woda>().start = true;
                            break;
                        }
                        case 1: {
                            WodaPoziomowa skrypt = obiekt.gameObject.AddComponent<WodaPoziomowa>();
                            skrypt.przerwa = tablica[1] * 0.5f;
                            skrypt.iloscPoziom = tablica[2];
                            break;
                        }
                        case 2: {
                            obiekt.gameObject.AddComponent(typeof (WodaDynamiczna));
                            if (tablica[1] == 1)
                                obiekt.GetComponent<WodaDynamiczna>().prawo = true;
                            break;
                        }
                    }
                }
                else {
                    nazwa = obiekt.tag;
                    okno = canvasOkienka.transform.Find(nazwa);
                    int wybor = tablica[0];
                    for (int i = 0; i < 3; i++) {
                        if (wybor == i) {
                            // Child 3 holds the three mode labels, and children 0–2 are the
                            // matching panels; only the chosen panel stays active.
                            okno.GetChild(3).GetChild(i).GetComponent<Text>().color = kolorUI;
                            okno.GetChild(i).gameObject.SetActive(true);
                        }
                        else {
                            okno.GetChild(3).GetChild(i).GetComponent<Text>().color = kolorBialy;
                            okno.GetChild(i).gameObject.SetActive(false);
                        }
                    }
                    if (wybor == 0) {
                        int alpha = tablica[1];
                        Color kolor = okno.GetChild(wybor).GetChild(2).GetComponent<Image>().color;
                        kolor.a = alpha;
                        okno.GetChild(wybor).GetChild(2).GetComponent<Image>().color = kolor;
                    }
                    else if (wybor == 1) {
                        for (int i = 1; i < 3; i++)
                            okno.GetChild(wybor).GetChild(i - 1).GetChild(0).GetComponent<Text>().text = tablica[i] + "";
                    }
                    else {
                        for (int i = 0; i < 2; i++)
                            okno.GetChild(wybor).GetChild(i).GetComponent<Text>().color = kolory[(int)Mathf.Repeat(tablica[1] + i + 1, 2)];
                    }
                }
            }
        }
        else if (obiekt.GetComponent(typeof (Pokretlo))) {
            if (tablica == null)
                tablica = new int[] { 8, 10 };
            else {
                if (String.IsNullOrEmpty(nazwa)) {
                    obiekt.GetComponent<Pokretlo>().czasTrwania = tablica[0] * 0.5f;
                    obiekt.GetComponent<Pokretlo>().zasieg = tablica[1];
                }
                else {
                    okno = canvasOkienka.transform.Find(nazwa);
                    okno.GetChild(0).GetChild(0).GetComponent<Text>().text = zawartosc.tablica[0] + "";
                    okno.GetChild(1).GetChild(0).GetComponent<Text>().text = zawartosc.tablica[1] + "";
                }
            }
        }
        else if (obiekt.GetComponent<AI>()) {
            if (tablica == null)
                tablica = new int[] { 5, 5 };
            else {
                // Enemies always use the "Wrog" window, whether or not `nazwa` is set.
                okno = canvasOkienka.transform.Find("Wrog");
                okno.GetChild(0).GetChild(0).GetComponent<Text>().text = zawartosc.tablica[0] + "";
                okno.GetChild(1).GetChild(0).GetComponent<Text>().text = zawartosc.tablica[1] + "";
            }
        }
        else {
            // Unconfigurable objects lose the Zawartosc that WybierzElement added, and the method
            // returns null.
            Destroy(zawartosc);
            return null;
        }
        // Only the creation path from WybierzElement passes zapisz = true and stores the array.
        if (zapisz)
            zawartosc.tablica = tablica;
        return okno;
    }
    /// <summary>
    /// The image name is the flag index; clicking flips that flag between 0 and 1 and recolours the
    /// image to match.
    /// </summary>
    public void ZaznaczanyObraz(Image obraz) {
        int i = int.Parse(obraz.name);
        zawartosc.tablica[i] = (int)Mathf.Repeat(zawartosc.tablica[i] + 1, 2);
        obraz.color = kolory[zawartosc.tablica[i]];
    }
    /// <summary>
    /// Radio choice kept in tablica[0]: the previously chosen sibling is whitened before the new
    /// one is marked.
    /// </summary>
    public void ZaznaczanyObrazWybor(Image obraz) {
        int i = int.Parse(obraz.name);
        Transform rodzic = obraz.transform.parent;
        rodzic.GetChild(zawartosc.tablica[0]).GetComponent<Image>().color = kolorBialy;
        zawartosc.tablica[0] = i;
        obraz.color = kolorUI;
    }
    /// <summary>
    /// Enters or leaves the mode that links empty fields to an Aktywator. Entering forces layer 0,
    /// shows current links in red and locks the layer icon. Leaving turns them blue and refreshes
    /// the count.
    /// </summary>
    public void RozpoczeciePrzypisywania(bool wlacz) {
        przypisywanie = wlacz;
        PanelBoczny();
        ZmianaKamery();
        if (wlacz) {
            aktywnosc.Add(4);
            if (idWarstwa == 1)
                Warstwa();
            foreach (Transform dziecko in zawartosc.lista)
                ZmianaKoloruPustegoPudelka(dziecko, Color.red);
            WarstwaPrzelacz(false, new Color32(0, 0, 0, 255));
        }
        else {
            kamera.GetComponent<Camera>().cullingMask = maskaKamera;
            foreach (Transform dziecko in zawartosc.lista)
                ZmianaKoloruPustegoPudelka(dziecko, Color.blue);
            WarstwaPrzelacz(true, kolorBialy);
            canvasOkienka.transform.Find("Aktywator").GetChild(0).GetComponent<Text>().text = "Assigned: " + zawartosc.lista.Count;
        }
    }
    public void Przypisywanie(Vector2 pozycja) {
        Collider2D kolizja = Physics2D.OverlapArea(pozycja - new Vector2(0.45f, 0.45f), pozycja + new Vector2(0.45f, 0.45f), maska[idWarstwa]);
        // Only PustePole objects can be linked; clicking one that is already linked unlinks it.
        if (kolizja && kolizja.name.Split(';')[0] == "PustePole") {
            foreach (Transform pole in zawartosc.lista) {
                if (pole == kolizja.transform) {
                    zawartosc.lista.Remove(pole);
                    ZmianaKoloruPustegoPudelka(pole, Color.blue);
                    // Returning right after Remove keeps the foreach from going on over a changed
                    // list.
                    return;
                }
            }
            zawartosc.lista.Add(kolizja.transform);
            ZmianaKoloruPustegoPudelka(kolizja.transform, Color.red);
        }
    }
    public void ZmianaKoloruPustegoPudelka(Transform obiekt, Color kolor) => obiekt.GetChild(0).GetComponent<Renderer>().material.color = kolor;
    /// <summary>
    /// The parent's name is the array index and the button's name is a signed step; a button "-1"
    /// under parent "0" decrements tablica[0].
    /// </summary>
    public void ZmianaWartosci(Transform obiekt) {
        int indeks = int.Parse(obiekt.parent.name);
        int krok = int.Parse(obiekt.name);
        zawartosc.tablica[indeks] += krok;
        obiekt.parent.GetChild(0).GetComponent<Text>().text = zawartosc.tablica[indeks] + "";
    }
    public void RozpoczecieTrasaWinda(bool wlacz) {
        winda = wlacz;
        PanelBoczny();
        ZmianaKamery();
        if (wlacz)
            aktywnosc.Add(5);
    }
    /// <summary>
    /// Stores the snapped target cell in entries 2–3, moves the ghost copy there, then Cofnij pops
    /// code 5 to leave the mode.
    /// </summary>
    public void TrasaWinda(Vector2 pozycja) {
        pozycja = new Vector2(Mathf.Round(pozycja.x), Mathf.Round(pozycja.y));
        zawartosc.tablica[2] = (int)pozycja.x;
        zawartosc.tablica[3] = (int)pozycja.y;
        zawartosc.transform.GetChild(1).position = pozycja - new Vector2(0, 0.5f);
        Cofnij();
    }
    /// <summary>
    /// The button name is the chosen value and the parent name is the index. The prefab is reloaded
    /// from the object's name so Okno can redraw the window.
    /// </summary>
    public void OknoOdswiez(Transform obiekt) {
        int wartosc = int.Parse(obiekt.name);
        int indeks = int.Parse(obiekt.parent.name);
        zawartosc.tablica[indeks] = wartosc;
        string nazwa = zawartosc.name;
        string[] nazwaPlus = nazwa.Split(';');
        obiekt = ((GameObject)Resources.Load(MenuGlowne.sciezki[int.Parse(nazwaPlus[1])] + "/" + nazwaPlus[0], typeof (GameObject))).transform;
        Okno(obiekt, zawartosc.tablica, obiekt.name, false);
    }
    /// <summary>
    /// Same flip as ZaznaczanyObraz, but the state is shown as alpha 0 or 1 instead of a colour.
    /// </summary>
    public void ZaznaczanePoleZawartosc(Transform obiekt) {
        int indeks = int.Parse(obiekt.name);
        zawartosc.tablica[indeks] = (int)Mathf.Repeat(zawartosc.tablica[indeks] + 1, 2);
        float alpha = zawartosc.tablica[indeks];
        Color kolor = obiekt.GetComponent<Image>().color;
        kolor.a = alpha;
        obiekt.GetComponent<Image>().color = kolor;
    }
    /// <summary>
    /// Two-choice setting in tablica[1]: the picked label gets the UI colour and its sibling at
    /// index 1 − value turns white.
    /// </summary>
    public void ZmiennePoleZawartosc(Transform obiekt) {
        int wartosc = int.Parse(obiekt.name);
        zawartosc.tablica[1] = wartosc;
        obiekt.GetComponent<Text>().color = kolorUI;
        obiekt.parent.GetChild((int)Mathf.Repeat(wartosc + 1, 2)).GetComponent<Text>().color = kolorBialy;
    }
    /// <summary>
    /// Switches between the map camera and the UI camera; every call flips `glowne`.
    /// </summary>
    public void ZmianaKamery() {
        if (glowne) {
            kameraUI.gameObject.SetActive(true);
            kamera.gameObject.SetActive(false);
            glowne = false;
        }
        else {
            kameraUI.gameObject.SetActive(false);
            kamera.gameObject.SetActive(true);
            glowne = true;
        }
    }
    /// <summary>
    /// Switches between the side panel and the placing panel; every call flips `edycja`.
    /// </summary>
    public void PanelBoczny() {
        if (edycja) {
            canvas.Find("PanelBoczny").gameObject.SetActive(false);
            canvas.Find("PanelEdycji").gameObject.SetActive(true);
            edycja = false;
        }
        else {
            canvas.Find("PanelBoczny").gameObject.SetActive(true);
            canvas.Find("PanelEdycji").gameObject.SetActive(false);
            edycja = true;
        }
    }
    /// <summary>
    /// Brush toggle. While it is on, Myszka repeats the action every frame the button is held,
    /// except in plain edit mode.
    /// </summary>
    public void Pedzel(Image obraz) {
        Color32 kolor;
        if (pedzel) {
            kolor = kolorBialy;
            pedzel = false;
        }
        else {
            kolor = kolorUI;
            pedzel = true;
        }
        obraz.color = kolor;
    }
    /// <summary>
    /// Cycles the layer 0↔1, moves the icon highlight and shows only that layer's mask.
    /// </summary>
    public void Warstwa() {
        ikonaWarstw.GetChild(idWarstwa).GetComponent<Image>().color = kolorBialy;
        idWarstwa = (int)Mathf.Repeat(idWarstwa + 1, 2);
        ikonaWarstw.GetChild(idWarstwa).GetComponent<Image>().color = kolorUI;
        kamera.GetComponent<Camera>().cullingMask = maska[idWarstwa];
    }
    /// <summary>
    /// Locks or unlocks the layer icon and colours the icon of the other layer, which is black
    /// while a mode forbids switching.
    /// </summary>
    public void WarstwaPrzelacz(bool wlacz, Color32 kolor) {
        ikonaWarstw.GetComponent<Image>().raycastTarget = wlacz;
        ikonaWarstw.GetChild((int)Mathf.Repeat(idWarstwa + 1, 2)).GetComponent<Image>().color = kolor;
    }
    /// <summary>
    /// The bulldozer shows only the current layer, matching the layer NiszczeniePol deletes from.
    /// </summary>
    public void Bulldozer(bool wlacz) {
        if (wlacz) {
            aktywnosc.Add(2);
            kamera.GetComponent<Camera>().cullingMask = maska[idWarstwa];
        }
        else
            kamera.GetComponent<Camera>().cullingMask = maskaKamera;
        PanelBoczny();
        bulldozer = wlacz;
    }
    /// <summary>
    /// Points the UI camera at the given window. Cofnij code 3 puts the camera and canvas back.
    /// </summary>
    public void Okienko(Transform obiekt) {
        aktywnosc.Add(3);
        canvasOkienka.SetActive(true);
        kameraUI.position = obiekt.position + new Vector3(0, 0, -10);
        canvasUI.localPosition = new Vector2(-20, 0);
        ZmianaKamery();
    }
    public void Komunikat(string tekst) {
        komunikat.text = tekst;
        // Remembers whether the map camera was active, so that Cofnij code 7 switches back only in
        // that case.
        komunikatInfo = glowne;
        if (komunikatInfo)
            ZmianaKamery();
        aktywnosc.Add(7);
        canvasOkienka.SetActive(true);
        kameraUI.position = komunikat.transform.parent.position + new Vector3(0, 0, -10);
        canvasUI.localPosition = new Vector2(-20, 0);
    }
    /// <summary>
    /// Object and parent names are "text;number"; the part after ';' is the value and the settings
    /// index.
    /// </summary>
    public void ZmiennePole(Transform obiekt) {
        int wartosc = int.Parse(obiekt.name.Split(';')[1]);
        int indeks = int.Parse(obiekt.parent.name.Split(';')[1]);
        ustawienia[indeks] = wartosc;
        obiekt.GetComponent<Text>().color = kolorUI;
        obiekt.parent.GetChild((int)Mathf.Repeat(wartosc + 1, 2)).GetComponent<Text>().color = kolorBialy;
    }
    public void ZaznaczanePole(Transform obiekt) {
        int indeks = int.Parse(obiekt.name.Split(';')[1]);
        ustawienia[indeks] = (int)Mathf.Repeat(ustawienia[indeks] + 1, 2);
        float alpha = ustawienia[indeks];
        Color kolor = obiekt.GetComponent<Image>().color;
        kolor.a = alpha;
        obiekt.GetComponent<Image>().color = kolor;
    }
    /// <summary>
    /// An id of 0 or 1 starts placing that point on layer 0 with the layer icon locked; -1 ends the
    /// mode.
    /// </summary>
    public void RozpoczeciePunktyAB(int id) {
        okres = 5;
        punktyAB = id;
        PanelBoczny();
        ZmianaKamery();
        if (id >= 0) {
            aktywnosc.Add(6);
            if (idWarstwa == 1)
                Warstwa();
            WarstwaPrzelacz(false, new Color32(0, 0, 0, 255));
        }
        else
            WarstwaPrzelacz(true, kolorBialy);
    }
    public void PunktyAB(Vector2 pozycja) {
        pozycja = new Vector2(Mathf.Round(pozycja.x), Mathf.Round(pozycja.y));
        // The test area covers the snapped cell and the cell above it on layer 0; only the marker
        // itself may be overlapped.
        Collider2D kolizja = Physics2D.OverlapArea(pozycja - new Vector2(0.45f, 0.45f), pozycja + new Vector2(0.45f, 1.45f), maska[0]);
        if (kolizja && (kolizja.name != punktyABObiekty[punktyAB].name))
            return;
        // Point id k is stored at settings k*2+3 and k*2+4; point 1 uses entries 5 and 6.
        ustawienia[(punktyAB * 2 + 3)] = (int)pozycja.x;
        ustawienia[(punktyAB * 2 + 4)] = (int)pozycja.y;
        punktyABObiekty[punktyAB].position = pozycja;
        Cofnij();
    }
    /// <summary>
    /// Undoes the most recent mode. With nothing to undo it saves and loads scene 0. Any hover
    /// highlight is cleared first.
    /// </summary>
    public void Cofnij() {
        int ile = aktywnosc.Count;
        if (ile == 0)
            Zapisywanie(0);
        else {
            if (staryObraz)
                Exit(staryObraz);
            int id = aktywnosc[ile - 1];
            switch (id) {
                case 0: {
                    ZmianaKamery();
                    kamera.GetComponent<Camera>().cullingMask = maskaKamera;
                    WarstwaPrzelacz(true, kolorBialy);
                    break;
                }
                case 1: {
                    ZmianaKamery();
                    PanelBoczny();
                    Destroy(aktywnyObiekt);
                    break;
                }
                case 2: {
                    Bulldozer(false);
                    break;
                }
                case 3: {
                    ZmianaKamery();
                    kameraUI.position = new Vector3(0, 0, -10);
                    canvasUI.localPosition = new Vector3(0, 0, 10);
                    canvasOkienka.SetActive(false);
                    break;
                }
                case 4: {
                    RozpoczeciePrzypisywania(false);
                    break;
                }
                case 5: {
                    RozpoczecieTrasaWinda(false);
                    break;
                }
                case 6: {
                    RozpoczeciePunktyAB(-1);
                    break;
                }
                case 7: {
                    if (komunikatInfo)
                        ZmianaKamery();
                    kameraUI.position = new Vector3(0, 0, -10);
                    canvasUI.localPosition = new Vector3(0, 0, 10);
                    canvasOkienka.SetActive(false);
                    break;
                }
            }
            aktywnosc.RemoveAt(ile - 1);
        }
    }
    public void Myszka() {
        // Axis input moves the camera by 10% of the view size per unit, so panning speed follows
        // zoom.
        kamera.position += new Vector3(Input.GetAxis("Horizontal") * kameraRozmiar * 0.1f, Input.GetAxis("Vertical") * kameraRozmiar * 0.1f);
        kameraRozmiar = Mathf.Clamp(kameraRozmiar - Input.mouseScrollDelta.y, 2, 10);
        kamera.GetComponent<Camera>().orthographicSize = kameraRozmiar;
        float skala = kameraRozmiar / 5;
        // The canvas scale follows the zoom, so it is 1 at size 5.
        canvas.localScale = new Vector3(skala, skala, 1);
        Vector3 pozycja = Input.mousePosition;
        // A single press triggers an action unless the brush is on and the bulldozer or placing
        // mode is active, in which case holding the button repeats it.
        if (pedzel == false || (bulldozer == false && edycja == true)) {
            if (Input.GetMouseButtonDown(0))
                RozpoczecieAkcji(pozycja);
        }
        else {
            if (Input.GetMouseButton(0))
                RozpoczecieAkcji(pozycja);
        }
    }
    public void Dotyk() {
        Touch dotyk = Input.GetTouch(0);
        if (dotyk.phase == TouchPhase.Moved) {
            // Moves shorter than 0.55×dpi pixels count as taps. Longer moves either pan or, with
            // the brush active, paint, and okres = 4 keeps the release from also acting.
            if (dotyk.deltaPosition.magnitude > 0.55f * dpi) {
                okres = 4;
                if (pedzel == false || (bulldozer == false && edycja == true)) {
                    // Scales the touch delta by the frame time over the touch time, falling back
                    // to 0.1 when the ratio is 0 or not finite.
                    float fps = Time.deltaTime / dotyk.deltaTime;
                    if (fps == 0 || float.IsNaN(fps) || float.IsInfinity(fps))
                        fps = 0.1f;
                    Vector2 przesuniecie = dotyk.deltaPosition * fps;
                    // At size 5 and dpi 1 the factor is 0.025, so a 40-pixel drag pans one unit,
                    // opposite to the finger.
                    float mnoznik = kameraRozmiar / 5 * 0.025f * dpi;
                    Vector3 finalne = new Vector3(-przesuniecie.x * mnoznik, -przesuniecie.y * mnoznik, 0);
                    kamera.Translate(finalne);
                }
                else
                    RozpoczecieAkcji(dotyk.position);
                return;
            }
        }
        // A release acts only after the cooldown has run out, then blocks the next 10 touchless
        // frames.
        if (dotyk.phase == TouchPhase.Ended && okres <= 0) {
            RozpoczecieAkcji(dotyk.position);
            okres = 10;
        }
    }
    public void Multi() {
        Touch dotyk1 = Input.GetTouch(1);
        Touch dotyk2 = Input.GetTouch(0);
        Vector2 poprzednie1 = dotyk1.position - dotyk1.deltaPosition;
        Vector2 poprzednie2 = dotyk2.position - dotyk2.deltaPosition;
        float odleglosc1 = (poprzednie1 - poprzednie2).magnitude;
        float odleglosc2 = (dotyk1.position - dotyk2.position).magnitude;
        // Fingers spreading give a negative difference and zoom in. A 20-pixel spread at dpi 1
        // lowers the size by 1.
        float roznica = odleglosc1 - odleglosc2;
        kameraRozmiar = Mathf.Clamp(kameraRozmiar + roznica * 0.25f * dpi / 5, 2, 10);
        kamera.GetComponent<Camera>().orthographicSize = kameraRozmiar;
        float skala = kameraRozmiar / 5;
        canvas.localScale = new Vector3(skala, skala, 1);
    }
    /// <summary>
    /// Only one image is highlighted at a time; its old colour is kept for Exit.
    /// </summary>
    public void Enter(Image obraz) {
        if (staryObraz && staryObraz != obraz)
            Exit(staryObraz);
        staryKolor = obraz.color;
        obraz.color = kolorUI;
        staryObraz = obraz;
    }
    public void Exit(Image obraz) => obraz.color = staryKolor;
    public void Zapisywanie(int idAkcji) {
        string nazwa = MenuGlowne.idPliku + "-" + MenuGlowne.numerPliku;
        string plik = null;
        for (int x = 0; x < ustawienia.Length; x++)
            plik += ustawienia[x] + ";";
        int ilosc = mapa.childCount;
        if (MenuGlowne.sciezki[1].Contains("Sredniowiecze"))
            plik += ";";
        // Drops the trailing ';' left by the loop.
        plik = plik.Substring(0, plik.Length - 1) + "\n" + ilosc + "\n";
        // `zakresX` collects min and max of x, and `zakresY` collects min and max of y,
        // each as a (min, max) pair that starts at (100000, -100000).
        Vector2 zakresX = new Vector2(100000, -100000);
        Vector2 zakresY = new Vector2(100000, -100000);
        for (int i = 0; i < ilosc; i++) {
            Transform pole = mapa.GetChild(i);
            string[] nazwaObiektu = pole.name.Split(';');
            Vector3 pozycja = pole.position;
            plik += nazwaObiektu[1] + ";" + nazwaObiektu[2] + ";" + pozycja.x + ";" + pozycja.y + ";" + pozycja.z + ";" + pole.eulerAngles.y + ";" + pole.localScale.x;
            Zawartosc skrypt = pole.GetComponent<Zawartosc>();
            if (skrypt) {
                plik += ";";
                foreach (int element in skrypt.tablica)
                    plik += element + ":";
                plik = plik.Substring(0, plik.Length - 1);
                if (skrypt.lista.Count > 0) {
                    plik += ";";
                    int brak = 0;
                    foreach (Transform dziecko in skrypt.lista) {
                        // Destroyed linked fields test false and are skipped; the rest are saved
                        // as their child index under `mapa`.
                        if (dziecko) {
                            plik += IdDziecka(dziecko, ilosc) + ":";
                            brak += 1;
                        }
                    }
                    if (brak > 0)
                        plik = plik.Substring(0, plik.Length - 1);
                }
            }
            plik += "\n";
            if (pozycja.x < zakresX.x)
                zakresX.x = pozycja.x;
            if (pozycja.x > zakresX.y)
                zakresX.y = pozycja.x;
            if (pozycja.y < zakresY.x)
                zakresY.x = pozycja.y;
            if (pozycja.y > zakresY.y)
                zakresY.y = pozycja.y;
        }
        plik += zakresX.x + ";" + zakresX.y + ";" + (zakresY.x + 4) + ";" + (zakresY.y + 20);
        // When no level file exists yet, a line "0;0;0;0;10000" is appended to the group's index
        // file before the level file is written.
        if (File.Exists(MenuGlowne.lokalizacja + nazwa + ".txt"))
            File.Delete(MenuGlowne.lokalizacja + nazwa + ".txt");
        else {
            StreamReader podglad = File.OpenText(MenuGlowne.lokalizacja + MenuGlowne.idPliku + ".txt");
            string kontynuacja = podglad.ReadToEnd() + "\n0;0;0;0;10000";
            podglad.Close();
            StreamWriter nowy = File.CreateText(MenuGlowne.lokalizacja + MenuGlowne.idPliku + ".txt");
            nowy.Write(kontynuacja);
            nowy.Close();
        }
        StreamWriter zapis = File.CreateText(MenuGlowne.lokalizacja + nazwa + ".txt");
        zapis.Write(plik);
        zapis.Close();
        // Actions 0 and 2 load that scene index; any other value closes the top step and reports
        // success.
        if (idAkcji == 0 || idAkcji == 2) {
            Komunikat("Loading...");
            SceneManager.LoadScene(idAkcji);
        }
        else {
            Cofnij();
            Komunikat("Saved!");
        }
    }
    /// <summary>
    /// Reads the format Zapisywanie writes. Objects are rebuilt in file order, so child indices
    /// under `mapa` match the saved link indices.
    /// </summary>
    public void Wczytywanie() {
        string nazwa = MenuGlowne.idPliku + "-" + MenuGlowne.numerPliku;
        if (File.Exists(MenuGlowne.lokalizacja + nazwa + ".txt") == false)
            return;
        List<Zawartosc> lista = new List<Zawartosc>();
        List<int> skrzynie = new List<int>();
        wczyt = true;
        StreamReader odczyt = File.OpenText(MenuGlowne.lokalizacja + nazwa + ".txt");
        string[] plik = odczyt.ReadToEnd().Split('\n');
        odczyt.Close();
        string[] dane = plik[0].Split(';');
        ustawienia = ZwrocTablicaInt(dane, 7);
        // More than seven setting fields mark a Sredniowiecze level, and the world is switched
        // before the prefab table is built.
        if (dane.Length > 7)
            MenuGlowne.PodmianaSwiata("Sredniowiecze");
        int ilosc = int.Parse(plik[1]);
        megaTablica = MegaTablica();
        for (int i = 0; i < ilosc; i++) {
            dane = plik[2 + i].Split(';');
            // Group, index, position and y rotation are read as integers; the scale is parsed
            // separately as a float.
            int[] pozycja = ZwrocTablicaInt(dane, 6);
            numeryWczyt = new Vector2(pozycja[0], pozycja[1]);
            WybierzElement(null);
            Transform kopia = Instantiate(aktywnyObiekt, new Vector3(pozycja[2], pozycja[3], pozycja[4]), Quaternion.Euler(0, pozycja[5], 0)).transform;
            kopia.localScale *= float.Parse(dane[6]);
            // z is the layer index: layer-1 objects were saved at z = 1, so they get layer 15.
            kopia.gameObject.layer = 14 + pozycja[4];
            Renderer[] dzieci = kopia.GetComponentsInChildren<Renderer>();
            for (int x = 0; x < dzieci.Length; x++)
                dzieci[x].gameObject.layer = 14 + pozycja[4];
            kopia.name = aktywnyObiekt.name;
            kopia.parent = mapa;
            if (dane.Length > 7) {
                int[] tabela = ZwrocTablicaInt(dane[7].Split(':'), 0);
                Zawartosc skrypt = kopia.gameObject.AddComponent<Zawartosc>();
                skrypt.tablica = tabela;
                GameObject prefab = megaTablica[idLiczba[(int)numeryWczyt.x] + (int)numeryWczyt.y];
                if (prefab.GetComponent(typeof (Winda)))
                    kopia.GetChild(1).position = new Vector2(tabela[2], tabela[3] - 0.5f);
                else if (prefab.GetComponent(typeof (Aktywator))) {
                    if (dane.Length > 8 && dane[8].Length > 0) {
                        lista.Add(skrypt);
                        tabela = ZwrocTablicaInt(dane[8].Split(':'), 0);
                        skrzynie.Add(tabela.Length);
                        foreach (int liczba in tabela)
                            skrzynie.Add(liczba);
                    }
                }
            }
            // The temporary template from WybierzElement is removed after each object is copied.
            Destroy(aktywnyObiekt);
        }
        int ile = 0;
        int koniec = 0;
        // Walks the runs: for [2, 4, 7, 1, 3], the first Aktywator gets children 4 and 7 and the
        // second gets child 3.
        for (int i = 0; i < lista.Count; i++) {
            koniec += skrzynie[ile] + 1;
            ile += 1;
            for (; ile < koniec; ile++)
                lista[i].lista.Add(mapa.GetChild(skrzynie[ile]));
        }
        wczyt = false;
        // Clears the code 1 that WybierzElement pushed for every loaded object.
        aktywnosc.Clear();
    }
    /// <summary>
    /// Linear search over the first `ilosc` children; a child not found gets 0.
    /// </summary>
    public int IdDziecka(Transform element, int ilosc) {
        for (int x = 0; x < ilosc; x++) {
            if (element == mapa.GetChild(x))
                return x;
        }
        return 0;
    }
    /// <summary>
    /// An `ilosc` of 0 converts every entry. Empty strings become 0, and entries from `ilosc` up
    /// are left out.
    /// </summary>
    static public int[] ZwrocTablicaInt(string[] pierwotna, int ilosc) {
        if (ilosc == 0)
            ilosc = pierwotna.Length;
        int[] tablica = new int[ilosc];
        for (int i = 0; i < ilosc; i++)
            if (pierwotna[i] != String.Empty)
                tablica[i] = int.Parse(pierwotna[i]);
            else
                tablica[i] = 0;
        return tablica;
    }
    /// <summary>
    /// Lists groups 0–3 back to back, recording each start; group sizes 5 and 3 give offsets 0, 5
    /// and 8.
    /// </summary>
    static public GameObject[] MegaTablica() {
        List<GameObject> tablica = new List<GameObject>();
        for (int i = 0; i < 4; i++) {
            idLiczba[i] = tablica.Count;
            foreach (GameObject mesh in Resources.LoadAll(MenuGlowne.sciezki[i], typeof (GameObject)))
                tablica.Add(mesh);
        }
        return tablica.ToArray();
    }
}
