namespace Kino { public class AnalogGlitch : UnityEngine.MonoBehaviour {} public class DigitalGlitch : UnityEngine.MonoBehaviour {} }
namespace Assets.Scripts.Cam.Effects { public class RetroSize : UnityEngine.MonoBehaviour {} public class Posterize : UnityEngine.MonoBehaviour {} }
namespace SharpAESCrypt { public class SharpAESCrypt {} }
