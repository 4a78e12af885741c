/*
 * Holds one serializable dialogue line and its display options. Copy makes a shallow clone, so the
 * copy still shares eventToPerform and specificMessageBox.
 */
using UnityEngine;

[System.Serializable]
public class NPCMessage
{
    public string text;
    public bool isBuddy;
    public bool isObject;


    const float defaultReadSpeed = 0.05f;
   public float readSpeed;

    public float postPauseTime;
    public bool isEmpty;

    public NPC_Event eventToPerform;
    public bool usesPlayerVariable;
    public MessageBox specificMessageBox;

    public string animationTrigger = "default"; 
    public string idleTrigger = "default";

    public string portraitTalkAnimation = "NONE";
    public string portraitIdleAnimation = "NONE";

    public NPCMessage Copy() { return (NPCMessage)MemberwiseClone(); }
}
