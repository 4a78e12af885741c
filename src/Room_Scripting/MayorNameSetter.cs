using UnityEngine;

public class MayorNameSetter : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if(ZPlayerPrefs.HasKey("Player_Friend"))
        {
            // Falls back to "PALCHUM" when no friend name was saved. The name is always shown in
            // upper case.
            GetComponent<TextMesh>().text = ZPlayerPrefs.GetString("Player_Friend").ToUpper();
        }
        else
        {
            GetComponent<TextMesh>().text = "PALCHUM";
        }
    }
}
