/*
 * One palette: a name matched to the saved player color, swap pairs, camera and favorite colors.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpritePaletteData
{

    public string colorName;
    [Header("Color Customization")]
    public List<ColorSwapPair> Colors;
    public Color cameraColor;
    public Color favoriteColor;

}
