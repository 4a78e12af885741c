/*
 * Runs an endless-hallway sequence. Once the player walks 10 units into the room, the room is
 * hidden and this object's child cells form a corridor that is moved along z so it never ends.
 * Holding forward or back for half a second raises a distance counter. Past half of
 * targetDistance, the floor glitch and wall shake grow with that counter. Reaching targetDistance
 * sets finished: a door then shows on the farthest cell, cells keep wrapping, and leaving the
 * corridor hands over to the fake house. Standing still for 10 seconds instead starts the reset
 * NPC and turns this object off.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using Kino;

public class MayorHallwayGlitch : MonoBehaviour {

    [SerializeField] private float targetDistance;
    [SerializeField] private GameObject originalRoom;
    [SerializeField] private float maxFloorShakeIntensity;
    [SerializeField] private float maxWallShakeIntensity;
    [SerializeField] private float progressionSpeed;
    private float currentDistance;
    private float highestDistance;
    private float forwardTimer;
    private float backTimer;
    private bool endless;
    private bool finished;
    [SerializeField] private List<Transform> cells;
    [SerializeField] private GameObject fakeHouse;
    [SerializeField] private NPC hallwayNPC;
    [SerializeField] private NPC resetNPC;
    private bool shakingEnabled = true;
    private float standStillTimer;
    [SerializeField] private float zOffset;
    [SerializeField] private float doorResetDistance = 10f;
    private float currentWallShakeIntensity;

    // Use this for initialization
    void Start () {

        // cells is rebuilt from the direct children, so any list set in the Inspector is
        // discarded.
        cells = new List<Transform>();

        foreach (Transform t in transform) {

            cells.Add(t);
        }

        // Sorting by world z puts the lowest-z cell at index 0 and the highest at the last index;
        // every later move relies on this order and re-sorts after changing positions.
        cells.Sort(SortByZ);

        Camera.main.backgroundColor = new Color(0.098f, 0.098f, 0.098f);
	}
    private static int SortByZ(Transform p1, Transform p2) {

        return p1.position.z.CompareTo(p2.position.z);
    }
	// Update is called once per frame
	void Update () {
		if(endless == false) {

            // Local z of 10 marks the entry point; setting endless stops this check, so the switch
            // happens a single time.
            if(Player2_5D.player.transform.localPosition.z >= 10) {

                originalRoom.gameObject.SetActive(false);
                endless = true;

                foreach (Transform t in transform) {

                    t.gameObject.SetActive(true);
                }

                // endless must already be true here, or UpdateCells returns right after sorting;
                // true moves the lowest-z cell ahead of the highest one.
                UpdateCells(true);

                hallwayNPC.InitiateDialouge(false, true);
                PartyManager.DisableUI();
            }
        }

        // Movement, shaking and the idle timeout run only while the hallway NPC's dialogue is not
        // running.
        if(endless == true && hallwayNPC.initiated == false) {

            if (Player2_5D.player.isMoving == false) {

                standStillTimer = standStillTimer + Time.deltaTime;
            }else {

                standStillTimer = 0f;
            }

            // Ten seconds without movement ends the sequence, and deactivating this object stops
            // Update.
            if (standStillTimer >= 10f) {

                resetNPC.InitiateDialouge(false, true);
                PartyManager.EnableUI();
                gameObject.SetActive(false);
            }

            if(Input.GetKey(KeyCode.W) == true || Input.GetKey(KeyCode.UpArrow) == true) {

                // A key must be held for 0.5 s before progress counts; after that, distance and
                // shake advance every frame it stays down. Releasing both forward keys resets the
                // timer.
                if(forwardTimer >= 0.5f) {

                    UpdateDistance();
                    UpdateFloorShake();
                }else {

                    forwardTimer = forwardTimer + Time.deltaTime;
                }
                

            }else if(Input.GetKey(KeyCode.W) == false && Input.GetKey(KeyCode.UpArrow) == false) {

                forwardTimer = 0f;

                // Moving backward advances the distance too, with its own hold timer.
                if (Input.GetKey(KeyCode.S) == true || Input.GetKey(KeyCode.DownArrow) == true) { 

                    if (backTimer >= 0.5f) {

                        UpdateDistance();
                        UpdateFloorShake();

                    } else {

                        backTimer = backTimer + Time.deltaTime;
                    }
                }else if (Input.GetKey(KeyCode.S) == false && Input.GetKey(KeyCode.DownArrow) == false) {

                    backTimer = 0f;

                }

                
            }

            // Once above zero, wall shake is restarted each frame on children 0 and 1 of every
            // cell, so both need an ObjectShaker.
            foreach (Transform t in cells) {

                if (currentWallShakeIntensity > 0f) {

                    t.transform.GetChild(0).GetComponent<ObjectShaker>().InitiateShake(currentWallShakeIntensity, false);
                    t.transform.GetChild(1).GetComponent<ObjectShaker>().InitiateShake(currentWallShakeIntensity, false);
                }

            }
        }

        if(finished == true) {

            // After finishing, when the farthest cell's door (child 4) is more than
            // doorResetDistance away in z, it is hidden, the next cell's door is shown, and the
            // farthest cell jumps zOffset behind the nearest. Re-sorting then makes the old
            // second-to-last cell the farthest.
            if(Mathf.Abs(cells[cells.Count - 1].GetChild(4).transform.position.z - Player2_5D.player.transform.position.z) > doorResetDistance) {

                cells[cells.Count - 1].GetChild(4).gameObject.SetActive(false);
                cells[cells.Count - 2].GetChild(4).gameObject.SetActive(transform);
                cells[cells.Count - 1].transform.position = cells[0].transform.position - new Vector3(0f, 0f, zOffset);

                cells.Sort(SortByZ);
            }

            // Straying over 20 units in x from the farthest cell, or standing at least 9.5 units
            // past it in z, shows the fake house and deactivates this object.
            if(Mathf.Abs(Player2_5D.player.transform.position.x - cells[cells.Count - 1].transform.position.x) > 20f || Player2_5D.player.transform.position.z > cells[cells.Count - 1].transform.position.z && Mathf.Abs(Player2_5D.player.transform.position.z - cells[cells.Count - 1].transform.position.z) >= 9.5f) {

                fakeHouse.gameObject.SetActive(true);
                gameObject.SetActive(false);
            }
        }
	}

    /// <summary>
    /// Once finished, this only shows the door on the farthest cell. Before that it wraps one cell:
    /// moveUp puts the lowest-z cell zOffset ahead of the highest, otherwise the highest goes
    /// zOffset behind the lowest.
    /// </summary>
    public void UpdateCells(bool moveUp) {

        if (finished == true) {

            cells.Sort(SortByZ);

                cells[cells.Count - 1].GetChild(4).gameObject.SetActive(true);
            
        }

        if (finished == false) {
            cells.Sort(SortByZ);

            if (endless == false) {

                return;
            }

            if (moveUp == false) {

                cells[cells.Count - 1].transform.position = cells[0].transform.position - new Vector3(0f, 0f, zOffset);

            } else {

                if (finished == false) {

                    cells[0].transform.position = cells[cells.Count - 1].transform.position + new Vector3(0f, 0f, zOffset);
                }

            }
        }
    }

    /// <summary>
    /// Each call adds deltaTime times progressionSpeed until currentDistance reaches
    /// targetDistance; the call after that sets finished.
    /// </summary>
    private void UpdateDistance() {

        if (hallwayNPC.initiated == true) { return; }

        if (currentDistance >= targetDistance) {

            if (finished == false) {

                finished = true;
            }
        } else {

            currentDistance = currentDistance + (Time.deltaTime * progressionSpeed);
        }
    }

    private void UpdateFloorShake() {

        if (shakingEnabled == false) { return; }
        if (hallwayNPC.initiated == true) { return; }

        // Shake uses (distance - target/2) / target, which is only 0.5 at the target, so it tops
        // out near half its maximum. Example: target 100 and distance 75 give 0.25, a quarter of
        // maxFloorShakeIntensity.
        if (currentDistance > targetDistance / 2f) {

            float intensity = Mathf.Lerp(0f, maxFloorShakeIntensity, (currentDistance - (targetDistance / 2f)) / targetDistance);
            currentWallShakeIntensity = Mathf.Lerp(0f, maxWallShakeIntensity, (currentDistance - (targetDistance / 2f)) / targetDistance);

            foreach (Transform t in transform) {

                // Child 2 of every direct child must carry a SplitGlitch.
                t.GetChild(2).GetComponent<SplitGlitch>().intensity = intensity;
                
            }

            
        }
    }
}
