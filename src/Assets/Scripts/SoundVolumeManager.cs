// Volumes the game's audio sources take every frame: music on its own, everything else follows the general (world) volume.
// LevelFade applies the saved "MusicVolume" / "WorldVolume" prefs on start.
public static class SoundVolumeManager
{
    public static float GENERAL_VOLUME = 1f;
    public static float GeneralWorldVolume = 1f;
    public static float MusicVolume = 1f;
    public static float AmbienceVolume = 1f;
    public static float BattleSoundVolume = 1f;
    public static float DialougeVolume = 1f;
    public static float UIVolume = 1f;

    public static void UpdateGeneralVolume(float volume)
    {
        GENERAL_VOLUME = volume;
        GeneralWorldVolume = volume;
        AmbienceVolume = volume;
        BattleSoundVolume = volume;
        DialougeVolume = volume;
        UIVolume = volume;
    }

    public static void UpdateMusicVolume(float volume)
    {
        MusicVolume = volume;
    }

    // Back to the saved settings, or full volume where none is saved
    public static void Reset()
    {
        UpdateMusicVolume(ZPlayerPrefs.HasKey("MusicVolume") ? ZPlayerPrefs.GetFloat("MusicVolume") : 1f);
        UpdateGeneralVolume(ZPlayerPrefs.HasKey("WorldVolume") ? ZPlayerPrefs.GetFloat("WorldVolume") : 1f);
    }
}
