/*
 * Spill writes a word into every text mesh under the first child, scatters them and shows them.
 * For spillTime seconds it then holds the player camera's color drift at 0.5 and re-scatters the
 * text every 0.075 s. At the end it clears the drift, stops the AudioSource and hides the text.
 */
using UnityEngine;

public class TextSpiller3D : MonoBehaviour
{
    bool spilling;
    float spillTimer;
    float effectTimer;
    /// <summary>
    /// The initial value is overwritten to 0.075 by each Spill.
    /// </summary>
    float randomizeTimer = 0.1f;

    public void Spill(string word, float spillTime = 2.25f)
    {
        foreach (Transform child in transform.GetChild(0))
        {
            child.GetComponent<TextMesh>().text = word;
            Randomize(child);
        }

        spillTimer = spillTime;
        spilling = true;
        randomizeTimer = 0.075f;
        transform.GetChild(0).gameObject.SetActive(true);


    }

    private void Update()
    {
        if (spilling == true)
        {
            // Set every frame, so any other change to color drift is overridden while the spill
            // lasts.
            Player3D.player.transform.GetChild(0).GetComponent<Kino.AnalogGlitch>().colorDrift = 0.5f;
            spillTimer -= Time.deltaTime;
            if (spillTimer <= 0)
            {
                Player3D.player.transform.GetChild(0).GetComponent<Kino.AnalogGlitch>().colorDrift = 0;
                // Stopping the AudioSource here ends any sound tied to the spill when the timer
                // runs out.
                GetComponent<AudioSource>().Stop();
                spilling = false;
                transform.GetChild(0).gameObject.SetActive(false);
            }

            randomizeTimer -= Time.deltaTime;
            if (randomizeTimer <= 0)
            {
                foreach (Transform child in transform.GetChild(0))
                {
                    Randomize(child);
                }
                randomizeTimer = 0.075f;

            }
        }
    }

    void Randomize(Transform textTransform)
    {
        // Each copy lands in a small box at a fixed depth of 0.071: x from -0.055 to 0.047 and y
        // from -0.03 to 0.034.
        float xPos = Random.Range(-0.055f, 0.047f);
        float yPos = Random.Range(-0.03f, 0.034f);
        float zPos = 0.071f;

        textTransform.localPosition = new Vector3(xPos, yPos, zPos);
    }
}
