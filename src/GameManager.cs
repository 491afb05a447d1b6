/*
 * Builds the tile grid, keeps per-element energy totals, and ends the game when one element holds
 * at least half of all tile energy. Awake loads one prefab per element and sizes the tile list.
 * Start has GenerateMap spawn the tiles under map, then collects them back from map's children and
 * gives the player the first tile's element. Update rebuilds every total from scratch each frame,
 * refreshes the labels, and calls Win when the dominant element is the player's and Lose
 * otherwise.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public int[] elementCounts;
    public GameObject[] elementPrefabs;
    public Element[] list;
    public Transform map;
    public int mapX;
    public int mapY;
    public int TotalEnergy;
    public int MetalEnergy;
    public int EarthEnergy;
    public int FireEnergy;
    public int WaterEnergy;
    public int WoodEnergy;
    public TextMeshProUGUI Total;
    public TextMeshProUGUI ToWin;
    public TextMeshProUGUI Metal;
    public TextMeshProUGUI Wood;
    public TextMeshProUGUI Water;
    public TextMeshProUGUI Fire;
    public TextMeshProUGUI Earth;
    public Player player;
    public GameObject panel;
    public TextMeshProUGUI loseUI;
    public TextMeshProUGUI winUI;
    public TextMeshProUGUI description;

    void Awake()
    {
        elementCounts = new int[5];
        elementPrefabs = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            // Prefabs are looked up in a Resources folder by enum name, so prefab index i matches
            // Element.Elements value i, the same index GenerateMap draws.
            elementPrefabs[i] = Resources.Load<GameObject>(((Element.Elements)i).ToString());
        }
        // One slot per grid cell; mapX and mapY must already be set when Awake runs, for example
        // in the inspector.
        list = new Element[mapX * mapY];
    }

    // Start is called before the first frame update
    void Start()
    {
        GenerateMap(map.position, mapX, mapY);
        // Relies on map having no other children, so child i is the i-th spawned tile in row-major
        // order, at column i % mapX and row i / mapX; list[0] is the tile at grid (0, 0).
        for (int i = 0; i < list.Length; i++)
        {
            list[i] = map.GetChild(i).GetComponent<Element>();
        }
        player.ChangeElement(list[0].selfElement);

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.R)) {
            SceneManager.LoadScene(0);
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
        // Totals start from zero each frame so they follow the conversions and transfers done in
        // trigger handlers; the player's own energy is never counted.
        TotalEnergy = 0;
        MetalEnergy = 0;
        WoodEnergy = 0;
        WaterEnergy = 0;
        FireEnergy = 0;
        EarthEnergy = 0;
        for (int i = 0; i < list.Length; i++)
        {
            TotalEnergy += list[i].energy;
            switch (list[i].selfElement)
            {
                case Element.Elements.Metal:
                    MetalEnergy += list[i].energy;
                    break;
                case Element.Elements.Wood:
                    WoodEnergy += list[i].energy;
                    break;
                case Element.Elements.Water:
                    WaterEnergy += list[i].energy;
                    break;
                case Element.Elements.Fire:
                    FireEnergy += list[i].energy;
                    break;
                case Element.Elements.Earth:
                    EarthEnergy += list[i].energy;
                    break;
            }
        }
        Total.text = TotalEnergy.ToString();
        // The threshold is half the total as a float, so an odd total such as 251 needs 125.5,
        // which means at least 126 in one element.
        ToWin.text = (TotalEnergy / 2f).ToString();
        Metal.text = MetalEnergy.ToString();
        Wood.text = WoodEnergy.ToString();
        Water.text = WaterEnergy.ToString();
        Fire.text = FireEnergy.ToString();
        Earth.text = EarthEnergy.ToString();

        // Elements are checked in enum order. If two reach half in the same frame, the first one
        // checked decides. With 25 tiles of 10 each the total is 250, so an element needs 125.
        if (MetalEnergy >= TotalEnergy / 2f)
        {
            if (player.selfElement == Element.Elements.Metal)
            {
                Win(Element.Elements.Metal);
            }
            else
            {
                Lose(Element.Elements.Metal);
            }
        }
        if (WoodEnergy >= TotalEnergy / 2f)
        {
            if (player.selfElement == Element.Elements.Wood)
            {
                Win(Element.Elements.Wood);
            }
            else
            {
                Lose(Element.Elements.Wood);
            }
        }
        if (WaterEnergy >= TotalEnergy / 2f)
        {
            if (player.selfElement == Element.Elements.Water)
            {
                Win(Element.Elements.Water);
            }
            else
            {
                Lose(Element.Elements.Water);
            }
        }
        if (FireEnergy >= TotalEnergy / 2f)
        {
            if (player.selfElement == Element.Elements.Fire)
            {
                Win(Element.Elements.Fire);
            }
            else
            {
                Lose(Element.Elements.Fire);
            }
        }
        if (EarthEnergy >= TotalEnergy / 2f)
        {
            if (player.selfElement == Element.Elements.Earth)
            {
                Win(Element.Elements.Earth);
            }
            else
            {
                Lose(Element.Elements.Earth);
            }
        }
    }

    public void Win(Element.Elements most)
    {
        // The first outcome ends the game: a later one, or a second in the same frame, changes
        // nothing, and the player stops moving.
        if (panel.activeSelf)
        {
            return;
        }
        panel.SetActive(true);
        player.enabled = false;
        // Hides the lose label so the shared panel shows only the win text.
        loseUI.gameObject.SetActive(false);
        description.text = most.ToString() + " take over the world!";
    }

    public void Lose(Element.Elements most)
    {
        if (panel.activeSelf)
        {
            return;
        }
        panel.SetActive(true);
        player.enabled = false;
        // The description names the element that took over, not the player's.
        winUI.gameObject.SetActive(false);
        description.text = most.ToString() + " take over the world!";
    }

    public void GenerateMap(Vector3 leftBottomCorner, int width, int length)
    {
        // Each element gets exactly area / 5 tiles, so an area that is not a multiple of 5 spawns
        // nothing.
        if ((width * length) % 5 != 0)
        {
            return;
        }
        for (int i = 0;i < 5; i++)
        {
            elementCounts[i] = 0;
        }
        
        
        int average = width * length / 5;
        for (int j = 0; j < length; j++)
        {
            for (int i = 0; i < width; i++)
            {
                int index = Random.Range(0, 5);
                // Redraws until an element still under its quota comes up. The quotas add up to
                // the cell count, so one always has room; a 5 by 5 map gives each element exactly
                // 5 tiles.
                while(elementCounts[index] >= average)
                {
                    index = Random.Range(0, 5);
                }
                elementCounts[index]++;
                // Tiles sit one unit apart from the corner, matching Player's one-unit steps, and
                // are parented to map so Start can collect them by child index.
                GameObject currentElement = Instantiate(elementPrefabs[index], new Vector3(leftBottomCorner.x + i, leftBottomCorner.y + j), Quaternion.identity, map);

                currentElement.GetComponent<Element>().posiX = i;
                currentElement.GetComponent<Element>().posiY = j;
            }
        }
    }

}
