namespace UnityEngine {
 public class BoxCollider : UnityEngine.MonoBehaviour {}
 public class BoxCollider2D : UnityEngine.MonoBehaviour {}
 public class Choice : UnityEngine.MonoBehaviour {}
 public class Collider : UnityEngine.MonoBehaviour {}
 public class Collider2D : UnityEngine.MonoBehaviour {}
 public class Collision : UnityEngine.MonoBehaviour {}
 public class Collision2D : UnityEngine.MonoBehaviour {}
 public class DecisionType : UnityEngine.MonoBehaviour {}
 public class ObjectShaker : UnityEngine.MonoBehaviour {}
 public class QuestName : UnityEngine.MonoBehaviour {}
 public class Rigidbody : UnityEngine.MonoBehaviour {}
 public class SplitGlitch : UnityEngine.MonoBehaviour {}
}
