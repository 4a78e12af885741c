// Stand-in for Keijiro's Kino image effects (AnalogGlitch): holds the effect settings, renders nothing.
using UnityEngine;

namespace Kino
{
    public class AnalogGlitch : MonoBehaviour
    {
        [SerializeField, Range(0, 1)]
        float _scanLineJitter = 0;

        public float scanLineJitter
        {
            get { return _scanLineJitter; }
            set { _scanLineJitter = value; }
        }

        [SerializeField, Range(0, 1)]
        float _verticalJump = 0;

        public float verticalJump
        {
            get { return _verticalJump; }
            set { _verticalJump = value; }
        }

        [SerializeField, Range(0, 1)]
        float _horizontalShake = 0;

        public float horizontalShake
        {
            get { return _horizontalShake; }
            set { _horizontalShake = value; }
        }

        [SerializeField, Range(0, 1)]
        float _colorDrift = 0;

        public float colorDrift
        {
            get { return _colorDrift; }
            set { _colorDrift = value; }
        }
    }
}
