namespace UnityEngine {
 public class Animator : UnityEngine.MonoBehaviour {}
 public class Assets : UnityEngine.MonoBehaviour {}
 public class AudioClip : UnityEngine.MonoBehaviour {}
 public class AudioSource : UnityEngine.MonoBehaviour {}
 public class BoxCollider : UnityEngine.MonoBehaviour {}
 public class BoxCollider2D : UnityEngine.MonoBehaviour {}
 public class Camera : UnityEngine.MonoBehaviour {}
 public class Collider : UnityEngine.MonoBehaviour {}
 public class Collider2D : UnityEngine.MonoBehaviour {}
 public class Collision : UnityEngine.MonoBehaviour {}
 public class Collision2D : UnityEngine.MonoBehaviour {}
 public class EasyMobile : UnityEngine.MonoBehaviour {}
 public class Font : UnityEngine.MonoBehaviour {}
 public class Kino : UnityEngine.MonoBehaviour {}
 public class Light : UnityEngine.MonoBehaviour {}
 public class Material : UnityEngine.MonoBehaviour {}
 public class Mesh : UnityEngine.MonoBehaviour {}
 public class MeshRenderer : UnityEngine.MonoBehaviour {}
 public class ParticleSystem : UnityEngine.MonoBehaviour {}
 public class RenneLio : UnityEngine.MonoBehaviour {}
 public class Rigidbody : UnityEngine.MonoBehaviour {}
 public class SharpAESCrypt : UnityEngine.MonoBehaviour {}
 public class Sprite : UnityEngine.MonoBehaviour {}
 public class SpriteRenderer : UnityEngine.MonoBehaviour {}
 public class TMPro : UnityEngine.MonoBehaviour {}
 public class TextMesh : UnityEngine.MonoBehaviour {}
 public class Texture : UnityEngine.MonoBehaviour {}
 public class Texture2D : UnityEngine.MonoBehaviour {}
 public class UnityStandardAssets : UnityEngine.MonoBehaviour {}
 public class XNode : UnityEngine.MonoBehaviour {}
 public class XboxCtrlrInput : UnityEngine.MonoBehaviour {}
}
namespace UnityEngine.UI {
 public class Image : UnityEngine.MonoBehaviour {}
 public class InputField : UnityEngine.MonoBehaviour {}
 public class ScrollRect : UnityEngine.MonoBehaviour { public virtual void OnBeginDrag(UnityEngine.EventSystems.PointerEventData e){} public virtual void OnDrag(UnityEngine.EventSystems.PointerEventData e){} public virtual void OnEndDrag(UnityEngine.EventSystems.PointerEventData e){} }
 public class Text : UnityEngine.MonoBehaviour {}
}
namespace UnityEngine.EventSystems {
 public class PointerEventData : UnityEngine.MonoBehaviour {}
}
namespace UnityEngine.UI { class _X{} }
namespace UnityEngine.SceneManagement { class _X{} }
namespace UnityEngine.AI { class _X{} }
namespace UnityEngine.Events { class _X{} }
namespace UnityEngine.EventSystems { class _X{} }
namespace UnityEngine.Playables { class _X{} }
namespace UnityEngine.Rendering.PostProcessing { class _X{} }