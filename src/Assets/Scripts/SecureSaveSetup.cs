public static class SecureSaveSetup
{
    // Opens the encrypted prefs with the keys Boot uses, for scenes that read them before (or without) Boot
    public static void Unlock()
    {
        ZPlayerPrefs.Initialize("PREFS_PASSWORD_PLACEHOLDER", "PREFS_SALT_PLACEHOLDER");
    }
}
