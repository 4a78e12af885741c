/*
 * After DoEvent, Update teleports this object to a random local X and Z within the ranges and
 * keeps its height. The first jump comes one second after DoEvent. The event never calls EndEvent
 * and never stops glitching.
 */
using UnityEngine;

/// <summary>
/// Makes Tortley glitch.
/// </summary>

public class Event_TortleyGlitching : NPC_Event
{
    [SerializeField]
    float minX;
    [SerializeField]
    float maxX;

    [SerializeField]
    float minZ;
    [SerializeField]
    float maxZ;

    bool glitching = false;

    float timer = 1;

    public override void DoEvent()
    {
        glitching = true;
    }

    void Update()
    {
        if (glitching)
        {
            timer -= Time.deltaTime;

            if (timer <= 0)
            {
                // Each following jump comes a random 0.15 to 1 second later.
                timer = Random.Range(0.15f, 1f);

                float x = Random.Range(minX, maxX);
                float z = Random.Range(minZ, maxZ);
                float y = transform.localPosition.y;

                transform.localPosition = new Vector3(x, y, z);
            }
        }
    }

}
