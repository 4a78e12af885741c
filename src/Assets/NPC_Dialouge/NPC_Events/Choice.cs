// The option picked in a decision box: its index, 0 for the first
public enum Choice
{
    ChoiceA,
    ChoiceB
}
