using UnityEngine;

public class EnvironmentDarkController : MonoBehaviour
{
    [SerializeField] private bool useParentSprite;
    private Color darkColor;
    public bool isLit;
    public float maxDistance;

    // Start is called before the first frame update
    void Start()
    {
        // Each channel is 0.15; isLit starts false on every Start.
        darkColor = new Color(0.15f, 0.15f, 0.15f);
        isLit = false;
    }
}
