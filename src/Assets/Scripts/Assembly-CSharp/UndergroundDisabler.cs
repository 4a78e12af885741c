/*
 * On enable, hides the monster, zeroes the camera glitch's jitter, drift and shake, and resets the
 * chase overlay's dissolve to 0.
 */
using UnityEngine;

public class UndergroundDisabler : MonoBehaviour
{
    [SerializeField] private Transform monster;
    [SerializeField] private Material monsterOverlay;

    [SerializeField] private SpriteRenderer chaseBlack;


    private void OnEnable()
    {
        monster.gameObject.SetActive(false);
        Camera.main.GetComponent<Kino.AnalogGlitch>().scanLineJitter = 0;
        Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift = 0;
        Camera.main.GetComponent<Kino.AnalogGlitch>().horizontalShake = 0;
        // Renderer.material returns this renderer's own material instance, so other renderers are
        // unaffected.
        Material dissolveMat = chaseBlack.material;
        dissolveMat.SetFloat("_DissolveValue", 0);
    }
}
