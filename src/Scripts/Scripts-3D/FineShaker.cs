/*
 * Keeps a scene shaking on every frame: the main camera's ObjectShaker gets camShake and each
 * extra shaker gets miscShake. Every 0.05 s each child of shakeParent jumps to a random local
 * position between min and max.
 */
using UnityEngine;

public class FineShaker : MonoBehaviour
{
    [SerializeField] private Transform shakeParent;

    private float shakeTimer;
    /// <summary>
    /// Serialized so the first jump can be delayed; after that Randomize resets it to 0.05 s.
    /// </summary>
    [SerializeField] private float teleportTimer;
    [SerializeField] private Vector2 min;
    [SerializeField] private Vector2 max;
    [SerializeField] private float camShake;
    [SerializeField] private float miscShake;
    [SerializeField] private ObjectShaker[] extraShakers;

    private void Start()
    {

    }

    private void Update()
    {
        Camera.main.GetComponent<ObjectShaker>().InitiateShake(camShake, true);
        foreach(ObjectShaker shake in extraShakers)
        {
            shake.InitiateShake(miscShake, true);
        }

        teleportTimer -= Time.deltaTime;

        if(teleportTimer <= 0)
        {
            Randomize();
        }
    }

    private void Randomize()
    {
        teleportTimer = 0.05f;

        foreach(Transform child in shakeParent)
        {
            float x = Random.Range(min.x, max.x);
            float y = Random.Range(min.y, max.y);

            // The Vector2 converts with z = 0, so children are also pulled to local z 0.
            child.localPosition = new Vector2(x, y);
        }
    }
}
