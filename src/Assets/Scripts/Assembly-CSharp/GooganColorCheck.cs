/*
 * When enabled, turns on each listed sprite interpolator if the DaroldSaved flag equals 1 or force
 * is set, calling Setup before UpdateSprite.
 */
using UnityEngine;

public class GooganColorCheck : MonoBehaviour
{
    [SerializeField] private CharacterSpriteInterpolater[] interpolaters;
    [SerializeField] private bool force;

    private void OnEnable()
    {
        
        if (ZPlayerPrefs.GetInt("DaroldSaved") == 1 || force)
        {
            foreach(CharacterSpriteInterpolater interpolater in interpolaters) 
            {
                interpolater.enabled = true;
                interpolater.Setup();
                interpolater.UpdateSprite();
            }
        }
    }
}
