/*
 * Keeps a list of tagged entities inside this object's trigger volume and raises a version counter
 * on each change, so callers can compare versions instead of scanning the list. Add callbacks run
 * before an entity is added, and remove callbacks run before it is removed. Remove callbacks also
 * run for entries purged because their object was destroyed, and reading TargetSetVersion performs
 * that purge.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("MelvoTra/Target Set Manager")]
public class TargetSetManager : MonoBehaviour {
  public string targetTag;
  protected int targetSetVersion = 0;
  protected List<RTSEntity> targets = new List<RTSEntity>();

  private List<TargetingCallback> onAddCallbacks = new List<TargetingCallback>();
  public void AddOnAddCallback(TargetingCallback tc) { onAddCallbacks.Add(tc); }

  private List<TargetingCallback> onRemoveCallbacks = new List<TargetingCallback>();
  public void AddOnRemoveCallback(TargetingCallback tc) { onRemoveCallbacks.Add(tc); }

  protected void PerformAddCallback(RTSEntity t) {
    foreach(TargetingCallback cb in onAddCallbacks)
      cb(t);
  }
  
  protected void PerformRemoveCallback(RTSEntity t) {
    foreach(TargetingCallback cb in onRemoveCallbacks)
      cb(t);
  }
  
  void OnTriggerEnter(Collider c) { DoAdd(c.gameObject); }
  void OnTriggerExit(Collider c) {
    RTSEntity entity = (RTSEntity)c.gameObject.GetComponent("RTSEntity");
    // Exit ignores the tag and removes only entities that are already in the list.
    if(entity != null && targets.Contains(entity)) {
      PerformRemoveCallback(entity);
      targets.Remove(entity);
      targetSetVersion++;
    }
  }

  private void DoAdd(GameObject g) {
    if(g.tag == targetTag) {
      RTSEntity entity = (RTSEntity)g.GetComponent("RTSEntity");
      if(entity != null) {
        if(!targets.Contains(entity)) {
          PerformAddCallback(entity);
          targets.Add(entity);
          targetSetVersion++;
        }
      }
    }
  }

  public int TargetSetVersion {
    get {
      CleanTargets();
      return(targetSetVersion);
    }
  }

  /// <summary>
  /// Returns the live list, which is not purged here.
  /// </summary>
  public List<RTSEntity> GetTargets() {
    return(targets);
  }

  public void Clear() {
    // Clearing an empty set leaves the version unchanged.
    if(targets.Count > 0) targetSetVersion++;
    foreach(RTSEntity target in targets) {
      PerformRemoveCallback(target);
    }
    targets.Clear();
  }

  private void CleanTargets() {
    bool changes = false;
    for(int i=0; i < targets.Count; i++) {
      if(targets[i] == null || targets[i].gameObject == null) {
        PerformRemoveCallback(targets[i]);
        // Stepping i back keeps the element that shifts into slot i from being skipped.
        targets.RemoveAt(i--);
        changes = true;
      }
    }
    if(changes) targetSetVersion++;
  }

}
