/*
 * When the scene starts, compares one saved value with value and, if they are equal, switches this
 * object's dialogue chain to newNpcId through NPCDialougeCustomizer. It runs once from Start
 * instead of as a dialogue event.
 */
using UnityEngine;

public class Event_PlayerPrefConditional : MonoBehaviour {

    public enum dataType
    {
        String,
        Float,
        Integer
    }

    [SerializeField]
    private string key;
    [SerializeField]
    private dataType type;
    [SerializeField]
    private string value;
    [SerializeField]
    private int newNpcId;

    private void Start()
    {
        switch (type)
        {
            case dataType.String:
                if (ZPlayerPrefs.GetString(key).Equals(value))
                {
                    GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(newNpcId);
                }
                break;
            case dataType.Float:
                // Uses exact float equality with value parsed in the current culture, so "0.5"
                // matches only a stored 0.5.
                if (ZPlayerPrefs.GetFloat(key).Equals(float.Parse(value)))
                {
                    GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(newNpcId);
                }
                break;
            case dataType.Integer:
                // value is parsed as an int, so "3" gives 3.0f, and is compared with the key read
                // as a float. Text that is not a whole number throws.
                if (ZPlayerPrefs.GetFloat(key).Equals((float)int.Parse(value)))
                {
                    GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(newNpcId);
                }
                break;
        }

    }



}
