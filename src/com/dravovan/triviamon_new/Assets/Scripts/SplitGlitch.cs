using UnityEngine;

// A sprite that breaks apart (intensity up to 1) and vanishes, or comes back together (intensity down to 0).
// For a party join it glitches out where the character stood, back in at the party slot, then hands over
// to the new party member and ends the join event.
public class SplitGlitch : MonoBehaviour
{
    public float intensity;
    public bool removing;
    [SerializeField]
    private float glitchTime = 0.4f;

    private Event_JoinParty joinPartyEvent;
    private Transform newTransform;
    private Vector3 nextPosition;
    private bool hasNextPosition;
    private bool glitchingOut;
    private bool glitchingIn;

    public void SetJoinPartyEvent(Event_JoinParty joinEvent)
    {
        joinPartyEvent = joinEvent;
    }

    public void SetNewTransform(Transform target)
    {
        newTransform = target;
    }

    public void SetNextPosition(Vector3 position)
    {
        nextPosition = position;
        hasNextPosition = true;
    }

    public void GlitchOut()
    {
        glitchingOut = true;
        glitchingIn = false;
    }

    public void GlitchIn()
    {
        GetComponent<Renderer>().enabled = true;
        intensity = 1;
        glitchingIn = true;
        glitchingOut = false;
    }

    void Update()
    {
        if (glitchingOut)
        {
            intensity = Mathf.MoveTowards(intensity, 1, Time.deltaTime / glitchTime);
            if (intensity >= 1)
            {
                glitchingOut = false;
                GetComponent<Renderer>().enabled = false;
                if (removing)
                {
                    gameObject.SetActive(false);
                }
                else if (hasNextPosition)
                {
                    hasNextPosition = false;
                    transform.position = nextPosition;
                    GlitchIn();
                }
            }
        }
        else if (glitchingIn)
        {
            intensity = Mathf.MoveTowards(intensity, 0, Time.deltaTime / glitchTime);
            if (intensity <= 0)
            {
                glitchingIn = false;
                if (joinPartyEvent != null)
                {
                    newTransform.gameObject.SetActive(true);
                    gameObject.SetActive(false);
                    Event_JoinParty joinEvent = joinPartyEvent;
                    joinPartyEvent = null;
                    joinEvent.EndEvent();
                }
            }
        }
    }
}
