/*
 * Number-answer box that gives the listener response 0 when the input holds a listed integer. It
 * gives 1 when the integer is not listed or the list is empty, and 2 when no word parses as an
 * integer.
 */
using UnityEngine;

public class NumberSpecific_InputBox : InputBox
{
    [SerializeField]
    int[] possibleAnswers;
    /// <summary>
    /// Set by inputContainsNumber to the integer from the last word of the input that parses.
    /// </summary>
    int foundInt;

    public void SetAnswer(int[] answer)
    {
        possibleAnswers = answer;
    }

    public override void SubmitInput()
    {
        bool found = false;
        bool responseIndex2 = true;

        // Some events don't require an answer (They just, like, exist :P)
        if(possibleAnswers.Length == 0)
        {
            found = false;
            responseIndex2 = false;
            listener.InsertResponse(1);
            base.SubmitInput();
            return;
        }

        // Found an Int
        if (inputContainsNumber(currentInput))
        {
            responseIndex2 = false;
            // We want the number, not any other word
            if(possibleAnswers.Length > 0)
            {
                foreach (int answer in possibleAnswers)
                {
                    if (answer == foundInt)
                    {
                        found = true;
                    }
                }
            }
            else
            {
                found = true;
            }
        }

        if (responseIndex2)
        {
            listener.InsertResponse(2);
        }
        else if (found)
        {
            listener.InsertResponse(0);
        }
        else
        {
            listener.InsertResponse(1);
        }
        base.SubmitInput();
    }

    private bool inputContainsNumber(string input)
    {
        // Scanning from the end means "3 or 4" yields 4. int.TryParse accepts signed words such as
        // "-4", but "4." fails.
        string[] inputWords = input.Split();
        for(int i = inputWords.Length-1; i >= 0; i--)
        {
            // parse input
            if(int.TryParse(inputWords[i], out foundInt))
            {
                return true;
            }
        }
        return false;
    }
}
