using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The collectables live in the Documents folder Mono gives (its $HOME, read at the process's start); each test clears the game's folder there.
public class CollectableTests : IDisposable
{
    static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Buddy Simulator 1984");

    public CollectableTests() { Dispose(); }

    public void Dispose() { if (Directory.Exists(Folder)) Directory.Delete(Folder, true); }

    static void LoadManager()
    {
        Host.RegisterScene(1, "The Hub", () => new GameObject("CollectableManager").AddComponent<CollectableManager>());
        Host.LoadScene(1);
        Host.Step(Game.Frame);
    }

    [Fact]
    public void StartLaysOutTheInvalidFoldersAndDecryptsTheUnlockedOnes()
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        ZPlayerPrefs.SetInt("Unlocked_3", 1);
        LoadManager();
        LoadManager();

        Assert.Equal(20, Directory.GetDirectories(Folder, "* INVALID DATA").Length);
        Assert.True(File.Exists(Path.Combine(Folder, "[A] INVALID DATA", "INVALID DATA")));
        Assert.False(Directory.Exists(Path.Combine(Folder, "[D] INVALID DATA")));
        Assert.Equal(new[] { "D.bat" }, Directory.GetFiles(Path.Combine(Folder, "[D] DATA FOUND")).Select(Path.GetFileName));
        Assert.Contains("FILE D OF 21", File.ReadAllText(Path.Combine(Folder, "[D] DATA FOUND", "D.bat")));
        Assert.Empty(Host.Errors);
    }
}
