using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Each job of the game in the scene that the example loads, driven frame by frame through the
// stand-in's shared state, so the tests run one at a time in this one class.
public class GameTests
{
    static T Field<T>(string name) =>
        (T)typeof(GameLogic).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameLogic.Instance);

    // Past half a second, when every tile knows its neighbours. Without waves the free
    // residents change only by the tiles' own rules.
    static Tile[] Scene(bool waves = true)
    {
        Example.LoadScene();
        Player.Frame();
        if (!waves) GameLogic.Instance.waveCooldownTime = 1000;
        Player.Run(0.6f);
        return Field<GameObject[]>("tileArray").Select(t => t.GetComponent<Tile>()).ToArray();
    }

    // The Click button held over a world point for some frames, then released past the cooldown.
    static void Click(float x, float y, int frames = 1)
    {
        Input.mousePosition = new Vector3(480 + 54 * x, 270 + 54 * y);
        Input.axes["Click"] = 1;
        Player.Run(frames * Time.deltaTime);
        Input.axes["Click"] = 0;
        Player.Run(0.2f);
    }

    // Every tile sprawls once a wave, each at its own offset within the first tenth of a second.
    static void Round() => Player.Run(3);

    static char Drawn(Tile tile) => Player.Screen().Split('\n')[5 - (int)tile.transform.position.y][(int)tile.transform.position.x + 9];

    static (int, int) Icons() =>
        (Field<GameObject[]>("freePopArray").Count(i => i.activeSelf), Field<GameObject[]>("popArray").Count(i => i.activeSelf));

    [Fact]
    public void TheMapIsBuiltAndEachTileFindsItsNeighbours()
    {
        var tiles = Scene();
        for (int i = 0; i < 10; i++)
            for (int j = 0; j < 10; j++)
            {
                var tile = tiles[i * 10 + j];
                Assert.Equal(new Vector3(-5 + i, -4 + j), tile.transform.position);
                Assert.Equal('.', Drawn(tile));
                Assert.Equal(4 - (i % 9 == 0 ? 1 : 0) - (j % 9 == 0 ? 1 : 0), tile.neighbourTiles.Count);
            }
        Assert.Equal(new[] { tiles[10].gameObject, tiles[1].gameObject }, tiles[0].neighbourTiles);
    }

    [Fact]
    public void AClickZonesTheTileUnderItAndSpendsOneClick()
    {
        var tiles = Scene();
        Click(-7, 0);
        Assert.Equal(3, Field<int>("clicks"));
        Click(0.5f, 0.5f);
        Assert.Equal(2, Field<int>("clicks"));
        Assert.Equal(3, tiles[55].GetZoning());
        Assert.Equal('x', Drawn(tiles[55]));
        // Held for ten frames: one click per 0.1 s cooldown.
        Click(-4.5f, -4.5f, frames: 10);
        Assert.Equal(0, Field<int>("clicks"));
        Assert.Equal(6, tiles[0].GetZoning());
        Click(4.5f, 4.5f);
        Assert.Equal(0, tiles[99].GetZoning());
    }

    [Fact]
    public void EachWaveGivesBackAClickAndAddsAFreeResident()
    {
        Scene();
        var logic = GameLogic.Instance;
        Click(0.5f, 0.5f);
        Assert.Equal(2, Field<int>("clicks"));
        // Residents that the tiles take move from free to population.
        Player.Run(3);
        Assert.Equal((3, 4), (Field<int>("clicks"), logic.freePopulation + logic.population));
        Player.Run(3);
        Assert.Equal((3, 5), (Field<int>("clicks"), logic.freePopulation + logic.population));
    }

    [Fact]
    public void TilesGrowFromTheirNeighboursAndZoning()
    {
        var tiles = Scene(waves: false);
        var logic = GameLogic.Instance;
        var tile = tiles[22];
        tile.IncreaseZoning();
        Round();
        Assert.Equal(logic.building1, tile.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal((1, 2, 2, 1), (tile.GetTier(), tile.GetZoning(), logic.freePopulation, logic.population));
        Round();
        Round();
        Assert.Equal((0, 'x'), (tile.GetZoning(), Drawn(tile)));
        // A click now keeps the marker that is still up.
        tile.IncreaseZoning();
        for (int i = 0; i < 3; i++) Round();
        Round();
        Assert.Equal('1', Drawn(tile));

        // Zoning 3 and a tier 1 neighbour: a value of 4, past 3.
        tiles[23].SetTier(1);
        tile.IncreaseZoning();
        logic.freePopulation = 1;
        Round();
        Assert.Equal(logic.building2, tile.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal((2, 0, 3), (tile.GetTier(), logic.freePopulation, logic.population));

        tiles = Scene(waves: false);
        logic = GameLogic.Instance;
        logic.freePopulation = 4;
        Round();
        tile = tiles.Single(t => t.GetTier() == 1);
        Assert.Equal((3, 1), (logic.freePopulation, logic.population));
        // A value of 9, past 7: tier 3 for the two missing tiers.
        for (int i = 0; i < 3; i++) tile.IncreaseZoning();
        logic.freePopulation = 2;
        Round();
        Assert.Equal(logic.building3, tile.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal((3, 0, 3), (tile.GetTier(), logic.freePopulation, logic.population));
    }

    [Fact]
    public void ACrowdedTileRaisesTheFlagAndAWeakTileGivesWay()
    {
        var tiles = Scene(waves: false);
        var logic = GameLogic.Instance;
        tiles[22].SetTier(1);
        logic.freePopulation = 0;
        logic.abandon = true;
        Round();
        Assert.Equal((0, 1, 0, false), (tiles[22].GetTier(), logic.freePopulation, logic.population, logic.abandon));

        // A value of 9 never gives way itself.
        tiles[77].SetTier(1);
        for (int i = 0; i < 3; i++) tiles[77].IncreaseZoning();
        logic.freePopulation = 0;
        Round();
        Assert.Equal((1, true), (tiles[77].GetTier(), logic.abandon));
    }

    [Fact]
    public void TheHudShowsClicksAndResidents()
    {
        Scene();
        var logic = GameLogic.Instance;
        Assert.Equal("Clicks 3, free population: 3, population: 0", logic.clicksText.text);
        Assert.Equal((3, 0), Icons());
        logic.freePopulation = 12;
        logic.population = 14;
        Player.Frame();
        Assert.Equal("Clicks 3, free population: 12, population: 14", logic.clicksText.text);
        Assert.Equal((10, 2), Icons());
    }

    [Fact]
    public void At70PopulationThePlayerWinsAndTheGameStops()
    {
        var tiles = Scene();
        var logic = GameLogic.Instance;
        logic.population = 70;
        logic.freePopulation = 10;
        Player.Frame();
        Click(0.5f, 0.5f);
        Player.Run(3);
        Assert.Equal("Population: 70 YOU WIN!", logic.clicksText.text);
        Assert.Equal((3, 10), (Field<int>("clicks"), logic.freePopulation));
        Assert.All(tiles, t => Assert.Equal((0, 0), (t.GetTier(), t.GetZoning())));
    }

    [Fact]
    public void TheExitAxisQuitsTheGame()
    {
        Scene();
        Input.axes["Exit"] = 1;
        Player.Frame();
        Assert.True(Player.quit);
    }
}
