public class SongPlayer : UnityEngine.MonoBehaviour { public enum Song {} }
public class MemoryManager : UnityEngine.MonoBehaviour { public enum MemoryID {} }
