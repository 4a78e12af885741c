/*
 * Makes a TextMesh flicker through random two-digit numbers until its key is pressed, then shows
 * targetNumber for good. The id picks which keypad key, 0, 1 or 2, stops this instance; any other
 * id never stops.
 */
using UnityEngine;

public class DateFlipper : MonoBehaviour
{
    [SerializeField] private float flipTime = 0.025f;
    private float timer;
    private bool stopped = false;

    [SerializeField] private int id;
    [SerializeField] private int targetNumber;
    private int currentNumber;

    private void Start()
    {
        timer = flipTime;
    }

    private void Update()
    {
        if(id == 0)
        {
            if (Input.GetKeyDown(KeyCode.Keypad0))
            {
                stopped = true;
                // Once stopped nothing restarts the flicker; targetNumber is printed without
                // padding, so 5 shows as 5.
                GetComponent<TextMesh>().text = targetNumber.ToString();
            }
        }
        else if(id == 1)
        {
            if (Input.GetKeyDown(KeyCode.Keypad1))
            {
                stopped = true;
                GetComponent<TextMesh>().text = targetNumber.ToString();
            }
        }
        else if(id == 2)
        {
            if (Input.GetKeyDown(KeyCode.Keypad2))
            {
                stopped = true;
                GetComponent<TextMesh>().text = targetNumber.ToString();
            }
        }
        

        if (!stopped)
        {
            timer -= Time.deltaTime;

            if (timer <= 0)
            {
                string textEquip = string.Empty;

                // Integer Random.Range excludes its upper bound, so values run 0 to 20; single
                // digits get a leading zero, so 7 shows as 07 and 15 as 15.
                int random = Random.Range(0, 21);

                if (random <= 9)
                {
                    textEquip = "0" + random.ToString();
                }
                else
                {
                    textEquip = random.ToString();
                }

                GetComponent<TextMesh>().text = textEquip;
                timer = flipTime;
            }
        }
    }
}
