/*
 * Alternates an NPC between idle and default animator triggers on a timer. It waits idleWaitDelay
 * seconds and fires the idle trigger, then waits idlePlayDelay and fires the default trigger.
 * After that it waits idleWaitDelay plus 0 to 3 random seconds. NPC.EndDialogue calls Reset to
 * return to the default pose and restart the wait.
 */
using System;
using UnityEngine;

public class NPCIdleController : MonoBehaviour
{

    [SerializeField]
    private float idleWaitDelay = 6;
    [SerializeField]
    private float idlePlayDelay = 3;
    float currentTime;
    bool playing;
    public string IdleAnimationTrigger;
    public string DefaultAnimationTrigger;
    // Use this for initialization
    void Start()
    {
        playing = false;
        currentTime = idleWaitDelay;
    }

    // Update is called once per frame
    void Update()
    {
        // The timer runs only when there is no NPC component or its dialogue isn't initiated;
        // during dialogue it holds its value.
        if((GetComponent<NPC>()!=null && GetComponent<NPC>().initiated == false) || GetComponent<NPC>() == null)
        {


            currentTime -= Time.deltaTime;


            if (currentTime <= 0)
            {

                if (playing == false)
                {
                    QueueIdle();

                    playing = true;
                    currentTime = idlePlayDelay;



                }
                else
                {

                    QueueDefault();



                    playing = false;

                    currentTime = idleWaitDelay + (UnityEngine.Random.Range(0f, 3f));
                }




            }

        }
       

    }

    public void Reset()
    {
        QueueDefault();
        currentTime = idleWaitDelay + (UnityEngine.Random.Range(0f, 3f));

    }


    void QueueIdle()
    {

        GetComponent<Animator>().SetTrigger(IdleAnimationTrigger);
        
    }

    void QueueDefault()
    {
        GetComponent<Animator>().SetTrigger(DefaultAnimationTrigger);
    }
}
