/*
 * Places 3 to 5 random furniture prefabs at random local positions inside the box from minSpawnPos
 * to maxSpawnPos, parents them to this room and records them in furnitureList.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChaseRoomFurniture3D : MonoBehaviour
{
    [SerializeField]
    private GameObject[] furniturePrefabs;

    [SerializeField]
    private Vector3 minSpawnPos, maxSpawnPos;

    [SerializeField]
    private int maxFurniture;

    public List<GameObject> furnitureList;

    public void SpawnFurniture()
    {
        // Range with ints excludes the upper bound, so the count is 3, 4 or 5.
        int randomNum = Random.Range(3, 6);

        for(int i = 0; i < randomNum; i++)
        {
            GameObject preFab = Instantiate(furniturePrefabs[Random.Range(0, furniturePrefabs.Length)]);
            preFab.transform.parent = transform;

            float rX = Random.Range(minSpawnPos.x, maxSpawnPos.x);
            float rY = Random.Range(minSpawnPos.y, maxSpawnPos.y);
            float rZ = Random.Range(minSpawnPos.z, maxSpawnPos.z);

            preFab.transform.localPosition = new Vector3(rX, rY, rZ);

            // Each new piece is moved to the first child slot, so it sits before the room's
            // existing children.
            preFab.transform.SetSiblingIndex(0);
            furnitureList.Add(preFab);
        }
    }
}
