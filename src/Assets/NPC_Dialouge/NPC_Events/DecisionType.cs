// Which pair of options a decision box shows
public enum DecisionType
{
    YES_NO
}
