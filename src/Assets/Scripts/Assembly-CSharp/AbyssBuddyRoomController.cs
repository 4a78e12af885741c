using UnityEngine;
using UnityEngine.SceneManagement;

public class AbyssBuddyRoomController : MonoBehaviour
{
    [SerializeField] private AbyssDoorGlitch doorGlitcher;
    // Start is called before the first frame update
    void Start()
    {
        // Doors are removed once, on the first frame this room is active.
        doorGlitcher.RemoveDoors();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
