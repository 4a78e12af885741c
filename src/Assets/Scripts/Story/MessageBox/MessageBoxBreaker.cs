using UnityEngine;

// While enabled, the message box's text keeps breaking: every few hundredths of a second a letter turns into a symbol.
public class MessageBoxBreaker : MonoBehaviour
{
    private const string brokenLetters = "#$%&@!?/\\|*";
    private float breakTimer;

    void LateUpdate()
    {
        breakTimer -= Time.deltaTime;
        if (breakTimer > 0)
        {
            return;
        }
        breakTimer = Random.Range(0.02f, 0.1f);

        TextMesh text = transform.GetChild(0).GetChild(0).GetComponent<TextMesh>();
        if (text.text.Length == 0)
        {
            return;
        }
        char[] letters = text.text.ToCharArray();
        int i = Random.Range(0, letters.Length);
        if (!char.IsWhiteSpace(letters[i]))
        {
            letters[i] = brokenLetters[Random.Range(0, brokenLetters.Length)];
            text.text = new string(letters);
        }
    }
}
