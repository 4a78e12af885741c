namespace UnityEngine {
 public class BoxCollider : UnityEngine.MonoBehaviour {}
 public class BoxCollider2D : UnityEngine.MonoBehaviour {}
 public class Camera : UnityEngine.MonoBehaviour {}
 public class Choice : UnityEngine.MonoBehaviour {}
 public class Collider : UnityEngine.MonoBehaviour {}
 public class Collider2D : UnityEngine.MonoBehaviour {}
 public class Collision : UnityEngine.MonoBehaviour {}
 public class Collision2D : UnityEngine.MonoBehaviour {}
 public class DecisionType : UnityEngine.MonoBehaviour {}
 public class Font : UnityEngine.MonoBehaviour {}
 public class Light : UnityEngine.MonoBehaviour {}
 public class Material : UnityEngine.MonoBehaviour {}
 public class Mesh : UnityEngine.MonoBehaviour {}
 public class MeshRenderer : UnityEngine.MonoBehaviour {}
 public class ObjectShaker : UnityEngine.MonoBehaviour {}
 public class QuestName : UnityEngine.MonoBehaviour {}
 public class Rigidbody : UnityEngine.MonoBehaviour {}
 public class SplitGlitch : UnityEngine.MonoBehaviour {}
 public class Sprite : UnityEngine.MonoBehaviour {}
 public class SpriteRenderer : UnityEngine.MonoBehaviour {}
 public class TextMesh : UnityEngine.MonoBehaviour {}
 public class Texture : UnityEngine.MonoBehaviour {}
 public class Texture2D : UnityEngine.MonoBehaviour {}
}
