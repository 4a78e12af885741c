// Stands in for Unity's Material: named shader properties held by value.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Vector2 mainTextureOffset;
        public int renderQueue = 2000;

        internal Material(Material source)
        {
            name = "";
            if (source == null) return;
            values = new Dictionary<string, object>(source.values);
            mainTextureOffset = source.mainTextureOffset;
            renderQueue = source.renderQueue;
            name = source.name + " (Instance)";
        }

        public Color color { get { return Get("_Color", Color.white); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { values["_MainTex"] = value; } }
        public void SetColor(string name, Color value) { values[name] = value; }
        public void SetFloat(string name, float value) { values[name] = value; }

        T Get<T>(string key, T fallback)
        {
            object v;
            return values.TryGetValue(key, out v) ? (T)v : fallback;
        }
    }
}
