// Named entries of an environment palette's colour list (SpritePaletteData.Colors)
public enum EnvironmentSprite
{
    DARK_BACK
}
