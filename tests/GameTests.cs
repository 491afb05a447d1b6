using System.Linq;
using UnityEngine;
using Xunit;

// One test a job, on the scene that the start builds. The stand-in's state is static, so these
// stay in one class, which xunit runs one test at a time.
public class GameTests
{
    GameManager gm;

    public GameTests()
    {
        Program.Setup();
        Engine.Frame();
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    // Presses a key for one frame, then runs one more so that its contact is handled.
    static void Press(params KeyCode[] keys)
    {
        Engine.Frame(keys);
        Engine.Frame();
    }

    // The tile at (x, y), set up through the scripts' own public calls.
    Element Tile(int x, int y, Element.Elements element, int energy)
    {
        Element tile = gm.list[y * gm.mapX + x];
        tile.ChangeElement(element);
        tile.energy = energy;
        return tile;
    }

    [Fact]
    public void MapIsBuiltEvenly()
    {
        Color[] colours = { Color.white, Color.green, new Color(0, 0.7f, 1), Color.red, Color.yellow };
        Assert.Equal(20, gm.map.children.Count);
        Assert.All(gm.list.GroupBy(t => t.selfElement), g => Assert.Equal(4, g.Count()));
        foreach (Element tile in gm.list)
        {
            Assert.Equal(new Vector3(tile.posiX, tile.posiY), tile.transform.position);
            Assert.Equal(10, tile.energy);
            Assert.Equal("10", tile.ui.text);
            Assert.Equal(colours[(int)tile.selfElement], tile.GetComponent<SpriteRenderer>().color);
        }
        Assert.Equal(gm.list[0].selfElement, gm.player.selfElement);
        Assert.Equal(new[] { "200", "100", "40", "40", "40", "40", "40" },
            new[] { gm.Total, gm.ToWin, gm.Metal, gm.Wood, gm.Water, gm.Fire, gm.Earth }.Select(t => t.text));
    }

    [Fact]
    public void PlayerStepsInsideTheMapAndNeverStraightBack()
    {
        Press(KeyCode.D);
        Assert.Equal(new Vector3(1, 0), gm.player.transform.position);
        Assert.Equal(1, gm.player.posiX);
        Press(KeyCode.A);
        Assert.Equal(new Vector3(1, 0), gm.player.transform.position);
        Press(KeyCode.S);
        Assert.Equal(new Vector3(1, 0), gm.player.transform.position);
    }

    [Fact]
    public void EnergyTradesOnEnteringATile()
    {
        Player player = gm.player;
        player.ChangeElement(Element.Elements.Metal);

        // Metal overcomes Wood: 3 against 10 leaves the tile Metal with 7.
        Element tile = Tile(1, 0, Element.Elements.Wood, 3);
        Press(KeyCode.D);
        Assert.Equal((Element.Elements.Metal, 7, 10), (tile.selfElement, tile.energy, player.energy));
        Assert.Equal(Color.white, tile.GetComponent<SpriteRenderer>().color);

        // Fire overcomes Metal: 10 against 15 leaves the player Fire with 5.
        tile = Tile(2, 0, Element.Elements.Fire, 15);
        Press(KeyCode.D);
        Assert.Equal((Element.Elements.Fire, 5, 15), (player.selfElement, player.energy, tile.energy));
        Assert.Equal(Color.red, player.peSprite.color);
        Assert.Equal(("Fire", "5"), (player.peTitle.text, player.peEnergy.text));

        // Fire feeds Earth.
        tile = Tile(3, 0, Element.Elements.Earth, 10);
        Press(KeyCode.D);
        Assert.Equal((15, 5), (tile.energy, player.energy));

        // Wood feeds Fire.
        tile = Tile(4, 0, Element.Elements.Wood, 10);
        Press(KeyCode.D);
        Assert.Equal((10, 15), (tile.energy, player.energy));

        // Fire against Fire changes nothing.
        tile = Tile(4, 1, Element.Elements.Fire, 10);
        Press(KeyCode.W);
        Assert.Equal((Element.Elements.Fire, 10, 15), (tile.selfElement, tile.energy, player.energy));
    }

    [Fact]
    public void GameEndsOnceOneElementHoldsHalf()
    {
        gm.player.ChangeElement(Element.Elements.Metal);
        Element[] tiles = new[] { Element.Elements.Metal, Element.Elements.Wood, Element.Elements.Water }
            .Select(e => gm.list.First(t => t.selfElement == e)).ToArray();
        foreach (Element tile in gm.list)
        {
            tile.energy = 0;
        }

        // 12 of 25 is under half.
        tiles[0].energy = 12;
        tiles[1].energy = 7;
        tiles[2].energy = 6;
        Engine.Frame();
        Assert.False(gm.panel.activeSelf);

        // Metal and Wood tie at half in one frame: the first outcome, the player's win, stands.
        tiles[1].energy = 12;
        tiles[2].energy = 0;
        Engine.Frame();
        Assert.True(gm.panel.activeSelf);
        Assert.False(gm.loseUI.gameObject.activeSelf);
        Assert.True(gm.winUI.gameObject.activeSelf);
        Assert.Equal("Metal take over the world!", gm.description.text);

        // The game has ended: the player no longer moves, and a later half changes nothing.
        tiles[0].energy = 0;
        Press(KeyCode.D);
        Assert.Equal(new Vector3(0, 0), gm.player.transform.position);
        Assert.True(gm.winUI.gameObject.activeSelf);
        Assert.Equal("Metal take over the world!", gm.description.text);
    }

    [Fact]
    public void RestartBuildsANewSceneAndEscapeQuits()
    {
        Element[] oldMap = gm.list;
        Press(KeyCode.D);
        gm.player.energy = 3;
        Press(KeyCode.R);
        GameManager newGm = GameObject.Find("GameManager").GetComponent<GameManager>();
        Assert.NotSame(gm, newGm);
        Assert.Empty(newGm.list.Intersect(oldMap));
        Assert.Equal((10, new Vector3(0, 0), newGm.list[0].selfElement),
            (newGm.player.energy, newGm.player.transform.position, newGm.player.selfElement));

        Assert.False(Application.quitRequested);
        Press(KeyCode.Escape);
        Assert.True(Application.quitRequested);
    }
}
