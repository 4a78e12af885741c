/*
 * Builds an endless forest by spawning copies of a tile prefab around whichever tile the player
 * enters, and links the copies to each other through eight neighbour fields. When a collider
 * tagged "Player" enters a tile's trigger, Generate fills every null neighbour slot. It then
 * patches the diagonal links of the four edge tiles, so later tiles find their existing neighbours
 * instead of spawning more. Each tile's second child holds its trees: GenerateTrees scatters them
 * at random, and Update hides them while the player is farther than maxPlayerDistance.
 */
using UnityEngine;

public class ForestTile : MonoBehaviour
{
    [SerializeField]
    private GameObject tilePrefab;
    [SerializeField]
    private GameObject treePrefab;

    [SerializeField]
    private float maxX;
    [SerializeField]
    private float maxZ;
    private int treeCount = 100;
    /// <summary>
    /// Local height given to every tree by GenerateTrees.
    /// </summary>
    private float y = -1.22f;
    /// <summary>
    /// Distance in world units beyond which Update deactivates the tree container.
    /// </summary>
    private float maxPlayerDistance = 200f;

    public GameObject eastTile;
    public GameObject westTile;
    public GameObject northTile;
    public GameObject southTile;

    public GameObject northWestTile;
    public GameObject northEastTile;
    public GameObject southEastTile;
    public GameObject southWestTile;

    private bool hasEnteredTile;

    [SerializeField]
    public bool isStartTile;

    [SerializeField]
    private float tileXOffset;
    [SerializeField]
    private float tileZOffset;
    // Start is called before the first frame update
    void Start()
    {
        
        // The start tile keeps its authored tree layout, while every other tile randomises its
        // trees when it starts.
        if (!isStartTile)
        {
            GenerateTrees();
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Assumes Player3D.player is already set. Only the tree container is toggled, so the tile
        // floor and its trigger stay active when far away.
        if (Vector3.Distance(transform.position, Player3D.player.transform.position) > maxPlayerDistance)
        {
            DisableTrees();
        }
        else
        {
            EnableTrees();
        }
    }

    void EnableTrees()
    {
        // Relies on the prefab's child order: index 1 is the tree container, and a tile with fewer
        // than two children throws here.
        transform.GetChild(1).gameObject.SetActive(true);
    }
    void DisableTrees()
    { 
        transform.GetChild(1).gameObject.SetActive(false);
    }

    void AddEast()
    {
        // The new tile shares this tile's parent, so its localPosition offset is in the same
        // space. The reverse link means the east tile will not spawn a second west tile when the
        // player enters it.
        eastTile = Instantiate(tilePrefab, transform.parent);
        eastTile.transform.localPosition = transform.localPosition + new Vector3(tileXOffset, 0f, 0f);
        eastTile.GetComponent<ForestTile>().westTile = this.gameObject;
    }
    void AddWest()
    {
        westTile = Instantiate(tilePrefab, transform.parent);
        westTile.transform.localPosition = transform.localPosition + new Vector3(-tileXOffset, 0f, 0f);
        westTile.GetComponent<ForestTile>().eastTile = this.gameObject;
    }

    void AddNorth()
    {
        northTile = Instantiate(tilePrefab, transform.parent);
        northTile.transform.localPosition = transform.localPosition + new Vector3(0f, 0f, tileZOffset);
        northTile.GetComponent<ForestTile>().southTile = this.gameObject;
    }
    void AddSouth()
    {
        southTile = Instantiate(tilePrefab, transform.parent);
        southTile.transform.localPosition = transform.localPosition + new Vector3(0f, 0f, -tileZOffset);
        southTile.GetComponent<ForestTile>().northTile = this.gameObject;
    }

    void AddSouthWest()
    {
        southWestTile = Instantiate(tilePrefab, transform.parent);
        southWestTile.transform.localPosition = transform.localPosition + new Vector3(-tileZOffset, 0f, -tileZOffset);
        // Clear drops any neighbour references carried over from the prefab before new links are
        // set; the side tiles skip this step.
        southWestTile.GetComponent<ForestTile>().Clear();
        southWestTile.GetComponent<ForestTile>().GenerateTrees();
        // Example: this tile sits at (0,0), with its south tile at (0,-d) and its west tile at
        // (-d,0). Both border the new tile at (-d,-d), so each is told about it, and below the new
        // tile points back at them.
        if (southTile != null)
        {
            southTile.GetComponent<ForestTile>().westTile = southWestTile;
        }
        if (westTile != null)
        {
            westTile.GetComponent<ForestTile>().southTile = southWestTile;
        }
        southWestTile.GetComponent<ForestTile>().northEastTile = this.gameObject;

        // Seen from the new corner tile, this tile's west neighbour lies to the north and this
        // tile's south neighbour lies to the east. Null is stored if either is missing.
        southWestTile.GetComponent<ForestTile>().northTile = westTile;
        southWestTile.GetComponent<ForestTile>().eastTile = southTile;

    }
    void AddSouthEast()
    {
        southEastTile = Instantiate(tilePrefab, transform.parent);
        southEastTile.transform.localPosition = transform.localPosition + new Vector3(tileZOffset, 0f, -tileZOffset);
        southEastTile.GetComponent<ForestTile>().Clear();
        southEastTile.GetComponent<ForestTile>().GenerateTrees();
        if (southTile != null)
        {
            southTile.GetComponent<ForestTile>().eastTile = southEastTile;
        }
        if (eastTile != null)
        {
            eastTile.GetComponent<ForestTile>().southTile = southEastTile;
        }
        southEastTile.GetComponent<ForestTile>().northWestTile = this.gameObject;

        southEastTile.GetComponent<ForestTile>().northTile = eastTile;
        southEastTile.GetComponent<ForestTile>().westTile = southTile;
    }
    void AddNorthWest()
    {
        northWestTile = Instantiate(tilePrefab, transform.parent);
        northWestTile.transform.localPosition = transform.localPosition + new Vector3(-tileZOffset, 0f, tileZOffset);
        northWestTile.GetComponent<ForestTile>().Clear();
        northWestTile.GetComponent<ForestTile>().GenerateTrees();
        if(northTile != null)
        {
            northTile.GetComponent<ForestTile>().westTile = northWestTile;
        }
        if (westTile != null)
        {
            westTile.GetComponent<ForestTile>().northTile = northWestTile;
        }
        northWestTile.GetComponent<ForestTile>().southEastTile = this.gameObject;

        northWestTile.GetComponent<ForestTile>().southTile = westTile;
        northWestTile.GetComponent<ForestTile>().eastTile = northTile;
    }
    void AddNorthEast()
    {
        northEastTile = Instantiate(tilePrefab, transform.parent);
        northEastTile.transform.localPosition = transform.localPosition + new Vector3(tileZOffset, 0f, tileZOffset);
        northEastTile.GetComponent<ForestTile>().Clear();
        northEastTile.GetComponent<ForestTile>().GenerateTrees();
        if (northTile != null)
        {
            northTile.GetComponent<ForestTile>().eastTile = northEastTile;
        }
        if (eastTile != null)
        {
            eastTile.GetComponent<ForestTile>().northTile = northEastTile;
        }
        northEastTile.GetComponent<ForestTile>().southWestTile = this.gameObject;

        northEastTile.GetComponent<ForestTile>().southTile = eastTile;
        northEastTile.GetComponent<ForestTile>().westTile = northTile;
    }

    /// <summary>
    /// Only resets the links; the referenced tiles are not destroyed.
    /// </summary>
    public void Clear()
    {
        eastTile = null;
        northTile = null;
        northEastTile = null;
        northWestTile = null;
        southTile = null;
        westTile = null;
        southWestTile = null;
        southEastTile = null;
    }

    void GenerateTrees()
    {
        // Repositions the existing children of the tree container rather than creating trees, so
        // the tree count equals the container's child count.
        foreach(Transform t in transform.GetChild(1))
        {
            // X falls in [-maxX, maxX] and Z in [-maxZ, maxZ] around the tile centre; for example,
            // maxX 20 puts x anywhere from -20 to 20.
            Vector3 position = new Vector3(Random.Range(-maxX, maxX), y, Random.Range(-maxZ, maxZ));
            t.transform.localPosition = position;
            t.name = "ForestTree";
        }
    }

    /// <summary>
    /// Sides are filled before corners because each corner method reads the side fields to wire its
    /// links. After the fills all four side links are non-null, which the edge patching below
    /// depends on.
    /// </summary>
    void Generate()
    {

        if (northTile == null)
        {
            AddNorth();
        }
        if (eastTile == null)
        {
            AddEast();
        }
        if (southTile == null)
        {
            AddSouth();
        }
        if (westTile == null)
        {
            AddWest();
        }
        if (northEastTile == null)
        {
            AddNorthEast();
        }
        if (northWestTile == null)
        {
            AddNorthWest();
        }
        if (southEastTile == null)
        {
            AddSouthEast();
        }
        if (southWestTile == null)
        {
            AddSouthWest();
        }


        //set east tiles around edges
        eastTile.GetComponent<ForestTile>().northWestTile = northTile;
        eastTile.GetComponent<ForestTile>().southWestTile = southTile;

        //set north tiles around edges
        northTile.GetComponent<ForestTile>().southWestTile = westTile;
        northTile.GetComponent<ForestTile>().southEastTile = eastTile;

        //set south tiles around edges
        southTile.GetComponent<ForestTile>().northWestTile = westTile;
        southTile.GetComponent<ForestTile>().northEastTile = eastTile;

        //set west tiles around edges
        westTile.GetComponent<ForestTile>().northEastTile = northTile;
        westTile.GetComponent<ForestTile>().southEastTile = southTile;
    }

    private void OnTriggerEnter(Collider other)
    {
        print(other.gameObject);
        // Any other collider is only printed. Re-entering a tile runs Generate again, but filled
        // slots are skipped, so only the edge links are rewritten.
        if(other.gameObject.tag == "Player")
        {
            Generate();
        }
    }
}
