/*
 * Picks the two saved party members and chains them behind the player. It chooses them by child
 * index under two spawn points and links them, so A follows the player and B follows A. Update
 * waits until the player is ready for the forest, then removes the forest colliders, starts this
 * object's dialogue, and turns on both followers. It then turns itself off, so this happens only
 * once.
 */
using UnityEngine;

public class Follower3DFetcher : MonoBehaviour
{
    [SerializeField]
    private Transform followerSpotA;
    [SerializeField]
    Transform followerSpotB;
    public Follower3D followerA;
    public Follower3D followerB;

    [SerializeField]
    GameObject forestColliders;
    // Start is called before the first frame update
    void Start()
    {
        // The saved value is a child index, so it must be less than the spot's child count.
        int numA = ZPlayerPrefs.GetInt("PartyMember1");
        followerA = followerSpotA.GetChild(numA).GetComponent<Follower3D>();
        followerA.gameObject.SetActive(true);

        int numB = ZPlayerPrefs.GetInt("PartyMember2");
        followerB = followerSpotB.GetChild(numB).GetComponent<Follower3D>();
        followerB.gameObject.SetActive(true);

        followerA.myFollowTarget = Player3D.player.transform;
        followerB.myFollowTarget = followerA.transform;

        // Passes B's name first and A's second.
        ForestEventManager.manager.SetMemberDialouge(followerB.gameObject.name, followerA.gameObject.name);
    }

    // Update is called once per frame
    void Update()
    {
        if (Player3D.player.ReadyForForest())
        {
            BeginFollowing();
        }
    }

    void BeginFollowing()
    {
        forestColliders.gameObject.SetActive(false);
        GetComponent<NPC>().InitiateDialouge(false, true);
        followerA.enabled = true;
        followerB.enabled = true;
        enabled = false;
    }
}
