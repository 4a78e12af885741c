// Stands in for Unity's TextMesh (the text it shows, held) and Font.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public TextAnchor anchor;
    }

    public class Font : Object
    {
    }
}
