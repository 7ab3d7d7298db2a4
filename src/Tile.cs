/*
 * Each grid cell grows or shrinks its building tier over time: every wave it sums its neighbours'
 * tiers and its own zoning, spends free population from GameLogic to upgrade, may give a tier back
 * when abandonment is flagged, and lets its zoning decay. Clicks handled by GameLogic raise zoning
 * and place a marker.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tile : MonoBehaviour {
    private int zoning;
    private int tier;
    private GameObject marker;

    public List<GameObject> neighbourTiles = new List<GameObject>();

    private void Start() {
        GetComponent<SpriteRenderer>().sprite = GameLogic.Instance.grass;

        // The probes only find tiles whose colliders already exist, so the lookup waits half a
        // second instead of running here.
        Invoke("GetNeighbourTiles", 0.5f);

        // The first Sprawl fires at a random time up to 0.1 seconds past waveCooldownTime, which
        // staggers the tiles, and then repeats every waveCooldownTime.
        InvokeRepeating("Sprawl", Random.Range(GameLogic.Instance.waveCooldownTime, GameLogic.Instance.waveCooldownTime + 0.1f), GameLogic.Instance.waveCooldownTime);
    }

    private void Update() {
        if(GameLogic.Instance.GameState == GameLogic.GAMESTATE_PLAYING) {
            ;
        }
    }

    /// <summary>
    /// Probes points one unit right of, below, left of and above (x + 0.5, y - 0.5), so edge tiles
    /// get fewer than four neighbours.
    /// </summary>
    private void GetNeighbourTiles() {
        Vector3 rightPoint = new Vector3(transform.position.x + 1.5f, transform.position.y - 0.5f);
        RaycastHit2D rightHit = Physics2D.Raycast(rightPoint, Vector2.zero);
        if(rightHit.collider != null) { neighbourTiles.Add(rightHit.collider.gameObject); }

        Vector3 downPoint = new Vector3(transform.position.x + 0.5f, transform.position.y - 1.5f);
        RaycastHit2D downHit = Physics2D.Raycast(downPoint, Vector2.zero);
        if(downHit.collider != null) { neighbourTiles.Add(downHit.collider.gameObject); }

        Vector3 leftPoint = new Vector3(transform.position.x - 0.5f, transform.position.y - 0.5f);
        RaycastHit2D leftHit = Physics2D.Raycast(leftPoint, Vector2.zero);
        if (leftHit.collider != null) { neighbourTiles.Add(leftHit.collider.gameObject); }

        Vector3 upPoint = new Vector3(transform.position.x + 0.5f, transform.position.y + 0.5f);
        RaycastHit2D upHit = Physics2D.Raycast(upPoint, Vector2.zero);
        if(upHit.collider != null) { neighbourTiles.Add(upHit.collider.gameObject); }
    }

    public void IncreaseZoning() {
        if(marker == null) {
            // A marker is only made when the tile has none up.
            marker = GameObject.Instantiate(GameLogic.Instance.clickMarker, gameObject.transform.position, Quaternion.identity, gameObject.transform);
        }
        // Each click adds three and Sprawl removes one per wave, so one click lasts three waves,
        // and the marker goes on the fourth, when zoning would drop below zero.
        zoning += 3;
    }

    public void DecreaseZoning() {
        zoning--;
        if(zoning < 0) {
            zoning = 0;
            Destroy(marker);
        }
    }

    public int GetZoning() {
        return zoning;
    }

    public int GetTier() {
        return tier;
    }

    public void SetTier(int newTier) {
        int oldTier = tier;
        tier = newTier;

        if(tier == 0) {
            GetComponent<SpriteRenderer>().sprite = GameLogic.Instance.grass;
        } else if(tier == 1) {
            GetComponent<SpriteRenderer>().sprite = GameLogic.Instance.building1;
        } else if(tier == 2) {
            GetComponent<SpriteRenderer>().sprite = GameLogic.Instance.building2;
        } else if(tier == 3) {
            GetComponent<SpriteRenderer>().sprite = GameLogic.Instance.building3;
        }

        // Population follows the tier difference, so going from tier 1 to 3 adds 2.
        GameLogic.Instance.population += (newTier - oldTier);
        if(GameLogic.Instance.population < 0) {
            GameLogic.Instance.population = 0;
        }
    }

    private void Sprawl() {
        if(GameLogic.Instance.GameState == GameLogic.GAMESTATE_PLAYING) {
            // if already has people
            if(tier > 0) {
                // add up values of neighbours
                int value = 0;
                foreach(GameObject neighbour in neighbourTiles) {
                    value += neighbour.GetComponent<Tile>().GetTier();
                }
                value += GetZoning();

                // if over 7 and tier <3 and freepop >= needed for tier
                if(value > 7 && GetTier() < 3 && GameLogic.Instance.freePopulation >= (3 - GetTier())) {
                    // use people for tile upgrade
                    GameLogic.Instance.freePopulation -= (3 - GetTier());
                    SetTier(3);
                } else if(value > 3 && GetTier() < 2 && GameLogic.Instance.freePopulation >= (2 - GetTier())) {
                    // use people for tile upgrade
                    GameLogic.Instance.freePopulation -= (2 - GetTier());
                    SetTier(2);
                }

                // abandon is shared, so whichever tile next passes the check below gives up a
                // tier, which may be this tile right away.
                if(GameLogic.Instance.freePopulation <= 1 && value > 4) {
                    GameLogic.Instance.abandon = true;
                }

                // The integer Random.Range excludes 6, so the threshold runs from 2 to 7.
                if(GameLogic.Instance.abandon && value <= (2 + Random.Range(0, 6)) && GetTier() > 0) {
                    SetTier(GetTier() - 1);
                    GameLogic.Instance.freePopulation++;
                    GameLogic.Instance.abandon = false;
                }

            } else {
                int value = 0;
                foreach(GameObject neighbour in neighbourTiles) {
                    value += neighbour.GetComponent<Tile>().GetTier();
                }
                value += GetZoning();

                if(value >= 2 && GetTier() < 1 && GameLogic.Instance.freePopulation > 0) {
                    GameLogic.Instance.freePopulation -= (1 - GetTier());
                    SetTier(1);
                } else if(GameLogic.Instance.freePopulation > 3) {
                    GameLogic.Instance.freePopulation -= (1 - GetTier());
                    SetTier(1);
                }
            }

            DecreaseZoning();
        }
    }
}
