// Stands in for Unity's RenderSettings and QualitySettings: global values, held.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = Color.gray;
        public static float fogStartDistance;
        public static float fogEndDistance = 300f;
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }
}
