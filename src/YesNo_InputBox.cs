/*
 * Sorts free-text input into yes, no or neither and passes 0, 1 or 2 to the listener's
 * InsertResponse before the base submit runs. Yes is tested first, so input holding both, like
 * "yes no", counts as yes.
 */
using UnityEngine;

public class YesNo_InputBox : InputBox {
  private string[] yesAnswers = new string[] {"y", "yes", "yeah", "yup", "yep", "ja", "ye", "sure", "ok", "okay", "alright",
                                              "fine", "yea", "duh", "obviously", "alrighty", "i guess", "kinda", "kind of",
                                              "totally", "fo sho", "roger", "yiss", "probably", "of course", "ya", "yas",
                                              "you bet", "okey", "uh huh", "absolutely", "aye", "poggers"};
  private string[] noAnswers = new string[] {"n", "no", "nope", "nein", "nah", "not really", "naw", "negative", "uh uh", "na", "meh"};
  private string[] charsToRemove = new string[] {"!", "@", "#", "$", "%", "^", "&", "*", "(", ")", "-", "_", "=", "+",
                                                 ";", ":", "'", ",", "<", ">", ".", "?", "/", "[", "]", "\\", "\"", "{",
                                                 "}", "|", "`", "~"};

  public YesNo_InputBox() {
  }

  public override void SubmitInput() {
    if (inputContains(currentInput, yesAnswers)) {
      listener.InsertResponse(0);
    }
    else if (inputContains(currentInput, noAnswers)) {
      listener.InsertResponse(1);
    }
    else {
      listener.InsertResponse(2);
    }
    base.SubmitInput();
  }

  // Check if string contains strings from list (with whitespace in between)
  private bool inputContains(string input, string[] keyWords) {
    // Words are checked from last to first. Each word has the punctuation in charsToRemove
    // stripped in place and is lowercased, and any exact single-word match returns true, so
    // "Yes!!" becomes "yes".
    string[] words = input.Split();
    for (int i = words.Length - 1; i >= 0; i--) {
      foreach (string s in charsToRemove) {
        words[i] = words[i].Replace(s, string.Empty);
      }
      foreach (string key in keyWords) {
        if (key.Equals(words[i].ToLower())) {
          return true;
        }
      }
    }
    // This is reached only after every word has been cleaned. The cleaned words are rejoined and
    // padded with spaces so that multi-word keys match whole words: "of course!" gives " of course
    // ", which contains " of course ".
    return System.Array.Exists(keyWords, key => (" " + string.Join(" ", words).ToLower() + " ").Contains(" " + key + " "));
  }
}
