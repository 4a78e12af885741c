/*
 * Sends this object to a random point from runPositions through its NavMeshAgent, playing
 * beanSound each time. It picks a new point whenever it gets within 0.25 units horizontally.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class BabyBeanController3D : MonoBehaviour
{
    [SerializeField] List<Vector3> runPositions;
    Vector3 targetPos;
    [SerializeField] AudioClip beanSound;

    void OnEnable()
    {
        GetComponent<AudioSource>().volume = SoundVolumeManager.DialougeVolume;
        // Get initial position
        targetPos = Vector3.zero;
        GetNextPosition();
    }

    // Update is called once per frame
    void Update()
    {
        if (InPosition())
        {
            GetNextPosition();
        }
    }

    bool InPosition()
    {
        Vector3 pos = transform.position;
        // Heights are zeroed, so only horizontal distance counts.
        pos.y = 0;
        Vector3 tPos = targetPos;
        tPos.y = 0;
        if (Vector3.Distance(pos, tPos) <= .25f)
        {
            return true;
        }
        return false;
    }

    void GetNextPosition()
    {
        GetComponent<AudioSource>().PlayOneShot(beanSound);
        // The same point can be drawn again; the bean is then already in range and draws again on
        // the next frame.
        targetPos = runPositions[Random.Range(0, runPositions.Count)];
        GetComponent<NavMeshAgent>().SetDestination(targetPos);
    }
}
