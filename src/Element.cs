/*
 * A map tile with an element and an energy count that acts on the player who walks onto it.
 * ChangeElement works out, from the tile's element, which element the tile feeds and which it
 * beats, and tints the sprite to match. The trigger handler compares the player's element with
 * those two and moves energy to or from the player. GameManager reads every tile's element and
 * energy each frame to score the map.
 */
using TMPro;
using UnityEngine;

public class Element : MonoBehaviour
{
    public enum Elements
    {
        Metal,
        Wood,
        Water,
        Fire,
        Earth
    }

    public Elements selfElement;
    public Elements generateElement;
    public Elements overcomeElement;
    public int energy;
    public TextMeshProUGUI ui;
    /// <summary>
    /// Grid column and row, set by GameManager.GenerateMap; Player copies them when it enters this
    /// tile.
    /// </summary>
    public int posiX;
    public int posiY;

    // Start is called before the first frame update
    void Start()
    {
        ChangeElement(selfElement);
        energy = 10;
        ui.text = energy.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        // Refreshed every frame because Player's trigger handler changes this tile's energy from
        // outside.
        ui.text = energy.ToString();
    }

    public void Generate(Player player)
    {
        player.energy += energy;
    }

    public void Overcome(Player player)
    {
        player.energy -= energy;
    }

    public void EnergyRunOut(Elements playerElement)
    {
        // Takes the draining player's element, then negates the overdrawn count, so -3 becomes 3
        // of the new element.
        ChangeElement(playerElement);
        energy = -energy;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            Elements playerElement = collision.GetComponent<Player>().selfElement;
            // A player of the element this tile beats loses the tile's energy. For example, a Wood
            // player with 5 meeting a Metal tile with 10 ends at -5, turns Metal and keeps 5. A
            // player left at exactly 0 keeps its element.
            if (playerElement == overcomeElement)
            {
                Overcome(collision.GetComponent<Player>());
                if (collision.GetComponent<Player>().energy < 0)
                {
                    collision.GetComponent<Player>().EnergyRunOut(selfElement);
                }
            }
            else if (playerElement == generateElement)
            {
                Generate(collision.GetComponent<Player>());
            }

        }
    }

    public void ChangeElement(Elements target)
    {
        selfElement = target;
        switch (target)
        {
            case Elements.Metal:
                generateElement = Elements.Water;
                overcomeElement = Elements.Wood;
                GetComponent<SpriteRenderer>().color = Color.white;
                break;
            case Elements.Wood:
                generateElement = Elements.Fire;
                overcomeElement = Elements.Earth;
                GetComponent<SpriteRenderer>().color = Color.green;
                break;
            case Elements.Water:
                generateElement = Elements.Wood;
                overcomeElement = Elements.Fire;
                GetComponent<SpriteRenderer>().color = new Color(0, 0.7f, 1);
                break;
            case Elements.Fire:
                generateElement = Elements.Earth;
                overcomeElement = Elements.Metal;
                GetComponent<SpriteRenderer>().color = Color.red;
                break;
            case Elements.Earth:
                generateElement = Elements.Metal;
                overcomeElement = Elements.Water;
                GetComponent<SpriteRenderer>().color = Color.yellow;
                break;
            default:
                break;
        }



    }
}
