/*
 * Text box that sends response 0 to the listener when any word of the input equals one of the
 * answers, ignoring case, and response 1 otherwise.
 */
using UnityEngine;

public class AnswerSpecific_InputBox : InputBox
{
    string[] answers;

    public void SetAnswer(string[] answer)
    {
        answers = answer;
    }

    public override void SubmitInput()
    {
        if (inputContains(currentInput, answers))
        {
            listener.InsertResponse(0);
        }
        else
        {
            listener.InsertResponse(1);
        }
        base.SubmitInput();
    }

    private bool inputContains(string input, string[] answers)
    {
        // Some events don't require an answer (They just, like, exist :P)
        if(answers.Length == 0)
        {
            return true;
        }

        string[] inputWords = input.Split();
        // Punctuation is not stripped here, so "yes!" does not match "yes".
        for(int i = inputWords.Length-1; i >= 0; i--)
        {
            foreach(string key in answers)
            {
                if(key.ToLower().Equals(inputWords[i].ToLower()))
                {
                    return true;
                }
            }
        }

        return false;
    }
}
