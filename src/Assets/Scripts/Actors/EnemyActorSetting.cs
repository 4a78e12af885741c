/*
 * Serializable settings for one encounter enemy: the actor object, its battle slot, and its leave
 * messages.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EnemyActorSetting
{
    public enum BATTLE_POSITION
    {
        Front_Front,
        Front_Middle,
        Front_Back,
        Back_Front,
        Back_Back
    }

    public GameObject actorInstance;
    public BATTLE_POSITION position;
    public List<NPCMessage> leaveMessage;
}
