/*
 * Keeps the game's shared state as a single instance: it tracks population counts, shows them as
 * rows of icons and a status text, turns mouse clicks on tiles into zoning, and on a repeating
 * wave timer grants one click and one free person. Tiles read and change population,
 * freePopulation and abandon through Instance, and TileLayer fills tileArray. Play stops once
 * population reaches 70.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameLogic : MonoBehaviour
{
    public const int GAMESTATE_PLAYING = 0;
    public const int GAMESTATE_OVER = 1;
    /// <summary>
    /// Set in Awake, and any later GameLogic destroys its own GameObject, so Tile and TileLayer
    /// reach the first one.
    /// </summary>
    public static GameLogic Instance;

    public int GameState;

    public Sprite grass;
    public Sprite building1;
    public Sprite building2;
    public Sprite building3;

    public Text clicksText;

    public GameObject people1;
    public GameObject people2;

    public GameObject clickMarker;

    private GameObject[] freePopArray = new GameObject[10];
    private GameObject[] popArray = new GameObject[20];
    /// <summary>
    /// Sized from mapsize when the component is created and filled through AddTileToArray.
    /// </summary>
    private GameObject[] tileArray = new GameObject[mapsize * mapsize];

    public int population;
    public int freePopulation = 3;
    public bool abandon;

    private int clicks = 3;
    public int maxClicks = 3;

    private float clickCooldownTimer;
    private bool clickCooldown;
    private float clickCooldownTime = 0.1f;

    private float waveCooldownTimer;
    public float waveCooldownTime = 3f;
    public bool waveCooldown = true;

    public static int mapsize = 10;

    private void Awake() {
        if(Instance == null) {
            Instance = this;
        } else if(Instance != this) {
            Destroy(gameObject);
        }
    }

    private void Start() {
        for(int i = 0; i < freePopArray.Length; i++) {
            freePopArray[i] = GameObject.Instantiate(people1, new Vector3(-7.5f, -3.5f + i, 0f), Quaternion.identity);
        }
        for(int i = 0; i < popArray.Length; i++) {
            // The first nine icons stack at x = 7 with y from -3.5 to 4.5, and the rest start a
            // second column at x = 6, so i = 9 lands at y = -3.5.
            if(i < 9) {
                popArray[i] = GameObject.Instantiate(people2, new Vector3(7f, -3.5f + i, 0f), Quaternion.identity);
            } else {
                popArray[i] = GameObject.Instantiate(people2, new Vector3(6f, -3.5f + i - 9, 0f), Quaternion.identity);
            }
        }
    }

    private void Update() {
        // Icons are hidden and then re-shown each frame, and free people beyond the ten icons are
        // not drawn.
        foreach(GameObject icon in freePopArray) {
            icon.SetActive(false);
        } for(int i = 0; i < freePopulation; i++) {
            if(i < freePopArray.Length) {
                freePopArray[i].SetActive(true);
            }
        }
        foreach(GameObject icon in popArray) {
            icon.SetActive(false);
        } for(int i = 0; i < population/5; i++) {
            popArray[i].SetActive(true);
        }
        if(Input.GetAxis("Exit") > 0.1f) {
            Application.Quit();
        }

        if(GameState == GAMESTATE_PLAYING) {
            //score
            clicksText.text = "Clicks " + clicks + ", free population: " + freePopulation + ", population: " + population;

            // Once the state is over, this block stops running, so the win text stays and clicks
            // and waves stop.
            if(population >= 70) {
                GameState = GAMESTATE_OVER;
                clicksText.text = "Population: " + population + " YOU WIN!";
            }

            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(mousePos, Vector2.zero);
            // A click needs a collider under the cursor, an expired cooldown and a click left, and
            // the hit object must carry a Tile.
            if(Input.GetAxis("Click") > 0.1f && hit.collider != null && !clickCooldown && clicks > 0) {
                hit.collider.gameObject.GetComponent<Tile>().IncreaseZoning();
                clickCooldown = true;
                clicks--;
            }

            if(clickCooldown) {
                if(clickCooldownTimer < clickCooldownTime) {
                    clickCooldownTimer += Time.deltaTime;
                } else {
                    clickCooldown = false;
                    clickCooldownTimer = 0;
                }
            }

            // When the timer reaches waveCooldownTime, the block below re-arms it at once and
            // grants one click, capped at maxClicks, and one free person.
            if(waveCooldown) {
                if(waveCooldownTimer < waveCooldownTime) {
                    waveCooldownTimer += Time.deltaTime;
                } else {
                    waveCooldown = false;
                    waveCooldownTimer = 0;
                }
            }

            if(!waveCooldown) {
                waveCooldown = true;
                clicks++;
                freePopulation++;

                if(clicks > maxClicks) {
                    clicks = maxClicks;
                }
            }
        }
    }

    public void AddTileToArray(GameObject tile, int place) {
        tileArray[place] = tile;
    }
}
