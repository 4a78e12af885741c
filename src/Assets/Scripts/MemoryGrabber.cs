using UnityEngine;

public class MemoryGrabber : MonoBehaviour
{
    [SerializeField] MemoryManager.MemoryID id;

    // Start is called before the first frame update
    void Start()
    {
        Texture2D mem = MemoryManager.GetMemoryTexture(id);

        if (mem != null)
        {
            // A null texture leaves the current sprite. Pivot is centred at 20 pixels per unit, so
            // a 200-pixel-wide texture spans 10 units.
            GetComponent<SpriteRenderer>().sprite = Sprite.Create(mem, new Rect(0, 0, mem.width, mem.height), new Vector2(0.5f, 0.5f), 20);
        }
    }
}
