/*
 * Moves or saves object positions according to type. LOCAL, OFFSET and WORLD move targetObject
 * directly. LOAD restores the player and dog from saved strings. SAVE, SAVE_DOG and SAVE_DOG_SET
 * store current or given positions through the player and follower classes. The event ends in the
 * same call in every case.
 */
using UnityEngine;

public class Event_SetPosition : NPC_Event
{
    private enum TYPE
    {
        LOCAL,
        WORLD,
        OFFSET,
        SAVE,
        LOAD,
        SAVE_DOG,
        SAVE_DOG_SET
    }

    [SerializeField]
    private TYPE type;
    [SerializeField]
    private GameObject targetObject;
    [SerializeField]
    private Vector3 newPosition;

    public override void DoEvent()
    {
        if (type == TYPE.LOCAL)
        {
            targetObject.transform.localPosition = newPosition;
        }else if(type == TYPE.OFFSET)
        {
            targetObject.transform.position += newPosition;
        }else if(type == TYPE.LOAD)
        {
            if (ZPlayerPrefs.HasKey("PlayerPosition"))
            {
                print("ATTEMPTING PLAYER POSITION PARSE FROM [" + ZPlayerPrefs.GetString("PlayerPosition") + "]");

                float x, y, z;
                // The saved value is three floats joined by '/', parsed with the current culture.
                // For example, "1.5/-2/0" gives x 1.5, y -2 and z 0. Fewer parts or a bad number
                // throw before anything moves.
                string[] split = ZPlayerPrefs.GetString("PlayerPosition").Split('/');
                x = float.Parse(split[0], System.Globalization.NumberStyles.Float);
                y = float.Parse(split[1], System.Globalization.NumberStyles.Float);
                z = float.Parse(split[2], System.Globalization.NumberStyles.Float);

                // The saved z is parsed but replaced by 15.
                Player2D.player.transform.position = new Vector3(x, y, 15);
               
            }

            // The dog is restored whenever it exists and has a saved position, whether or not a
            // player position was found, and it keeps its saved z.
            if (DogFollow.dog != null)
            {
                if (ZPlayerPrefs.HasKey("DogPosition"))
                {


                    float x, y, z;
                    string[] split = ZPlayerPrefs.GetString("DogPosition").Split('/');
                    x = float.Parse(split[0], System.Globalization.NumberStyles.Float);
                    y = float.Parse(split[1], System.Globalization.NumberStyles.Float);
                    z = float.Parse(split[2], System.Globalization.NumberStyles.Float);

                    DogFollow.dog.transform.position = new Vector3(x, y, z);
                }
            }





        }
        else if(type == TYPE.SAVE)
        {
            // Uses the 2.5D player when present, otherwise the 2D player, saving its current
            // position.
            if(Player2_5D.player != null)
            {
                Player2_5D.player.SavePlayerPosition();

            }else
            {
                Player2D.player.SavePlayerPosition();

            }

        }else if(type == TYPE.SAVE_DOG)
        {
            // The dog saves its current position, while the companion stores newPosition. Both can
            // happen in one call.
            if (DogFollow.dog != null)
            {
                DogFollow.SaveDogPosition();
                
                               
            }

            if (CompanionFollower.follower != null)
            {
                CompanionFollower.SaveCompanionPosition( newPosition );
            }



        }else if(type == TYPE.SAVE_DOG_SET)
        {
            // Stores newPosition as the dog's position without checking that a dog exists.
            DogFollow.SaveDogPosition(newPosition.x, newPosition.y, newPosition.z);
        }
        else
        {
            // Reached by WORLD, which sets targetObject's world position to newPosition.
            targetObject.transform.position = newPosition;
        }

        EndEvent();
    }
}
