// The start: does the Unity engine's part for the game and no more. It builds the prefabs and
// scene 0 in code, runs frames with the keys read from standard input and prints the screen as
// text, a plain stand-in for the renderer.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        Setup();
        Engine.Frame();
        Print();
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            // A key is pressed for one frame; the next frame handles the contact it caused.
            Engine.Frame(Enum.GetValues<KeyCode>().Where(k => k.ToString().Equals(line.Trim(), StringComparison.OrdinalIgnoreCase)).ToArray());
            Engine.Frame();
            Print();
        }
    }

    /// <summary>
    /// Registers the five tile prefabs and scene 0, then loads it.
    /// </summary>
    public static void Setup()
    {
        foreach (Element.Elements element in Enum.GetValues<Element.Elements>())
        {
            GameObject tile = new GameObject(element.ToString());
            tile.AddComponent<SpriteRenderer>();
            tile.AddComponent<Collider2D>();
            Element script = tile.AddComponent<Element>();
            script.selfElement = element;
            script.ui = Text(tile, "");
            Resources.Add(element.ToString(), tile);
        }
        SceneManager.scenes[0] = BuildScene;
        SceneManager.LoadScene(0);
        SceneManager.LoadPending();
    }

    static void BuildScene()
    {
        GameObject managerObject = new GameObject("GameManager");
        GameManager gm = managerObject.AddComponent<GameManager>();
        gm.mapX = 5;
        gm.mapY = 4;
        gm.map = new GameObject("Map").transform;
        gm.Total = Text(managerObject, "");
        gm.ToWin = Text(managerObject, "");
        gm.Metal = Text(managerObject, "");
        gm.Wood = Text(managerObject, "");
        gm.Water = Text(managerObject, "");
        gm.Fire = Text(managerObject, "");
        gm.Earth = Text(managerObject, "");
        gm.panel = new GameObject("Panel");
        gm.panel.SetActive(false);
        gm.winUI = Text(gm.panel, "You win");
        gm.loseUI = Text(gm.panel, "You lose");
        gm.description = Text(gm.panel, "");

        GameObject playerObject = new GameObject("Player") { tag = "Player" };
        playerObject.AddComponent<Collider2D>();
        gm.player = playerObject.AddComponent<Player>();
        gm.player.startEnergy = 10;
        gm.player.peSprite = playerObject.AddComponent<SpriteRenderer>();
        gm.player.peTitle = Text(playerObject, "");
        gm.player.peEnergy = Text(playerObject, "");
    }

    // A text on a child object of its own.
    static TextMeshProUGUI Text(GameObject parent, string text)
    {
        GameObject holder = new GameObject("Text");
        holder.transform.SetParent(parent.transform);
        TextMeshProUGUI ui = holder.AddComponent<TextMeshProUGUI>();
        ui.text = text;
        return ui;
    }

    // The map top row first, each tile as its element's first two letters and its text, the
    // player's tile in brackets; then the texts that the scripts wrote.
    static void Print()
    {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        for (int y = gm.mapY - 1; y >= 0; y--)
        {
            string row = "";
            for (int x = 0; x < gm.mapX; x++)
            {
                Element tile = gm.list[y * gm.mapX + x];
                string text = tile.selfElement.ToString().Substring(0, 2) + tile.ui.text;
                row += (tile.transform.position.Equals(gm.player.transform.position) ? "[" + text + "]" : " " + text + " ").PadRight(8);
            }
            Console.WriteLine(row);
        }
        Console.WriteLine("Total " + gm.Total.text + "  ToWin " + gm.ToWin.text + "  Metal " + gm.Metal.text + "  Wood " + gm.Wood.text
            + "  Water " + gm.Water.text + "  Fire " + gm.Fire.text + "  Earth " + gm.Earth.text);
        Console.WriteLine("Player " + gm.player.peTitle.text + " " + gm.player.peEnergy.text);
        if (gm.panel.activeSelf)
        {
            Console.WriteLine(string.Join(" ", new[] { gm.winUI, gm.loseUI }.Where(t => t.gameObject.activeSelf).Select(t => t.text)) + ": " + gm.description.text);
        }
        Console.WriteLine();
    }
}
