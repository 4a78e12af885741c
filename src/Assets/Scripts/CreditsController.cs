/*
 * Shows each credits line for lineTime seconds by counting the timer down in Update. The first
 * line appears on the first frame because the timer starts at 0. After the last line has had its
 * time, the component disables itself and leaves that line on screen.
 */
using UnityEngine;
using UnityEngine.UI;

// Rolls the credits on its screen one line at a time
public class CreditsController : MonoBehaviour
{
    [SerializeField] Text creditsText;
    [SerializeField] float lineTime = 2f;

    private static string[] lines = { "BUDDY SIMULATOR 1984", "THANK YOU FOR PLAYING!" };
    private int currentLine;
    private float timer;

    void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            if (currentLine < lines.Length)
            {
                creditsText.text = lines[currentLine];
                currentLine++;
                timer = lineTime;
            }
            else
            {
                enabled = false;
            }
        }
    }
}
