/*
 * The player piece: grid movement from WASD, an element with its feed and beat relations, and an
 * energy count it applies to tiles it enters. Update reads input and redraws the status widgets.
 * OnTriggerEnter2D takes the entered tile's grid position, which later moves use for their bounds
 * checks, and applies the player's side of the element rules to that tile. Element's trigger
 * handler applies the tile's side.
 */
using TMPro;
using UnityEngine;

public class Player : MonoBehaviour
{
    public GameManager gm;
    public int maxEnergy;
    public int startEnergy;
    public int energy;
    public Element.Elements selfElement;
    public Element.Elements generateElement;
    public Element.Elements overcomeElement;
    public int posiX;
    public int posiY;
    /// <summary>
    /// Direction of the last move: 0 up, 1 down, 2 left, 3 right, and -1 before any move so that
    /// the first key is free.
    /// </summary>
    public int lastStep;
    public SpriteRenderer peSprite;
    public TextMeshProUGUI peTitle;
    public TextMeshProUGUI peEnergy;

    // Start is called before the first frame update
    void Start()
    {
        // Needs a scene object named exactly GameManager, whose mapX and mapY bound movement.
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        energy = startEnergy;
        lastStep = -1;
        ChangeElement(selfElement);
    }

    // Update is called once per frame
    void Update()
    {
        UpdateUI();
        // A key is refused if it would undo the previous step, such as S right after W. The
        // else-if chain takes at most one key per frame.
        if (Input.GetKeyDown(KeyCode.W) && lastStep != 1)
        {
            // posiY is the row of the last tile entered, so the player stays on rows 0 to mapY -
            // 1. A refused move leaves lastStep unchanged.
            if (posiY < gm.mapY - 1)
            {
                transform.position += Vector3.up;
                lastStep = 0;
            }
        } else if (Input.GetKeyDown(KeyCode.S) && lastStep != 0)
        {
            if (posiY > 0)
            {
                transform.position -= Vector3.up;
                lastStep = 1;
            }
        } else if (Input.GetKeyDown(KeyCode.A) && lastStep != 3)
        {
            if (posiX > 0)
            {
                transform.position -= Vector3.right;
                lastStep = 2;
            }
        } else if (Input.GetKeyDown(KeyCode.D) && lastStep != 2)
        {
            if (posiX < gm.mapX - 1)
            {
                transform.position += Vector3.right;
                lastStep = 3;
            }
        }
    }

    void UpdateUI()
    {
        switch (selfElement)
        {
            case Element.Elements.Metal:
                peSprite.color = Color.white;
                break;
            case Element.Elements.Wood:
                peSprite.color = Color.green;
                break;
            case Element.Elements.Water:
                peSprite.color = new Color(0, 0.7f, 1);
                break;
            case Element.Elements.Fire:
                peSprite.color = Color.red;
                break;
            case Element.Elements.Earth:
                peSprite.color = Color.yellow;
                break;
            default:
                break;
        }
        peTitle.text = selfElement.ToString();
        peEnergy.text = energy.ToString();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Every trigger the player enters is expected to carry an Element.
        Element element = collision.GetComponent<Element>();

        posiX = element.posiX;
        posiY = element.posiY;
        // A tile of the element the player beats loses the player's energy. For example, a Fire
        // player with 15 leaves a Metal tile of 10 at -5, and the tile turns Fire with 5. A tile
        // left at exactly 0 keeps its element.
        if (element.selfElement == overcomeElement)
        {
            element.energy -= energy;
            if (element.energy < 0)
            {
                element.EnergyRunOut(selfElement);
            }
        } else if (element.selfElement == generateElement)
        {
            // A tile the player feeds gains the player's full energy, and the player's own count
            // stays the same.
            element.energy += energy;
        }
    }

    public void EnergyRunOut(Element.Elements otherElement)
    {
        ChangeElement(otherElement);
        // The overdraft becomes the new count: -5 turns into 5.
        energy = -energy;
    }

    /// <summary>
    /// Uses the same element table as Element.ChangeElement, but leaves colour to UpdateUI, which
    /// sets it every frame.
    /// </summary>
    public void ChangeElement(Element.Elements target)
    {

        selfElement = target;
        switch (target)
        {
            case Element.Elements.Metal:
                generateElement = Element.Elements.Water;
                overcomeElement = Element.Elements.Wood;
                break;
            case Element.Elements.Wood:
                generateElement = Element.Elements.Fire;
                overcomeElement = Element.Elements.Earth;
                break;
            case Element.Elements.Water:
                generateElement = Element.Elements.Wood;
                overcomeElement = Element.Elements.Fire;
                break;
            case Element.Elements.Fire:
                generateElement = Element.Elements.Earth;
                overcomeElement = Element.Elements.Metal;
                break;
            case Element.Elements.Earth:
                generateElement = Element.Elements.Metal;
                overcomeElement = Element.Elements.Water;
                break;
            default:
                break;
        }

    }
}
