// The start: does the engine's part, building what the scene and prefabs would hold with blank
// placeholder art, and plays the game from typed commands.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Example
{
    // Each placeholder sprite is drawn on the text screen as its one-character name.
    static Sprite Placeholder(string name) => new Sprite { name = name };

    static GameObject Prefab(string name)
    {
        var prefab = new GameObject(name);
        prefab.AddComponent<SpriteRenderer>().sprite = Placeholder(name);
        return prefab;
    }

    public static void LoadScene()
    {
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();

        var gameLogicObject = new GameObject("GameLogic");
        var gameLogic = gameLogicObject.AddComponent<GameLogic>();
        gameLogic.grass = Placeholder(".");
        gameLogic.building1 = Placeholder("1");
        gameLogic.building2 = Placeholder("2");
        gameLogic.building3 = Placeholder("3");
        gameLogic.people1 = Prefab("o");
        gameLogic.people2 = Prefab("O");
        gameLogic.clickMarker = Prefab("x");
        var clicksText = new GameObject("clicksText");
        gameLogic.clicksText = clicksText.AddComponent<Text>();

        // The tile's collider is the unit square right of and below its position.
        var tile = new GameObject("tile");
        tile.AddComponent<Tile>();
        tile.AddComponent<SpriteRenderer>();
        var collider = tile.AddComponent<BoxCollider2D>();
        collider.offset = new Vector2(0.5f, -0.5f);
        collider.size = new Vector2(1, 1);
        var tileLayer = new GameObject("TileLayer");
        tileLayer.AddComponent<TileLayer>().tile = tile;

        Player.Load(camera, gameLogicObject, clicksText, tileLayer);
    }

    static void Press(string axis)
    {
        Input.axes[axis] = 1;
        Player.Frame();
        Input.axes[axis] = 0;
    }

    public static void Main()
    {
        LoadScene();
        Player.Frame();
        Console.WriteLine(Player.Screen());
        string line;
        while (!Player.quit && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 3 && words[0] == "click" && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y))
            {
                Input.mousePosition = new Vector3(x, y);
                Press("Click");
                // The release frame, in which the HUD shows the click.
                Player.Frame();
            }
            else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out float seconds))
            {
                Player.Run(seconds);
            }
            else if (words.Length == 1 && words[0] == "exit")
            {
                Press("Exit");
            }
            else
            {
                Console.WriteLine("Commands: click X Y (screen pixel, 960 x 540, 0 0 bottom left), wait S (seconds), exit");
                continue;
            }
            Console.WriteLine(Player.Screen());
        }
    }
}
