/*
 * Debug keyboard shortcuts, checked every frame, that edit saved progress in ZPlayerPrefs and jump
 * between scenes. With DevMode on, holding LeftControl runs the game at four times speed. Every
 * other shortcut needs RightShift held. The position reset and the scene 11 warp work regardless
 * of DevMode; the rest need DevMode. Most warps delete the stored room IDs, load a scene by build
 * index and store that index as SceneID, while DebugReset fills in default profile values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerPrefReset : MonoBehaviour {

    /// <summary>
    /// Static, so one value is shared by all instances and survives scene loads; nothing in this
    /// class sets it.
    /// </summary>
    public static bool DevMode = false;

	// Update is called once per frame
	void Update ()
    {
        // This check sits outside the RightShift gate. Pressing LeftControl speeds the game up and
        // releasing it restores normal speed, so the speed-up lasts only while the key is held.
        if (DevMode == true && Input.GetKeyDown(KeyCode.LeftControl))
        {
            // Time.timeScale scales Time.deltaTime too, so fades driven by it also run four times
            // faster.
            Time.timeScale = 4;
        }
        if (DevMode == true && Input.GetKeyUp(KeyCode.LeftControl))
        {
            Time.timeScale = 1;
        }

        // Everything below runs only while RightShift is held.
        if (Input.GetKey(KeyCode.RightShift))
        {
            //////////////////////////////////////////////////
            // RESETS //
            if (Input.GetKeyDown(KeyCode.Home))
            {
                // Removes the saved position and both room IDs, then reloads the current scene.
                ZPlayerPrefs.DeleteKey("PlayerPosition");
                ZPlayerPrefs.DeleteKey("RoomID");
                ZPlayerPrefs.DeleteKey("RoomID_2");

                // In build index 1, the inventory, fade and player objects are destroyed first,
                // then room 2 and a fixed position are written before the reload.
                if (SceneManager.GetActiveScene().buildIndex == 1)
                {

                    Destroy(Player2DInventory.Inventory.gameObject);
                    Destroy(LevelFade.fade.gameObject);
                    Destroy(Player2D.player.gameObject);
                    ZPlayerPrefs.SetInt("RoomID", 2);
                    Player2D.SavePlayerPosition(7.9f, 8.62f, 15.48f);
                }
                // Reloads by the active scene's own build index, so the reset works from any
                // scene.
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            }
            // Start Town
            if (Input.GetKey(KeyCode.Alpha1) && Input.GetKey(KeyCode.Alpha0) && Input.GetKey(KeyCode.LeftShift))
            {
                ZPlayerPrefs.DeleteKey("RoomID");
                ZPlayerPrefs.DeleteKey("RoomID_2");
                // LoadScene completes on the next frame, so the SceneID write below still runs in
                // this one.
                SceneManager.LoadScene(11);
                ZPlayerPrefs.SetInt("SceneID", 11);
            }

            if (DevMode)
            {
                if (Input.GetKeyDown(KeyCode.P))
                {
                    print(ZPlayerPrefs.GetInt("Buddy_Points"));
                }
                // Keys 6, 7 and 9 warp the same way to build indexes 9, 10 and 12.
                if (Input.GetKeyDown(KeyCode.Alpha6))
                {
                    ZPlayerPrefs.DeleteKey("RoomID");
                    ZPlayerPrefs.DeleteKey("RoomID_2");
                    SceneManager.LoadScene(9);
                    ZPlayerPrefs.SetInt("SceneID", 9);
                }
                if (Input.GetKeyDown(KeyCode.Alpha7))
                {
                    ZPlayerPrefs.DeleteKey("RoomID");
                    ZPlayerPrefs.DeleteKey("RoomID_2");
                    SceneManager.LoadScene(10);
                    ZPlayerPrefs.SetInt("SceneID", 10);
                }
                if (Input.GetKeyDown(KeyCode.Alpha9))
                {
                    ZPlayerPrefs.DeleteKey("RoomID");
                    ZPlayerPrefs.DeleteKey("RoomID_2");
                    SceneManager.LoadScene(12);
                    ZPlayerPrefs.SetInt("SceneID", 12);
                }
                if (Input.GetKeyDown(KeyCode.ScrollLock))
                {
                    // DeleteAll runs first, so every HasKey check in DebugReset fails and all
                    // defaults are written, not only the missing ones.
                    ZPlayerPrefs.DeleteAll();
                    DebugReset();
                }
                if (Input.GetKeyDown(KeyCode.Q))
                {
                    // Bumps the live counter and saves it, so the stored value matches the
                    // counter.
                    QuestController.qc.questCompleteCount++;
                    ZPlayerPrefs.SetInt("QuestsCompleted", QuestController.qc.questCompleteCount);
                }
                //////////////////////////////////////////////////
                // PARTY //
                if (PartyManager.manager != null)
                {
                    // Party slot 1 by default, slot 2 while LeftShift is also held; for example,
                    // RightShift, LeftShift and F3 swap GRIN into slot 2.
                    int partyID = 1;
                    if (Input.GetKey(KeyCode.LeftShift))
                    {
                        partyID = 2;
                    }
                    // Because of the else-if chain, only the lowest-numbered function key pressed
                    // in a frame is handled.
                    if (Input.GetKeyDown(KeyCode.F1))
                    {
                        PartyManager.manager.SwapPartyMember(partyID, FriendlyEncounterActorInfo.CharacterID.ARBOR, true);
                    }
                    else if (Input.GetKeyDown(KeyCode.F2))
                    {
                        PartyManager.manager.SwapPartyMember(partyID, FriendlyEncounterActorInfo.CharacterID.BEAN, true);
                    }
                    else if (Input.GetKeyDown(KeyCode.F3))
                    {
                        PartyManager.manager.SwapPartyMember(partyID, FriendlyEncounterActorInfo.CharacterID.GRIN, true);
                    }
                    else if (Input.GetKeyDown(KeyCode.F4))
                    {
                        PartyManager.manager.SwapPartyMember(partyID, FriendlyEncounterActorInfo.CharacterID.TOOT, true);
                    }
                    else if (Input.GetKeyDown(KeyCode.F5))
                    {
                        PartyManager.manager.SwapPartyMember(partyID, FriendlyEncounterActorInfo.CharacterID.MORTON, true);
                    }
                    else if (Input.GetKeyDown(KeyCode.F6))
                    {
                        PartyManager.manager.SwapPartyMember(partyID, FriendlyEncounterActorInfo.CharacterID.SCROOBERT, true);
                    }
                    else if (Input.GetKeyDown(KeyCode.F7))
                    {
                        PartyManager.manager.SwapPartyMember(partyID, FriendlyEncounterActorInfo.CharacterID.FRANCE, true);
                    }
                    else if (Input.GetKeyDown(KeyCode.F8))
                    {
                        PartyManager.manager.SwapPartyMember(partyID, FriendlyEncounterActorInfo.CharacterID.RUDY, true);
                    }
                    else if (Input.GetKeyDown(KeyCode.F9))
                    {
                        PartyManager.manager.SwapPartyMember(partyID, FriendlyEncounterActorInfo.CharacterID.LLOYD, true);
                    }
                    else if (Input.GetKeyDown(KeyCode.F10))
                    {
                        PartyManager.manager.SwapPartyMember(partyID, FriendlyEncounterActorInfo.CharacterID.CAULDRON, true);
                    }
                    else if (Input.GetKeyDown(KeyCode.F11))
                    {
                        PartyManager.manager.SwapPartyMember(partyID, FriendlyEncounterActorInfo.CharacterID.PHONEY, true);
                    }
                    else if (Input.GetKeyDown(KeyCode.F12))
                    {
                        PartyManager.manager.SwapPartyMember(partyID, FriendlyEncounterActorInfo.CharacterID.DEJOBRAVISA, true);
                    }
                }
                // Only during a battle, because currentEncounter is read inside.
                if (EncounterController.BattleInitiated)
                {
                    if(Input.GetKeyDown(KeyCode.K))
                    {
                        // Sets every enemy in the current encounter to 500 health.
                        List<EnemyEncounterActor> e = EncounterController.currentEncounter.GetAllEnemyActors();
                        foreach(EnemyEncounterActor i in e)
                        {
                            i.SetHealth(500);
                        }
                    }
                }
                //////////////////////////////////////////////////
                // ISLA //
                if (Input.GetKeyDown(KeyCode.I))
                {
                    // Skipped when no manager instance is set.
                    if (IslaProgressManager.manager != null)
                    {
                        IslaProgressManager.manager.AddBaby();
                    }
                }
                //////////////////////////////////////////////////
                // PLAYER STATE // 
                if (Input.GetKeyDown(KeyCode.Insert))
                {
                    // DebugReset runs first so the profile defaults exist. Then section 2 is
                    // stored and the position and second room ID are removed, while RoomID stays.
                    // SceneID is set to 4, but no scene is loaded here.
                    DebugReset();
                    ZPlayerPrefs.SetInt("GameSection", 2);
                    ZPlayerPrefs.DeleteKey("PlayerPosition");
                    ZPlayerPrefs.DeleteKey("RoomID_2");

                    if (SceneManager.GetActiveScene().buildIndex == 1)
                    {
                        // A fixed position is written only in build index 1.
                        Player2D.SavePlayerPosition(7.89f, 8.7f, 15f);
                    }
                    ZPlayerPrefs.SetInt("SceneID", 4);
                }
                // BUDDY POINTS
                if (Input.GetKeyDown(KeyCode.U))
                {
                    // Three presets overwrite the stored buddy points: U gives 21, LeftBracket
                    // gives -10 and O gives 10.
                    ZPlayerPrefs.SetInt("Buddy_Points", 21);
                }
                if (Input.GetKeyDown(KeyCode.LeftBracket))
                {
                    ZPlayerPrefs.SetInt("Buddy_Points", -10);
                }
                if (Input.GetKeyDown(KeyCode.O))
                {
                    ZPlayerPrefs.SetInt("Buddy_Points", 10);
                }
                //////////////////////////////////////////////////
                // LOCATION WARP //
                // Level 1
                if (Input.GetKeyDown(KeyCode.Alpha1))
                {
                    ZPlayerPrefs.DeleteKey("RoomID");
                    ZPlayerPrefs.DeleteKey("RoomID_2");
                    SceneManager.LoadScene(3);
                    ZPlayerPrefs.SetInt("SceneID", 3);
                }
                // Level 2
                if (Input.GetKeyDown(KeyCode.Alpha2))
                {
                    ZPlayerPrefs.DeleteKey("RoomID");
                    ZPlayerPrefs.DeleteKey("RoomID_2");
                    SceneManager.LoadScene(4);
                    ZPlayerPrefs.SetInt("SceneID", 4);
                }
                // Level 3
                if (Input.GetKeyDown(KeyCode.Alpha3))
                {
                    ZPlayerPrefs.DeleteKey("RoomID");
                    ZPlayerPrefs.DeleteKey("RoomID_2");
                    SceneManager.LoadScene(6);
                    ZPlayerPrefs.SetInt("SceneID", 6);
                }
                // Level 4
                if (Input.GetKeyDown(KeyCode.Alpha4))
                {
                    ZPlayerPrefs.DeleteKey("RoomID");
                    ZPlayerPrefs.DeleteKey("RoomID_2");
                    SceneManager.LoadScene(7);
                    ZPlayerPrefs.SetInt("SceneID", 7);
                }
                // Final
                if (Input.GetKeyDown(KeyCode.Alpha5))
                {
                    ZPlayerPrefs.DeleteKey("RoomID");
                    ZPlayerPrefs.DeleteKey("RoomID_2");
                    SceneManager.LoadScene(8);
                    ZPlayerPrefs.SetInt("SceneID", 8);
                }
                //////////////////////////////////////////////////
                // MISC //
                // FILL PARTY EQUIPMENT //
                if (Input.GetKeyDown(KeyCode.End) && PartyManager.manager != null)
                {
                    PartyManager.AddAllEquipment();
                }
                // FULL HEAL ALL //
                if (Input.GetKeyDown(KeyCode.PageUp) && PartyManager.manager != null)
                {
                    PartyManager.HealAll();
                }
            }
        }
    }

    /// <summary>
    /// Fills in default profile values. Most keys are written only when absent, so an existing
    /// profile keeps its values, but Player_Greet, Player_Greeting and Player_Move are overwritten
    /// on every call.
    /// </summary>
    void DebugReset()
    {
        if (!ZPlayerPrefs.HasKey("Player_Name"))
        {
            ZPlayerPrefs.SetString("Player_Name", "Robin");
        }
        if (!ZPlayerPrefs.HasKey("Buddy_Name"))
        {
            ZPlayerPrefs.SetString("Buddy_Name", "Quill");
        }
        ZPlayerPrefs.SetString("Player_Greet", "hello");
        if (!ZPlayerPrefs.HasKey("Player_Color"))
        {
            ZPlayerPrefs.SetString("Player_Color", "blue");
        }
        if (!ZPlayerPrefs.HasKey("Player_Season"))
        {
            ZPlayerPrefs.SetString("Player_Season", "spring");
        }
        ZPlayerPrefs.SetString("Player_Greeting", "hey");
        if (!ZPlayerPrefs.HasKey("Player_Month"))
        {
            ZPlayerPrefs.SetString("Player_Month", "april");
        }
        if (!ZPlayerPrefs.HasKey("Player_Animal"))
        {
            ZPlayerPrefs.SetString("Player_Animal", "ostrich");
        }
        if (!ZPlayerPrefs.HasKey("Animal_Name"))
        {
            ZPlayerPrefs.SetString("Animal_Name", "Ollie");
        }
        if (!ZPlayerPrefs.HasKey("Player_Friend"))
        {
            ZPlayerPrefs.SetString("Player_Friend", "Sam");
        }
        if (!ZPlayerPrefs.HasKey("Player_MoveType"))
        {
            ZPlayerPrefs.SetString("Player_MoveType", "mage");
        }
        ZPlayerPrefs.SetString("Player_Move", "BASIC MOVE");
        if (!ZPlayerPrefs.HasKey("Buddy_BirthMonth"))
        {
            // Buddy_BirthMonth 11, Buddy_BirthDay 22 and Player_Day 21 are stored as ints, unlike
            // the string keys above.
            ZPlayerPrefs.SetInt("Buddy_BirthMonth", 11);
        }
        if (!ZPlayerPrefs.HasKey("Buddy_BirthDay"))
        {
            ZPlayerPrefs.SetInt("Buddy_BirthDay", 22);
        }
        if (!ZPlayerPrefs.HasKey("Player_Day"))
        {
            ZPlayerPrefs.SetInt("Player_Day", 21);
        }
    }
}
