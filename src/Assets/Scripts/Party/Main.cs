public class Main
{
    // Scene build indices
    public enum SceneID
    {
        PARTY = 4
    }
}
