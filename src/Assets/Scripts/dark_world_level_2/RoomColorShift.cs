/*
 * Switches a room between its normal furniture and a black-and-white version. ShiftToBW and
 * ShiftToColor start a 0.5-second transition in Update: the camera's colour drift is raised for
 * the whole transition, the swap happens once 0.25 seconds remain, and the drift is cleared at the
 * end. EnableBW makes the swap at once with no effect.
 */
using UnityEngine;

public class RoomColorShift : MonoBehaviour
{
    [SerializeField] private Transform BlackWhiteTransform;
    private bool transitioningToBW, transitioningToColor;
    private float transitionTimer = 0.5f;

    // Update is called once per frame
    void Update()
    {
        if (transitioningToBW)
        {
            Player3D.player.transform.GetChild(0).GetComponent<Kino.AnalogGlitch>().colorDrift = 0.75f;
            transitionTimer -= Time.deltaTime;
            // From halfway on, the furniture is hidden and the black-and-white version shown again
            // each frame until the transition ends.
            if (transitionTimer <= 0.25f)
            {
                foreach (GameObject t in GetComponent<ChaseRoomFurniture3D>().furnitureList)
                {
                    t.SetActive(false);
                }
                BlackWhiteTransform.gameObject.SetActive(true);
            }
            if (transitionTimer <= 0)
            {
                Player3D.player.transform.GetChild(0).GetComponent<Kino.AnalogGlitch>().colorDrift = 0;
                transitioningToBW = false;
            }
        }
        if (transitioningToColor)
        {
            Player3D.player.transform.GetChild(0).GetComponent<Kino.AnalogGlitch>().colorDrift = 0.75f;
            transitionTimer -= Time.deltaTime;
            if (transitionTimer <= 0.25f)
            {
                BlackWhiteTransform.gameObject.SetActive(false);
                foreach (GameObject t in GetComponent<ChaseRoomFurniture3D>().furnitureList)
                {
                    t.SetActive(true);
                }
            }
            if (transitionTimer <= 0)
            {
                Player3D.player.transform.GetChild(0).GetComponent<Kino.AnalogGlitch>().colorDrift = 0;
                transitioningToColor = false;
            }
        }
    }

    /// <summary>
    /// Restarts the shared timer, so a new call restarts a transition already in progress.
    /// </summary>
    public void ShiftToBW()
    {
        transitioningToBW = true;
        transitionTimer = 0.5f;
    }

    public void ShiftToColor()
    {
        transitioningToColor = true;
        transitionTimer = 0.5f;
    }

    /// <summary>
    /// Unlike ShiftToBW, this does not touch the colour drift or the transition flags.
    /// </summary>
    public void EnableBW()
    {
        BlackWhiteTransform.gameObject.SetActive(true);
        foreach (GameObject t in GetComponent<ChaseRoomFurniture3D>().furnitureList)
        {
            t.SetActive(false);
        }
    }
}
