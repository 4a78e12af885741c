using UnityEngine;

public class MusicNote : MonoBehaviour
{
    [SerializeField]
    float moveSpeed;
    // Start is called before the first frame update
    void Start() {
        // Each note rises at moveSpeed units per second and removes itself 8 seconds after Start.
        Destroy(this.gameObject, 8);
    }

    // Update is called once per frame
    void Update()
    {
        this.transform.Translate((Vector2.up)*Time.deltaTime* moveSpeed);
    }
}
