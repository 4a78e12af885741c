/*
 * Keeps one room active at startup. Awake numbers each room by its list position, deactivates them
 * all, then reactivates the room saved under "RoomID_2", or the first room when none is saved.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoomManager2_5 : MonoBehaviour
{
    [SerializeField]
    List<CameraController> rooms;

    [SerializeField]
    bool ignoreLoad;


    public static RoomManager2_5 manager;

    private void Awake()
    {
        manager = this;

        SecureSaveSetup.Unlock();

        for (int i = 0; i < rooms.Count; i++)
        {
            rooms[i].gameObject.SetActive(false);
            rooms[i].roomID = i;
        }

        if (ZPlayerPrefs.HasKey("RoomID_2"))
        {
            int roomID = ZPlayerPrefs.GetInt("RoomID_2");

            // Saved IDs are list positions, so the value must be a valid index into rooms.
            rooms[roomID].gameObject.SetActive(true);

        }
        else
        {
            rooms[0].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Leaves every room inactive.
    /// </summary>
    public void HideAll()
    {
        for (int i = 0; i < rooms.Count; i++)
        {
            rooms[i].gameObject.SetActive(false);
        }
    }
}
