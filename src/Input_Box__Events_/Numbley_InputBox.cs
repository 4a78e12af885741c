/*
 * Forwards the typed name to the listener's birthday manager, then submits.
 */
using UnityEngine;

public class Numbley_InputBox : InputBox
{
    public override void SubmitInput()
    {
        listener.GetComponent<NumbleyBirthdayManager>().SubmitCharacter(currentInput);
        base.SubmitInput();
    }
}
