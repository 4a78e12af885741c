/*
 * Writes value under key as a string, float or integer, or deletes key when delete is set, then
 * ends.
 */
using UnityEngine;

public class Event_SetPlayerPref : NPC_Event
{

    public enum dataType
    {
        String,
        Float,
        Integer
    }

    [SerializeField]
    public string key;
    [SerializeField]
    public dataType type;
    [SerializeField]
    private string value;
    [SerializeField]
    public bool delete;

    public override void DoEvent()
    {
        if (delete)
        {
            ZPlayerPrefs.DeleteKey(key);
        }else
        {
            switch (type)
            {
                case dataType.String:
                    ZPlayerPrefs.SetString(key, value);
                    break;
                case dataType.Float:
                    // value is parsed when the event runs, so text that does not parse as the
                    // chosen type throws before EndEvent.
                    ZPlayerPrefs.SetFloat(key, float.Parse(value));
                    break;
                case dataType.Integer:
                    ZPlayerPrefs.SetInt(key, int.Parse(value));
                    break;
            }


        }


        EndEvent();
    }
}
