/*
 * Spawns the mapsize by mapsize grid of tiles one unit apart and registers each one with
 * GameLogic.
 */
using UnityEngine;

public class TileLayer : MonoBehaviour
{
    public GameObject tile;

    private void Start()
    {
        int tilePosition = 0;

        for (int i = 0; i < GameLogic.mapsize; i++)
        {
            for (int j = 0; j < GameLogic.mapsize; j++)
            {
                // For a mapsize of 10, x runs from -5 to 4.
                GameObject newTile = GameObject.Instantiate(tile, new Vector3(-5 + i, -4 + j, 0), Quaternion.identity);

                // flatten 2d array index
                GameLogic.Instance.AddTileToArray(newTile, tilePosition);

                tilePosition++;
            }
        }
    }
}
