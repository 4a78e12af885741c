namespace UnityEngine {
 public class Choice : UnityEngine.MonoBehaviour {}
 public class DecisionType : UnityEngine.MonoBehaviour {}
 public class ObjectShaker : UnityEngine.MonoBehaviour {}
 public class QuestName : UnityEngine.MonoBehaviour {}
 public class SplitGlitch : UnityEngine.MonoBehaviour {}
}
