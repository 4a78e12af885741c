using System.IO;
using UnityEngine;

// Keeps screenshots of moments with the buddy, saved as PNG files so they last between runs
public static class MemoryManager
{
    public enum MemoryID { Hello, RockPaperScissors, MortonQuest, DundeeQuest, DejoBravisaQuest }

    public static void CaptureMemory(MemoryID id)
    {
        Texture2D shot = ScreenCapture.CaptureScreenshotAsTexture();
        File.WriteAllBytes(MemoryPath(id), shot.EncodeToPNG());
    }

    // Null when the memory was never captured
    public static Texture2D GetMemoryTexture(MemoryID id)
    {
        if (!File.Exists(MemoryPath(id)))
        {
            return null;
        }
        Texture2D mem = new Texture2D(2, 2);
        mem.LoadImage(File.ReadAllBytes(MemoryPath(id)));
        return mem;
    }

    static string MemoryPath(MemoryID id)
    {
        return Path.Combine(Application.persistentDataPath, "Memory_" + id + ".png");
    }
}
