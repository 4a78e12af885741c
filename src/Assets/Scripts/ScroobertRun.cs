/*
 * Runs the object right until its local x reaches 3, then down, and destroys it once local y drops
 * below -3; speed is runSpeed units per second.
 */
using UnityEngine;

public class ScroobertRun : MonoBehaviour
{
    [SerializeField]
    private float runSpeed;

    // Update is called once per frame
    void Update()
    {
        if (this.transform.localPosition.x < 3)
        {            
            this.transform.Translate(Vector3.right * runSpeed * Time.deltaTime);
        }

        else
        {
            this.transform.Translate(Vector3.down * runSpeed * Time.deltaTime);
        }


        if(this.transform.localPosition.y < -3)
        {
            Destroy(this.gameObject);
        }
    }
}
