/*
 * Base for main screen panels; init zeroes both RectTransform offsets, so a panel with stretched
 * anchors fills its parent exactly.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseMainUIMgr : MonoBehaviour {
  [HideInInspector]
  public List<GameObject> m_RefList = new List<GameObject>();
  public virtual void _Init() {

  }

  protected void init() {
    gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
    gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
  }

  public virtual void ShowMainUI() {

  }
}
