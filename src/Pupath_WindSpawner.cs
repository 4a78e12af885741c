/*
 * Draws decorative wind streaks. While enabled, it spawns a faint sprite at random intervals, with
 * a random vertical offset and length. Every streak slides left each frame and is destroyed once
 * its local x passes removeXPos. The spawner bobs up and down within 1 unit of its starting
 * height. An optional AudioSource fades in while enabled and out while disabled. Disabling stops
 * new spawns, but existing streaks keep moving until removed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pupath_WindSpawner : MonoBehaviour
{
    [SerializeField]
    private Sprite windSprite;

    [SerializeField]
    private float yDistance;

    [SerializeField]
    private float minSpawnTime; // in seconds
    [SerializeField]
    private float maxSpawnTime; // in seconds
    private float spawnTimer;

    [SerializeField]
    private float minXLength;
    [SerializeField]
    private float maxXLength;

    [SerializeField]
    private float windSpeed;

    private List<Transform> winds;

    private float startY;

    [SerializeField]
    private float windBobSpeed;

    private int bobDir;
    private bool canSpawn;

    [SerializeField]
    private float removeXPos;


    public void EnableWind()
    {
        canSpawn = true;
    }

    public void DisableWind()
    {
        canSpawn = false;
    }

    // Start is called before the first frame update
    void Start()
    {
        winds = new List<Transform>();

        // The first spawn delay is drawn here; each later one is redrawn after every spawn.
        spawnTimer = Random.Range(minSpawnTime, maxSpawnTime);

        startY = transform.position.y;
    }

    // Update is called once per frame
    void Update()
    {
        // If audio source exists, then also handle updating that
        if (GetComponent<AudioSource>() != null)
        {
            if (canSpawn)
            {
                // Volume changes by 0.75 per second, so a fade from 0 to full takes about 1.3
                // seconds.
                if (GetComponent<AudioSource>().volume < 1f)
                    GetComponent<AudioSource>().volume += Time.deltaTime * 0.75f;
            }
            else
            {
                if (GetComponent<AudioSource>().volume > 0f)
                    GetComponent<AudioSource>().volume -= Time.deltaTime * 0.75f;
            }
        }

        // bobDir 0 moves up until 1 unit above startY, then 1 moves down until 1 unit below.
        if (bobDir == 0)
        {
            transform.Translate(transform.up * Time.deltaTime * windBobSpeed);
            if (transform.position.y >= startY + 1.0f)
            {
                bobDir = 1;
            }
        }
        else
        {
            transform.Translate(-transform.up * Time.deltaTime * windBobSpeed);
            if (transform.position.y <= startY - 1.0f)
            {
                bobDir = 0;
            }
        }

        UpdateWindPositions();

        // Existing streaks were already moved above, so they keep drifting out even after the wind
        // is disabled.
        if (!canSpawn)
            return;

        spawnTimer -= Time.deltaTime;
        if (spawnTimer <= 0)
        {
            CreateNewWind();
            spawnTimer = Random.Range(minSpawnTime, maxSpawnTime);
        }
         
    }
    private void CreateNewWind()
    {
        GameObject w = new GameObject();
        w.AddComponent<SpriteRenderer>();
        w.GetComponent<SpriteRenderer>().sprite = windSprite;
        w.GetComponent<SpriteRenderer>().sortingLayerName = "Overlay";
        w.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.25f);
        w.transform.parent = transform;
        // Each streak sits within yDistance above or below the spawner. Its x scale sets a random
        // length, and its y scale is fixed at half.
        w.transform.localPosition = new Vector3(0, Random.Range(-yDistance, yDistance), 0);
        w.transform.localScale = new Vector3(Random.Range(minXLength, maxXLength), 0.5f, 1);

        winds.Add(w.transform);
    }

    private void UpdateWindPositions()
    {
        List<Transform> removalList = new List<Transform>();

        foreach (Transform t in winds)
        {
            t.transform.Translate(-transform.right * Time.deltaTime * windSpeed);

            if (t.transform.localPosition.x < removeXPos)
            {
                removalList.Add(t);
            }
        }

        // Removal happens after the loop because removing from winds while iterating it in the
        // foreach would break the enumeration.
        while (removalList.Count > 0)
        {
            Transform wind = removalList[0];
            winds.Remove(wind);
            removalList.RemoveAt(0);
            Destroy(wind.gameObject);
        }
    }


}
