namespace UnityEngine { public class MonoBehaviour {} }
namespace UnityEngine {
 public class Animator : UnityEngine.MonoBehaviour {}
 public class AsyncOperation : UnityEngine.MonoBehaviour {}
 public class AudioClip : UnityEngine.MonoBehaviour {}
 public class AudioSource : UnityEngine.MonoBehaviour {}
 public class Behaviour : UnityEngine.MonoBehaviour {}
 public class BoxCollider : UnityEngine.MonoBehaviour {}
 public class BoxCollider2D : UnityEngine.MonoBehaviour {}
 public class Camera : UnityEngine.MonoBehaviour {}
 public class Choice : UnityEngine.MonoBehaviour {}
 public class Collider : UnityEngine.MonoBehaviour {}
 public class Collider2D : UnityEngine.MonoBehaviour {}
 public class Collision : UnityEngine.MonoBehaviour {}
 public class Collision2D : UnityEngine.MonoBehaviour {}
 public class Color : UnityEngine.MonoBehaviour {}
 public class Component : UnityEngine.MonoBehaviour {}
 public class Coroutine : UnityEngine.MonoBehaviour {}
 public class CreditsController : UnityEngine.MonoBehaviour {}
 public class DecisionType : UnityEngine.MonoBehaviour {}
 public class ExecuteInEditMode : UnityEngine.MonoBehaviour {}
 public class ExecuteInEditModeAttribute : System.Attribute { public ExecuteInEditModeAttribute(params object[] a){} }
 public class Font : UnityEngine.MonoBehaviour {}
 public class GameObject : UnityEngine.MonoBehaviour {}
 public class Header : UnityEngine.MonoBehaviour {}
 public class HeaderAttribute : System.Attribute { public HeaderAttribute(params object[] a){} }
 public class KeyCode : UnityEngine.MonoBehaviour {}
 public class Light : UnityEngine.MonoBehaviour {}
 public class Material : UnityEngine.MonoBehaviour {}
 public class Matrix4x4 : UnityEngine.MonoBehaviour {}
 public class MemoryManager : UnityEngine.MonoBehaviour {}
 public class Mesh : UnityEngine.MonoBehaviour {}
 public class MeshRenderer : UnityEngine.MonoBehaviour {}
 public class ObjectShaker : UnityEngine.MonoBehaviour {}
 public class ParticleSystem : UnityEngine.MonoBehaviour {}
 public class Quaternion : UnityEngine.MonoBehaviour {}
 public class QuestName : UnityEngine.MonoBehaviour {}
 public class Range : UnityEngine.MonoBehaviour {}
 public class RangeAttribute : System.Attribute { public RangeAttribute(params object[] a){} }
 public class RectTransform : UnityEngine.MonoBehaviour {}
 public class RequireComponent : UnityEngine.MonoBehaviour {}
 public class RequireComponentAttribute : System.Attribute { public RequireComponentAttribute(params object[] a){} }
 public class Rigidbody : UnityEngine.MonoBehaviour {}
 public class RuntimeInitializeOnLoadMethod : UnityEngine.MonoBehaviour {}
 public class RuntimeInitializeOnLoadMethodAttribute : System.Attribute { public RuntimeInitializeOnLoadMethodAttribute(params object[] a){} }
 public class SerializeField : UnityEngine.MonoBehaviour {}
 public class SerializeFieldAttribute : System.Attribute { public SerializeFieldAttribute(params object[] a){} }
 public class SongPlayer : UnityEngine.MonoBehaviour {}
 public class SplitGlitch : UnityEngine.MonoBehaviour {}
 public class Sprite : UnityEngine.MonoBehaviour {}
 public class SpriteRenderer : UnityEngine.MonoBehaviour {}
 public class TextMesh : UnityEngine.MonoBehaviour {}
 public class Texture : UnityEngine.MonoBehaviour {}
 public class Texture2D : UnityEngine.MonoBehaviour {}
 public class Transform : UnityEngine.MonoBehaviour {}
 public class Vector2 : UnityEngine.MonoBehaviour {}
 public class Vector3 : UnityEngine.MonoBehaviour {}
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