/*
 * Base for item events: DoEvent does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class Player2DItemEvent : MonoBehaviour {
  public virtual void DoEvent()
  {

  }
}
