/*
 * Activates this object's children in order, each after the next wait in waitTimers, and starts
 * endGlitchNPC's dialogue after the last wait.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlitchIslandController : MonoBehaviour {
    [SerializeField] List<float> waitTimers;
    float curTimer;
    int curIndex;

    [SerializeField] NPC endGlitchNPC;

    // Use this for initialization
    void Start() {
        curTimer = waitTimers[0];
    }

    // Update is called once per frame
    void Update() {
        
        if (curTimer > 0) {
            curTimer -= Time.deltaTime;
            if (curTimer <= 0) {
                this.transform.GetChild(curIndex).gameObject.SetActive(true);
                // Waits are consumed from the front while curIndex tracks the child. With waits 2
                // and 3, child 0 appears at 2 s, then child 1 and the dialogue at 5 s. curTimer
                // then stays at or below zero, so nothing repeats.
                waitTimers.RemoveAt(0);
                if (waitTimers.Count > 0) {
                    curTimer = waitTimers[0];
                } else {
                    endGlitchNPC.InitiateDialouge(false, true);
                }
                curIndex++;
            }
        }
    }
}
