/*
 * Manages unlockable files in a folder under the user's Documents. Start builds a 21-entry table
 * keyed 0 to 20, creates a placeholder "INVALID DATA" folder for each letter not yet unlocked, and
 * runs decryption again for saved unlocks. Unlock shows a found-file message and saves an
 * "Unlocked_" flag. It then copies the matching encrypted file from StreamingAssets into a "DATA
 * FOUND" folder, decrypts it there with SharpAESCrypt and removes the placeholder folder. Encrypt
 * and Shuffle produce the numbered encrypted files from a folder of plain ones.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SharpAESCrypt;

/// <summary>
/// Names tied to one collectable: the encrypted source in StreamingAssets, the decrypted output,
/// the placeholder folder, and the folder created on unlock.
/// </summary>
internal class CollectableData
{
    public string originalFileName;

    public string decryptedFileName;

    public string targetFolder;

    public string newFolderName;
}

public class CollectableManager : MonoBehaviour
{

    /// <summary>
    /// Static, so all instances share one table and each BuildCollectables call replaces it. Keys
    /// are fileNumber - 1.
    /// </summary>
    private static Dictionary<int, CollectableData> collectableData;

    /// <summary>
    /// Set by the last instance to run Awake.
    /// </summary>
    public static CollectableManager manager;

    private void Awake()
    {
        manager = this;
    }

    private void Start()
    {
        // Awake on this same object runs first and sets manager.
        if (manager != null)
        {
            // The table must exist before the folder and unlock checks below look up entries.
            BuildCollectables();

            CreateCollectablesFolders();

            CheckUnlocked();
        }
    }

    void BuildCollectables()
    {
        collectableData = new Dictionary<int, CollectableData>();

        AddCollectable(1, "A");

        AddCollectable(2, "B");

        AddCollectable(3, "C");

        AddCollectable(4, "D");

        AddCollectable(5, "E");

        AddCollectable(6, "F");

        AddCollectable(7, "G");

        AddCollectable(8, "H");

        AddCollectable(9, "I");

        AddCollectable(10, "J");

        AddCollectable(11, "K");

        AddCollectable(12, "L");

        AddCollectable(13, "M");

        AddCollectable(14, "N");

        AddCollectable(15, "O");

        AddCollectable(16, "P");

        AddCollectable(17, "Q");

        AddCollectable(18, "R");

        AddCollectable(19, "S");


        AddCollectable(20, "T");

        AddCollectable(21, "U");

    }

    void AddCollectable(int fileNumber, string letter)
    {
        CollectableData data = new CollectableData();

        // Example: (12, "L") gives "00012", "L.bat", "[L] INVALID DATA" and "[L] DATA FOUND" under
        // key 11. The "000" prefix is not padding, so numbers from 10 up get five digits.
        data.originalFileName = "000" + fileNumber.ToString();
        data.decryptedFileName = letter + ".bat";
        data.targetFolder = "[" + letter + "] INVALID DATA";
        data.newFolderName = "[" + letter + "] DATA FOUND";

        // Indexer assignment, so a repeated number overwrites its entry instead of throwing.
        collectableData[fileNumber - 1] = data;
    }


    string GetCollectableDirectory()
    {
        // CreateCollectablesFolders builds the same path inline.
        string path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments),
            "Buddy Simulator 1984");

        return path;
    }


    /// <summary>
    /// index is the 0-based table key; a key outside 0 to 20 throws KeyNotFoundException at the
    /// lookup below.
    /// </summary>
    public void Unlock(int index)
    {
        List<NPCMessage> messages = new List<NPCMessage>();

        NPCMessage message = new NPCMessage();
        // Takes the first localized line and inserts the placeholder folder's name.
        message.text = LocalizationManager.GetTextList(0, "Digging", "File Found Response", 0)[0].
            Replace("[FILE NAME]", collectableData[index].targetFolder);

        message.readSpeed = 0;
        message.postPauseTime = 5;
        message.isObject = true;

        messages.Add(message);



        // Without an NPC component the message is skipped, but the unlock still goes ahead.
        if (GetComponent<NPC>() != null)
        {
            GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().messageWaiter = null;

            GetComponent<NPC>().ReplaceDialouge(messages);
       

            GetComponent<NPC>().InitiateDialouge(false, true);

           
        }



        // The flag is saved before any file work, so it stays set even if decryption throws, and
        // CheckUnlocked reads it on later starts.
        ZPlayerPrefs.SetInt("Unlocked_" + index, 1);

        DecryptFile(index);

        SteamAchievementUnlock.UnlockAchievement(SteamAchievementUnlock.Achievement.COLLECTABLE);
    }


    private void DecryptFile(int index)
    {
        CollectableData data = collectableData[index];

        string originalFilePath = Path.Combine(Application.streamingAssetsPath, data.originalFileName);

        string newDirectory = Path.Combine(GetCollectableDirectory(), data.newFolderName);
        // CreateDirectory does nothing when the folder already exists.
        Directory.CreateDirectory(newDirectory);


        // Decryption reads from this copy, and the copy is deleted afterwards, leaving only the
        // letter's .bat in the found folder.
        File.Copy(originalFilePath, Path.Combine(newDirectory, data.originalFileName));


        SharpAESCrypt.SharpAESCrypt.Decrypt("Molasses", Path.Combine(newDirectory, data.originalFileName),
            Path.Combine(newDirectory, data.decryptedFileName), false, 1);


        File.Delete(Path.Combine(newDirectory, data.originalFileName));

        string targetDirectory = Path.Combine(GetCollectableDirectory(), data.targetFolder);

        if (Directory.Exists(targetDirectory))
        {
            DirectoryInfo info = new DirectoryInfo(targetDirectory);

            // Directory.Delete without recursion needs an empty folder, so the files are removed
            // first; a subfolder would still make it throw.
            foreach (FileInfo file in info.GetFiles())
            {
                file.Delete();
            }

            Directory.Delete(targetDirectory);
        }
    }


    private void CheckUnlocked()
    {
        // Walks keys 0 to Count - 1, matching the 0-based keys from AddCollectable.
        for(int i = 0; i < collectableData.Count; i++)
        {
            if (ZPlayerPrefs.GetInt("Unlocked_" + i) == 1)
            {
                // Decrypts again when no directory named after originalFileName, such as "0003",
                // exists under the collectables folder.
                if (!Directory.Exists(Path.Combine(GetCollectableDirectory(), collectableData[i].originalFileName)))
                {
                    
                    DecryptFile(i);
                }
            }
        }
    }

    void Encrypt()
    {
     

        // Two levels above StreamingAssets, which in the editor is the project folder. Reads from
        // Encryptables/Decrypted and writes to Encryptables/Encrypted.
        string decryptedDirectory = Path.Combine(Directory.GetParent(Directory.GetParent(Application.streamingAssetsPath).FullName).FullName, "Encryptables");
        decryptedDirectory = Path.Combine(decryptedDirectory, "Decrypted");

        print(decryptedDirectory);

        string encryptedDirectory = Path.Combine(Directory.GetParent(Directory.GetParent
            (Application.streamingAssetsPath).FullName).FullName, "Encryptables");
        encryptedDirectory = Path.Combine(encryptedDirectory, "Encrypted");

        string[] files = Directory.GetFiles(decryptedDirectory);
        // Because the list is shuffled before numbering, which source file gets which number
        // changes on each run.
        Shuffle(files);
        int count = 1;
        foreach (string file in files)
        {
            // Any path containing "meta", Unity .meta files included, is skipped and uses no
            // number.
            if (!file.Contains("meta"))
            {
                print("ENCRYPTED:" + file + " to " + "000"+ count);

                // Outputs are named "0001", "0002" and so on, the same names AddCollectable gives
                // originalFileName for each number.
                SharpAESCrypt.SharpAESCrypt.Encrypt("Molasses", file, Path.Combine(encryptedDirectory, "000" + count), 1);

                count++;
            }
        }
    }

    public void Shuffle(string[] files)
    {
        // Works in place: each position i is swapped with a random position anywhere in the array,
        // possibly i itself.
        for (int i = 0; i < files.Length; i++)
        {
            int rand = Random.Range(0, files.Length);

            string temp = files[rand];

            files[rand] = files[i];

            files[i] = temp;

        }
    }

    private bool UnlockedLetter(string folder)
    {
        // Returns the saved flag of the first entry whose targetFolder matches; an unknown folder
        // name gives false.
        foreach (KeyValuePair<int, CollectableData> item in collectableData)
        {
            if (item.Value.targetFolder == folder)
            {
               
               return ZPlayerPrefs.GetInt("Unlocked_" + item.Key) == 1;
            }            
        }

        return false;
    }

    /// <summary>
    /// Copies the encrypted source into a file named "INVALID DATA" inside the placeholder folder,
    /// then rewrites that file without its first line.
    /// </summary>
    private void PlaceCorruptedFile(string directory)
    {
        foreach (KeyValuePair<int,CollectableData> item in collectableData)
        {
            if (item.Value.targetFolder == directory)
            {
                
                string path = Path.Combine(Application.streamingAssetsPath, item.Value.originalFileName);

                string targetDir = Path.Combine(GetCollectableDirectory(), directory);
                targetDir = Path.Combine(targetDir, "INVALID DATA");

                // Called only right after its folder is created, so this destination does not yet
                // exist.
                File.Copy(path, targetDir);

                string[] lines = File.ReadAllLines(targetDir);

                List<string> change = new List<string>();

                foreach (string line in lines)
                {
                    change.Add(line);
                }

                // An empty file makes RemoveAt(0) throw ArgumentOutOfRangeException.
                change.RemoveAt(0);

                File.WriteAllLines(targetDir, change.ToArray());

            }
        }
    }

    /// <summary>
    /// For each letter from A to U, a missing placeholder folder is created and filled only when
    /// that letter is not unlocked. Existing folders are left untouched, and unlocked letters never
    /// get theirs back.
    /// </summary>
    private void CreateCollectablesFolders()
    {
        string path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments),
            "Buddy Simulator 1984");

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        if (!Directory.Exists(Path.Combine(path, "[A] INVALID DATA")))
        {

            if (!UnlockedLetter("[A] INVALID DATA"))
            {
                Directory.CreateDirectory(Path.Combine(path, "[A] INVALID DATA"));

                PlaceCorruptedFile("[A] INVALID DATA");
            }
        }

        if (!Directory.Exists(Path.Combine(path, "[B] INVALID DATA")))
        {
            if (!UnlockedLetter("[B] INVALID DATA"))
            {
                Directory.CreateDirectory(Path.Combine(path, "[B] INVALID DATA"));

                PlaceCorruptedFile("[B] INVALID DATA");
            }
        }

        if (!Directory.Exists(Path.Combine(path, "[C] INVALID DATA")))
        {
            if (!UnlockedLetter("[C] INVALID DATA"))
            {
                Directory.CreateDirectory(Path.Combine(path, "[C] INVALID DATA"));

                

                PlaceCorruptedFile("[C] INVALID DATA");
            }
        }

        if (!Directory.Exists(Path.Combine(path, "[D] INVALID DATA")))
        {
            if (!UnlockedLetter("[D] INVALID DATA"))
            {
                Directory.CreateDirectory(Path.Combine(path, "[D] INVALID DATA"));

                PlaceCorruptedFile("[D] INVALID DATA");
            }
        }

        if (!Directory.Exists(Path.Combine(path, "[E] INVALID DATA")))
        {
            if (!UnlockedLetter("[E] INVALID DATA"))
            {
                Directory.CreateDirectory(Path.Combine(path, "[E] INVALID DATA"));

                PlaceCorruptedFile("[E] INVALID DATA");
            }
        }

        if (!Directory.Exists(Path.Combine(path, "[F] INVALID DATA")))
        {
            if (!UnlockedLetter("[F] INVALID DATA"))
            {
                Directory.CreateDirectory(Path.Combine(path, "[F] INVALID DATA"));

                PlaceCorruptedFile("[F] INVALID DATA");
            }
        }

        if (!Directory.Exists(Path.Combine(path, "[G] INVALID DATA")))
        {
            if (!UnlockedLetter("[G] INVALID DATA"))
            {
                Directory.CreateDirectory(Path.Combine(path, "[G] INVALID DATA"));

                PlaceCorruptedFile("[G] INVALID DATA");
            }
        }

        if (!Directory.Exists(Path.Combine(path, "[H] INVALID DATA")))
        {
            if (!UnlockedLetter("[H] INVALID DATA"))
            {
                Directory.CreateDirectory(Path.Combine(path, "[H] INVALID DATA"));

                PlaceCorruptedFile("[H] INVALID DATA");
            }
        }

        if (!Directory.Exists(Path.Combine(path, "[I] INVALID DATA")))
        {
            if (!UnlockedLetter("[I] INVALID DATA"))
            {
                Directory.CreateDirectory(Path.Combine(path, "[I] INVALID DATA"));

                PlaceCorruptedFile("[I] INVALID DATA");
            }
        }

        if (!Directory.Exists(Path.Combine(path, "[J] INVALID DATA")))
        {
            if (!UnlockedLetter("[J] INVALID DATA"))
            {
                Directory.CreateDirectory(Path.Combine(path, "[J] INVALID DATA"));

                PlaceCorruptedFile("[J] INVALID DATA");
            }
        }

        if (!Directory.Exists(Path.Combine(path, "[K] INVALID DATA")))
        {
            if (!UnlockedLetter("[K] INVALID DATA"))
            {
                Directory.CreateDirectory(Path.Combine(path, "[K] INVALID DATA"));

                PlaceCorruptedFile("[K] INVALID DATA");
            }
        }

        if (!Directory.Exists(Path.Combine(path, "[L] INVALID DATA")))
        {
            if (!UnlockedLetter("[L] INVALID DATA"))
            {
                Directory.CreateDirectory(Path.Combine(path, "[L] INVALID DATA"));

                PlaceCorruptedFile("[L] INVALID DATA");
            }
        }

        if (!Directory.Exists(Path.Combine(path, "[M] INVALID DATA")))
        {
            if (!UnlockedLetter("[M] INVALID DATA"))
            {
                Directory.CreateDirectory(Path.Combine(path, "[M] INVALID DATA"));

                PlaceCorruptedFile("[M] INVALID DATA");
            }
        }

        if (!Directory.Exists(Path.Combine(path, "[N] INVALID DATA")))
        {
            if (!UnlockedLetter("[N] INVALID DATA"))
            {
                Directory.CreateDirectory(Path.Combine(path, "[N] INVALID DATA"));

                PlaceCorruptedFile("[N] INVALID DATA");
            }
        }

        if (!Directory.Exists(Path.Combine(path, "[O] INVALID DATA")))
        {
            if (!UnlockedLetter("[O] INVALID DATA"))
            {
                Directory.CreateDirectory(Path.Combine(path, "[O] INVALID DATA"));

                PlaceCorruptedFile("[O] INVALID DATA");
            }
        }

        if (!Directory.Exists(Path.Combine(path, "[P] INVALID DATA")))
        {
            if (!UnlockedLetter("[P] INVALID DATA"))
            {
                Directory.CreateDirectory(Path.Combine(path, "[P] INVALID DATA"));

                PlaceCorruptedFile("[P] INVALID DATA");
            }
        }

        if (!Directory.Exists(Path.Combine(path, "[Q] INVALID DATA")))
        {
            if (!UnlockedLetter("[Q] INVALID DATA"))
            {
                Directory.CreateDirectory(Path.Combine(path, "[Q] INVALID DATA"));

                PlaceCorruptedFile("[Q] INVALID DATA");
            }
        }

        if (!Directory.Exists(Path.Combine(path, "[R] INVALID DATA")))
        {
            if (!UnlockedLetter("[R] INVALID DATA"))
            {
                Directory.CreateDirectory(Path.Combine(path, "[R] INVALID DATA"));

                PlaceCorruptedFile("[R] INVALID DATA");
            }
        }

        if (!Directory.Exists(Path.Combine(path, "[S] INVALID DATA")))
        {
            if (!UnlockedLetter("[S] INVALID DATA"))
            {
                Directory.CreateDirectory(Path.Combine(path, "[S] INVALID DATA"));

                PlaceCorruptedFile("[S] INVALID DATA");
            }
        }

        if (!Directory.Exists(Path.Combine(path, "[T] INVALID DATA")))
        {
            if (!UnlockedLetter("[T] INVALID DATA"))
            {
                Directory.CreateDirectory(Path.Combine(path, "[T] INVALID DATA"));

                PlaceCorruptedFile("[T] INVALID DATA");
            }
        }

        // U is key 20, the last entry BuildCollectables registers.
        if (!Directory.Exists(Path.Combine(path, "[U] INVALID DATA")))
        {
            if (!UnlockedLetter("[U] INVALID DATA"))
            {
                Directory.CreateDirectory(Path.Combine(path, "[U] INVALID DATA"));

                PlaceCorruptedFile("[U] INVALID DATA");
            }
        }


    }
}
