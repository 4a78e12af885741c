/*
 * Text box that maps the player's answer to a response slot on the listener. A match with
 * answers[j] sends j, and no match sends answers.Length, one slot past the last answer.
 */
using UnityEngine;

public class AnswerResponsePair_InputBox : InputBox
{
    string[] answers;
    int correctAnswerIndex = 0;

    string[] charsToRemove = new string[] { "!", "@", "#", "$", "%", "^", "&", "*", "(", ")", "-", "_", "=", "+", ";", ":", "'", ",", "<", ">", ".", "?", "/", "[", "]", "\\", "\"", "{", "}", "|", "`", "~" };

    public void SetAnswer(string[] answer)
    {
        answers = answer;
    }

    public override void SubmitInput()
    {
        if (inputContains(currentInput, answers))
        {
            listener.InsertResponse(correctAnswerIndex);
        }
        else
        {
            listener.InsertResponse(answers.Length);
        }
        base.SubmitInput();
    }

    private bool inputContains(string input, string[] answers)
    {
        // Some events don't require an answer (They just, like, exist :P)
        if(answers.Length == 0)
        {
            // correctAnswerIndex is left as it was, so an empty list reports slot 0 unless an
            // earlier submit changed it.
            return true;
        }

        string[] inputWords = input.Split();
        // Words are checked from last to first. Each one is stripped of the listed punctuation and
        // compared without case, and the first hit sets correctAnswerIndex. With answers
        // {"red","blue"}, "Blue!" yields slot 1 and "green" yields slot 2.
        for(int i = inputWords.Length-1; i >= 0; i--)
        {
            // remove special characters from input
            foreach(string c in charsToRemove)
            {
                inputWords[i] = inputWords[i].Replace(c, string.Empty);
            }

            for(int j = 0; j < answers.Length; j++)
            {
                if(answers[j].ToLower().Equals(inputWords[i].ToLower()))
                {
                    correctAnswerIndex = j;
                    return true;
                }
            }
        }

        return false;
    }
}
