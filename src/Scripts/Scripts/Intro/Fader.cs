/*
 * Fades a sprite from its current alpha to clear black, then shows the logo and destroys its own
 * GameObject. When a level fade is already visible at Start, the intro is skipped instead: hub,
 * player, 2D camera follow, pause and inventory are enabled.
 */
using UnityEngine;

public class Fader : MonoBehaviour
{
    [SerializeField] float fadeSpeed;
    [SerializeField] private GameObject rallerenLogo;

    [SerializeField] private GameObject hub;
    [SerializeField] private GameObject player;

    private void Start()
    {
        if(LevelFade.fade.GetComponent<SpriteRenderer>().color.a > 0)
        {
            hub.SetActive(true);
            player.SetActive(true);
            // This object sits under that grandparent, so deactivating it stops this Update too
            // and the logo is not shown on this path.
            transform.parent.parent.gameObject.SetActive(false);

            Camera.main.GetComponent<Camera2D>().enabled = true;
            Camera.main.GetComponent<Camera2D>().activateFollow = true;

            PauseController_2D.UnlockPause();
            Player2DInventory.Inventory.locked = false;
        }
    }

    void Update()
    {
        float alpha = GetComponent<SpriteRenderer>().color.a;
        alpha -= Time.deltaTime;

        // The color is rebuilt as black every frame, so only alpha survives; from alpha 1 the fade
        // lasts one second.
        GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, alpha);

        if(alpha <= 0)
        {
            rallerenLogo.SetActive(true);
            Destroy(this.gameObject);
        }
    }
}
