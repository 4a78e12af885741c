// Stands in for UnityEngine.Random: random numbers, backed by System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        // min inclusive, max exclusive; with max < min the result lies in (max, min], as in Unity
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return rng.Next(min, max);
            }
            return min > max ? min - rng.Next(0, min - max) : min;
        }

        // Both ends inclusive
        public static float Range(float min, float max)
        {
            return min + (max - min) * (rng.Next(0, int.MaxValue) / (float)(int.MaxValue - 1));
        }
    }
}
