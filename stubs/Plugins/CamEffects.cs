// Stand-in for the retro camera effects add-on (RetroSize, Posterize): holds the settings, renders nothing.
using UnityEngine;

namespace Assets.Scripts.Cam.Effects
{
    public class RetroSize : MonoBehaviour
    {
        public int horizontalResolution = 160;
        public int verticalResolution = 144;
    }

    public class Posterize : MonoBehaviour
    {
    }
}
