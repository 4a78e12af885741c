// Stands in for UnityEngine.LayerMask: a bit mask of the 32 layers, with layer names.
namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's built-in layers; other names asked for get the next free user layer (8..31)
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
            null, null, null, null, null, null, null, null };

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>
        /// Unity returns -1 for a name no layer has. Here it returns -1 only once layers 8 to 31
        /// are all named, and GetMask below names layers the same way.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            int free = -1;
            for (int i = 0; i < 32; i++)
            {
                if (names[i] != null && names[i] == layerName)
                {
                    return i;
                }
                if (free < 0 && i >= 8 && names[i] == null)
                {
                    free = i;
                }
            }
            if (free >= 0)
            {
                names[free] = layerName;
            }
            return free;
        }

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] ?? "" : "";

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
