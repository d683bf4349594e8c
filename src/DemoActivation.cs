/*
 * Toggles objects by SaveManager.instance.demo at Start. With activate set, it turns on every
 * child when the demo flag is true; otherwise it hides its own object in the demo.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class DemoActivation : MonoBehaviour {
  public bool activate = true;

  void Start() {
    if (activate) {
      activateSubObject();
    } else {
      if (SaveManager.instance.demo) {
        desactivate();
      }
    }
  }

  private void desactivate() {
    this.gameObject.SetActive(false);
  }

  private void activateSubObject() {
    if (SaveManager.instance.demo) {
      for (int i = 0; i < transform.childCount; ++i)
        transform.GetChild(i).gameObject.SetActive(true);
    }
  }
}
