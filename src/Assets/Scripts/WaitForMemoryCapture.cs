/*
 * Watches a TextMesh each frame. The first time its text matches targetString, it captures the
 * memory with this id. Before comparing, the text is lowercased, newlines become spaces and it is
 * trimmed, and [PLAYER] in the target is the saved player name.
 */
using UnityEngine;

public class WaitForMemoryCapture : MonoBehaviour
{

    [SerializeField]
    private MemoryManager.MemoryID id;
    [SerializeField]
    private TextMesh targetText;
    [SerializeField]
    private string targetString;

    private bool captured;

    void Start()
    {
        targetString = targetString.Replace("[PLAYER]", ZPlayerPrefs.GetString("Player_Name"));
    }

    void Update()
    {
        if (!captured && targetText.text.ToLower().Replace('\n',' ').Trim() == targetString.ToLower().Trim())
        {
            print("TOOK SCREENSHOT FOR " + id);
            captured = true;
            MemoryManager.CaptureMemory(id);
        }
    }

}
