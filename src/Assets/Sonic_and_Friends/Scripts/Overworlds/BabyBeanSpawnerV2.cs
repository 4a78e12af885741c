/*
 * Spawns a bean prefab under the first child at random intervals between minSpawnTime and
 * maxSpawnTime. Each bean starts on a hole picked from the second child's children and is sent to
 * a different hole.
 */
using System.Collections.Generic;
using UnityEngine;

public class BabyBeanSpawnerV2 : MonoBehaviour
{
    [SerializeField] private GameObject babyBeanPrefab;
    [SerializeField] private float minSpawnTime;
    [SerializeField] private float maxSpawnTime;

    private float timer;
    private Transform babyBeanParent;
    private Transform holeParent;

    void Start()
    {
        babyBeanParent = transform.GetChild(0);
        holeParent = transform.GetChild(1);
        timer = Random.Range(minSpawnTime, maxSpawnTime);
    }

    void Update()
    {
        timer -= Time.deltaTime;

        if(timer <= 0)
        {
            SpawnBabyBean();
            // A fresh interval is drawn after every spawn; any leftover negative time is dropped.
            timer = Random.Range(minSpawnTime, maxSpawnTime);
        }
    }

    private void SpawnBabyBean()
    {
        GameObject newBabyBean = Instantiate(babyBeanPrefab, babyBeanParent);
        List<Transform> possibleHoles = new List<Transform>();
        foreach(Transform hole in holeParent)
        {
            possibleHoles.Add(hole);
        }
        int holeIndex = Random.Range(0, possibleHoles.Count);
        Transform spawnHole = possibleHoles[holeIndex];
        // Removing the spawn hole before the second pick makes the target differ: with holes A, B,
        // C and A drawn, the target is B or C. At least two holes are needed.
        possibleHoles.RemoveAt(holeIndex);
        Transform targetHole = possibleHoles[Random.Range(0, possibleHoles.Count)];

        newBabyBean.transform.position = spawnHole.position;
        newBabyBean.GetComponent<BabyBeanControllerV2>().SetTargetHole(targetHole);
    }
}
