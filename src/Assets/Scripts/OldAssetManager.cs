/*
 * Holds the sprite pool that OldAssetBreaker and SpriteFaller draw from through a static instance,
 * and unless ignoreSpin is set it orbits itself and its children around tortley.
 */
using UnityEngine;

public class OldAssetManager : MonoBehaviour
{
    public static OldAssetManager manager;

    [SerializeField] Sprite[] oldSprites;
    [SerializeField] Transform tortley;
    [SerializeField] bool ignoreSpin;
    /// <summary>
    /// Degrees per second, shared by all instances.
    /// </summary>
    public static float spinSpeed = 20f;
    private void Awake()
    {
        manager = this;
    }
    public Sprite GetRandomSprite()
    {
        // Integer Range excludes the maximum, so every index is valid; an empty array would throw.
        return oldSprites[Random.Range(0, oldSprites.Length)];
    }

    private void Update()
    {
        if (!ignoreSpin)
        {
            Spin();
        }
    }

    void Spin()
    {
        transform.RotateAround(tortley.transform.position, Vector3.up, spinSpeed * Time.deltaTime);
    }
}
