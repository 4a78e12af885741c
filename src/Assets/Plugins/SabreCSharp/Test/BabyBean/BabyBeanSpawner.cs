/*
 * Counts down a random delay, then spawns a bean at one of its child points and sends it in HOLE
 * mode toward a different child point. It then draws a new delay.
 */
using System.Collections.Generic;
using UnityEngine;

public class BabyBeanSpawner : MonoBehaviour
{
    [SerializeField] private GameObject BabyBean;
    [SerializeField] private float minSpawnTime;
    [SerializeField] private float maxSpawnTime;
    private float currentSpawnTime;
    [SerializeField] private Transform babyBeanParent;
    private List<Transform> tempTransforms;

    // Start is called before the first frame update
    void Start()
    {
        currentSpawnTime = Random.Range(minSpawnTime, maxSpawnTime);
    }

    // Update is called once per frame
    void Update()
    {
        currentSpawnTime -= Time.deltaTime;
        if (currentSpawnTime <= 0)
        {
            CreateNewBean();
        }
    }

    private void CreateNewBean()
    {
        tempTransforms = new List<Transform>();
        // With four child points, the chosen index is left out of tempTransforms, so the other
        // three remain and Random.Range(0, 3) picks a destination other than the start.
        int spawnLocation = Random.Range(0, 4);
        
        for(int i = 0; i < transform.childCount; i++)
        {
            if (i != spawnLocation)
            {
                tempTransforms.Add(transform.GetChild(i));
            }
        }

        Vector3 startPoint = transform.GetChild(spawnLocation).position;
        // Local position matches here because the bean is made a child of this same transform and
        // moves in local space.
        Vector3 endPoint = tempTransforms[Random.Range(0, 3)].localPosition;

        GameObject baby = Instantiate(BabyBean, startPoint, Quaternion.identity, transform);
        baby.GetComponent<BabyBeanController>().SetMode(BabyBeanController.mode.HOLE);
        baby.GetComponent<BabyBeanController>().SetTargetPoint(endPoint);

        currentSpawnTime = Random.Range(minSpawnTime, maxSpawnTime);
    }
}
